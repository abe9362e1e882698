/*
 * Stores one lump postage price, net and with VAT, for a pair of a postage band (PostageInterval)
 * and a country, as a business object backed by a row with its own key. The constructors either
 * load a stored row by the band and country foreign keys, or, through the internal
 * band-and-country constructor, build a new unsaved entry when no row is found. Price and
 * PriceWithVAT start at Int32.MinValue, the unset marker that PostageInterval's lump-price code
 * compares against before using defaults. The collection type gives typed indexed access to the
 * entries a band owns, and PostageInterval adds, removes and saves them through it.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Reflection;

    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.Misc.Exceptions;

    public class PostageIntervalLumpPriceToCountryAttributes : BaseAttributes
    {
        /// <summary>
        /// Row key returned by GetPrimaryKey. It stays Int32.MinValue until SetPrimaryKey assigns a
        /// value.
        /// </summary>
        public int IDRow = System.Int32.MinValue;
        /// <summary>
        /// Int32.MinValue is the unset marker that PostageInterval checks before falling back to
        /// default prices.
        /// </summary>
        public double Price = System.Int32.MinValue;
        public double PriceWithVAT = System.Int32.MinValue;
        /// <summary>
        /// Foreign keys for the country and the band. The Country and PostageInterval setters write
        /// them through SetProperty, and CreateNew copies them from the given objects.
        /// </summary>
        public int IDCountry = System.Int32.MinValue;
        public int IDPostageInterval = System.Int32.MinValue;

        public override int GetPrimaryKey()
        {
            return IDRow;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }
    }

    public class PostageIntervalLumpPriceToCountry : BaseBusinessObject
    {
        private PostageIntervalLumpPriceToCountryAttributes _Attributes = new PostageIntervalLumpPriceToCountryAttributes();
        
        private PostageInterval _PostageInterval = null;
        private Country _Country;

        public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { 
        }
        /// <summary>
        /// Loads the row for this band and country pair. Whether a missing row throws depends on
        /// LoadByForeignKeys.
        /// </summary>
        public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, int IDPostageInterval, int IDCountry) : base(inBusinessCore)
        { 
            // Column names and key values pair by position, so the band key must come first and
            // the country key second.
            string[] FieldName = {"intIDPostageInterval", "intIDCountry" };
            object[] Value = { IDPostageInterval, IDCountry };
            LoadByForeignKeys(FieldName, Value);
        }
        public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { 
        }
        internal PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        
        internal PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore, PostageInterval inPostageInterval, Country inCountry, bool CreateNewIfNotExists) :
            base(inBusinessCore)
        {
            // Both objects are required because the lookup and CreateNew read their PrimaryKey and
            // store the references.
            if (inPostageInterval == null || inCountry == null)
                throw new Quaretix.InShop.Misc.Exceptions.ENullObject();

            // Only a band and country that both have keys can match a stored row. An unsaved one
            // goes straight to creation, or throws EObjectNotInserted.
            if (inPostageInterval.PrimaryKey != int.MinValue
                && inCountry.PrimaryKey != int.MinValue)
            {

                // Same two-column lookup as the public constructor, but the keys come from the
                // objects rather than from the caller.
                string[] FieldName = { "intIDPostageInterval", "intIDCountry" };
                object[] Value = { inPostageInterval.PrimaryKey, inCountry.PrimaryKey };
                try
                {
                    // A missing row surfaces as EdbItmNotExists, which is handled below instead of
                    // reaching the caller.
                    LoadByForeignKeys(FieldName, Value);
                }
                catch (EdbItmNotExists exc)
                {
                    // AddPriceToCountry passes true, so for it a missing row turns into a new
                    // entry rather than an error. With false, the not-found exception reaches the
                    // caller.
                    if (CreateNewIfNotExists)
                        CreateNew(inPostageInterval, inCountry);
                    else
                        throw exc;
                }
            }
            else
            {
                // An unsaved band or country cannot have a stored row, so no lookup is tried. The
                // entry is either created with Int32.MinValue keys or rejected.
                if (CreateNewIfNotExists)
                    CreateNew(inPostageInterval, inCountry);
                else
                    throw new EObjectNotInserted();
            }
        }

        public PostageIntervalLumpPriceToCountry(BusinessCore inBusinessCore,
                System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }
        
        [ExchangeAttrs(true)]
        public double Price
        {
            get
            {
                CheckAttributes("Price");
                return _Attributes.Price;
            }
            set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value, "Price"); }
        }
        
        [ExchangeAttrs(true)]
        public double PriceWithVAT
        {
            get
            {
                CheckAttributes("PriceWithVAT");
                return _Attributes.PriceWithVAT;
            }
            set { _Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value, "PriceWithVAT"); }
        }
        
        public int IDCountry
        {
            get
            {
                CheckAttributes("IDCountry");
                return _Attributes.IDCountry;
            }
        }
        
        public int IDPostageInterval
        {
            get
            {
                CheckAttributes("IDPostageInterval");
                return _Attributes.IDPostageInterval;
            }
        }

        public PostageInterval PostageInterval
        {
            get
            {
                // Resolved from IDPostageInterval through GetPropertyValue, and the result is kept
                // in _PostageInterval for later reads.
                return _PostageInterval = (PostageInterval)GetPropertyValue("PostageInterval", _PostageInterval, IDPostageInterval);
            }
            internal set
            {
                // The key stored is the band's IDPostageInterval, or Int32.MinValue when the value
                // is null. The setter is internal, so only code in this assembly can relink an
                // entry.
                _PostageInterval = (PostageInterval)SetProperty(_PostageInterval, value, ref _Attributes.IDPostageInterval, value != null ? value.IDPostageInterval : int.MinValue, "PostageInterval");
            }
        }

        [ExchangeAttrs(true)]
        public Country Country
        {
            get
            {
                return _Country = (Country)GetPropertyValue("Country", _Country, IDCountry);
            }
            internal set
            {
                // Same pattern as PostageInterval: the country's IDCountry becomes the foreign
                // key, and null clears it to Int32.MinValue.
                _Country = (Country)SetProperty(_Country, value, ref _Attributes.IDCountry, value != null ? value.IDCountry : int.MinValue, "Country");
            }
        }


        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Marks the object INSERTED so that a later save writes a new row. The keys copied here
        /// are still Int32.MinValue if the band or country is unsaved.
        /// </summary>
        private void CreateNew(PostageInterval inPostageInterval, Country inCountry)
        {
            // The object fields are set directly along with the keys, so the entry keeps the given
            // instances even while their keys are Int32.MinValue.
            _Country = inCountry;
            _PostageInterval = inPostageInterval;
            
            _Attributes.IDCountry = inCountry.PrimaryKey;
            _Attributes.IDPostageInterval = inPostageInterval.PrimaryKey;

            _SaveState = EnumSaveState.INSERTED;
        }
    }
    public class PostageIntervalLumpPriceToCountryCollection : BasicCollection
    {
        public PostageIntervalLumpPriceToCountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : 
            base(inpBussinessCore, inpName, Owner)
        { 
        }
        public PostageIntervalLumpPriceToCountryCollection(BasicCollection parentCollection) : base(parentCollection)
        { 
        }
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// Hides the base indexer and casts the stored object, so an item of another type would
        /// raise InvalidCastException here.
        /// </summary>
        public new PostageIntervalLumpPriceToCountry this[int index]
        {
            get { return (PostageIntervalLumpPriceToCountry)this.GetObject(index); }
        }
    }
}
