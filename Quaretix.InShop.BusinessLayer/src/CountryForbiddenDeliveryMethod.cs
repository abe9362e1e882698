/*
 * Models a row linking one country to one delivery method in a forbidden-delivery table, keyed by
 * its own IDRow and holding both foreign IDs. The country and delivery-method objects are fetched
 * from those IDs on first read, and their internal setters keep each object and its ID in step.
 * The special constructor loads the existing row for a country and delivery-method pair or, when
 * asked, builds a new unsaved link marked INSERTED. The collection classes give typed index access
 * and lookup by country ID; the two subclasses differ only in their constructors.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    public class CountryForbiddenDeliveryMethodAttributes : BaseAttributes
    {
        public override int GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(int Value) { IDRow = Value; }

        /// <summary>
        /// int.MinValue marks an ID that is not set yet; IDRow is the primary key returned by
        /// GetPrimaryKey.
        /// </summary>
        public int IDRow = int.MinValue;
        public int IDDeliveryMethod = int.MinValue;
        public int IDCountry = int.MinValue;
    }

    public class CountryForbiddenDeliveryMethod : BaseBusinessObject
    {
        #region Interni promenne
        CountryForbiddenDeliveryMethodAttributes _Attributes = new CountryForbiddenDeliveryMethodAttributes();
        DeliveryMethod _DeliveryMethod = null;
        Country _Country = null;
        #endregion Interni promenne

        #region Public Properties
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }
        public int IDDeliveryMethod
        {
            get { CheckAttributes("IDDeliveryMethod"); return _Attributes.IDDeliveryMethod; }
        }
        public int IDCountry
        {
            get { CheckAttributes("IDCountry"); return _Attributes.IDCountry; }
        }
        public DeliveryMethod DeliveryMethod
        {
            get { return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod); }
            // The setter is internal; a null value stores int.MinValue as the delivery-method ID.
            internal set { _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, (value != null ? value.IDDeliveryMethod : int.MinValue), "DeliveryMethod"); }
        }
        public Country Country
        {
            get { return _Country = (Country)GetPropertyValue("Country", _Country, IDCountry); }
            internal set { _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, (value != null ? value.IDCountry : int.MinValue), "Country"); }
        }
        #endregion Public Properties

        protected override BaseAttributes Attributes { get { return _Attributes; } }

        public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        /// <summary>
        /// Create object or load one by primary keys,
        /// Not supposed to run OnInsert event
        /// </summary>
        public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, int IDPaymentMethod, int IDDeliveryMethod)
            : base(inBusinessCore)
        {
            // The first argument is matched against the intIDCountry column and the second against
            // intIDDeliveryMethod.
            string[] keys = new string[] { "intIDCountry", "intIDDeliveryMethod" };
            object[] primVals = new object[] { IDPaymentMethod, IDDeliveryMethod };
            LoadByForeignKeys(keys, primVals);
        }
        public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        internal CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		public CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
        #region special constructors
		/// <summary>
		/// Finds or creates the link for a country and a delivery method. Both objects must be
		/// non-null, or ENullObject is thrown.
		/// </summary>
		internal CountryForbiddenDeliveryMethod(BusinessCore inBusinessCore, Country inCountry, DeliveryMethod inDeliveryMethod, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inCountry == null || inDeliveryMethod == null) throw new ENullObject();
			// A lookup is possible only when both objects already have IDs, that is, neither is
			// still int.MinValue.
			if (inCountry.IDCountry != int.MinValue && inDeliveryMethod.IDDeliveryMethod != int.MinValue)
			{
				string[] keys = new string[] { "intIDCountry", "intIDDeliveryMethod" };
				object[] primVals = new object[] { inCountry.IDCountry, inDeliveryMethod.IDDeliveryMethod };
				try
				{
					LoadByForeignKeys(keys, primVals);
				}
				catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists e)
				{
					// If no row exists, either a new in-memory link is built or the not-found
					// exception is rethrown, depending on CreateNewIfNotExists.
					if (CreateNewIfNotExists)	CreateNew(inCountry, inDeliveryMethod); else throw e;
				}
			}
			else
			{
				// With an unsaved country or delivery method there is nothing to load, so the only
				// choices are to build a new link or throw EObjectNotInserted.
				if (CreateNewIfNotExists) CreateNew(inCountry, inDeliveryMethod);
				else throw new EObjectNotInserted();
			}
		}

		/// <summary>
		/// Sets the cached objects and the raw IDs directly, bypassing SetProperty, and marks the
		/// row INSERTED so it is saved as new. IDs still int.MinValue are copied as they are.
		/// </summary>
		private void CreateNew(Country inCountry, DeliveryMethod inDeliveryMethod)
		{
			_DeliveryMethod = inDeliveryMethod;
			_Country = inCountry;
			_Attributes.IDDeliveryMethod = inDeliveryMethod.IDDeliveryMethod;
			_Attributes.IDCountry = inCountry.IDCountry;
			_SaveState = EnumSaveState.INSERTED;
		}
        #endregion special constructors
    }

    public class CountryForbiddenDeliveryMethodCollection : BasicCollection
    {
        /// <summary>
        /// Protected, so owner-bound collections can only be built through the subclasses below.
        /// </summary>
        protected CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {

        }
        public CountryForbiddenDeliveryMethodCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public new CountryForbiddenDeliveryMethod this[int index]
        {
            get
            {
                return (CountryForbiddenDeliveryMethod)GetObject(index);
            }
        }

        /// <summary>
        /// Na zaklade zadaneho ID Country v kolekci CountryForbiddenDeliveryMethod, funkce zkusi vrati index pozadovaneho Country v teto kolekci.
        /// </summary>
        /// <param name="idcountry">ID country ktere ma byt v kolekci nalezeno</param>
        /// <returns>Index v kolekci v pripade nalazeni, jinak -1</returns>
        public int FindByCountryID(int idcountry)
        {
            // Linear search that returns the first index with a matching country ID, or -1.
            for (int i = 0; i < Count; i++) 
            { 
                if (this[i].IDCountry == idcountry) return i; 
            }
            return -1;
        }
    }

    /// <summary>
    /// Adds nothing beyond its constructors; its owner-bound constructor is internal to the
    /// assembly.
    /// </summary>
    public class CountryForbiddenDeliveryMethodCollectionForCountry : CountryForbiddenDeliveryMethodCollection
    {
        internal CountryForbiddenDeliveryMethodCollectionForCountry(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {

        }
        public CountryForbiddenDeliveryMethodCollectionForCountry(BasicCollection inParentCollection)
            : base(inParentCollection)
        {

        }
    }
    public class CountryForbiddenDeliveryMethodCollectionForDelivery : CountryForbiddenDeliveryMethodCollection
    {
        internal CountryForbiddenDeliveryMethodCollectionForDelivery(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {

        }
        public CountryForbiddenDeliveryMethodCollectionForDelivery(BasicCollection inParentCollection)
            : base(inParentCollection)
        {

        }
    }

}
