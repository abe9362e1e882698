using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A shop profile (ISObject type 5000; the default one has the external ID "DEFAULTPROFILE",
    /// BusinessCore.GetDefaultProfile) with the languages it offers. The business layer and the
    /// Designer's modules read it as BusinessCore.ActiveProfile.
    /// </summary>
    public class Profile : ISObjectBase
    {
        private ProfileAttributes _Attributes = new ProfileAttributes();
        private ProfileLanguageCollection _ProfileLanguages;
        private PriceList _DefaultPriceList;
        private PriceList _DefBuyingPriceList;
        private PriceList _DefRecPriceList;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Profile(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public Profile(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        public Profile(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(5000, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }

        public int IDProfile
        {
            get { return _Attributes.IDProfile; }
        }

        /// <summary>
        /// The price lists of the profile's shop (read as ActiveProfile.GetValue("DefaultPriceListID")
        /// and the like): end customers' prices, buying prices and recommended prices.
        /// </summary>
        public int DefaultPriceListID
        {
            get
            {
                CheckAttributes("DefaultPriceList");
                return _Attributes.DefaultPriceList;
            }
        }

        public PriceList DefaultPriceList
        {
            get { return _DefaultPriceList = (PriceList)GetPropertyValue("DefaultPriceList", _DefaultPriceList, DefaultPriceListID); }
        }

        public int DefBuyingPriceListID
        {
            get
            {
                CheckAttributes("DefBuyingPriceListID");
                return _Attributes.DefBuyingPriceListID;
            }
        }

        public PriceList DefBuyingPriceList
        {
            get { return _DefBuyingPriceList = (PriceList)GetPropertyValue("DefBuyingPriceList", _DefBuyingPriceList, DefBuyingPriceListID); }
        }

        public int DefRecPriceListID
        {
            get
            {
                CheckAttributes("DefRecPriceListID");
                return _Attributes.DefRecPriceListID;
            }
        }

        public PriceList DefRecPriceList
        {
            get { return _DefRecPriceList = (PriceList)GetPropertyValue("DefRecPriceList", _DefRecPriceList, DefRecPriceListID); }
        }

        /// <summary>
        /// The profile's languages (ProfileLanguage rows of this profile), read on first use.
        /// </summary>
        public ProfileLanguageCollection ProfileLanguages
        {
            get
            {
                if (_ProfileLanguages == null)
                {
                    _ProfileLanguages = new ProfileLanguageCollection(_BusinessCore, "ProfileLanguages");
                    WhereFilterValue filter = _ProfileLanguages.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDProfile"));
                    filter.CompareOperator = EnumCompareOperator.IsEqual;
                    filter.Value = IDProfile;
                }
                return _ProfileLanguages;
            }
        }
    }
}
