/*
 * Represents one row pairing a discount type with a second discount type that it disables. The
 * attributes class holds the row key and both type IDs. The business object exposes these IDs
 * through getters and resolves each ID to a DiscountType object when it is read. The internal
 * constructor either loads the existing row for the pair or, when asked, prepares a new one marked
 * as INSERTED.
 */
using System;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc;


namespace Quaretix.InShop.BusinessLayer
{
    #region DiscountDetailsAttributes
    /// <summary>
    /// IDRow starts at Int32.MinValue and is what GetPrimaryKey and SetPrimaryKey read and write;
    /// both type IDs start at 0.
    /// </summary>
    public class DisableDiscountAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        public override int GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(int Value) { IDRow = Value; }
        public int IDRow = Int32.MinValue;
        public int IDDiscountType = 0;               /* Vychoz sleva*/
        public int IDDisableDiscountType = 0;        /* Sleva, ktera neplat pokud lze aplikovat FDiscountType*/
    }
    #endregion

    #region DisableDiscount
    /// <summary>
    /// Sleva, ktera neplati pri uplatneni jine slevy
    /// </summary>
    public class DisableDiscount : BaseBusinessObject
    {
        private DisableDiscountAttributes _Attributes = new DisableDiscountAttributes();
        private DiscountType _DiscountType = null;
        private DiscountType _DisableDiscountType = null;

        #region Construct
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="PrimaryKey"></param>
        public DisableDiscount(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="Data"></param>
        /// <param name="Property"></param>
        public DisableDiscount(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="propertyInfos"></param>
        /// <param name="KeyObjects"></param>
        public DisableDiscount(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        /// <summary>
        /// Konstruktor - nacte existujici zaznam, pripadne zalozi novy
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="inDiscountType"></param>
        /// <param name="inDisableDiscountType"></param>
        /// <param name="CreateNewIfNotExists"></param>
        internal DisableDiscount(BusinessCore inBusinessCore, DiscountType inDiscountType, DiscountType inDisableDiscountType, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both types are required; a null in either one throws ENullObject before any lookup.
            if (inDiscountType == null || inDisableDiscountType == null)
                throw new ENullObject();

            // A lookup needs both IDs, and Int32.MinValue means a type has no ID yet. In that case
            // no stored pair can be found, so a new record is prepared or EObjectNotInserted is
            // thrown. The key order matches the value order: the disabled type's ID goes to
            // intIDDisableDiscountType.
            if (inDiscountType.IDDiscountType != Int32.MinValue && inDisableDiscountType.IDDiscountType != Int32.MinValue)
            {
                string[] keys = new string[] { "intIDDisableDiscountType", "intIDDiscountType" };
                object[] values = new object[] { inDisableDiscountType.IDDiscountType, inDiscountType.IDDiscountType };
                try
                {
                    LoadByForeignKeys(keys, values);
                }
                catch (EdbItmNotExists)
                {
                    // When the row is missing and CreateNewIfNotExists is false, the exception is
                    // caught and the object stays unloaded without an error.
                    if (CreateNewIfNotExists)
                        CreateNew(inDiscountType, inDisableDiscountType);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inDiscountType, inDisableDiscountType);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Keeps the given objects in the cached fields, copies their IDs into the attributes and
        /// marks the object INSERTED.
        /// </summary>
        private void CreateNew(DiscountType inDiscountType, DiscountType inDisableDiscountType)
        {
            _DiscountType = inDiscountType;
            _DisableDiscountType = inDisableDiscountType;
            _Attributes.IDDiscountType = _DiscountType.IDDiscountType;
            _Attributes.IDDisableDiscountType = _DisableDiscountType.IDDiscountType;
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Returned without the CheckAttributes call that the other ID getters make.
        /// </summary>
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDDiscountType
        {
            get
            {
                CheckAttributes("IDDiscountType");
                return _Attributes.IDDiscountType;
            }
        }

        public int IDDisableDiscountType
        {
            get
            {
                CheckAttributes("IDDisableDiscountType");
                return _Attributes.IDDisableDiscountType;
            }
        }

        public DiscountType DiscountType
        {
            get
            {
                // Resolves the type from IDDiscountType through GetPropertyValue and writes the
                // result back to the cached field on every read.
                return _DiscountType = (DiscountType)GetPropertyValue("DiscountType", _DiscountType, IDDiscountType);
            }
            internal set
            {
                // The type can be set only while no ID is stored (0 or Int32.MinValue); after
                // that, assignments are ignored.
                if (_Attributes.IDDiscountType == 0 || _Attributes.IDDiscountType == Int32.MinValue)
                    _DiscountType = (DiscountType)SetProperty(_DiscountType, value, ref _Attributes.IDDiscountType,
                        value != null ? value.IDDiscountType : Int32.MinValue);
            }
        }

        public DiscountType DisableDiscountType
        {
            get
            {
                return _DisableDiscountType = (DiscountType)GetPropertyValue("DisableDiscountType", _DisableDiscountType, IDDisableDiscountType);
            }
            internal set
            {
                if (_Attributes.IDDisableDiscountType == Int32.MinValue)
                    _DisableDiscountType = (DiscountType)SetProperty(_DisableDiscountType, value, ref _Attributes.IDDisableDiscountType,
                        value != null ? value.IDDiscountType : Int32.MinValue);
            }
        }
        #endregion

        /// <summary>
        /// Hands the base class this object's attribute instance.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
    }
    #endregion
}
