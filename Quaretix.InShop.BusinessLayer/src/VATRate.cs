/*
 * A business object for one VAT rate: a description plus a lazily created collection of
 * per-country rates, tied to the PriceList module of the catalogue prices. Saving writes the
 * rate's own attributes first and then the country collection, and the save state turns CHANGED
 * when that collection reports changes. IsUsed asks the database whether any non-deleted product
 * points at this rate. AddVatRateForCountry returns the existing country rate, or links a new one
 * into both the rate and the country.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;
using _V = Quaretix.InShop.MicroCore.Catalogue.Prices;
using System.Data;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
    public class VATRate : ISObjectBase
    {
        #region Constructors

        public VATRate(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public VATRate(BusinessCore inBusinessCore, String inExternalID, Int32 NestID, Boolean InvokeErrorOnMissing)
            : base(21, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
                
        public VATRate(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property) { }


        public VATRate(BusinessCore inBusinessCore)
            : base(21, inBusinessCore) { }

        #endregion


        #region Privates

        private Quaretix.InShop.MicroCore.Catalogue.Prices.VATRateAttributes _Attributes = new _V.VATRateAttributes();

        private CountryVATRateCollection _CountryVATRates = null;

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }


        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);

            // The country collection is saved only if it was created, so a rate whose
            // CountryVATRates was never read saves just its own attributes.
            if (_CountryVATRates != null)
                _CountryVATRates.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState State = base.GetPropertiesState();

            // Any collection result other than UNCHANGED sets the state to CHANGED, whatever
            // base.GetPropertiesState returned.
            if (WriteCollectionToSaveInfos(_CountryVATRates, "CountryVATRates") != EnumSaveState.UNCHANGED)
                State = EnumSaveState.CHANGED;

            return State;
        }
        #endregion


        #region Public functions

        public bool IsUsed()
        {
            // Looks for one product row that references this rate, skipping rows whose
            // ISObject.bitIsDeleted is 1; isNull treats a missing flag as not deleted.
            string query = "SELECT TOP 1 intIDProduct FROM [Product] inner join ISObject on [ISobject].[intIDISObject] = [Product].[intIDISObject] WHERE isNull(ISObject.bitIsDeleted,0) = 0 and intIDVatRate = {0}";
            query = string.Format(query, this.IDVATRate);

            object isUsed = _BusinessCore.DBEngineMod.ExecuteScalar("IsUsedVatRate", CommandType.Text, query);

            // A null scalar means no row matched; any other value counts as used.
            if (isUsed == null)
                return false;

            return true;
        }

        #endregion

        #region Public attributes

        #region IDVATRate

        /// <summary>
        /// Primargy Key (inclided)
        /// </summary>
        public Int32 IDVATRate
        {
            get
            {
                return _Attributes.IDVATRate;
            }
        }

        #endregion

        #region Description

        /// <summary>
        /// Textovy popisek
        /// </summary>
        [ExchangeAttrs(true)]  //Unikatni atribut
        public String Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }

            set
            {
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value, "Description");
            }
        }
        #endregion


        /// <summary>
        /// Kolekce sazeb pro jednotlve zeme
        /// </summary>
        [ExchangeAttrs(true, "VATRate")]
        public CountryVATRateCollection CountryVATRates
        {
            get
            {
                // Created on first access with this rate as owner, and its creation is what later
                // makes SaveAttrs and GetPropertiesState include it.
                if (_CountryVATRates == null)
                    _CountryVATRates = new CountryVATRateCollection(_BusinessCore, "CountryVATRates", this);

                return _CountryVATRates;
            }
        }
        #endregion
        public CountryVATRate AddVatRateForCountry(Country inCountry)
        {
            for (int i = 0; i < CountryVATRates.Count; i++)
            {
                if (CountryVATRates[i].Country == inCountry)
                    return CountryVATRates[i];

                // Matching by ID applies only when the country has one, so a country whose
                // IDCountry is int.MinValue matches only the same object instance.
                if (inCountry.IDCountry != int.MinValue && CountryVATRates[i].Country.IDCountry == inCountry.IDCountry)
                    return CountryVATRates[i];

            }

            CountryVATRate vatRate = new CountryVATRate(_BusinessCore, inCountry, this, true);
            // The new rate is added to the country's collection and to this rate's collection, so
            // both sides hold it.
            inCountry.CountryVATRates.Add(vatRate);
            CountryVATRates.Add(vatRate);


            return vatRate;
        }

    }
}
