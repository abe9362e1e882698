/*
 * Represents one text message attached to a pickup point, identified by the point's ID, a message
 * type and an index, with Message and Short as the editable text. The attribute class holds the
 * stored fields. The main constructor loads an existing record by those three foreign-key columns
 * or, when asked, prepares a new one marked INSERTED. CreateNew is a separate factory that sets
 * point, type and index through private setters without any database lookup. Getters call
 * CheckAttributes before reading.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The stored record of a message; ID is its primary key, and int.MinValue is the starting
    /// value of ID, point reference and index.
    /// </summary>
    internal class PickupPointMessageAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        { return ID; }
        public override void SetPrimaryKey(int Value)
        { ID = Value; }
        public int ID = int.MinValue;
        public int IDPickupPoint = int.MinValue;
        public short MessageType = 0;
        public int Index = int.MinValue;
        public string Message = string.Empty;
        public string Short = string.Empty;
    }

    public class PickupPointMessage : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        private PickupPointMessageAttributes _Attributes = new PickupPointMessageAttributes();
        private PickupPoint _PickupPoint = null;

        private PickupPointMessage(BusinessCore core)
            : base(core)
        {
        }

        public PickupPointMessage(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public PickupPointMessage(BusinessCore inBusinessCore, ObjectAttributes attributes)
            : base(inBusinessCore, attributes)
        { }

        public PickupPointMessage(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }
        public PickupPointMessage(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Looks up the record by (IDPickupPoint, MessageType, Index). If the point has a database
        /// ID but no row matches, a new record is prepared when CreateNewIfNotExists is true;
        /// otherwise the object is left unloaded and no exception is thrown. If the point has no ID
        /// yet (int.MinValue), nothing can be queried, so the constructor either prepares a new
        /// record or throws EObjectNotInserted.
        /// </summary>
        public PickupPointMessage(BusinessCore inBusinessCore, PickupPoint inPickupPoint, short MessageType, int Index, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inPickupPoint == null)
                throw new ENullObject();

            if (inPickupPoint.IDPickupPoint != int.MinValue)
            {
                // Database column names, listed in the same order as the values in the next array.
                string[] aFieldsNames = { "intIDPickupPoint", "intMessageType", "intIndex" };
                object[] aFieldsValues = { inPickupPoint.IDPickupPoint, MessageType, Index };
                try
                {
                    LoadByForeignKeys(aFieldsNames, aFieldsValues);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        createNew(inPickupPoint, MessageType, Index);
                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    createNew(inPickupPoint, MessageType, Index);
                else
                    throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Builds a message without querying the database; the PickupPoint setter copies the
        /// point's ID when the point is not null. The save state is left as the private constructor
        /// sets it.
        /// </summary>
        public static PickupPointMessage CreateNew(BusinessCore core, PickupPoint point, short messageType, int index)
        {
            PickupPointMessage obj = new PickupPointMessage(core);
            obj.PickupPoint = point;
            obj.MessageType = messageType;
            obj.Index = index;
            return obj;
        }

        /// <summary>
        /// Fills the key fields of a record that has not been saved yet and marks it INSERTED for
        /// the save logic.
        /// </summary>
        private void createNew(PickupPoint inPickupPoint, short MessageType, int Index)
        {
            _Attributes.MessageType = MessageType;
            _Attributes.Index = Index;
            _PickupPoint = inPickupPoint;
            _Attributes.IDPickupPoint = inPickupPoint.IDPickupPoint;
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public int ID
        {
            get { CheckAttributes(); return _Attributes.ID; }
        }
        public int IDPickupPoint
        {
            get { CheckAttributes(); return _Attributes.IDPickupPoint; }
            // SetAttrribute receives the field by reference, and its return value is assigned back
            // to that same field.
            set { _Attributes.IDPickupPoint = SetAttrribute(ref _Attributes.IDPickupPoint, value); }
        }
        public short MessageType
        {
            get { CheckAttributes(); return _Attributes.MessageType; }
            // Private setters write the field directly, without SetAttrribute; only CreateNew
            // calls them.
            private set { _Attributes.MessageType = value; }
        }
        public int Index
        {
            get { CheckAttributes(); return _Attributes.Index; }
            private set { _Attributes.Index = value; }
        }

        public string Message
        {
            get { CheckAttributes(); return _Attributes.Message; }
            set { _Attributes.Message = SetAttrribute(ref _Attributes.Message, value); }
        }
        public string Short
        {
            get { CheckAttributes(); return _Attributes.Short; }
            set { _Attributes.Short = SetAttrribute(ref _Attributes.Short, value); }
        }

        public PickupPoint PickupPoint
        {
            get
            {
                // GetPropertyValue gets the cached object and the stored point ID, and its result
                // replaces the cache on every read.
                _PickupPoint = (PickupPoint)GetPropertyValue("PickupPoint", _PickupPoint, IDPickupPoint);
                return _PickupPoint;
            }
            private set
            {
                // A null point clears the cached object but leaves IDPickupPoint unchanged.
                _PickupPoint = value;
                if (value != null)
                    _Attributes.IDPickupPoint = value.IDPickupPoint;
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Returns false for every instance.
        /// </summary>
        public override bool IsSaveUnchagedNeeded()
        {
            return false;
        }

    }
}
