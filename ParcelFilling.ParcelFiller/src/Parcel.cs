/*
 * Packs packets into a parcel that is itself a Container, and reports results such as timing,
 * placed counts, the content bounding box and a height-weighted mass score. After the main
 * placement, CreateContainersInUnusedSpace carves a corner container out of the space left at the
 * right rear top. It sizes that container by walking the parcel's packets from the end and growing
 * the box for as long as its volume keeps rising. PlaceRemainingPacketsFromCorner then stacks
 * leftovers into CornerContainer from up to three corners, creating a fresh corner container when
 * none exists or it is empty. FillInRemainingPlace tries points next to existing packets and can
 * follow with a unit-step scan of free space. These methods share and reorder the parcel's Packets
 * list, its child Containers and CornerContainer, so calling them in a different order changes
 * which spaces and orders each one sees.
 */
namespace ParcelFilling.ParcelFiller
{
	using Quaretix.InShop.Utils;
	using ParcelFilling.ParcelInterfaces;

	using System;
	using System.Collections.Generic;
	using System.Linq;


	/// <summary>
	/// The packet lists, child containers (SideContainer, BackContainer, TopContainer), inner box
	/// and corner points come from Container; this class adds result data and the passes that place
	/// leftover packets.
	/// </summary>
	public class Parcel : Container, IParcel
	{
		public string Name { get; set; }
		/// <summary>
		/// The last base argument is null here, while the corner containers built below pass this
		/// parcel in that slot.
		/// </summary>
		public Parcel(string name, float length, float width, float height) : base(length, width, height, null)
		{
			Name = name;
		}
		public Parcel(string name, IBox box) : base(box, null)
		{
			Name = name;
		}
		public EnumFailReason FailReason { get; set; }
		public TimeSpan Duration { get; set; }
		public string DurationMS
		{
			get
			{
				return Quaretix.InShop.Utils.StaticFunctions.FormatDuration(Duration); 
			}
		}
		/// <summary>
		/// Recounted from AllPackets on every read, whereas UnplacedPackets holds only what a
		/// caller assigns.
		/// </summary>
		public int PlacedPackets { 
			get 
			{
				return AllPackets.Count; 
			} 
		}
		public int UnplacedPackets { get; set; }
		/// <summary>
		/// Filled on the first read of MassDistributionByHeight and never reset by this class, so
		/// it should be read only after placement is finished.
		/// </summary>
		private float? _MassDistributionByHeight = null;
		public float MassDistributionByHeight
		{
			get 
			{
				if (_MassDistributionByHeight == null)
				{
					_MassDistributionByHeight = getMassDistributionByHeight();
				}
				return _MassDistributionByHeight.Value ; 
			}
		}

		public string Size { get { return string.Format("{0} × {1} × {2}", Length, Width, Height); } }
		public string InnerSize { get { return string.Format("{0} × {1} × {2}", InnerBox.Length, InnerBox.Width, InnerBox.Height); } }
		/// <summary>
		/// Cached like the mass value: the first read fixes the bounding box, and packets added
		/// later do not change it.
		/// </summary>
		Dimensions? _ContentBoundaries = null;
		public Dimensions ContentBoundaries
		{
			get
			{
				if (_ContentBoundaries == null)
					_ContentBoundaries = getContentBoundaries();
				return _ContentBoundaries.Value;
			}
		}

		/// <summary>
		/// Computes the axis-aligned bounding box of all packets in absolute coordinates and
		/// returns only its three extents, not its position.
		/// </summary>
		private Dimensions getContentBoundaries()
		{
			float minX = float.MaxValue, maxX = float.MinValue;
			float minY = float.MaxValue, maxY = float.MinValue;
			float minZ = float.MaxValue, maxZ = float.MinValue;
			
			foreach (var packet in GetAllPacketsInAbsCoordinates())
			{ 
				if (((IPlacedBox)packet).MinX < minX) minX = ((IPlacedBox)packet).MinX;
				if (((IPlacedBox)packet).MaxX > maxX) maxX = ((IPlacedBox)packet).MaxX;

				if (((IPlacedBox)packet).MinY < minY) minY = ((IPlacedBox)packet).MinY;
				if (((IPlacedBox)packet).MaxY > maxY) maxY = ((IPlacedBox)packet).MaxY;

				if (((IPlacedBox)packet).MinZ < minZ) minZ = ((IPlacedBox)packet).MinZ;
				if (((IPlacedBox)packet).MaxZ > maxZ) maxZ = ((IPlacedBox)packet).MaxZ;
			}

			// With no packets the minima stay at float.MaxValue and the maxima at float.MinValue,
			// so each extent becomes negative infinity; IsBiggerThenContent then skips every axis
			// and returns false.
			return new Dimensions(maxX - minX, maxY - minY, maxZ - minZ);
		}

		/// <summary>
		/// Returns true as soon as any inner dimension exceeds the matching content extent by more
		/// than percent percent. Example: inner length 50 and content length 40 give (50 - 40) / 40
		/// * 100 = 25, so percent 20 returns true and percent 30 goes on to width.
		/// </summary>
		public bool IsBiggerThenContent(float percent)
		{
			float length = ContentBoundaries.Length;
			float width = ContentBoundaries.Width;
			float height = ContentBoundaries.Height;
			
			// Axes with a zero or negative extent are skipped, which also avoids dividing by zero.
			if (length > 0)
			{
				float diffParc = (InnerBox.Length - length) / length * 100;
				if (diffParc > percent) return true;
			}
			if (width > 0)
			{
				float diffParc = (InnerBox.Width - width) / width * 100;
				if (diffParc > percent) return true;
			}
			if (height > 0)
			{
				float diffParc = (InnerBox.Height - height) / height * 100;
				if (diffParc > percent) return true;
			}
			return false;
		}

		/// <summary>
		/// Averages, over all packets, a product of vertical position, weight share and volume
		/// share. Example: parcel Height 20 gives halfHeight 10; with two packets, one centred at Z
		/// = -5 that holds half the weight and half the filled volume gives dist 0.5, weight 0.5 *
		/// 2 = 1, volume 0.5 * 2 = 1 and value 0.5.
		/// </summary>
		private float getMassDistributionByHeight()
		{
			float spaceSum = 0;
			float parcelWeight = (float)Weight;
			float parcelVolume = FilledVolume;
			int packetCount = 0;
			float halfHeight = this.Height / 2;
			var packets = GetAllPacketsInAbsCoordinates();
			// The loop variable is typed PlacedPacket, so every item returned must be a
			// PlacedPacket or the cast throws.
			foreach (PlacedPacket packet in packets)
			{
				float yPos = packet.Center.Z;
				float dist = -yPos / halfHeight;// 0 = ve výšce podstavy, kladná hodnota je dole pod podstavou, jde o ztrátu optimalizace
				// Multiplying by the packet count scales each share so that a packet of average
				// weight scores 1.
				float weight = (float)packet.Weight / parcelWeight * packets.Count;
				float volume = packet.Volume / parcelVolume * packets.Count;
				float value = (float)(dist * weight * volume);// osa y je kladně dole, osa Z je nahoru
				spaceSum += value;
				packetCount++;
			}
			// An empty parcel returns 0 instead of dividing by zero.
			if (packetCount > 0)
				return spaceSum / packetCount;
			return 0;

		}

		/// <summary>
		/// Marks every existing child container closed, then looks for one free box at the right
		/// rear top and, if it finds one, adds it to Containers and makes it CornerContainer. The
		/// return value tells whether a box was found.
		/// </summary>
		public bool CreateContainersInUnusedSpace()
		{
			foreach (Container container in this.Containers)
			{
				container.SetIsClosed();
			}


			Container newContainer = null;

			// When side, back or top containers exist, the corner box may reach into their free
			// space (getCommonRightRearTopFreeContainer); otherwise only the main area is
			// considered.
			if (SideContainer != null || BackContainer != null || TopContainer != null)
			{
				// Each call here re-sorts Packets, and the width sort runs last, so
				// getRightRearTopFreeContainer(true) on the next line walks the packets in width
				// order.
				newContainer = getCommonRightRearTopFreeContainer();
				Container trrTop = getRightRearTopFreeContainer(true);
				if (newContainer == null || (trrTop != null && trrTop.Volume > newContainer.Volume))
					newContainer = trrTop;
			}
			else
			{
				newContainer = getRightRearTopFreeContainer();
			}


			if (newContainer != null)
			{
				Containers.Add(newContainer);
				CornerContainer = newContainer;
				return true;
			}
			return false;

		}

		/// <summary>
		/// The main area is the parcel minus whichever top, back or side container exists, each
		/// taking one full dimension.
		/// </summary>
		private float getMainHeight()
		{
			float mainHeight = Height;
			if (TopContainer != null)
				mainHeight -= TopContainer.Height;
			return mainHeight;
		}
		private float getMainWidth()
		{
			float mainWidth = Width;
			if (BackContainer != null)
				mainWidth -= BackContainer.Width;
			return mainWidth;
		}
		private float getMainLength()
		{
			float mainLength = Length;
			if (SideContainer != null)
				mainLength -= SideContainer.Length;
			return mainLength;
		}



		/// <summary>
		/// Tries both orientations and keeps the larger volume; a null result is replaced by the
		/// other, so this returns null only if both are null.
		/// </summary>
		private Container getRightRearTopFreeContainer()
		{
			Container container1 = getRightRearTopFreeContainer(true);
			Container container2 = getRightRearTopFreeContainer(false);
			if (container1 == null || (container2 != null && container2.Volume > container1.Volume))
				return container2;
			return container1;
		}


		/// <summary>
		/// Grows a box backwards from the unused end of the main length. Each step adds one more
		/// packet's length and cuts the width (vertical) or the height (otherwise) by the largest
		/// packet dimension seen so far, and the loop stops at the first drop in volume.
		/// </summary>
		private Container getRightRearTopFreeContainer(bool vertical)
		{
			float mainHeight = getMainHeight();
			float mainWidth = getMainWidth();
			float mainLength = getMainLength();

			float maxHeight = 0, maxWidth = 0, maxLength = 0;
			float volume = 0;

			float lastContainerHeight = 0;
			float lastContainerWidth = 0;
			float lastContainerLength = 0;

			float lastContainerContainerLength = 0;
			float lastContainerContainerHeight = 0;
			float lastContainerContainerWidth = 0;

			// MaxUsedLength is how far packets already reach along the length, so this is the
			// empty strip at the end before any packet is counted.
			float innerLength = getMainLength() - MaxUsedLength;
			float innerLength2 = innerLength;

			// Walks from the last packet down to index 1.
			for (int i = Packets.Count - 1; i > 0; i--)
			{
				var packet = Packets[i];

				float cheight = mainHeight;
				if (!vertical) cheight -= Math.Max(maxHeight, packet.Height);

				float cwidth = mainWidth;
				if (vertical) cwidth -= Math.Max(maxWidth, packet.Width);


				innerLength2 += packet.Length;
				var clength = innerLength2;

				float cVolume = cwidth * cheight * clength;
				// Example, vertical, main 30 high and 40 wide, strip 10: a packet 10 long and 15
				// wide gives 25 × 30 × 20 = 15000; a next packet 10 long and 25 wide gives 15 × 30
				// × 30 = 13500, which is smaller, so the box stays 20 × 25 × 30.
				if (cVolume < volume)
				{
					lastContainerContainerLength = lastContainerLength;
					lastContainerContainerHeight = lastContainerHeight;
					lastContainerContainerWidth = lastContainerWidth;
					break;
				}

				if (packet.Width > maxWidth)
					maxWidth = packet.Width;
				if (packet.Height > maxHeight)
					maxHeight = packet.Height;

				volume = cVolume;
				lastContainerLength = clength;
				lastContainerWidth = cwidth;
				lastContainerHeight = cheight;
			}

			// A zero volume means no step was accepted, for example when Packets holds fewer than
			// two items.
			if (volume > 0)
			{
				// Uses the size of the largest free box accepted in the loop.
				Container container = new Container(lastContainerLength, lastContainerWidth, lastContainerHeight, this);

				// Moves the anchor out of the back, top and side containers so that the box sits
				// against the main area only.
				SpacePoint relrrt = RelRightRearTop;
				if (BackContainer != null)
					relrrt.Y += BackContainer.Width;
				if (TopContainer != null)
					relrrt.Z -= TopContainer.Height;
				if (SideContainer != null)
					relrrt.X -= SideContainer.Length;
				// The box is anchored by its rear right corner at the parcel's right rear top,
				// relative to this parcel.
				container.Place(Axis.X, Corner.RearRight, relrrt, false, false, this);
				container.Name = "Corner";

				return container;
			}
			return null;
		}
		/// <summary>
		/// Same larger-volume selection as getRightRearTopFreeContainer, over the variant that may
		/// reach into neighbouring containers.
		/// </summary>
		private Container getCommonRightRearTopFreeContainer()
		{
			Container container1 = getCommonRightRearTopFreeContainer(true);
			Container container2 = getCommonRightRearTopFreeContainer(false);
			if (container1 == null || (container2 != null && container2.Volume > container1.Volume))
				return container2;
			return container1;
		}


		/// <summary>
		/// Like getRightRearTopFreeContainer(bool), but before each step it checks whether the free
		/// space left in the side, top and back containers is large enough for the box to extend
		/// into them. Example: it uses the full Height when the top container's remaining length
		/// covers the current length.
		/// </summary>
		private Container getCommonRightRearTopFreeContainer(bool vertical)
		{
			if (Packets.Count == 0)
				return null;

			// Sorts the parcel's own Packets list in place, so the order persists for later
			// callers and for the second orientation.
			if (!vertical) Packets.Sort(comparePacketsByWidth);
			else Packets.Sort(comparePacketsByHeight);

			float backHeight = 0;
			float backLength = 0;

			float sideLength = 0;
			float sideWidth = 0;

			float topWidth = 0;
			float topLength = 0;
			float topHeight = 0;

			Container containerTop = null;
			Container containerBack = null;
			Container containerSide = null;

			// Only containers of the concrete Container type provide remaining sizes; other
			// IContainer implementations leave the related limits at 0.
			if (TopContainer is Container)
				containerTop = (Container)TopContainer;
			if (BackContainer is Container)
				containerBack = (Container)BackContainer;
			if (SideContainer is Container)
				containerSide = (Container)SideContainer;

			if (containerSide != null && containerSide.RemainingHeight.HasValue)
				backHeight = containerSide.MaxUsedHeight;
			if (containerSide != null && containerSide.RemainingLength.HasValue)
				sideLength = containerSide.RemainingLength.Value;
			if (containerSide != null && containerSide.RemainingWidth.HasValue)
				sideWidth = containerSide.RemainingWidth.Value;
			float maxSideLength = 0;
			if (containerSide != null)
				maxSideLength = containerSide.Length;

			if (containerTop != null && containerTop.RemainingWidth.HasValue)
				topWidth = containerTop.RemainingWidth.Value;
			if (containerTop != null && containerTop.RemainingLength.HasValue)
				topLength = containerTop.RemainingLength.Value;

			if (containerBack != null && containerBack.RemainingLength.HasValue)
				backLength = containerBack.RemainingLength.Value;
			if (containerBack != null && containerBack.RemainingHeight.HasValue)
				topHeight = containerBack.RemainingHeight.Value;

			float mainWidth = getMainWidth();
			float mainLength = getMainLength();

			float maxHeight = 0, maxWidth = 0, maxLength = 0;
			float volume = 0;

			float lastContainerHeight = 0;
			float lastContainerWidth = 0;
			float lastContainerLength = 0;

			float lastContainerContainerLength = 0;
			float lastContainerContainerHeight = 0;
			float lastContainerContainerWidth = 0;
			bool LvertSide = true, LvertTop = true, LvertBack = true;

			float innerLength = getMainLength() - MaxUsedLength;
			float innerLength2 = innerLength;
			for (int i = Packets.Count - 1; i > 0; i--)
			{
				var packet = Packets[i];

				// najdu maximální hmotu ve směru od konce dovnitř kontejneru
				mainLength = getMainLength();

				innerLength2 += packet.Length;
				var clength = innerLength2;

				// If the side container's free width covers the part of the parcel width not taken
				// by the largest packet width so far, the box length also takes the full side
				// container length.
				if (sideWidth >= (Width - Math.Max(maxWidth, packet.Width)))// rozšířím plochu (nevejdu se do plochy ke stěně), rozšíření do výšky a délky, pokud je to možné
					clength += maxSideLength;

				float cheight = getMainHeight();
				if (topLength >= clength)
					cheight = Height;

				float cheightA = cheight;
				if (!vertical)	// pokud nepoužiju vodorovné balíky, tak padácen položen k menší straně (svisle)
					cheightA -= Math.Max(maxHeight, packet.Height);

				float cwidth = getMainWidth();
				// A back container with enough free length lets the box use the full parcel width;
				// otherwise the length is raised to the back container's free length when that is
				// longer than the last accepted length.
				if (backLength >= clength)
					cwidth = Width;
				else if (backLength > lastContainerLength)
					clength = backLength;

				float cwidthA = cwidth;// horizontální pádáky jsou delší o rozměr opřený o bok
				if (vertical)
					cwidthA -= Math.Max(maxWidth, packet.Width);


				float cVolume = cwidthA * cheightA * clength;
				// Stops at the first drop in volume, as in the simpler variant, leaving the last
				// accepted sizes in place.
				if (cVolume < volume)
				{
					lastContainerContainerLength = lastContainerLength;
					LvertSide = (sideWidth >= (Width - maxWidth));
					LvertTop = (topLength >= lastContainerContainerLength);
					LvertBack = (backLength >= lastContainerLength);
					lastContainerContainerWidth = lastContainerWidth;
					lastContainerContainerHeight = lastContainerHeight;
					break;
				}

				if (packet.Width > maxWidth)
					maxWidth = packet.Width;
				if (packet.Height > maxHeight)
					maxHeight = packet.Height;

				volume = cVolume;
				lastContainerLength = clength;
				lastContainerWidth = cwidthA;
				lastContainerHeight = cheightA;
			}

			if (volume > 0)
			{
				// These flags record which neighbouring containers the final box extends into; the
				// anchor is moved out of a neighbour only when its flag is false.
				LvertSide = (sideWidth >= (Width - maxWidth));
				LvertTop = (topLength >= lastContainerLength);
				LvertBack = (backLength >= lastContainerLength);
				Container container = new Container(lastContainerLength, lastContainerWidth, lastContainerHeight, this);
				SpacePoint relrrt = RelRightRearTop;
				if (BackContainer != null && !LvertBack)
					relrrt.Y += BackContainer.Width;
				if (TopContainer != null && !LvertTop)
					relrrt.Z -= TopContainer.Height;
				if (SideContainer != null && !LvertSide)
					relrrt.X -= SideContainer.Length;
				container.Place(Axis.X, Corner.RearRight, relrrt, false, false, this);
				container.Name = "CommonCorner";

				return container;
			}
			return null;
		}

		public IContainer CornerContainer { get; set; }
		/// <summary>
		/// Tries up to three corners in turn, each taking what the previous one left. Packets may
		/// be re-sorted and moved only if no earlier pass placed anything, because canMovePackets
		/// compares against the original list length.
		/// </summary>
		internal List<IPacket> PlaceRemainingPacketsFromCorner(List<IPacket> remainingPackets, FoldingContext context)
		{
			Corner corner = Corner.RearRight;

			var newRemainingPackets = this.PlaceRemainingPacketsFromCorner(remainingPackets, true, corner, context);
			if (newRemainingPackets.Count > 0)
			{
				corner = Corner.FrontRightBottom;
				bool canMovePackets = newRemainingPackets.Count == remainingPackets.Count;
				newRemainingPackets = this.PlaceRemainingPacketsFromCorner(newRemainingPackets, canMovePackets, corner, context);
				if (newRemainingPackets.Count > 0)
				{
					corner = Corner.FrontLeftBottom;
					canMovePackets = newRemainingPackets.Count == remainingPackets.Count;
					newRemainingPackets = this.PlaceRemainingPacketsFromCorner(newRemainingPackets, canMovePackets, corner, context);
				}
			}
			return newRemainingPackets;
		}
		/// <summary>
		/// Places packets at up to three advancing points from one corner of CornerContainer and
		/// returns the ones that did not fit. The returned items are new PlacedPacket wrappers, not
		/// the input objects.
		/// </summary>
		internal List<IPacket> PlaceRemainingPacketsFromCorner(List<IPacket> remainingPackets, bool canMovePackets, Corner corner, FoldingContext context)
		{
			List<IPacket> result = new List<IPacket>();
			PacketList packets = new PacketList(remainingPackets);

			var axis = Axis.Z;

			// Re-sorting happens only while nothing has been placed yet, so packets already
			// positioned by an earlier pass keep their order.
			if (canMovePackets)
			{
				axis = context.GetNextAxisDecisionValue(Axis.Z, DecisionType.Orientation);
				// rozmístím zbytek tak, aby se přednostně umístil do horní roviny
				switch (axis)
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

			}


			if (BackContainer != null && BackContainer is Container && canMovePackets)
			{
				Container containerBC = BackContainer as Container;
				switch (axis)
				{
					case Axis.X:
						containerBC.SortPacketsByLength();
						break;
					case Axis.Y:
						containerBC.SortPacketsByWidth();
						break;
					case Axis.Z:
						containerBC.SortPacketsByHeight();
						break;
				}
			}

			// Pushes the top and side containers' packets toward the front side, so that more room
			// is left at the rear corners.
			if (TopContainer != null && !TopContainer.IsEmpty)
			{
				Container containerT = TopContainer as Container;
				if (canMovePackets)
				{
					containerT.SortPacketsByWidth();
					containerT.MovePacketsToFrontSide();
				}
			}
			if (SideContainer != null && !SideContainer.IsEmpty)
			{
				Container containerS = SideContainer as Container;
				if (canMovePackets)
				{
					containerS.SortPacketsByHeight();
					containerS.MovePacketsToFrontSide();

				}

			}

			SpacePoint placePoint = getCorner(this, corner);// zákazníkovi chci dávat tak, aby mu šlo poslední vybrat (až se na to dostane)

			SpacePoint placePoint2 = new SpacePoint(placePoint);
			bool mayUsePlacePoint2 = true;

			// An empty or missing corner container is replaced by a new one that covers the whole
			// parcel and is anchored at its left rear bottom. Its name is built from the corner,
			// for example "RearRightCorner".
			if (CornerContainer == null || CornerContainer.IsEmpty)
			{
				if (CornerContainer != null)
					Containers.Remove(CornerContainer);
				CornerContainer = new Container(this, this);
				Container container = CornerContainer as Container;
				CornerContainer.Name = corner.ToString() + "Corner";
				container.Place(Axis.X, Corner.LeftRearBottom, RelLeftRearBottom, false, false, this);
				Containers.Add(CornerContainer);
			}
			else
			{
				// A non-empty corner container is reused, and placement starts from its own corner
				// instead of the parcel's.
				placePoint = getCorner(CornerContainer, corner);
				placePoint2 = placePoint;
			}


			// Absolute boxes of every packet placed so far; each new placement is appended, so
			// later candidates are checked against it too.
			List<IPlacedBox> prevPackets = GetPacketsInAbsoluteCoordinates(AllPackets);
			if (context.Options.UseVariations)
			{
				if (packets.Count > 1)
				{
					// With variations on, a context decision may swap the first two packets to try
					// a different order.
					bool selectSecond = context.GetNextBoolDecisionValue(20, DecisionType.TakeNext);
					if (selectSecond)
					{
						var item = packets[0];
						packets.RemoveAt(0);
						packets.Insert(1, item);
					}

				}
			}

			var placePoint3 = new SpacePoint(placePoint);
			bool canUsePlacePoint3 = false;
			// p1 advances along the length, p2 across the width and p3 downward, each starting at
			// the same corner point. A packet goes to the result only if every point that may be
			// tried rejects it.
			for (int i = 0; i < packets.Count; i++)
			{
				var placedPacket = new PlacedPacket(packets[i]);
				PlacingPoint p1 = new PlacingPoint() { Point = placePoint };
				PlacingPoint p2 = new PlacingPoint() { Point = placePoint2 };
				PlacingPoint p3 = new PlacingPoint() { Point = placePoint3 };
				if (CanPlacePacketAt(placedPacket, p1, corner, prevPackets, context))
				{
					placedPacket.Place(Axis.X, corner, placePoint, false, false, CornerContainer);
					CornerContainer.Packets.Add(placedPacket);
					prevPackets.Add(placedPacket.GetBoxInAbsoluteCoordinates());

					// Example for RearRight: a first packet 10 long, 8 wide and 5 high at (x, y,
					// z) moves p1 to (x - 10, y, z), p2 to (x, y + 8, z) and p3 to (x, y, z - 5).
					if (corner == Corner.RearRight)
					{
						placePoint = new SpacePoint(placePoint.X - placedPacket.Length, placePoint.Y, placePoint.Z);
						if (mayUsePlacePoint2)
						{
							placePoint2 = new SpacePoint(placePoint2.X, placePoint2.Y + placedPacket.Width, placePoint2.Z);
							placePoint3 = new SpacePoint(placePoint3.X, placePoint3.Y, placePoint3.Z - placedPacket.Height);
						}
					}
					else if (corner == Corner.FrontRightBottom)
					{
						placePoint = new SpacePoint(placePoint.X - placedPacket.Length, placePoint.Y, placePoint.Z);
						if (mayUsePlacePoint2)
						{
							placePoint2 = new SpacePoint(placePoint2.X, placePoint2.Y - placedPacket.Width, placePoint2.Z);
							placePoint3 = new SpacePoint(placePoint3.X, placePoint3.Y, placePoint3.Z - placedPacket.Height);
						}
					}
					else if (corner == Corner.FrontLeftBottom)
					{
						placePoint = new SpacePoint(placePoint.X + placedPacket.Length, placePoint.Y, placePoint.Z);
						if (mayUsePlacePoint2)
						{
							placePoint2 = new SpacePoint(placePoint2.X, placePoint2.Y - placedPacket.Width, placePoint2.Z);
							placePoint3 = new SpacePoint(placePoint3.X, placePoint3.Y, placePoint3.Z - placedPacket.Height);
						}
					}
					// After the first placement, p2 and p3 stop moving with p1. If the first
					// packet does not fit at p1, only p1 is tried for it, so it goes to the
					// result.
					mayUsePlacePoint2 = false;
				}
				else if (!mayUsePlacePoint2 && CanPlacePacketAt(placedPacket, p2, corner, prevPackets, context))
				{
					placedPacket.Place(Axis.X, corner, placePoint2, false, false, CornerContainer);

					if (corner == Corner.RearRight)
					{
						placePoint2 = new SpacePoint(placePoint2.X, placePoint2.Y + placedPacket.Width, placePoint2.Z);
					}
					else if (corner == Corner.FrontRightBottom)
					{
						placePoint2 = new SpacePoint(placePoint2.X, placePoint2.Y - placedPacket.Width, placePoint2.Z);
					}
					else if (corner == Corner.FrontLeftBottom)
					{
						placePoint2 = new SpacePoint(placePoint2.X, placePoint2.Y - placedPacket.Width, placePoint2.Z);
					}
					CornerContainer.Packets.Add(placedPacket);
					prevPackets.Add(placedPacket.GetBoxInAbsoluteCoordinates());
					mayUsePlacePoint2 = false;
				}
				else if (!mayUsePlacePoint2 && !canUsePlacePoint3 && CanPlacePacketAt(placedPacket, p3, corner, prevPackets, context))
				{
					placedPacket.Place(Axis.X, corner, placePoint3, false, false, CornerContainer);
					canUsePlacePoint3 = true;

					CornerContainer.Packets.Add(placedPacket);
					prevPackets.Add(placedPacket.GetBoxInAbsoluteCoordinates());

					mayUsePlacePoint2 = false;
				}
				else
					result.Add(placedPacket);
			}
			return result;
		}

		/// <summary>
		/// Maps a corner to the matching point of the container and returns a new SpacePoint built
		/// from it. The three corners used above map to top points even where the corner name ends
		/// in Bottom, and an unlisted corner falls back to RightRearTop.
		/// </summary>
		private SpacePoint getCorner(IContainer container, Corner corner)
		{
			SpacePoint placePoint = container.RightRearTop;
			switch (corner)
			{
				case Corner.RearRight:
					placePoint = container.RightRearTop;
					break;
				case Corner.FrontRightBottom:
					placePoint = container.RightFrontTop;
					break;
				case Corner.FrontLeftBottom:
					placePoint = container.LeftFrontTop;
					break;
				case Corner.RearLeft:
					placePoint = container.LeftRearTop;
					break;
				case Corner.RightRearBottom:
					placePoint = container.RightRearBottom;
					break;
				case Corner.RightFrontBottom:
					placePoint = container.RightFrontBottom;
					break;
				case Corner.LeftFrontBottom:
					placePoint = container.LeftFrontBottom;
					break;
				case Corner.LeftRearBottom:
					placePoint = container.LeftRearBottom;
					break;
			}
			return new SpacePoint(placePoint);
		}

		/// <summary>
		/// Rebuilds the absolute boxes of all packets on every call, then checks with no folding
		/// context.
		/// </summary>
		internal bool CanPlacePacketAt(PlacedPacket packet, SpacePoint placePoint, Corner corner)
		{
			var packets = this.GetPacketsInAbsoluteCoordinates(AllPackets);
			PlacingPoint p = new PlacingPoint() { Point = placePoint };
			return CanPlacePacketAt(packet, p, corner, packets, null);
		}
		private List<IPlacedBox> GetPacketsInAbsoluteCoordinates(List<IPlacedPacket> list)
		{
			List<IPlacedBox> result = new List<IPlacedBox>();
			foreach (var item in list)
			{
				var box = ((IPlacedBox)item).GetBoxInAbsoluteCoordinates();
				result.Add(box);
			}
			return result;
		}

		public PlaceListResult LastResult { get; set; }

		public int AttemptsCount { get; set; }
		/// <summary>
		/// Runs the main-row pass first and, only if FindEmptySpaces is set and packets remain, the
		/// unit-step scan on what is left.
		/// </summary>
		internal List<IPacket> FillInRemainingPlace(List<IPacket> packets, FoldingContext context)
		{
			List<IPacket> result = new List<IPacket>();
			List<IPacket> stillRemaining = this.FillInRemainingPlaceInMainRow(packets, context);
			if (context.Options.FindEmptySpaces && stillRemaining.Count > 0)
			{
				stillRemaining = this.TryFindAndFillEmptySpace(stillRemaining, context.Options);
			}


			result = stillRemaining;
			return result;
		}






		/// <summary>
		/// Works on a copy of the list, so the caller's list is unchanged. It scans every
		/// whole-unit point of the parcel in x, then y, then z order, and at each free point tries
		/// the remaining packets from the end in three axes with and without rotation. The first
		/// orientation that lies inside InnerContainer and fits the free-space map is kept.
		/// </summary>
		public List<IPacket> TryFindAndFillEmptySpace(List<IPacket> packets, FoldingOptions options)
		{
			List<IPacket> remainingPackets = new List<IPacket>();
			remainingPackets.AddRange(packets);

			FreeSpaceMonitor freeSpaceMonitor = new FreeSpaceMonitor(this, false, true);
			freeSpaceMonitor.MarkUsedSpace(GetAllPacketsInAbsCoordinates(), false, true);
			Axis[] axisOrder = { Axis.X, Axis.Y, Axis.Z };
			bool[] rotateOrder = { false, true };
			// The number of points tested is roughly length × width × height in whole units; for
			// example, 60 × 40 × 40 gives 96000 points.
			for (float x = LeftRearBottom.X; x < RightRearBottom.X; x++)
			{
				for (float y = LeftRearBottom.Y; y < LeftFrontBottom.Y; y++)
				{
					for (float z = LeftRearBottom.Z; z < LeftRearTop.Z; z++)
					{
						var spacePoint = new SpacePoint(x, y, z);
						if (freeSpaceMonitor.IsFreePoint(spacePoint))
						{// toto místo je volné už tak nebudu zkoušet jiné ale mohl bych prohledat chyby
							for (int k = remainingPackets.Count - 1; k >= 0; k--)
							{
								var packet = remainingPackets[k];
								bool fits = false;
								var placedPacket = new PlacedPacket(packet);
								foreach (var axis in axisOrder)
								{
									foreach (var rotate in rotateOrder)
									{
										placedPacket.Place(axis, Corner.LeftRearBottom, spacePoint, rotate, this);
										if (placedPacket.IsInPlacedBox(InnerContainer) && freeSpaceMonitor.CanBePlaced(placedPacket, false))
										{
											Packets.Add(placedPacket);
											fits = true;
											break;
										}
									}
									if (fits)
									{
										break;
									}
								}
								if (fits)
								{
									freeSpaceMonitor.MarkUsedSpace(placedPacket, false);
									// Skips past the placed packet in z. Example: at z = 3 with
									// height 4.2, z becomes 8 and the loop increment makes the
									// next tested point 9.
									z += (float)Math.Ceiling(placedPacket.Height);
									remainingPackets.RemoveAt(k);
									// Returns as soon as everything is placed, without scanning
									// the rest of the space.
									if (remainingPackets.Count == 0)
										return remainingPackets;
									break;
								}

							}
						}
					}
				}
			}

			return remainingPackets;
		}


		/// <summary>
		/// Returns false on the first packet that IntersectsWithAny reports against the full list
		/// of absolute boxes, and true otherwise.
		/// </summary>
		private bool PerformOverlapCheck()
		{
			var packets =  GetAllPacketsInAbsCoordinates();
			foreach (var packet in packets)
			{
				IPlacedBox overlapPacket;
				if (packet.IntersectsWithAny(packets, out overlapPacket))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Sorts the leftovers with SortByLowerHeight, then places each one above the main row and,
		/// failing that, behind it. Packets that fit neither way are returned in that order.
		/// </summary>
		internal List<IPacket> FillInRemainingPlaceInMainRow(List<IPacket> packets, FoldingContext context)
		{
			List<IPacket> result = new List<IPacket>();
			PacketList remainingPackets = new PacketList(packets);
			remainingPackets.SortByLowerHeight();
            if (TopContainer != null)
            {
				// Top packets are moved up only when the top container has no child containers or
				// has no non-empty top container of its own. Packets of the corner container are
				// passed in so that the moves keep clear of them.
				if (TopContainer.Containers.Count == 0 || ((TopContainer.TopContainer == null) || TopContainer.TopContainer.IsEmpty))
				{
					Container topContainer = TopContainer as Container;
					List<IPlacedBox> blockingPackets = new List<IPlacedBox>();
					if (CornerContainer != null)
						blockingPackets = CornerContainer.GetAllPacketsInAbsCoordinates();
					topContainer.MovePacketsToUpSideIfPossible(blockingPackets, this);
				}
				
            }

            foreach (var item in remainingPackets)
			{
				bool Success = PlacePacketAboveMainRow(item, context);
				if (!Success)
					Success = PlacePacketBehindMainRow(item, context);
				if (!Success)
				{
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Tries each existing packet's LeftFrontBottom point in list order, placing the new packet
		/// by its LeftFrontBottom corner, and keeps the first point that CanPlacePacketAt accepts.
		/// The placed packet is appended to Packets, so it is a candidate point for the next call.
		/// </summary>
		internal bool PlacePacketAboveMainRow(IPacket packet, FoldingContext context)
		{
			Corner corner = Corner.LeftFrontBottom;
			for (int i = 0; i < Packets.Count; i++)
			{
				var pPacket = Packets[i] as PlacedPacket;
				SpacePoint spacePoint = pPacket.LeftFrontBottom;
				PlacedPacket placedPacket = new PlacedPacket(packet);

				if (CanPlacePacketAt(placedPacket, spacePoint, corner))
				{
					placedPacket.Place(Axis.X, corner, spacePoint, false, false, this);
					Packets.Add(placedPacket);
					return true;
				}
			}
			return false;

		}
		/// <summary>
		/// Same search as PlacePacketAboveMainRow, but it uses each existing packet's
		/// LeftRearBottom point as the candidate, still placing by the LeftFrontBottom corner.
		/// </summary>
		internal bool PlacePacketBehindMainRow(IPacket packet, FoldingContext context)
		{
			Corner corner = Corner.LeftFrontBottom;
			for (int i = 0; i < Packets.Count; i++)
			{
				var pPacket = Packets[i] as PlacedPacket;
				SpacePoint spacePoint = pPacket.LeftRearBottom;
				PlacedPacket placedPacket = new PlacedPacket(packet);

				if (CanPlacePacketAt(placedPacket, spacePoint, corner))
				{
					placedPacket.Place(Axis.X, corner, spacePoint, false, false, this);
					Packets.Add(placedPacket);
					return true;
				}
			}
			return false;
		}

	}
}
