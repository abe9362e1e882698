/*
 * Records, for one IS object and one data part, a change time and a server-updating time, stored
 * in a row keyed by a long ID. The internal constructor looks the row up by the object's ID and
 * the data part. When the row is missing, it either switches the instance to insert mode through
 * CreateNew or leaves it unloaded. The other constructors load through the base class, either by
 * primary key or from supplied data. Getters call CheckAttributes before reading, and setters go
 * through SetAttrribute so that changes are tracked for saving.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Exceptions = Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Tracks, per IS object and data part, when that part last changed and when the server was
    /// updating it.
    /// </summary>
    public class ISObjectPartialUpdateState : BaseBusinessObject
    {
        /// <summary>
        /// Created by CreateAttributes only while it is still null, so an existing instance is
        /// never replaced.
        /// </summary>
        private ISObjectPartialUpdateStateAttributes _Attributes;

        public int IDISObject
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDISObject;
            }
            set
            {
                _Attributes.IDISObject = SetAttrribute(ref _Attributes.IDISObject, value);
            }
        }

        public short DataPart
        {
            // There is no setter; within this class only CreateNew assigns the data part.
            get { CheckAttributes("DataPart"); return _Attributes.DataPart; }
        }

        public DateTime ServerUpdating
        {
            get
            {
                CheckAttributes();
                return _Attributes.ServerUpdating;
            }
            set
            {
                _Attributes.ServerUpdating = SetAttrribute(ref _Attributes.ServerUpdating, value);
            }
        }

        public DateTime ChangedOn
        {
            get
            {
                CheckAttributes("ChangedOn");
                return _Attributes.ChangedOn;
            }
            // The setter is internal, so code outside the assembly can read the change time but
            // cannot set it.
            internal set
            {
                _Attributes.ChangedOn = SetAttrribute(ref _Attributes.ChangedOn, value);
            }
        }

        private ISObject _ISObject;
        public ISObject ISObject
        {
            get
            {
                // The object is resolved from IDISObject and then cached; after CreateNew, the
                // object passed to the constructor is already the cached value.
                return _ISObject = (ISObject)GetPropertyValue("ISObject", _ISObject, IDISObject);
            }
        }

        protected override void  CreateAttributes()
        {
            // The cast to object makes this a reference comparison and bypasses any == overload.
            if ((object)_Attributes == null)
                _Attributes = new ISObjectPartialUpdateStateAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Loads the state row for the object and data part; a missing row is created only when
        /// CreateNewIfNotExists is set, otherwise the not-exists exception is swallowed and the
        /// object stays unloaded.
        /// </summary>
        internal ISObjectPartialUpdateState(BusinessCore inBussinessCore, ISObject isObject, short dataPart, bool CreateNewIfNotExists)
            : base(inBussinessCore)
        {
            // A null object or undefined data part is rejected before any database access.
            if (isObject == null || dataPart == (short)EnumIsObjectPartialUpdateStateDataPart.IS_OBJECT_PARTIAL_UPDATE_STATE_DATA_PART_UNDEFINED)
                throw new Exceptions.ENullObject();

            // Undefined data parts were already rejected above, so this branch depends on the
            // object's ID; an IDISObject of int.MinValue means the object has no ID yet.
            if (isObject.IDISObject != int.MinValue && dataPart != (short)EnumIsObjectPartialUpdateStateDataPart.IS_OBJECT_PARTIAL_UPDATE_STATE_DATA_PART_UNDEFINED)
            {
                // Column names pair with LoadValues by position, e.g. intIDISObject with
                // isObject.IDISObject and intDataPart with dataPart.
                string[] LoadNames = new string[] { "intIDISObject", "intDataPart" };
                object[] LoadValues = new object[] { isObject.IDISObject, dataPart };

                // Only EdbItmNotExists is caught; any other load error propagates to the caller.
                try
                {
                    LoadByForeignKeys(LoadNames, LoadValues);
                }
                catch (Exceptions.EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(isObject, dataPart);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(isObject, dataPart);
            else
                throw new Exceptions.EObjectNotInserted();
        }

        /// <summary>
        /// Marks the state as inserted so the next save writes a new row with these keys.
        /// </summary>
        private void CreateNew(ISObject isObject, short dataPart)
        {
            _ISObject =isObject;
            // When CreateNew is reached from the else branch, this copies int.MinValue, because
            // the object has no ID yet.
            _Attributes.IDISObject = isObject.IDISObject;
            _Attributes.DataPart = dataPart;

            _SaveState = EnumSaveState.INSERTED;
        }

        public ISObjectPartialUpdateState(BusinessCore inBussinessCore, int PrimaryKey)
            : base(inBussinessCore, PrimaryKey) { }
        public ISObjectPartialUpdateState(BusinessCore inBusinessCore, ObjectData Data, string PropertyName) : base(inBusinessCore, Data, PropertyName) { }
        public ISObjectPartialUpdateState(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

        protected override BaseModule Get_Module()
        {
            return base.Get_Module();
        }

        private class ISObjectPartialUpdateStateAttributes : BaseAttributes
        {

            /// <summary>
            /// int.MinValue and DBEngine.DATETIME_NULL_VALUE serve as not-set markers; the
            /// constructor's int.MinValue check on IDISObject relies on this convention.
            /// </summary>
            public long ID = int.MinValue;
            public int IDISObject = int.MinValue;
            public short DataPart = (short)EnumIsObjectPartialUpdateStateDataPart.IS_OBJECT_PARTIAL_UPDATE_STATE_DATA_PART_UNDEFINED;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime ServerUpdating = DBEngine.DATETIME_NULL_VALUE;
            public string Change = string.Empty;

            /// <summary>
            /// Rows use a long primary key, unlike the int key of the related IS object.
            /// </summary>
            public override bool IsLongPrimaryKey
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// GetLongPrimaryKey and SetPrimaryKey share the ID field, so a key assigned through
            /// SetPrimaryKey is the one this method returns.
            /// </summary>
            public override long GetLongPrimaryKey()
            {
                return ID;
            }

            public override void SetPrimaryKey(long Value)
            {
                ID = Value;
            }
        }
    }
}
