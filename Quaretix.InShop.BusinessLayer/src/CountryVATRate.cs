/*
 * Links a Country to a VATRate and holds the rate value for that pair. Related objects are kept in
 * private fields, and their keys are stored in a CountryVatRateAttributes instance. The internal
 * pair constructor first tries to load an existing record by the two foreign keys, and falls back
 * to CreateNew, which marks the object INSERTED. Property getters resolve the related objects
 * through GetPropertyValue using the stored IDs. Setters go through SetProperty, so the key field
 * and the cached object change together.
 */
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    public class CountryVATRate : BaseBusinessObject
    {
        /// <summary>
        /// Holds IDCountry, IDVatRate and Rate. IDs are passed to and from SetProperty, which uses
        /// int.MinValue when there is no related object.
        /// </summary>
        private CountryVatRateAttributes _Attributes = new CountryVatRateAttributes();

        private VATRate _VATRate;
        private Country _Country;

        /// <summary>
        /// Assigns through the public setters, so the country, a fresh VATRate and a zero rate all
        /// pass through the tracked SetProperty and SetAttrribute paths.
        /// </summary>
        internal CountryVATRate(BusinessCore inBusinessCore, Country inCountry)
            : base(inBusinessCore)
        {
            Country = inCountry;
            VATRate = new VATRate(inBusinessCore);
            Rate = 0;
        }

        public CountryVATRate(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public CountryVATRate(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        public CountryVATRate(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public CountryVATRate(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Requires both objects to be non-null, otherwise it throws ENullObject. When both already
        /// have IDs, the record is searched by intIDVatRate and intIDCountry. When either ID is
        /// int.MinValue, no lookup is possible.
        /// </summary>
        internal CountryVATRate(BusinessCore inBusinessCore, Country inCountry, VATRate inVatRate, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inCountry == null || inVatRate == null) throw new ENullObject();
            if (inCountry.IDCountry != int.MinValue && inVatRate.IDVATRate != int.MinValue)
            {
                string[] Names = { "intIDVatRate", "intIDCountry" };
                object[] Values = { inVatRate.IDVATRate, inCountry.IDCountry };
                try
                {
                    // If the record is missing, EdbItmNotExists is caught. With
                    // CreateNewIfNotExists false, nothing else happens and the object stays
                    // without loaded data.
                    this.LoadByForeignKeys(Names, Values);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists) { CreateNew(inCountry, inVatRate); }
                }

            }
            else
            {
                // Without a stored ID on one side, the only choices are a new record or
                // EObjectNotInserted.
                if (CreateNewIfNotExists) { CreateNew(inCountry, inVatRate); }
                else throw new EObjectNotInserted();
            }

        }

        /// <summary>
        /// Writes the fields and attribute keys directly, bypassing the tracked setters. It then
        /// marks the save state INSERTED so that saving treats it as a new row.
        /// </summary>
        private void CreateNew(Country inCountry, VATRate inVatRate)
        {
            _Country = inCountry;
            _VATRate = inVatRate;
            _Attributes.IDCountry = _Country.IDCountry;
            _Attributes.IDVatRate = inVatRate.IDVATRate;
            _SaveState = EnumSaveState.INSERTED;
        }

        [ExchangeAttrs(true)]
        public double Rate
        {
            get { CheckAttributes("Rate"); return _Attributes.Rate; }
            // Passes the property name to SetAttrribute and stores the returned value back into
            // the same attribute field.
            set { _Attributes.Rate = SetAttrribute(ref _Attributes.Rate, value, "Rate"); }
        }

        public int IDRow
        {
            // Reads the field without calling CheckAttributes, unlike the other getters.
            get { return _Attributes.IDRow; }
        }

        public int IDVATRate
        {
            get { CheckAttributes("IDVatRate"); return _Attributes.IDVatRate; }
        }

        public int IDCountry
        {
            get { CheckAttributes("IDCountry"); return _Attributes.IDCountry; }
        }

        public VATRate VATRate
        {
            get
            {
                // Assigns the result back into _VATRate, so the resolved object is kept on this
                // instance. IDVATRate is the key passed to GetPropertyValue.
                return _VATRate = (VATRate)GetPropertyValue("VATRate", _VATRate, IDVATRate);
            }
            set
            {
                // A null value sends int.MinValue as the new key, because SetProperty receives
                // _Attributes.IDVatRate by ref.
                _VATRate = (VATRate)SetProperty(_VATRate, value, ref _Attributes.IDVatRate, value != null ? value.IDVATRate : int.MinValue, "VATRate");
            }
        }

        [ExchangeAttrs(true)]
        public Country Country
        {
            get
            {
                return _Country = (Country)GetPropertyValue("Country", _Country, IDCountry);
            }
            set
            {
                _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue, "Country");
            }
        }

        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            // Binds this object to the PriceList module of the catalogue prices, like its
            // collection.
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Adds nothing beyond the base save.
            base.SaveAttrs(CheckVersion);
        }

        private static string _primaryKeyLabelLower;

        /// <summary>
        /// Caches the base label in a static field shared by all instances of the class. A null or
        /// empty base result is recomputed on every call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
    }
}
