/*
 * Models a packing compartment that holds placed packets and nested sub-containers, and offers two
 * ways of filling it. In row filling, AddPacket lines packets up along the length from the
 * left-front-bottom corner, tracking the remaining length and the widest and highest packet. When
 * a packet no longer fits, Close splits the unused space into side, back and top sub-containers,
 * and AddToSubContainer sends later packets to them. In corner filling, PlacePacketsFromCorner
 * keeps a list of candidate placing points, tries unplaced packets at them through TryPlaceInPoint
 * and the CanPlacePacketAt overloads, and creates new points beside each placed packet. Choices
 * such as orientation, closing and which point to try come from FoldingContext decisions, and
 * RelToParent/RelToAbsolute map points through recorded rotations and the parent chain.
 */
using ParcelFilling.ParcelInterfaces;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
[assembly: InternalsVisibleTo("UnitTests")]

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Reprezentuje kontejner w parcel, może zawierać w środku inne kontejnery oraz paczki
    /// </summary>
    public class Container: PlacedBox, IContainer
    {
        /// <summary>
        /// When more packets than this are involved, the CanPlacePacketAt overloads hand the
        /// collision test to the context's FreeSpaceMonitor instead of testing intersections one by
        /// one. At or below it, the direct intersection test is used.
        /// </summary>
        private const int PLACEDPACKETSTRESHOLD_FOR_FREESPACEMONITOR = 25;
        /// <summary>
        /// With [ThreadStatic] each thread has its own Random, but the field initializer runs only
        /// on the first thread that touches the class. On other threads the field starts as null,
        /// which is why getRnd creates it when it finds null.
        /// </summary>
        [ThreadStatic]
        private static Random _rnd = new Random();

        #region Fields

        /// <summary>
        /// Snapshot of the dimensions taken in the constructor. OriginalLength/Width/Height and the
        /// Rel* corner getters read from it, so later changes to the base dimensions do not reach
        /// them.
        /// </summary>
        protected Dimensions _OriginalDimensions;
        /// <summary>
        /// Centre paired with _OriginalDimensions in every getRel* corner helper. The relative
        /// corners depend only on these two fields.
        /// </summary>
        protected SpacePoint _OriginalCenter;
        /// <summary>
        /// Free length left in the main row. The first AddPacket sets it to OriginalLength minus
        /// one gap, and each placed packet then removes its length plus one gap. Example: length
        /// 100, gap 1 gives 99; after a packet of length 30 it is 68.
        /// </summary>
        private float _remainingLength;
        private IContainer _parent;
        /// <summary>
        /// The side, back and top sub-containers are created only by Close. Each stays null when
        /// its space is smaller than 2 in some dimension, or when the split decision skips it.
        /// </summary>
        private Container _sideContainer;
        private Container _backContainer;
        private Container _topContainer;
        /// <summary>
        /// Furthest X extent reached by corner filling, written through MaxUsedLength by
        /// TryPlaceInPoint. It is read back only when the filling method is not FillMainRow.
        /// </summary>
        private float _MaxUsedLength;
        protected event EventHandler OnFilled;
        /// <summary>
        /// Direct children that Close creates. They are sorted by volume, so sub-container search
        /// visits the smallest first.
        /// </summary>
        private List<IContainer> _Containers = new List<IContainer>();
        private List<IPlacedPacket> _Packets = new List<IPlacedPacket>();
        /// <summary>
        /// Widest and highest packet placed in the main row, used by Close to size the side, back
        /// and top sub-containers. TryPlaceInPoint also writes them as used extents through
        /// MaxUsedWidth and MaxUsedHeight.
        /// </summary>
        private float _maxWidth = 0;
        private float _maxHeight = 0;
        /// <summary>
        /// Once true, AddPacket forwards every packet to the sub-containers instead of the row.
        /// </summary>
        private bool _isClosed = false;
        /// <summary>
        /// Axes in the order the container was rotated. ApplyRotations replays them in that same
        /// order to carry offsets and dimensions into the parent frame, so the order matters.
        /// </summary>
        private List<Axis> _rotations = new List<Axis>();
        /// <summary>
        /// Holds only the vector of the most recent Move, not the sum of all moves.
        /// </summary>
        private SpacePoint _moveVector = new SpacePoint(0, 0, 0);

        #endregion
     
        #region Constructor

        /// <summary>
        /// Wraps the box as a placed box, snapshots its dimensions and remembers the parent. If the
        /// box has an inner box other than itself, it builds a Container for that inner box with
        /// the same parent, so InnerContainer can return it. The check against itself keeps a box
        /// that is its own inner box from recursing forever.
        /// </summary>
        public Container(IBox box, IContainer parent): base(box)
        {
            _OriginalDimensions = new Dimensions(_dimensions);
            _parent = parent;
            if (box.InnerBox != null && box.InnerBox != box)
                _innerBox = new Container(box.InnerBox,parent);
        }

        /// <summary>
        /// Convenience overload that builds a new Box from the three sizes and passes it to the
        /// main constructor.
        /// </summary>
        public Container(float length, float width, float height, IContainer parent) : 
                this(new Box(length, width, height, true),parent)        
        { 
        }

        #endregion

        #region Properties

        /// <summary>
        /// Close uses it as the prefix of sub-container names, giving for example "A.Side",
        /// "A.Back" and "A.Top" under a container named "A".
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Parent container
        /// </summary>
        public IContainer ParentContainer
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Returns the inner container only if inner box is  Container
        /// </summary>
        public IContainer InnerContainer
        {
            // Returns the inner box when it is a container, and this container when there is no
            // inner box. It throws InvalidCastException if an inner box exists but is not an
            // IContainer. The placing checks and the start corners use the result as the usable
            // space.
            get
            {
                if (_innerBox is IContainer)
                {
                    return (IContainer)_innerBox;
                }
                else
                {
                    if ( _innerBox!=null)
                        throw new InvalidCastException("_innerBox is not IContainer!");
                    return this;
                }
            }

        }

        /// <summary>
        /// Makes the inner compartiment smaller
        /// </summary>
        /// <param name="l"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public override void Shrink(float l, float w, float h)
        {
            // Replaces the inner box with a new Container that is smaller by l, w and h along the
            // three axes. The new container gets this container's parent, not this container.
            _innerBox = new Container(this.InnerBox.Length - l, this.InnerBox.Width - w, this.InnerBox.Height - h,_parent);
        }


        /// <summary>
        /// Null until Close creates the compartment above the row.
        /// </summary>
        public IContainer TopContainer => _topContainer;

        public IContainer BackContainer=> _backContainer;

        public IContainer SideContainer => _sideContainer;

        #endregion

        #region Public methods

        /// <summary>
        /// Rotates the container and remembers the rotation
        /// </summary>
        public override void RotateX()
        {
            // Records the axis after the base rotation so RelToParent can replay it, then reports
            // that the corners changed.
            base.RotateX();
            _rotations.Add(Axis.X);
            CornersChanged();
        }


        /// <summary>
        /// Same order as RotateX: base rotation, then the axis is recorded, then the corner change
        /// is reported.
        /// </summary>
        public override void RotateY()
        {
            base.RotateY();
            _rotations.Add(Axis.Y);
            CornersChanged();
        }

        public override void RotateZ()
        {

            base.RotateZ();
            _rotations.Add(Axis.Z);
            CornersChanged();
        }

        /// <summary>
        /// Every Rel* setter moves the container through here, so _moveVector ends up holding the
        /// last such shift.
        /// </summary>
        public override void Move(SpacePoint vector)
        {
            base.Move(vector);
            _moveVector = vector;
        }
        
        /// <summary>
        /// The getter computes the corner from _OriginalCenter and _OriginalDimensions. The setter
        /// moves the whole container by the difference between the requested corner and the current
        /// one. Example: current corner (0,0,0), requested (5,0,0) gives a move of (5,0,0).
        /// </summary>
        public SpacePoint RelLeftFrontBottom
        {
            get
            {
                return getRelLeftFrontBottom();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelLeftFrontBottom);
                Move(vector);
            }
        }
        
        /// <summary>
        /// Same get/move scheme as RelLeftFrontBottom, for the right-front-bottom corner; Close
        /// places the side sub-container at it.
        /// </summary>
        public SpacePoint RelRightFrontBottom 
        { 
            get
            {
                return getRelRightFrontBottom();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelRightFrontBottom);
                Move(vector);
            }
        }
        /// <summary>
        /// Same scheme for the left-rear-bottom corner; Close anchors the back sub-container here.
        /// </summary>
        public SpacePoint RelLeftRearBottom 
        { 
            get
            {
                return getRelLeftRearBottom();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelLeftRearBottom);
                Move(vector);
            }
        }
        public SpacePoint RelRightRearBottom { 
            get
            {
                return getRelRightRearBottom();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelRightRearBottom);
                Move(vector);
            }
        }
        
        /// <summary>
        /// Same scheme for the left-front-top corner; Close anchors the top sub-container here and
        /// MovePacketsToUpSideIfPossible lifts packets to its Z.
        /// </summary>
        public SpacePoint RelLeftFrontTop 
        { 
            get
            {
                return getRelLeftFrontTop();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelLeftFrontTop);
                Move(vector);
            }
        }
        public SpacePoint RelRightFrontTop 
        { 
            get
            {
                return getRelRightFrontTop();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelRightFrontTop);
                Move(vector);
            }
        }
        public SpacePoint RelLeftRearTop 
        { 
            get
            {
                return getRelLeftRearTop();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelLeftRearTop);
                Move(vector);
            }
        }
        public SpacePoint RelRightRearTop 
        { 
            get
            {
                return getRelRightRearTop();
            }
            set
            {
                // compute the vector
                SpacePoint vector = getDiff(value, RelRightRearTop);
                Move(vector);
            }
        }

        /// <summary>
        /// Read from the constructor snapshot. AddPacket and Close size the row and the
        /// sub-containers from these values, not from the current Length/Width/Height.
        /// </summary>
        public float OriginalLength { 
            get {
                return _OriginalDimensions.Length;
            }
        }
        public float OriginalWidth { 
            get {
                return _OriginalDimensions.Width;
            }
        }
        public float OriginalHeight { 
            get {
                return _OriginalDimensions.Height;
            }
        }

        /// <summary>
        /// Treats the point as an offset from this container's centre, rotates it through the
        /// recorded rotations, then adds the centre. Example: with no rotations and centre
        /// (10,0,0), the point (5,2,1) maps to (15,2,1).
        /// </summary>
        public SpacePoint RelToParent(SpacePoint point)
        {
            Dimensions pointAfterRotation = ApplyRotations(new Dimensions(point.X, point.Y, point.Z));
            return new SpacePoint(Center.X + pointAfterRotation.Length, Center.Y + pointAfterRotation.Width, Center.Z + pointAfterRotation.Height);
        }

        /// <summary>
        /// Dimensions have no position, so only the rotations are applied and the centre is not
        /// added.
        /// </summary>
        public Dimensions RelToParent(Dimensions ownDimensions)
        {
            return ApplyRotations(ownDimensions);
        }


        public SpacePoint RelToAbsolute(SpacePoint point)
        {
            return RelToAbsolute(point, true);
        }

        /// <summary>
        /// When isRelative is false the point is taken as already in this container's parent frame,
        /// and only the ancestors are applied. Each ancestor's RelToParent lifts the point one
        /// level, until a container with no parent is reached.
        /// </summary>
        public SpacePoint RelToAbsolute(SpacePoint point, bool isRelative)
        {
            SpacePoint retVal = point;
            if (isRelative)
                retVal = RelToParent(retVal);
            IContainer parent = ParentContainer;
            while (parent != null)
            {
                retVal = parent.RelToParent(retVal);
                parent = parent.ParentContainer;
            }

            return retVal;
        }

        /// <summary>
        /// Rotates the dimensions through this container and then each ancestor. Sizes may swap
        /// between axes, but no offset is added.
        /// </summary>
        public Dimensions RelToAbsolute(Dimensions dimensions)
        {
            Dimensions retVal = RelToParent(dimensions);
            IContainer parent = ParentContainer;
            while (parent != null)
            {
                retVal = parent.RelToParent(retVal);
                parent = parent.ParentContainer;
            }

            return retVal;
        }
       #endregion

        #region Private methods
        /// <summary>
        /// The relative corner helpers pass the snapshot centre and dimensions to the base corner
        /// functions, so the results describe the container's original extent.
        /// </summary>
        private SpacePoint getRelLeftFrontBottom()
        {
            return getLeftFrontBottom(_OriginalCenter, _OriginalDimensions );
        }

        private SpacePoint getRelRightFrontBottom()
        {
            return getRightFrontBottom(_OriginalCenter, _OriginalDimensions );

        }
        private SpacePoint getRelLeftRearBottom()
        {
            return getLeftRearBottom(_OriginalCenter, _OriginalDimensions);
        }
        private SpacePoint getRelRightRearBottom()
        {
            return getRightRearBottom(_OriginalCenter, _OriginalDimensions);
        }
        private SpacePoint getRelLeftFrontTop()
        {
            return getLeftFrontTop(_OriginalCenter, _OriginalDimensions);
        }
        private SpacePoint getRelRightFrontTop()
        {
            return getRightFrontTop(_OriginalCenter, _OriginalDimensions);
        }
        private SpacePoint getRelLeftRearTop()
        {
            return getLeftRearTop(_OriginalCenter, _OriginalDimensions);
        }
        private SpacePoint getRelRightRearTop()
        {
            return getRightRearTop(_OriginalCenter, _OriginalDimensions);
        }
                 
        #endregion

        #region Placing methods

        /// <summary>
        /// Returns the live list, not a copy. Close adds to it and sorts it, and the sub-container
        /// search walks it in that order.
        /// </summary>
        public List<IContainer> Containers
        {
            get
            {
                return _Containers;
            }
        }

        /// <summary>
        /// Only the packets placed directly in this container; AllPackets also includes those of
        /// sub-containers.
        /// </summary>
        public List<IPlacedPacket> Packets
        {
            get
            {
                return _Packets;
            }

        }

        /// <summary>
        /// Builds a new list on each call by walking the whole sub-container tree. Weight and
        /// FilledVolume therefore re-walk the tree every time they are read.
        /// </summary>
        public List<IPlacedPacket> AllPackets
        {
            get
            {
                List<IPlacedPacket> retVal = new List<IPlacedPacket>();
                retVal.AddRange(_Packets);
                foreach(IContainer c in Containers)
                {
                    retVal.AddRange(c.AllPackets);
                }
                return retVal;
            }

        }
        /// <summary>
        /// True only when this container and all its descendants hold no packets, so a container
        /// that has sub-containers but no packets is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (_Packets.Count > 0)
                    return false;
                foreach (IContainer c in Containers)
                {
                    if (!c.IsEmpty)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        ///  Determines if the deepest container was closed, i.e. never can be packed anymore during multilevel folding
        /// </summary>
        public bool IsClosed
        {
            // The setter is protected; SetIsClosed and Close are the ways it becomes true from
            // inside this class.
            get
            {
                return _isClosed;
            }
            protected set
            {
                _isClosed = value;
            }
        }

        /// <summary>
        /// Determines if this An all its containers are closed
        /// </summary>
        public bool IsFinished
        {
            // Closed and every sub-container finished. A closed container with no sub-containers
            // counts as finished, because TrueForAll on an empty list returns true.
            get
            {
                if (IsClosed)
                {
                    return Containers.TrueForAll(item => item.IsFinished);

                }
                return false;
            }
        }

        public float FilledVolume { get { return getFilledVolume(); } }

        /// <summary>
        /// A zero or negative volume reports 100, so such a container counts as full. Example: 250
        /// filled of a volume of 1000 gives 25.
        /// </summary>
        public double FilledVolumePercentage
        {
            get
            {
                if (this.Volume > 0)
                    return 100 * FilledVolume / Volume;
                else
                    return 100;

            }
        }

        public double Weight => getWeight();

        /// <summary>
        /// Each packet is cast to IBoxWithWeight, so a packet that does not implement it throws
        /// InvalidCastException here.
        /// </summary>
        private double getWeight()
        {
            double weight = 0;
            foreach (IPacket packet in AllPackets)
            {
                weight += ((IBoxWithWeight)packet).Weight;

            }
            return weight;
        }

        /// <summary>
        /// Set when the first packet of the row is placed standing on its height. Later packets in
        /// the row then also stand, provided their length fits the container height.
        /// </summary>
        private bool _startedOnHeight = false;
        /// <summary>
        /// Places one packet in the main row, or forwards it to a sub-container once this container
        /// is closed, and returns whether it was placed anywhere. Random decisions may choose
        /// on-edge, lengthwise or standing placement first. Otherwise the fixed fallbacks are tried
        /// in order: variation1, variation2, then lengthwise. If none fits, the container is closed
        /// and the packet goes to a sub-container.
        /// </summary>
        internal bool AddPacket(IPacket packet, FoldingContext context)
        {
            bool isFirstPacket = false;
            // Only the first packet resets the remaining length; later calls keep the running
            // value.
            if (_Packets.Count == 0)
            {
                isFirstPacket = true;
                // The remaining length is kept net of the gap before the next packet.
                _remainingLength = OriginalLength - context.Options.SpacesBetweenPacking;
            }

            // Closing is decided before placing. A packet whose height exceeds the remaining
            // length closes the row. Otherwise, when less than half the width is left, a decision
            // weighted 20 may close it early.
            if (IsClosed==false)
            {
                // try to close
                if (packet.Height > _remainingLength )
                    Close(context);
                else
                // the remaining length is small and left space is small, so maybe close it            
                if (_remainingLength < Width/2)
                {
                    bool choice = context.GetNextBoolDecisionValue(20, DecisionType.UnfinishMainRow);
                    if (choice)
                        Close(context);
                }
            }

            // A container closed now or earlier takes nothing more in its row; the packet goes
            // down to the sub-containers.
            if (IsClosed)
            {
                return AddToSubContainer(packet,context);
            }



            // Right-front-bottom corner of the last packet, or the container's own
            // left-front-bottom corner when the row is empty. One gap is then added along X.
            SpacePoint firstFree = getFirstFreeFrontBottomPosition();
            firstFree.X += context.Options.SpacesBetweenPacking;
            
            PlacedPacket pp = new PlacedPacket(packet);
            pp.SortSizes();
            // three variations
            bool variation1 = pp.Length <= OriginalWidth && pp.Width <= OriginalHeight && pp.Height <= _remainingLength;
            // variation1 puts the length across the container width, the width upward and the
            // height along the row. variation2 does the same but puts the height upward and the
            // width along the row. longCheck lays the length along the row.
            bool variation2 = pp.Length <= OriginalWidth && pp.Height <= OriginalHeight && pp.Width <= _remainingLength;
            bool longCheck = pp.Length <= _remainingLength;
            // True when the packet's length fits within the container height, so the packet can
            // stand with its length upward.
            bool tooHigh = pp.Length <= Height;
            bool added2 = false;
            if (context.Options != null)
            {
                // Two decisions weighted 70 and 10 choose between on-edge and lengthwise
                // placement. Both are drawn before any branch, so the decision sequence keeps the
                // same shape whichever branch runs.
                bool randomOnCant = context.GetNextBoolDecisionValue(70, DecisionType.OnCant);
                bool randomLengthWise = context.GetNextBoolDecisionValue(10, DecisionType.LengthWise);
                // Once the first packet is placed standing on its height, every later packet in
                // this row that is not too high also uses axis Z.
                bool startOnHeightNow = tooHigh && (_startedOnHeight || (isFirstPacket && context.GetNextBoolDecisionValue(20, DecisionType.FirstHeightWise)));
                if (startOnHeightNow && isFirstPacket)
                    _startedOnHeight = true;
                // Not standing. Without the lengthwise decision, the packet is placed on Y only
                // when on-edge was not chosen and variation2 fits. With it, the length must fit
                // the remaining row; otherwise nothing is placed here and the fallback chain
                // decides.
                if (startOnHeightNow == false)
                {
                    if (randomLengthWise == false)
                    {
                        if (randomOnCant == false && variation2)
                        {
                            pp.Place(Axis.Y, Corner.LeftFrontBottom, firstFree, false, this);
                            _Packets.Add(pp);
                            added2 = true;
                        }
                    }
                    else if (longCheck)
                    {
                        // The on-edge flag is set only when the packet's width fits within the
                        // container height.
                        if (pp.Width <= OriginalHeight)
                            pp.Place(Axis.X, Corner.LeftFrontBottom, firstFree, true, this);
                        else
                            pp.Place(Axis.X, Corner.LeftFrontBottom, firstFree, false, this);

                        _Packets.Add(pp);
                        added2 = true;
                    }
                }
                else
                {
                    // Standing on Z: the lengthwise variant needs the width to fit in the
                    // remaining row, the other needs the height to fit in the row and the width to
                    // fit across.
                    if (randomLengthWise && pp.Width <= _remainingLength)
                    {
                        // lengthwise
                        pp.Place(Axis.Z, Corner.LeftFrontBottom, firstFree, true, this);
                        added2 = true;

                    }
                    else
                        if (pp.Height <= _remainingLength && pp.Width <= OriginalWidth)
                    {
                        pp.Place(Axis.Z, Corner.LeftFrontBottom, firstFree, false, this);
                        added2 = true;
                    }
                    if (added2)
                        _Packets.Add(pp);
                }
            }
            // Fixed fallback when no decision-driven placement happened, or when options are
            // missing: variation1, then variation2, then lengthwise.
            if (!added2)
            {
                if (variation1)
                {
                    pp.Place(Axis.Y, Corner.LeftFrontBottom, firstFree, true, this);
                    _Packets.Add(pp);
                }
                else
                  if (variation2)
                {
                    pp.Place(Axis.Y, Corner.LeftFrontBottom, firstFree, false, this);
                    _Packets.Add(pp);
                }
                else
                    // this option (fit lengthwise) is done after lengthwise test - previous if
                    if (longCheck)
                {
                    // two variations
                    if (pp.Width <= OriginalHeight)
                        pp.Place(Axis.X, Corner.LeftFrontBottom, firstFree, true, this);
                    else
                        pp.Place(Axis.X, Corner.LeftFrontBottom, firstFree, false, this);
                    _Packets.Add(pp);
                }
                else
                {
                    // try fit to rest of container
                    if (!IsClosed)
                    {
                        Close(context);
                        if (Containers.Count > 0)
                        {
                            return AddToSubContainer(packet, context);
                        }
                    }
                    return false;
                }
            }

            // Uses up the placed packet's length plus one gap, and grows the width and height
            // maxima that Close uses. Example: remaining 68, length 20, gap 1 leaves 47.
            float gap = context.Options.SpacesBetweenPacking;
            _remainingLength -= pp.Length + gap;
            if (pp.Width > _maxWidth)
                _maxWidth = pp.Width;
            if (pp.Height > _maxHeight)
                _maxHeight = pp.Height;
            IPlacedPacket packetAbs = pp.GetBoxInAbsoluteCoordinates() as IPlacedPacket;
            return true;
        }

        /// <summary>
        /// Casts the container to IPlacedBox, reads the named corner and returns a new SpacePoint
        /// built from it. The cast throws if the container is not an IPlacedBox.
        /// </summary>
        protected static SpacePoint getCorner(IContainer container, Corner corner)
        {
            IPlacedBox box = (IPlacedBox)container;
            SpacePoint point = box.RightRearTop;
            switch (corner)
            {
                case Corner.RightRearTop:
                    point = box.RightRearTop;
                    break;
                case Corner.RightFrontTop:
                    point = box.RightFrontTop;
                    break;
                case Corner.LeftFrontTop:
                    point = box.LeftFrontTop;
                    break;
                case Corner.LeftRearTop:
                    point = box.LeftRearTop;
                    break;
                case Corner.RightRearBottom:
                    point = box.RightRearBottom;
                    break;
                case Corner.RightFrontBottom:
                    point = box.RightFrontBottom;
                    break;
                case Corner.LeftFrontBottom:
                    point = box.LeftFrontBottom;
                    break;
                case Corner.LeftRearBottom:
                    point = box.LeftRearBottom;
                    break;
            }
            return new SpacePoint(point);
        }

        /// <summary>
        /// Optional; while it is null, nothing is logged.
        /// </summary>
        internal Logger Logger { get; set; }

        /// <summary>
        /// Writes only when a logger is attached. Callers check Logger themselves before calling,
        /// so the interpolated messages are not built when logging is off.
        /// </summary>
        private void Log(string message)
        {
            if (this.Logger != null)
                this.Logger.Write(message);
        }

        #region FillFromCorner

        /// <summary>
        /// Tries to place the packets from container starting with given corner. If the corner is opposite it tries to its
        /// opposite corner etc.
        /// </summary>
        /// <param name="packetList"></param>
        /// <param name="canMovePackets"></param>
        /// <param name="initialCorner"></param>
        /// <param name="context"></param>
        /// <returns>the packets that could not be placed</returns>
        internal List<IPacket> PlacePacketsFromCorner(PacketList packetList, bool canMovePackets, Corner initialCorner, FoldingContext context)
        {
            // Starts as a reversed copy of packetList and is walked from the end, so packets are
            // tried in packetList order. Placed packets are removed and the rest are returned.
            List<IPacket> unplacedPackets = new List<IPacket>();
            // Switches MaxUsedLength from the row remainder to _MaxUsedLength, which
            // TryPlaceInPoint updates.
            FillingMethod = EnumFillingMethod.FillFromCorner;
            // One list per octant around the container centre. It is filled only when UseQuadrants
            // is on, and then limits collision tests to the octants a packet touches.
            List<PlacedPacket>[] boxesInQuadrant = InitBoxesInQuadrants();
            InitialPoint = getCornerPoint(initialCorner);
            Axis mainSortAxis = Axis.Z;
            // When existing packets may be rearranged, a sort axis is drawn, and this row and the
            // back container's row are re-laid sorted by that dimension. The top and side
            // containers are sorted by width and height respectively and pushed to the front side.
            if (canMovePackets)
            {
                mainSortAxis = context.GetNextAxisDecisionValue(Axis.Z, DecisionType.Orientation);

                switch(mainSortAxis)
                {

                    case Axis.X:

                        SortPacketsByLength();
                        break;
                    case Axis.Y:
                        SortPacketsByWidth();
                        break;
                    case Axis.Z:
                        SortPacketsByHeight();

                        break;
                }
                if (this.BackContainer!=null && (this.BackContainer is Container))
                {
                    Container c = BackContainer as Container;
                    switch (mainSortAxis)
                    {

                        case Axis.X:

                            c.SortPacketsByLength();
                            break;
                        case Axis.Y:
                            c.SortPacketsByWidth();
                            break;
                        case Axis.Z:
                            c.SortPacketsByHeight();

                            break;
                    }
                }
                // sort the packets in other containers
                if (TopContainer != null && !TopContainer.IsEmpty)
                {
                    Container c = TopContainer as Container;
                    c.SortPacketsByWidth();
                    c.MovePacketsToFrontSide();
                }
                if (SideContainer != null && !SideContainer.IsEmpty)
                {
                    Container c = SideContainer as Container;
                    c.SortPacketsByHeight();
                    c.MovePacketsToFrontSide();
                }
            }
            // Placing starts at the chosen corner of the usable inner space, which is this
            // container when there is no inner box.
            SpacePoint initialPoint= getCorner(InnerContainer, initialCorner);
            // With PreferXYAxis the list keeps points ordered by ascending Z, so lower points are
            // tried first.
            PlacingPointList placingPoints = new PlacingPointList(context.Options.PreferXYAxis);
            bool startFromTwoCorners = context.Options.StartFromTwoCorners;
            // StartFromTwoCorners only allows the second start corner; a decision weighted 50
            // chooses whether it is used this time.
            if (startFromTwoCorners)
            {
                startFromTwoCorners = context.GetNextBoolDecisionValue(50, DecisionType.AddOppositeCorner);
            }
            Corner oppositeCornerHorizontally = getOppositeCornerHorizontally(initialCorner);
            // The horizontally opposite corner is added before the main one. In an unsorted list
            // it is therefore tried first; in a Z-sorted list both end up at the same Z position.
            if (startFromTwoCorners)
            {
                SpacePoint secondPoint = getCorner(InnerContainer, oppositeCornerHorizontally);
                placingPoints.Add(secondPoint, oppositeCornerHorizontally, "-0");

            }
            placingPoints.Add(initialPoint, initialCorner, "0");
            
            // Step signs for the new points. Points from the main corner grow away from it, and
            // points from the opposite corner grow the other way.
            Direction3D straitDirection = GetDirectionsFromCorner(initialCorner);
            Direction3D oppositeDirection = GetDirectionsFromCorner(oppositeCornerHorizontally);
            
            // Packets already in the tree are collected so new placements avoid them.
            // allPlacedBoxes also counts them toward MaxCount.
            List<IPlacedPacket> allPlacedPackets = AllPacketsInContainerCoordinates;
            PlacedBoxList allPlacedBoxes = new PlacedBoxList(allPlacedPackets.Cast<IPlacedBox>().ToList());

            // In distance mode the list-based CanPlacePacketAt walks this list from its end and
            // stops early. It depends on this order from the starting corner.
            if (context.Options.UseDistanceFromInitPoint)
                allPlacedBoxes.SortByMaxDistance(InitialPoint);

            // A decision weighted 20 swaps the first two packets before the main loop.
            bool takeFirstFromList = context.GetNextBoolDecisionValue(20, DecisionType.TakeNext);
            if (takeFirstFromList && packetList.Count > 1)
            {
                IPacket first = packetList[0];
                packetList.RemoveAt(0);
                packetList.Insert(1, first);
            }
            unplacedPackets.AddRange(packetList);
            unplacedPackets.Reverse();

            // packet of the smallest dimensions, used to find inaccessible points
            IBox minimalSize = GetMinSize(unplacedPackets);
            // Probe packet built from the smallest sides of all unplaced packets. A point where
            // even this probe cannot be placed is dropped as inaccessible.
            Packet minimalPacket = new Packet("minimal", minimalSize.Length, minimalSize.Width, minimalSize.Height, 0f, true);
            PlacedPacket minimalPlacedPacket = new PlacedPacket(minimalPacket);

            // Counts placements so that point elimination runs only every
            // PointsEliminationFrequency placements.
            int pointsEliminate = 0;
            PlacedPacketAtPointList placedList = new PlacedPacketAtPointList();

            // Each pass places at most one packet and then drops points at which every remaining
            // packet was already tested. The loop ends after a pass that places nothing.
            while (true)
            {
                bool placed = false;

                for (int i = unplacedPackets.Count - 1; i >= 0; i--)
                {
                    // A decision weighted 30 skips the current packet, so the packet after it in
                    // packetList order is tried first. The skipped one stays in the list.
                    if (i > 0)
                    {
                        bool takeNext = context.GetNextBoolDecisionValue(30, DecisionType.TakeNext);
                        if (takeNext)
                            i--;
                    }
                    // The cap counts packets that were already present as well as new ones.
                    // Reaching it returns the rest unplaced at once.
                    if (context.Options.MaxCount > 0 && allPlacedBoxes.Count == context.Options.MaxCount)
                        return unplacedPackets;
                    IPacket packetP = unplacedPackets[i];
                    PlacedPacket pp = new PlacedPacket(packetP);
                    pp.InitialPoint = InitialPoint;
                    pp.InitialCornerOfContainer = initialCorner;

                    bool placedP = false;
                    // Holds a point index set aside by point switching, or -1 when none is
                    // pending.
                    int j = -1;
                    for (int index = 0; index < placingPoints.Count; index++)
                    {
                        int index2 = index;
                        // used best quality to gain some speed
                        // or used at random
                        if (context.Options.UsePointsSwitching && index < placingPoints.Count-1 && j == -1)
                        {
                            // number of testing at a point determines how many options is generated 
                            // for lower count of points increase it to 50
                            int percentNext = 20;
                            // With fewer than 10 points, the chance of the switch decision rises
                            // from 20 to 50.
                            if (placingPoints.Count < 10)
                                percentNext = 50;
                            bool tryNext = context.GetNextBoolDecisionValue(percentNext, DecisionType.TryNextPoint);
                            if (tryNext)
                            {
                                j = index;
                                index2 = index++;
                            }
                        }
                        else
                            if (j != -1)
                        {
                            // second try of the first attempt
                            index2 = j;
                            j = -1;
                        }
                        // On success the packet is taken out of the unplaced list and added to
                        // allPlacedBoxes, so later checks in the list mode see it.
                        placedP = TryPlaceInPoint(packetP, pp, placingPoints, index2, oppositeCornerHorizontally, straitDirection, oppositeDirection, allPlacedBoxes, placedList, context, boxesInQuadrant);
                        if (placedP)
                        {
                            placed = true;
                            unplacedPackets.RemoveAt(i);
                            // add to placed boxes
                            allPlacedBoxes.Add(pp);

                            break;
                        }
                    }

                    if (placedP)
                    {
                        pointsEliminate++;
                        // Every PointsEliminationFrequency placements, points where not even the
                        // minimal probe packet fits are pruned, keeping the point list short.
                        if (context.Options.EliminateInaccessiblePoints && pointsEliminate == context.Options.PointsEliminationFrequency)
                        {
                            pointsEliminate = 0;
                            RemoveInaccessiblePoints(context, boxesInQuadrant, placingPoints, oppositeCornerHorizontally, straitDirection, oppositeDirection, allPlacedBoxes, minimalPlacedPacket);

                        }
                    }

                    if (placedP)
                        break;
                }

                if (!placed)
                    break;

                // A point where every remaining packet has already been tested cannot take
                // anything new, so it is removed before the next pass.
                if (unplacedPackets.Count > 0)
                    placingPoints.RemoveAllTested(unplacedPackets);
            }

           return unplacedPackets;
        }

        /// <summary>
        /// Tries one packet at one placing point. On success the packet is placed and recorded, the
        /// used extents and octant lists are updated, and the point is replaced by up to three new
        /// points. Each new point is offset along one axis by the packet's size plus a gap, in the
        /// direction that leads away from the start corner.
        /// </summary>
        private bool TryPlaceInPoint(IPacket packet, PlacedPacket placedPacket, PlacingPointList placingPoints, int selectedPointIndex, Corner oppositeCorner, Direction3D straitDirection, Direction3D oppositeDirection, PlacedBoxList allPlacedBoxes
            , PlacedPacketAtPointList placedList, FoldingContext context, List<PlacedPacket>[] boxesInQuadrants)
        {
            PlacingPoint pm = placingPoints[selectedPointIndex];
            bool success = false;

            SpacePoint placingPoint = pm.Point;
            Corner placingCorner = pm.Corner;
            bool wasChecked = false;
            // After this line wasChecked means "not yet tested here". A packet already tested at
            // this point is skipped without a new attempt.
            wasChecked = !pm.WasChecked(packet);
            Axis axis = Axis.X;
            bool onCant = false;
            if (wasChecked)
            {
                // The point is marked before the test, so a failed attempt is not repeated at this
                // point in later passes.
                pm.SetChecked(packet);
                context.PlacePacketAttempt++;

                if (Logger != null)
                    Log($"..{context.PlacePacketAttempt}: Trying place packet \"{packet.Name}\" at point {pm.Name} [{pm.Point.ToString()}]");

                // The check depends on UseQuadrants. Only the octant version reports the chosen
                // axis and on-edge flag; otherwise the log shows X and false.
                if (!context.Options.UseQuadrants)
                    wasChecked = CanPlacePacketAt(placedPacket, pm, placingCorner, allPlacedBoxes, context);
                else
                    wasChecked = CanPlacePacketAt(placedPacket, pm, placingCorner, boxesInQuadrants, context, false, out axis, out onCant);
            }
            if (wasChecked)
            {
                placedPacket.Place(Axis.X, placingCorner, placingPoint, false, false, this);
                if (Logger != null)
                    Log($"Packet \"{placedPacket.Name}\" placed at point {pm.Name}: [{placingPoint.ToString()}], Center: [{placedPacket.Center.ToString()}], LeftRearBottom: [{placedPacket.LeftRearBottom.ToString()}], axis: {axis.ToString()}, onCant: {onCant.ToString()}, Length: {placedPacket.Length}, Width: {placedPacket.Width}, Height: {placedPacket.Height}");

                Packets.Add(placedPacket);

                // Keeps the pairing of point and packet for the Names debug output.
                placedList.Add(pm, placedPacket);

                // Treats packet coordinates as relative to the container centre and turns each
                // maximum into a distance from the low wall. Example: length 100 and packet MaxX
                // 20 give 70.
                if (Length / 2 + placedPacket.MaxX > MaxUsedLength)
                    MaxUsedLength = placedPacket.MaxX + Length / 2;
                if (Width / 2 + placedPacket.MaxY > MaxUsedWidth)
                    MaxUsedWidth = placedPacket.MaxY + Width / 2;
                if (Height / 2 + placedPacket.MaxZ > MaxUsedHeight)
                    MaxUsedHeight = placedPacket.MaxZ + Height / 2;

                if (context.Options.UseQuadrants)
                {
                    // The placed packet is added to every octant list that one of its corners
                    // falls in, so later tests in any of those octants see it.
                    bool[] affectedQuadrants = getAffectedQuadrants(placedPacket);
                    List<List<PlacedPacket>> packetsToAdd = getPacketsInQuadrants(boxesInQuadrants, affectedQuadrants);
                    foreach (List<PlacedPacket> list in packetsToAdd)
                    {
                        list.Add(placedPacket);
                    }
                }
                // Points taken from the opposite corner grow in that corner's directions; all
                // others use the main corner's directions.
                int newPointDY = straitDirection.dY;
                int newPointDX = straitDirection.dX;
                int newPointDZ = straitDirection.dZ;
                if (placingCorner == oppositeCorner)
                {
                    newPointDY = oppositeDirection.dY;
                    newPointDX = oppositeDirection.dX;
                    newPointDZ = oppositeDirection.dZ;

                }
                float space = context.Options.SpacesBetweenPacking;
                SpacePoint newPointX = new SpacePoint(placingPoint.X + newPointDX * (placedPacket.Length + space), placingPoint.Y, placingPoint.Z);

                // create a new point next to the placed packet
                PlacingPoint newPlacingPointX = new PlacingPoint();
                newPlacingPointX.Point = newPointX;
                newPlacingPointX.Name = packet.Name + "X";
                newPlacingPointX.Corner = placingCorner;
                // The used point is removed first, so the new X point can take its index and be
                // tried in the same position.
                placingPoints.RemoveAt(selectedPointIndex);

                SpacePoint newPointY = new SpacePoint(placingPoint.X, placingPoint.Y + newPointDY * (placedPacket.Width + space), placingPoint.Z);

                SpacePoint newPointZ = new SpacePoint(placingPoint.X, placingPoint.Y, placingPoint.Z + newPointDZ * (placedPacket.Height + space));
                // The X point is kept when it is below the inner container's MaxX while growing
                // forward, or when it is above MinX.
                if ((newPointDX > 0 && newPointX.X < InnerContainer.MaxX) || newPointX.X > MinX)
                {

                    placingPoints.Insert(selectedPointIndex, newPlacingPointX);
                    if (Logger != null)
                        Log($"..Added new point \"{newPlacingPointX.Name}\" at [{newPlacingPointX.Point.ToString()}]");

                }
                if ((newPointDY > 0 && newPointY.Y < InnerContainer.MaxY) || newPointY.Y > MinY)
                {
                    // The Y and Z points are added through the list's Add, which places them by Z
                    // when the list is sorted.
                    placingPoints.Add(newPointY, placingCorner, packet.Name + "Y");
                    if (Logger != null)
                        Log($"..Added new point \"{packet.Name + "Y"}\" at [{newPointY.ToString()}]");

                }
                if ((newPointDZ > 0 && newPointZ.Z < InnerContainer.MaxZ) || newPointZ.Z > MinZ)
                {

                    placingPoints.Add(newPointZ, placingCorner, packet.Name + "Z");
                    if (Logger != null)
                        Log($"..Added new point \"{packet.Name + "Z"}\" at [{newPointZ.ToString()}]");
                }

                success = true;
            }
            return success;
        }

        /// <summary>
        /// Walks the points from the end so that removals do not shift indices not yet visited. A
        /// point is dropped when it lies within one unit of the wall it grows toward, or when the
        /// minimal probe cannot be placed there in any orientation.
        /// </summary>
        private void RemoveInaccessiblePoints(FoldingContext context, List<PlacedPacket>[] boxesInQuadrants, PlacingPointList placingPoints, Corner oppositeCorner, Direction3D straitDirection, Direction3D oppositeDirection, PlacedBoxList allPlacedBoxes, PlacedPacket minPlacedPacket)
        {
            for (int i = placingPoints.Count - 1; i >= 0; i--)
            {
                PlacingPoint pm = placingPoints[i];

                SpacePoint placingPoint = pm.Point;
                Corner placingCorner = pm.Corner;
                int nextPointY = straitDirection.dY;
                int nextPointX = straitDirection.dX;
                int nextPointZ = straitDirection.dZ;
                if (placingCorner == oppositeCorner)
                {
                    nextPointY = oppositeDirection.dY;
                    nextPointX = oppositeDirection.dX;
                    nextPointZ = oppositeDirection.dZ;
                }
                bool toRemove = false;
                // Example: growing in +X with MaxX 50, a point at X 49.5 is removed, because 49.5
                // is at least 49.
                if ((nextPointX == 1 && placingPoint.X >= MaxX - 1) ||
                    (nextPointX == -1 && placingPoint.X <= MinX + 1) ||
                    (nextPointY == 1 && placingPoint.Y >= MaxY - 1) ||
                     (nextPointY == -1 && placingPoint.Y <= MinY + 1) ||
                     (nextPointZ == 1 && placingPoint.Z >= MaxZ - 1) ||
                     (nextPointZ == -1 && placingPoint.Z <= MinZ + 1)
                    )
                    toRemove = true;

                if (!toRemove)
                {
                    bool canPlaceLast = false;
                    if (!context.Options.UseQuadrants)
                        canPlaceLast = CanPlacePacketAt(minPlacedPacket, pm, placingCorner, allPlacedBoxes, context);
                    else
                        canPlaceLast = CanPlacePacketAt(minPlacedPacket, pm, placingCorner, boxesInQuadrants, context, true);

                    if (!canPlaceLast)
                    {
                        toRemove = true;
                        string conflictPacketName = string.Empty;
                        string conflictPacketCenter = string.Empty;
                        string conflictPacketLRB = string.Empty;
                        // The conflicting packet's data is collected only for the log message.
                        if (context.affectedPacket != null && (context.affectedPacket is PlacedPacket))
                        {
                            conflictPacketName = (context.affectedPacket as PlacedPacket).Name;
                            conflictPacketCenter = context.affectedPacket.Center.ToString();
                            conflictPacketLRB = context.affectedPacket.LeftRearBottom.ToString();
                        }
                        if (Logger != null)
                            Log($"..removing point \"{pm.Name}\" [{pm.Point.ToString()}] as inaccessible, minimal packet intersects with packet \"{conflictPacketName}\" (center: [{conflictPacketCenter}], LeftRearBottom: [{conflictPacketLRB}]))");
                    }
                }

                if (toRemove)
                    placingPoints.RemoveAt(i);

            }
        }

        /// <summary>
        /// Flips left/right and front/rear but keeps top/bottom, for example LeftFrontBottom to
        /// RightRearBottom. Any other value is returned unchanged.
        /// </summary>
        private Corner getOppositeCornerHorizontally(Corner corner)
        {
            switch (corner)
            {
                case Corner.LeftFrontBottom:
                    return Corner.RightRearBottom;
                case Corner.LeftFrontTop:
                    return Corner.RightRearTop;
                case Corner.LeftRearBottom:
                    return Corner.RightFrontBottom;
                case Corner.LeftRearTop:
                    return Corner.RightFrontTop;
                case Corner.RightFrontBottom:
                    return Corner.LeftRearBottom;
                case Corner.RightFrontTop:
                    return Corner.LeftRearTop;
                case Corner.RightRearBottom:
                    return Corner.LeftFrontBottom;
                case Corner.RightRearTop:
                    return Corner.LeftFrontTop;
                default:
                    return corner;
            }

        }

        /// <summary>
        /// Minimises the longest, middle and shortest side separately over all packets. Example:
        /// 10x4x2 and 6x6x1 give longest 6, middle 4 and shortest 1, so Box(6,4,1). For an empty
        /// list all three stay float.MaxValue.
        /// </summary>
        private IBox GetMinSize(IEnumerable<IBox> list)
        {
            float maxBig = float.MaxValue;
            float minSmallest = maxBig;
            float minAvgBigAndSmallest = maxBig;
            float minBig = maxBig;
            foreach (IPacket packet in list)
            {
                float maxbig = Math.Max(packet.Length, Math.Max(packet.Width, packet.Height));
                if (maxbig < minBig)
                    minBig = maxbig;

                float minSmallestP = Math.Min(packet.Length, Math.Min(packet.Width, packet.Height));
                if (minSmallestP < minSmallest)
                    minSmallest = minSmallestP;

                // The middle side is the sum of all sides minus the longest and the shortest. With
                // equal sides it equals one of them; for example, 4x4x2 gives a middle of 4.
                float avgBigAndSmallest = packet.Length + packet.Width + packet.Height - maxbig - minSmallestP;
                // When Width or Height lies strictly between the shortest and longest side it is
                // used directly. Otherwise the sum formula above applies, which covers equal
                // sides.
                if (packet.Width < maxbig && packet.Width > minSmallestP)
                    avgBigAndSmallest = packet.Width;
                else
                if(packet.Height> minSmallestP && packet.Height< maxbig)
                    avgBigAndSmallest = packet.Height;

                if (avgBigAndSmallest < minAvgBigAndSmallest)
                    minAvgBigAndSmallest = avgBigAndSmallest;

            }

            return new Box(minBig, minAvgBigAndSmallest, minSmallest, false);
        }

        /// <summary>
        /// Eight empty lists, one for each value getQuadrant can return (0 to 7).
        /// </summary>
        private static List<PlacedPacket>[] InitBoxesInQuadrants()
        {
            List<PlacedPacket>[] boxesInQuadrant = new List<PlacedPacket>[8];
            for (int i = 0; i < 8; i++)
            {
                boxesInQuadrant[i] = new List<PlacedPacket>();
            }

            return boxesInQuadrant;
        }

        /// <summary>
        /// Left corners step +X and right corners -X; rear corners step +Y and front corners -Y;
        /// bottom corners step +Z and top corners -Z. An unlisted corner gives (0,0,0).
        /// </summary>
        private static Direction3D GetDirectionsFromCorner(Corner corner)
        {

            int nextPointX = 0, nextPointY = 0, nextPointZ = 0;
            switch (corner)
            {
                case Corner.LeftFrontBottom:
                    nextPointX = 1;
                    nextPointY = -1;
                    nextPointZ = 1;
                    break;
                case Corner.LeftFrontTop:
                    nextPointX = 1;
                    nextPointY = -1;
                    nextPointZ = -1;
                    break;
                case Corner.LeftRearBottom:
                    nextPointX = 1;
                    nextPointY = 1;
                    nextPointZ = 1;
                    break;
                case Corner.LeftRearTop:
                    nextPointX = 1;
                    nextPointY = 1;
                    nextPointZ = -1;
                    break;
                case Corner.RightFrontBottom:
                    nextPointX = -1;
                    nextPointY = -1;
                    nextPointZ = 1;
                    break;
                case Corner.RightFrontTop:
                    nextPointX = -1;
                    nextPointY = -1;
                    nextPointZ = -1;
                    break;
                case Corner.RightRearBottom:
                    nextPointX = -1;
                    nextPointY = 1;
                    nextPointZ = 1;
                    break;
                case Corner.RightRearTop:
                    nextPointX = -1;
                    nextPointY = 1;
                    nextPointZ = -1;
                    break;
            }

            return new Direction3D(nextPointX, nextPointY, nextPointZ);

        }

        /// <summary>
        /// Convenience overload that drops the chosen axis and on-edge flag.
        /// </summary>
        public bool CanPlacePacketAt(PlacedPacket packet, PlacingPoint placePoint, Corner corner, List<PlacedPacket>[] packetsInQuadrants, FoldingContext context, bool randomDisabled)
        {
            Axis axis;
            bool onCant;
            return CanPlacePacketAt(packet, placePoint, corner, packetsInQuadrants, context, randomDisabled, out axis, out onCant);
        }

        /// <summary>
        /// Unless randomDisabled is set, draws an axis and an on-edge flag. The flag is weighted
        /// 50, or 20 when XY is preferred and the axis is not Z. Decisions needing validation are
        /// tested and, when they fail, the fixed combinations follow. Otherwise a usable decided
        /// orientation is placed directly, and an unusable one fails. With randomDisabled only the
        /// fixed list is tried.
        /// </summary>
        public bool CanPlacePacketAt(PlacedPacket packet, PlacingPoint placePoint, Corner corner, List<PlacedPacket>[] packetsInQuadrants, FoldingContext context, bool randomDisabled, out Axis axis, out bool onCant)
        {
            Axis decidedAxis = Axis.X;
            bool decidedOnCant = false;
            axis = decidedAxis;
            onCant = decidedOnCant;

            bool canPlaceTested = false;
            AxisDecision axisDecision = null;
            BoolDecision canDecision = null;
            if (context!=null && context.Options!=null && randomDisabled == false)
            {
                axisDecision = context.GetNextAxisDecision(Axis.X, DecisionType.Orientation);
                decidedAxis = axisDecision.UsedAxis;
                int percent = 50;
                if (context.Options.PreferXYAxis && decidedAxis != Axis.Z)
                    percent = 20;
                canDecision = context.GetNextBoolDecision(percent, DecisionType.OnCant);
                decidedOnCant = canDecision.UsedBoolValue;
                // Both decisions must need validation for the test to run; on success they are
                // marked validated and tagged with point and packet names.
                bool validate = axisDecision.NeedValidation && canDecision.NeedValidation;
                if (validate)
                {
                    bool canPlace = CanPlacePacketAt(packet, placePoint.Point, decidedAxis, corner, packetsInQuadrants, decidedOnCant, context);
                    if (canPlace)
                    {
                        axisDecision.IsValidated = true;
                        canDecision.IsValidated = true;
                        axisDecision.PointName = placePoint.Name;
                        canDecision.PointName = placePoint.Name;
                        axisDecision.PacketName = packet.Name;
                        canDecision.PacketName = packet.Name;
                        axis = decidedAxis;
                        onCant = decidedOnCant;
                        return true;
                    }
                    canPlaceTested = true;
                }
                else
                {
                    bool orientationUsable = axisDecision.IsUsable && canDecision.IsUsable;
                    // On this path the packet is placed without any containment or collision test.
                    // The disabled-orientation check is the only guard.
                    if (orientationUsable && !packet.isDisabledOrientation(decidedAxis, decidedOnCant))
                    {
                        packet.Place(decidedAxis, corner, placePoint.Point, decidedOnCant, this);
                        axis = decidedAxis;
                        onCant = decidedOnCant;
                        return true;
                    }
                    return false;
                }
                
            }
            if (axisDecision != null)
            {
                axisDecision.PointName = placePoint.Name;
                axisDecision.PacketName = packet.Name;
            }
            if (canDecision != null)
            {
                canDecision.PointName = placePoint.Name;
                canDecision.PacketName = packet.Name;
            }


            // The six fixed orientations in order. The first that fits is written back into the
            // decisions so they record what was actually used.
            foreach ((Axis a, bool b) in AXIS_CANT_COMBINATIONS)
            {
                axis = a;
                onCant = b;
                // the decided combination has already failed
                if (canPlaceTested && decidedAxis == a && decidedOnCant == b)
                {
                    continue;
                }

                if (CanPlacePacketAt(packet, placePoint.Point, axis, corner, packetsInQuadrants, onCant, context))
                {
                    if (axisDecision != null)
                        axisDecision.SetAxis(axis, true);
                    if (canDecision != null)
                        canDecision.SetBoolValue(onCant, true);
                    return true;
                }
            }
            // failed
            if (axisDecision != null)
                axisDecision.SetAxis(Axis.X, false);
            if (canDecision != null)
                // dummy value, the result is false
                canDecision.SetBoolValue(false, false);
            return false;
        }

        /// <summary>
        /// Tries a drawn orientation first, then the six fixed combinations, skipping the one
        /// already tried. Unlike the octant version it writes nothing back to the decisions, and
        /// the on-edge flag has a fixed weight of 50.
        /// </summary>
        public bool CanPlacePacketAt(PlacedPacket packet, PlacingPoint placePoint, Corner corner, List<IPlacedBox> allPacketsInAbsCoordinates, FoldingContext context)
        {
            Axis axis = Axis.X;
            bool onCant = false;
            bool canPlaceTested = false;
            List<IPlacedBox> allPackets = allPacketsInAbsCoordinates;
            if (context != null && context.Options != null)
            {
                AxisDecision axisDecision = context.GetNextAxisDecision(Axis.X, DecisionType.Orientation);
                axis = axisDecision.UsedAxis;
                BoolDecision canDecision = context.GetNextBoolDecision(50, DecisionType.OnCant);
                onCant = canDecision.UsedBoolValue; 


                if (CanPlacePacketAt(packet, placePoint.Point, axis, corner, allPackets, onCant, context))
                    return true;
                canPlaceTested = true;
            }
            foreach ((Axis a, bool b) in AXIS_CANT_COMBINATIONS)
            {
                Axis axisLast = a;
                bool onCantLast = b;
                // the decided combination has already failed
                if (canPlaceTested && axis == axisLast && onCant == onCantLast)
                {
                    continue;
                }

                if (CanPlacePacketAt(packet, placePoint.Point, axisLast, corner, allPackets, onCantLast, context))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Places the packet as a trial, checks that it lies inside the inner space, then tests it
        /// against the octant lists its corners touch. affectedPacket is set to the blocking
        /// packet, or to this container when the packet sticks out; RemoveInaccessiblePoints logs
        /// it.
        /// </summary>
        protected bool CanPlacePacketAt(PlacedPacket packet, SpacePoint placePoint, Axis axis, Corner corner, List<PlacedPacket>[] packetsInQuadrants, bool onCant, FoldingContext context)
        {
            if (packet.isDisabledOrientation(axis, onCant))
                return false;
            packet.Place(axis, corner, placePoint, onCant, true, this);
            if (context != null)
                context.InBoxCheckCount++;
            context.affectedPacket = null;
            if (packet.IsInPlacedBox(InnerContainer))
            {
                // it is not do much for speed when there is no things in...
                if (context != null && context.FreeSpaceMonitor != null && _Packets.Count> PLACEDPACKETSTRESHOLD_FOR_FREESPACEMONITOR)
                {
                    return context.FreeSpaceMonitor.CanBePlaced(packet, true);
                }

                bool[] affectedQuadrants = getAffectedQuadrants(packet);
                for (int i = 0; i < packetsInQuadrants.Length; i++)
                {
                    if (affectedQuadrants[i])
                    {
                        List<PlacedPacket> list = packetsInQuadrants[i];
                        if (context != null)
                            context.CollisionCheckCount += list.Count;
                        if (packet.IntersectsWithAny(list, out IPlacedBox placedPacket))
                        {
                            // saves the packet causing the conflict
                            context.affectedPacket = placedPacket;
                            return false;
                        }
                    }
                }
                return true;
            }
            else
            {
                context.affectedPacket = this;
                return false;
            }

        }

        /// <summary>
        /// Returns the lists of the flagged octants themselves, not copies, so adding to them
        /// changes the shared octant array.
        /// </summary>
        private List<List<PlacedPacket>> getPacketsInQuadrants(List<PlacedPacket>[] packetsInQuadrants, bool[] quadrants)
        {
            List<List<PlacedPacket>> retVal = new List<List<PlacedPacket>>();
            for(int i=0; i < quadrants.Length; i++)
            {
                if (quadrants[i])
                    retVal.Add(packetsInQuadrants[i]);
            }
            return retVal;
        }
        
        /// <summary>
        /// A packet whose corners lie on several sides of the centre is flagged in several octants.
        /// Example: a packet straddling X = 0 above the centre touches at least octants 0 and 3, or
        /// 1 and 2.
        /// </summary>
        private bool[] getAffectedQuadrants(PlacedPacket packet)
        {
            bool[] retVal = new bool[8];
            var corners = packet.GetCorners();
            foreach (var point in corners)
            {
                int quadrant = getQuadrant(point);
                retVal[quadrant] = true;
            }
            return retVal;
        }

        /// <summary>
        /// 0 for X≥0 and Y≥0, 1 for X≥0 and Y&lt;0, 2 for X&lt;0 and Y&lt;0, 3 for X&lt;0 and Y≥0;
        /// 4 is added when Z&lt;0. Example: (-1, 2, -3) gives 3 + 4 = 7.
        /// </summary>
        private int getQuadrant(SpacePoint point)
        {
            int retVal = 0;
            if (point.X >= 0 && point.Y < 0)
                retVal = 1;
            else
             if (point.X < 0 && point.Y < 0)
                retVal = 2;
            else
             if (point.X < 0 && point.Y >= 0)
                retVal = 3;
            if (point.Z < 0)
            {
                retVal += 4;
            }
            return retVal;
        }

        /// <summary>
        ///  tries to place packet to result from point laying in the container corner using given axis and placing corner. Should compare with the others placed in the container
        /// assumption: checks only if the point actually lies in container, initially it should be at the corner so it lies on the border of the container
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="placePoint"></param>
        /// <param name="axis"></param>
        /// <param name="corner"></param>
        /// <param name="allPackets"></param>
        /// <returns></returns>
        protected bool CanPlacePacketAt(PlacedPacket packet, SpacePoint placePoint, Axis axis, Corner corner, List<IPlacedBox> allPackets, bool onCant, FoldingContext context)
        {
            // Outside distance mode, or without a context, it uses the free-space monitor above
            // the threshold, else tests intersection against every packet. In distance mode it
            // walks from the list end. A box whose farthest distance lies below the packet's
            // nearest distance ends the walk as free. A box that starts beyond the packet's
            // farthest distance is skipped, and the rest get an exact intersection test.
            if (packet.isDisabledOrientation(axis,onCant))
                return false;
            packet.Place(axis, corner, placePoint, onCant, true, this);
            if (context != null)
                context.InBoxCheckCount++;

            if (packet.IsInPlacedBox(InnerContainer))
            {
                if (context==null ||  !context.Options.UseDistanceFromInitPoint)
                {
                    // it is not do much for speed when there is no things in...
                    if (context != null && context.FreeSpaceMonitor != null && allPackets.Count > PLACEDPACKETSTRESHOLD_FOR_FREESPACEMONITOR)
                    {
                        return context.FreeSpaceMonitor.CanBePlaced(packet, true);
                    }

                    if (context != null)
                        context.CollisionCheckCount += allPackets.Count;
                    if (packet.IntersectsWithAny(allPackets) == false)
                        return true;
                }
                
                else
                {
            var maxDistance = packet.MaxDistanceFromInitialPoint;
            var minDistance = packet.MinDistanceFromInitialPoint;
            for (int i=allPackets.Count-1; i>=0; i--)
                    {
                        IPlacedBox p = allPackets[i];
                        if (context!=null)
                            context.DistanceComparisionCount += allPackets.Count;
                        if (p.MaxDistanceFromInitialPoint < minDistance)
                        {
                            return true;
                        }
                        if (context != null)
                            context.DistanceComparisionCount += allPackets.Count;
                        if (maxDistance < p.MinDistanceFromInitialPoint)
                            continue;

                        if (context != null)
                            context.CollisionCheckCount += 1;
                        if (packet.IntersectsWith(p))
                            return false;
                    }
                    return true;

                }
            }
            // Reached when the packet sticks out of the inner space, or when the plain
            // intersection test finds an overlap.
            return false;
        }

        /// <summary>
        /// Fallback order: lying on X and on Y, then on edge on X and on Y, then standing on Z,
        /// flat and then on edge.
        /// </summary>
        private static Tuple<Axis, bool>[] AXIS_CANT_COMBINATIONS = new Tuple<Axis, bool>[] { new Tuple<Axis, bool>(Axis.X, false), new Tuple<Axis, bool>(Axis.Y, false), new Tuple<Axis, bool>(Axis.X, true), new Tuple<Axis, bool>(Axis.Y, true), new Tuple<Axis, bool>(Axis.Z, false), new Tuple<Axis, bool>(Axis.Z, true) };
        /// <summary>
        /// Recreates the generator when this thread's thread-static field is still null.
        /// </summary>
        private static Random getRnd()
        {
            if (_rnd==null)           
            _rnd = new Random();
            return _rnd;
        }

        /// <summary>
        /// Replaces only the calling thread's generator, because the field is thread-static.
        /// </summary>
        public static void RefreshRandom()
        {
            _rnd = new Random();
        }

        /// <summary>
        /// Returns true or false with given probability - all values are positive
        /// </summary>
        /// <param name="p">probability in percents - 0-100</param>
        /// <returns></returns>
       public static  bool getBoolWithProbability(int p)
        {
            int rnd = getRnd().Next(100);
            if (rnd<=p)
                return true;
            else
                return false;
        }

        public static Axis getRandomAxis()
        {
            int i = getRnd().Next(0, (int)Axis.Z);
            return (Axis)i;
        }

        #endregion

        #region Close


        /// <summary>
        /// The root has depth 0, and each level below adds 1 by recursing up the parent chain.
        /// </summary>
        public int NestingDepth 
        {
            get
            {
                if (ParentContainer == null)
                    return 0;
                return ParentContainer.NestingDepth + 1;
            }
        }

        /// <summary>
        /// Splits the space around the row into up to three sub-containers and marks this container
        /// closed. At depth above 15 it does nothing and leaves the container open. Example with
        /// 100x40x30, max width 15, max height 20, remaining 10 and gap 1: side 15x10x20, back
        /// 100x25x30, top 100x15x10.
        /// </summary>
        private void Close(FoldingContext context)
        {
            if (_isClosed)
                return;

            // Re-lays the row, grouped by width and tallest first, before the sizes of the freed
            // space are used.
            SortSimilarByHeight();

            if (NestingDepth > 15)
            {
                // end of folding
            }
            else
            {
                int depth = NestingDepth;
                bool noSplitContainer = true;
                // The option not to split is considered only below the root with UseVariations on.
                // It is replayed from MakeDecisions when available, otherwise drawn with weight
                // 80, and recorded either way.
                if (context != null && context.Options != null && context.Options.UseVariations && depth > 0)
                {
                    DecisionType decision = DecisionType.NotSplitContainer;
                    if (context.Options.MakeDecisions != null && context.Options.MakeDecisions.IsNext(decision))
                    {
                        noSplitContainer = context.Options.MakeDecisions.getNextBool();
                        context.Decisions.AddBool(noSplitContainer, decision);
                    }
                    else
                        noSplitContainer = context.Decisions.AddRandomBool(80, decision);
                }
                float space = context.Options.SpacesBetweenPacking;


                if (noSplitContainer)
                {
                    // Each sub-container is created only when its smallest side, as tested, is at
                    // least 2. The side container covers the unused tail of the row and is turned
                    // on Y at the right-front-bottom corner.
                    if (Math.Min(_maxWidth, Math.Min(_maxHeight, _remainingLength)) >= 2)
                    {

                        _sideContainer = new Container(_maxWidth, _remainingLength, _maxHeight, this);
                        _sideContainer.Name = this.Name + ".Side";
                        // container for used compartiment near the side
                        _sideContainer.Place(Axis.Y, Corner.RightFrontBottom, this.RelRightFrontBottom, false, false, this);
                        _Containers.Add(_sideContainer);
                    }
                    if (Math.Min(OriginalLength, Math.Min(OriginalWidth - _maxWidth - space, OriginalHeight)) >= 2)
                    {
                        _backContainer = new Container(OriginalLength, OriginalWidth - _maxWidth, OriginalHeight, this);
                        _backContainer.Name = this.Name + ".Back";
                        // container for unused compartiment
                        _backContainer.Place(Axis.X, Corner.LeftRearBottom, this.RelLeftRearBottom, false, false, this);
                        Containers.Add(_backContainer);
                    }
                }
                // The top container is created even when the side and back containers are skipped.
                if (Math.Min(OriginalLength, Math.Min(_maxWidth, OriginalHeight - _maxHeight - space)) >= 2)
                {
                    _topContainer = new Container(OriginalLength, _maxWidth, OriginalHeight - _maxHeight, this);
                    _topContainer.Name = this.Name + ".Top";
                    // container for unused compartiment
                    _topContainer.Place(Axis.X, Corner.LeftFrontTop, this.RelLeftFrontTop, false, false, this);
                    Containers.Add(_topContainer);
                }

                // Sorted ascending by volume, so AddToSubContainer offers packets to the smallest
                // compartment first.
                Containers.Sort(new ContainerComparer());
                // Set last; AddPacket reads it right after Close to decide whether to forward the
                // packet.
                _isClosed = true;
            }
        }

        /// <summary>
        /// Returns the smallest of v1 and the values; a null or empty array returns v1.
        /// </summary>
        private static double Min(double v1, params double[] values)
        {
            if (values == null || values.Length == 0)
                return v1;
            double r = v1;
            for (int i = 0; i < values.Length; i++)
            { r = Math.Min(r, values[i]); }
            return r;
        }

        private void SortSimilarByHeight()
        {
            Packets.Sort(comparePacketsSameWidthByHeight);
            ReorderPackets();
        }

        public void SortPacketsByHeight()
        {
            Packets.Sort(comparePacketsByHeight);
            ReorderPackets();
        }

        public void SortPacketsByWidth()
        {
            Packets.Sort(comparePacketsByWidth);
            ReorderPackets();
        }

        public void SortPacketsByLength()
        {
            Packets.Sort(comparePacketsByLength);
            ReorderPackets();
        }

        /// <summary>
        /// Places the packets end to end along X from the left-front-bottom corner in their current
        /// list order. Each position advances by the packet's length with no gap, unlike AddPacket,
        /// which adds one gap before each packet.
        /// </summary>
        private void ReorderPackets()
        {
            SpacePoint lastFrontBottom = this.RelLeftFrontBottom;
            foreach (var p in Packets)
            {
                PlacedPacket pp = p as PlacedPacket;
                pp.Place(Axis.X, Corner.LeftFrontBottom, lastFrontBottom, false, false, this);
                lastFrontBottom.X += pp.Length;

            }
        }

        /// <summary>
        /// Widths within 3 units of each other count as equal and are ordered tallest first;
        /// otherwise the wider packet comes first. Example: widths 10 and 12 compare heights, while
        /// widths 10 and 14 put the 14 first.
        /// </summary>
        protected int comparePacketsSameWidthByHeight(IPlacedPacket p1, IPlacedPacket p2)
        {
            double p1width = ((IBox)p1).Width;
            double p2width = ((IBox)p2).Width;
            if (Math.Abs(p1width - p2width) <= 3)
            {
                return -((IBox)p1).Height.CompareTo(((IBox)p2).Height);
            }
            else
                return -p1width.CompareTo(p2width);
        }
        /// <summary>
        /// The negated comparison sorts longest first; the width and height comparers below work
        /// the same way.
        /// </summary>
        protected int comparePacketsByLength(IPlacedPacket p1, IPlacedPacket p2)
        {
            return -((IBox)p1).Length.CompareTo(((IBox)p2).Length);
        }
        protected int comparePacketsByWidth(IPlacedPacket p1, IPlacedPacket p2)       
        {
            return -((IBox)p1).Width.CompareTo(((IBox)p2).Width);
        }
        protected int comparePacketsByHeight(IPlacedPacket p1, IPlacedPacket p2)        {
            return -((IBox)p1).Height.CompareTo(((IBox)p2).Height);
        }
        /// <summary>
        /// Not negated, so this one sorts lowest first.
        /// </summary>
        protected int comparePacketsByLowerHeight(IPlacedPacket p1, IPlacedPacket p2)
        {
            return (((IBox)p1).Height).CompareTo((((IBox)p2).Height));
        }

        #endregion


        #region Access operations

        /// <summary>
        /// Replays the recorded rotations in the order they were made; the result can differ if the
        /// order changes.
        /// </summary>
        private Dimensions ApplyRotations(Dimensions origDimensions)
        {
            Dimensions retVal = origDimensions;
            foreach (Axis axis in _rotations)
            {
                retVal = ApplyRotation(retVal, axis);
            }

            return retVal;
        }

        /// <summary>
        /// gets the point after move represented by vector
        /// </summary>
        /// <param name="point">point to be moved</param>
        /// <param name="move">move represented by vector</param>
        /// <returns></returns>
        private SpacePoint ApplyMove(SpacePoint point, SpacePoint move)
        {
            return new SpacePoint(point.X + move.X, point.Y + move.Y, point.Z + move.Z);
        }

        /// <summary>
        /// Throws for any axis value other than X, Y or Z.
        /// </summary>
        private Dimensions ApplyRotation(Dimensions dimensions, Axis rotation)
        {
            switch (rotation)
            {
                case Axis.X: return dimensions.GetRotatedAlongX();
                case Axis.Y: return dimensions.GetRotatedAlongY();
                case Axis.Z: return dimensions.GetRotatedAlongZ();
                default: throw new Exception("Unknown rotation");

            }

        }

        #endregion

        #region Composition methods
        /// <summary>
        /// Add the packet into the first sub-container that can take it
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        private bool AddToSubContainer(IPacket packet, FoldingContext context)
        {
            if (_Containers.Count > 0)
            {
                Container c = FindFirstContainerToFitIn(packet);
                if (c != null)
                {
                    bool result = (c.AddPacket(packet, context));
                    // if not added == test all others
                    if (!result)
                    {
                        while (true)
                        {
                            c = FindNextContainerToFitIn(packet, c);
                            if (c == null)
                                return false;
                            result = (c.AddPacket(packet, context));
                            if (result)
                                return true;
                        }
                    }
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// Skips finished sub-containers and ones the box does not fit in. The result is null when
        /// none qualifies.
        /// </summary>
        private Container FindFirstContainerToFitIn(IBox box)
        {
            foreach (IContainer container in Containers)
            {
                if (container.IsFinished==false && box.FitsIn(container))
                {
                    return container as Container;
                }

            }
            return null;
        }


        /// <summary>
        /// Tries to get next container that can fit the box
        /// </summary>
        /// <param name="after">The previous container</param>
        /// <returns></returns>
        private Container FindNextContainerToFitIn(IBox box, IContainer after)
        {
            bool found = false;
            foreach (IContainer container in Containers)
            {
                if (!found)
                {
                   
                    if (container == after)
                    {
                        // find next (1. in next cycle)
                        found = true;
                    }
                }
                else
                {
                    if (container.IsFinished == false &&  box.FitsIn(container))
                    {
                        return container as Container;
                    }

                }
            }
            return null;
        }

        #endregion
        #region Filling methods

        /// <summary>
        /// Null when the row is empty or its last entry is not a PlacedPacket.
        /// </summary>
        PlacedPacket LastPacket
        {
            get
            {
                if (_Packets!=null && _Packets.Count>0)
                {
                    IPacket p = _Packets[_Packets.Count - 1];
                    if (p is PlacedPacket)
                        return (PlacedPacket)p;
                }
                return null;
            }

        }

        /// <summary>
        /// The next packet starts where the last one ends along X; the caller adds the gap.
        /// </summary>
        private SpacePoint getFirstFreeFrontBottomPosition()
        {
            SpacePoint position = RelLeftFrontBottom;
            if (LastPacket != null)
            {
                position = LastPacket.RightFrontBottom;
            }
            return position;
        }

        private float getFilledVolume()
        {
            float retVal = 0;
            foreach (IPacket box in AllPackets)
            {
                retVal += box.Volume;
            }
            return retVal;
                
        }

        /// <summary>
        /// Marks this container and all its descendants closed without creating sub-containers.
        /// Each child is cast to Container, so a child of another IContainer type would throw here.
        /// </summary>
        internal void SetIsClosed()
        {
            IsClosed = true;
            foreach(Container c in Containers)            
                c.SetIsClosed();            
        }
        #endregion


        #region ParcelSegment

        /// <summary>
        /// Shares _maxHeight with row filling, so setting it changes how Close sizes the top
        /// container.
        /// </summary>
        public float MaxUsedHeight
        {
            get
            {
                return this._maxHeight;
            }
            set
            {
                _maxHeight = value;
            }
        }

        public float MaxUsedWidth
        {
            get
            {
                return this._maxWidth;
            }
            set
            {
                _maxWidth = value;
            }
        }

        /// <summary>
        /// In row filling it returns the length minus the remainder; for example, length 100 and
        /// remainder 47 give 53. Otherwise it returns the value recorded by corner filling.
        /// </summary>
        public float MaxUsedLength
        {
            get
            {
                if (FillingMethod == EnumFillingMethod.FillMainRow)
                    return Length - _remainingLength;

                return _MaxUsedLength;
            }
            set
            {
                _MaxUsedLength = value;
            }
        }

        /// <summary>
        /// Null as soon as any sub-container holds a packet; otherwise the height above the tallest
        /// row packet.
        /// </summary>
        public float? RemainingHeight
        {
            get
            {
                if (Containers.Count == 0)
                    return Height - _maxHeight;
                else
                    if (Containers.TrueForAll(c => c.IsEmpty))
                    return Height - _maxHeight;

                return null;
            }
        }

        /// <summary>
        /// Reports the row remainder only while no sub-container holds a packet, and null after
        /// that.
        /// </summary>
        public float? RemainingLength
        {
            get
            {
                if (Containers.Count == 0 || Containers.TrueForAll(c => c.IsEmpty))
                    return _remainingLength;

                return null;
            }
        }

        public float? RemainingWidth
        {
            get
            {
                if (Containers.Count == 0 || Containers.TrueForAll(c => c.IsEmpty))
                    return Width - MaxUsedWidth;

                return null;
            }
        }

        /// <summary>
        /// Largest width from packetIndex to the end of the row; it returns 0 when the index is at
        /// or past the end.
        /// </summary>
        public float GetMaxUsedWidthFrom(int packetIndex)
        {
            float maxWidth = 0;
            for (int i = packetIndex; i < _Packets.Count; i++)
            {
                var packet = _Packets[i];
                if (packet.Width > maxWidth)
                    maxWidth = packet.Width;
            }

            return maxWidth;
        }

        /// <summary>
        /// Same scan as GetMaxUsedWidthFrom, for height.
        /// </summary>
        public float GetMaxUsedHeightFrom(int packetIndex)
        {
            float maxHeight = 0;
            for (int i = packetIndex; i < _Packets.Count; i++)
            {
                var packet = _Packets[i];
                if (packet.Height > maxHeight)
                    maxHeight = packet.Height;
            }

            return maxHeight;

        }

        /// <summary>
        /// Index of the first packet whose right end lies beyond X, or -1 when none does.
        /// </summary>
        public int GetPacketIndexForX(float X)
        {
            for (int i = 0; i < _Packets.Count; i++)
            {
                IPlacedPacket pp = _Packets[i];
                if (pp.RightFrontBottom.X>X)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Makes the packet to be placed near the Y-min side of container
        /// </summary>
        internal void MovePacketsToFrontSide()
        {
            foreach (IPlacedPacket p in Packets)
            {
                PlacedPacket pp = p as PlacedPacket;
                float dy = RelLeftFrontBottom.Y - pp.LeftFrontBottom.Y;
                pp.MoveY(-dy);
            }
        }

        /// <summary>
        /// Sets each packet's right-front-bottom corner to a running point that starts at the
        /// container's right-front-bottom and grows along Y by each packet's width.
        /// </summary>
        internal void MovePacketsToRightSide()
        {
            SpacePoint lastRightFrontBottom = RelRightFrontBottom;
            foreach (IPlacedPacket p in Packets)
            {
                p.RightFrontBottom = lastRightFrontBottom;
                lastRightFrontBottom.Y += p.Width;
            }
        }

        /// <summary>
        /// Tries to lift each row packet so its top reaches the container's top Z. A packet is
        /// moved only when its lifted copy overlaps nothing in checkAgainst.
        /// </summary>
        internal void MovePacketsToUpSideIfPossible(List<IPlacedBox> checkAgainst, Parcel parcel)
        {
            var checkedCorner = Corner.LeftFrontTop;
            foreach (IPlacedPacket box in _Packets)
            {
                PlacedPacket packet = new PlacedPacket(box);
                SpacePoint newPosition = new SpacePoint(box.LeftFrontTop.X, box.LeftFrontTop.Y, RelLeftFrontTop.Z);
                if (CanMovePacketUp(packet, newPosition.Z, checkAgainst))
                {
                    box.LeftFrontTop = newPosition;
                }

            }
        }

        /// <summary>
        /// Moves a copy of the packet by the difference in Z and tests it in absolute coordinates,
        /// so checkList must be in absolute coordinates too.
        /// </summary>
        private bool CanMovePacketUp(PlacedPacket packet, float newTop, List<IPlacedBox> checkList)
        {
            PlacedBox box = new PlacedBox(packet);
            float move = newTop - box.LeftFrontTop.Z;
            box.MoveZ(move);
            if (box.GetBoxInAbsoluteCoordinates().IntersectsWithAny(checkList, out _))
                return false;

            return true;

        }

        #endregion

        /// <summary>
        /// Converts every packet in the tree to absolute coordinates, in the order given by
        /// AllPackets.
        /// </summary>
        public List<IPlacedBox> GetAllPacketsInAbsCoordinates()
        {
            List<IPlacedBox> retVal = new List<IPlacedBox>();
            foreach(IPlacedPacket pl in AllPackets)
            {
                IPlacedBox p = pl.GetBoxInAbsoluteCoordinates();
                retVal.Add(p);
            }
            return retVal;
        }

        /// <summary>
        /// Collects the packets of the whole tree as they are stored, without converting their
        /// coordinates.
        /// </summary>
        public List<IPlacedPacket> AllPacketsInContainerCoordinates
        {
            get
            {
                List<IPlacedPacket> retVal = new List<IPlacedPacket>();
                retVal.AddRange(_Packets);
                foreach (IContainer subContainer in Containers)
                {
                    List<IPlacedPacket> subPackets = subContainer.AllPacketsInContainerCoordinates;
                    retVal.AddRange(subPackets);
                }
                return retVal;
            }
        }

       /// <summary>
       /// The private setter is written only in PlacePacketsFromCorner; MaxUsedLength reads it.
       /// </summary>
       public EnumFillingMethod FillingMethod { get; private set; }
        #endregion

        #region Private classes and structures

        /// <summary>
        /// Step sign per axis (-1, 0 or 1) for new placing points.
        /// </summary>
        private class Direction3D
        {
            public int dX, dY, dZ;
            public Direction3D(int dx, int dy, int dz)
            {
                dX = dx;
                dY = dy;
                dZ = dz;
            }
        }

        /// <summary>
        /// Candidate position with the corner used to anchor packets at it, plus a record of which
        /// packets were already tested there.
        /// </summary>
        public class PlacingPoint
        {

            public PlacingPoint()
            { }
            public SpacePoint Point;

            public string Name;
            /// <summary>
            /// Keeps the names of packets already tested in the point
            /// </summary>
            public Dictionary<string, bool> Checked = new Dictionary<string, bool>();
            /// <summary>
            /// Used to quickly test if the packet need to be tested again
            /// </summary>
            public bool[] _CheckedPackets = new bool[100];
            /// <summary>
            /// Set once any packet with Id 100 or more has been recorded by name.
            /// </summary>
            private bool _isUsedDictionary = false;
            /// <summary>
            /// Counts distinct recorded packets, which lets AllWasChecked rule out the full scan
            /// quickly.
            /// </summary>
            private int _checkedCount = 0;
            public Corner Corner;

            /// <summary>
            /// Determines if the packet was tested for placing to this point, by Id for the first 100 packets, otherwise by name
            /// </summary>
            /// <param name="packet"></param>
            /// <returns></returns>
            internal bool WasChecked(IPacket packet)
            {
                // Ids below 100 are looked up in the array; others are looked up by name, so two
                // such packets with the same name share one entry.
                if (packet.Id < 100)
                {
                    return _CheckedPackets[packet.Id];
                }
                else
                    if (Checked.ContainsKey(packet.Name) == true)
                    return true;
                return false;
            }

            /// <summary>
            /// A repeated Id does not increase the count. A repeated name makes Dictionary.Add
            /// throw, which is caught, so the count still rises only once.
            /// </summary>
            internal void SetChecked(IPacket packet)
            {
                if (packet.Id < 100)
                {

                    if (_CheckedPackets[packet.Id] == false)
                    {
                        _CheckedPackets[packet.Id] = true;
                        _checkedCount++;
                    }
                }
                else
                {
                    _isUsedDictionary = true;
                    try
                    {
                        Checked.Add(packet.Name, true);
                        _checkedCount++;
                    }
                    catch (Exception)
                    { }
                }
            }

            /// <summary>
            /// If fewer packets were recorded than remain, at least one cannot have been tested, so
            /// it returns false without scanning.
            /// </summary>
            internal bool AllWasChecked(List<IPacket> unplacedList)
            {
                if (_checkedCount >= unplacedList.Count)
                        return unplacedList.TrueForAll(item => WasChecked(item));
                else
                    return false;
            }
        }

        // Keeps points sorted ascending by Z value when created as sorted
        private class PlacingPointList : List<PlacingPoint>
        {
            /// <summary>
            /// Fixed at construction; true keeps the list ordered by ascending Z.
            /// </summary>
            private bool _isSortedByZ = false;
            public PlacingPointList(bool sorted)
            {
                _isSortedByZ = sorted;
            }

            public string Names
            {
                get
                {
                    return string.Join(",", this.Select(pp => pp.Name));

                }
            }

            /// <summary>
            /// Appends in unsorted mode or when the list is empty. Otherwise it inserts at the
            /// index findIndexByZ returns, and appends when that index is Count.
            /// </summary>
            public void Add(SpacePoint point, Corner corner, string name)
            {

                PlacingPoint pp = new PlacingPoint();
                pp.Point = point;
                pp.Corner = corner;
                pp.Name = name;

                if (_isSortedByZ == false || Count==0)
                    Add(pp);
                else
                {
                    int i = findIndexByZ(pp.Point.Z);
                    if (i < Count)
                    {
                        if (i == -1)
                            i = 0;
                        Insert(i, pp);
                    }

                    else
                    Add(pp);
                }
            }

            /// <summary>
            /// Linear search below 20 points, binary search from 20 on.
            /// </summary>
            private int findIndexByZ(float z)
            {
                if (Count < 20)
                    return findIndexByZLinear(z);
                else
                {
                    return findIndexByZBinary(z);
                }
            }

            /// <summary>
            /// Narrows a lower/higher window around z. It returns when the window cannot shrink
            /// further or an equal Z is found, and falls back to the linear search after 100
            /// rounds.
            /// </summary>
            private int findIndexByZBinary(float z)
            {
                int lower = 0;
                int higher = Count - 1;
                int maxCycles = 100;
                int currentCycle = 0;
                while (true)
                {
                    currentCycle++;
                    if (currentCycle > maxCycles)
                    {
                        // avoid endless cycles
                        return findIndexByZLinear(z);
                    }
                    int middle = (lower + higher) / 2;
                    if (middle == lower)
                    {
                        return middle;
                    }
                    if (this[middle].Point.Z == z)
                        return middle;
                    if (this[middle].Point.Z < z)
                    {
                        lower = middle;

                    }
                    else
                        higher = middle;
                }
            }

            /// <summary>
            /// First index whose Z is at least z, or Count if none is. Example: Zs 1, 3 and 5 with
            /// z = 4 give 2.
            /// </summary>
            private int findIndexByZLinear(float z)
            {
                for (int i = 0; i < Count; i++)
                {
                    PlacingPoint pp = this[i];
                    if (pp.Point.Z == z)
                        return i;
                    if (pp.Point.Z > z)
                        return i;
                }
                return Count;
            }

            /// <summary>
            /// Walks from the end so that RemoveAt does not shift indices still to be visited.
            /// </summary>
            internal void RemoveAllTested(List<IPacket> unplacedList)
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    PlacingPoint pp = this[i];
                    // if we clone the list, the packets are not same, Id or Name must be used....
   
                    if (pp.AllWasChecked(unplacedList))
                    {
                        RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a placing point with the packet placed at it, for debug output.
        /// </summary>
        private class PlacedPacketAtPoint
        {
            public PlacingPoint Point;
            public PlacedPacket Packet;
            public PlacedPacketAtPoint(PlacingPoint point, PlacedPacket packet)
            {
                Point = point;
                Packet = packet;

            }
            /// <summary>
            /// Declared without override, so it is used only where the static type is
            /// PlacedPacketAtPoint, as in PlacedPacketAtPointList.Names.
            /// </summary>
            public string ToString()
            {
                return $"[{Packet.Name}:{Point.Name}]";
            }
        }
        private class PlacedPacketAtPointList:List<PlacedPacketAtPoint>
        {           
            
            public string Names
            {
                get
                {
                    return string.Join(",", this.Select(item => item.ToString()));

                }
            }
            public void Add(PlacingPoint point, PlacedPacket packet)
            {
                PlacedPacketAtPoint pp = new PlacedPacketAtPoint(point, packet);
                this.Add(pp);
            }
        }

        /// <summary>
        /// Orders by ascending volume, giving the smallest-first order Close sets up for
        /// sub-container search.
        /// </summary>
        private class ContainerComparer : IComparer<IContainer>
        {
            public int Compare(IContainer x, IContainer y)
            {
                return x.Volume.CompareTo(y.Volume);
            }
        }

        #endregion
    }

}
