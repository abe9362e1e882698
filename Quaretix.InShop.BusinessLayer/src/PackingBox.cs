/*
 * Holds one packing box record: outer and inner dimensions, weight limits, prices, size and
 * strength categories, and links to a currency and a generic group. Each value lives in a private
 * attribute record; getters call CheckAttributes with the property name before reading, and
 * setters pass the field by ref to SetAttrribute and store its result. Numeric fields start at
 * int.MinValue, which the derived members treat as "not set". DefaultPriceWithVat and InnerSize
 * compute fallback values from the stored ones. SaveAttrs saves the linked currency and group
 * first, then copies their keys in before the base save.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

using ZI3DElib;

namespace Quaretix.InShop.BusinessLayer
{
    public class PackingBox : ISObjectBaseWithSetting
    {
        /// <summary>
        /// Shared by every instance; filled on the first GetPrimaryKeyLabelLower call that gets a
        /// non-empty label from the base class.
        /// </summary>
        private static string _primaryKeyLabelLower;
        /// <summary>
        /// Backing store for every property below. The Attributes override hands it to the base
        /// class.
        /// </summary>
        private PackingBoxAttributes _Attributes = new PackingBoxAttributes();

        public PackingBox (BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey){ }
        /// <summary>
        /// Constructors that do not receive a primary key or ready data pass
        /// ISObjectTypeEnum.PACKINGBOX so the base class knows which object type to load or create.
        /// </summary>
        public PackingBox(BusinessCore inBusinessCore, string code) : base((int)ISObjectTypeEnum.PACKINGBOX, inBusinessCore, code) { }
        public PackingBox(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.PACKINGBOX, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
        public PackingBox(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
        public PackingBox(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
        public PackingBox(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.PACKINGBOX, inBusinessCore) { }

        public int IDPackingBox => _Attributes.IDPackingBox;

        /// <summary>
        /// Every ExchangeAttrs property follows this pattern. The name string passed to
        /// CheckAttributes and SetAttrribute must match the property name.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool  UsageEnabled { get { CheckAttributes("UsageEnabled"); return _Attributes.UsageEnabled; } set { _Attributes.UsageEnabled = SetAttrribute(ref _Attributes.UsageEnabled, value, "UsageEnabled"); } }

        [ExchangeAttrs(true)]
        public string Code { get { CheckAttributes("Code"); return _Attributes.Code; } set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value, "Code"); } }

        [ExchangeAttrs(true)]
        public double Length { get { CheckAttributes("Length"); return _Attributes.Length; } set { _Attributes.Length = SetAttrribute(ref _Attributes.Length, value, "Length"); } }
        [ExchangeAttrs(true)]
        public double Width { get { CheckAttributes("Width"); return _Attributes.Width; } set { _Attributes.Width = SetAttrribute(ref _Attributes.Width, value, "Width"); } }
        [ExchangeAttrs(true)]
        public double Height { get { CheckAttributes("Height"); return _Attributes.Height; } set { _Attributes.Height = SetAttrribute(ref _Attributes.Height, value, "Height"); } }
        [ExchangeAttrs(true)]
        public double InnerLength { get { CheckAttributes("InnerLength"); return _Attributes.InnerLength; } set { _Attributes.InnerLength = SetAttrribute(ref _Attributes.InnerLength, value, "InnerLength"); } }
        [ExchangeAttrs(true)]
        public double InnerWidth { get { CheckAttributes("InnerWidth"); return _Attributes.InnerWidth; } set { _Attributes.InnerWidth = SetAttrribute(ref _Attributes.InnerWidth, value, "InnerWidth"); } }
        [ExchangeAttrs(true)]
        public double InnerHeight { get { CheckAttributes("InnerHeight"); return _Attributes.InnerHeight; } set { _Attributes.InnerHeight = SetAttrribute(ref _Attributes.InnerHeight, value, "InnerHeight"); } }
        [ExchangeAttrs(true)]
        public double Weight { get { CheckAttributes("Weight"); return _Attributes.Weight; } set { _Attributes.Weight = SetAttrribute(ref _Attributes.Weight, value, "Weight"); } }
        [ExchangeAttrs(true)]
        public double MaxWeight { get { CheckAttributes("MaxWeight"); return _Attributes.MaxWeight; } set { _Attributes.MaxWeight = SetAttrribute(ref _Attributes.MaxWeight, value, "MaxWeight"); } }

        [ExchangeAttrs(true)]
        public double Price { get { CheckAttributes("Price"); return _Attributes.Price; } set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value, "Price"); } }

        [ExchangeAttrs(true)]
        public double PriceWithVat { get { CheckAttributes("PriceWithVat"); return _Attributes.PriceWithVat; } set { _Attributes.PriceWithVat = SetAttrribute(ref _Attributes.PriceWithVat, value, "PriceWithVat"); } }

        /// <summary>
        /// Computed at most once per instance. Later changes to Price, Currency or the VAT setup do
        /// not update it, because nothing in this class clears it.
        /// </summary>
        private double? _calculatedPriceWithVat;
        public double DefaultPriceWithVat
        {
            get
            {
                // An explicit PriceWithVat wins. The unset sentinel int.MinValue is not above
                // zero, so it falls through to Price. Example: PriceWithVat unset and Price 100
                // gives the VAT-derived value. Both unset gives 0.
                if(PriceWithVat>0)
                    return PriceWithVat;
                else if(Price>0)
                {
                    if(!_calculatedPriceWithVat.HasValue)
                    {
                        // Uses the box's own currency when one is linked, otherwise the price
                        // module default.
                        Currency curr = Currency ?? _BusinessCore.PriceModule.DefaultCurrency;

                        // Uses the standard VAT rate of the price module's default country,
                        // whatever country the box is shipped to.
                        VATRate standardRate = _BusinessCore.GetVatRate("VATRATE_STANDARD");
                        CountryVATRate countryRate = _BusinessCore.PriceModule.DefaultCountry.CountryVATRates.FindValueByVATRate(standardRate.IDVATRate);
                        Quaretix.InShop.Modules.PriceModule.CalcPrice cprice = new Quaretix.InShop.Modules.PriceModule.CalcPrice(_BusinessCore, curr, countryRate);
                        cprice.Value = Price;
                        // In this branch PriceWithVat is zero or below, often the int.MinValue
                        // sentinel. The result is read back from cprice.ValueWithVat after
                        // CalculatePricesForVat runs.
                        cprice.ValueWithVat = PriceWithVat;
                        cprice.CalculatePricesForVat(countryRate);

                        _calculatedPriceWithVat = cprice.ValueWithVat;
                    }
                
                    return _calculatedPriceWithVat.Value;
                }
                else return 0;
            }
        }

        /// <summary>
        /// The enum is stored as a short in the attribute record and cast in both directions.
        /// </summary>
        [ExchangeAttrs(true)]
        public EnumBoxSizeCategory SizeCategory { get { CheckAttributes("SizeCategory"); return (EnumBoxSizeCategory)_Attributes.SizeCategory; } set { _Attributes.SizeCategory = SetAttrribute(ref _Attributes.SizeCategory, (short)value, "SizeCategory"); } }
        [ExchangeAttrs(true)]
        public EnumBoxStrengthCategory StrengthCategory { get { CheckAttributes("StrengthCategory"); return (EnumBoxStrengthCategory)_Attributes.StrengthCategory; } set { _Attributes.StrengthCategory = SetAttrribute(ref _Attributes.StrengthCategory, (short)value, "StrengthCategory"); } }

        /// <summary>
        /// Unlike most properties, Remark carries no ExchangeAttrs marker.
        /// </summary>
        public string Remark { get { CheckAttributes("Remark"); return _Attributes.Remark; } set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value, "Remark"); } }

        /// <summary>
        /// Null when no group is linked.
        /// </summary>
        public string GroupName => GenericGroup?.Name;

        /// <summary>
        /// A cleared UsageEnabled flag always disables the box. Otherwise, a linked group decides
        /// through IsEnabledWithParents, and a box with no group is enabled.
        /// </summary>
        public bool IsEnabled()
        {
            if (!UsageEnabled)
                return false;

            if(GenericGroup!=null)
                return GenericGroup.IsEnabledWithParents;

            return true;
        }

        [ExchangeAttrs(true)]
        public int Ordering { get { CheckAttributes("Ordering"); return _Attributes.Ordering; } set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value, "Ordering"); } }

        [ExchangeAttrs(true)]
        public bool KeepUpSide { get { CheckAttributes("KeepUpSide"); return _Attributes.KeepUpSide; } set { _Attributes.KeepUpSide = SetAttrribute(ref _Attributes.KeepUpSide, value, "KeepUpSide"); } }

        /// <summary>
        /// Returns false when the box has no group. Otherwise it first looks for its own group ID
        /// in the list, then lets the group check its wider membership through IsInAnyOf. A null
        /// list throws at Find.
        /// </summary>
        internal bool IsInAnyGroup(List<GenericGroup> groups)
        {
            if (GenericGroup == null)
                return false;

            GenericGroup grp = groups.Find(item => item.IDGenericGroup == this.IDGenericGroup);
            if (grp != null)
                return true;
            if (GenericGroup.IsInAnyOf(groups))
                return true;

            return false;
        }
        /// <summary>
        /// Inverted view of KeepUpSide. Its setter writes through KeepUpSide, so it goes through
        /// the same SetAttrribute path.
        /// </summary>
        public bool NotKeepUpSide { get => !KeepUpSide; set => KeepUpSide = !value; }

        /// <summary>
        /// Raw foreign keys. The Currency and GenericGroup properties keep them in step with the
        /// linked objects.
        /// </summary>
        public int IDCurrency { get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; } set { _Attributes.IDCurrency = SetAttrribute(ref _Attributes.IDCurrency, value, "IDCurrency"); } }
        public long IDGenericGroup { get { CheckAttributes("IDGenericGroup"); return _Attributes.IDGenericGroup; } set { _Attributes.IDGenericGroup = SetAttrribute(ref _Attributes.IDGenericGroup, value, "IDGenericGroup"); } }

        private Currency _Currency;
        [ExchangeAttrs(true)]
        public Currency Currency
        {
            // Each read stores GetPropertyValue's result back into the cache field, passing the
            // current cached object and the stored ID.
            get => _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
            // Clearing the link writes int.MinValue as the ID, the same sentinel the attribute
            // record starts with.
            set => _Currency = (Currency)SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue, "Currency");
        }

        private GenericGroup _GenericGroup;
        [ExchangeAttrs(true)]
        public GenericGroup GenericGroup
        {
            get => _GenericGroup = (GenericGroup)GetPropertyValue("GenericGroup", _GenericGroup, IDGenericGroup);
            // IDGenericGroup is a long. The int.MinValue written for a null group widens to the
            // same value as the record's default.
            set => _GenericGroup = (GenericGroup)SetProperty(_GenericGroup, value, ref _Attributes.IDGenericGroup, value != null ? value.IDGenericGroup : int.MinValue, "GenericGroup");
        }



        /// <summary>
        /// Shows outer dimensions as stored, so an unset dimension prints as the int.MinValue
        /// number.
        /// </summary>
        public string Size => $"{Length} × {Width} × {Height}";
        public string InnerSize
        {
            get
            {
                double innerLength = InnerLength;
                double innerWidth = InnerWidth;
                double innerHeight = InnerHeight;
                // Each unset inner dimension is derived from the outer one minus two walls.
                // Example: Length 400 with side wall thickness 5 gives 390. Height subtracts the
                // top and bottom wall thickness instead.
                if (innerLength == int.MinValue)
                    innerLength = Length - (2 * _BusinessCore.DeliverySettings.DefBoxSideWallThickness);
                if (innerWidth == int.MinValue)
                    innerWidth = Width - (2 * _BusinessCore.DeliverySettings.DefBoxSideWallThickness);
                if (innerHeight == int.MinValue)
                    innerHeight = Height - (2 * _BusinessCore.DeliverySettings.DefBoxTopBottomWallThickness);

                return $"{innerLength} × {innerWidth} × {innerHeight}";
            }
        }

        /// <summary>
        /// Gives the base class access to the attribute record for loading, saving and key
        /// handling.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// Packing boxes do not require a setting holder.
        /// </summary>
        protected override bool IsSettingHolderRequired()
        {
            return false;
        }

        /// <summary>
        /// Linked objects are saved only if they were loaded or set, meaning their cache fields are
        /// non-null. They are saved before this record, so the IDs they hold after saving are
        /// copied into the foreign keys before base.SaveAttrs writes the record.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_Currency != null)
            {
                _Currency.Save(CheckVersion);
                _Attributes.IDCurrency = SetAttrribute(ref _Attributes.IDCurrency, _Currency.IDCurrency);
            }

            if (_GenericGroup != null)
            {
                _GenericGroup.Save(CheckVersion);
                _Attributes.IDGenericGroup = SetAttrribute(ref _Attributes.IDGenericGroup, _GenericGroup.IDGenericGroup);
            }

            base.SaveAttrs(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            return base.GetPropertiesState();
        }

        /// <summary>
        /// An empty or null label from the base class is not cached, so the base class is asked
        /// again on the next call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Defaults mark unset values: int.MinValue for numbers and keys, empty strings, false
        /// flags and the unknown categories. InnerSize and DefaultPriceWithVat rely on these
        /// sentinels.
        /// </summary>
        private class PackingBoxAttributes : ISObjectBaseWithSettingAttributes
        {
            public int IDPackingBox = int.MinValue;
            public string Code = string.Empty;
            public bool UsageEnabled = false;
            public short SizeCategory = (short)EnumBoxSizeCategory.BOX_SIZE_UNKNOWN;
            public short StrengthCategory = (short)EnumBoxStrengthCategory.BOX_STRENGHT_UNKNOWN;
            public string Remark = string.Empty;
            public long IDGenericGroup = int.MinValue;

            public double Length = int.MinValue;
            public double Width = int.MinValue;
            public double Height = int.MinValue;
            public double InnerLength = int.MinValue;
            public double InnerWidth = int.MinValue;
            public double InnerHeight = int.MinValue;
            public double Weight = int.MinValue;
            public double MaxWeight = int.MinValue;
            public double Price = int.MinValue;
            public double PriceWithVat = int.MinValue;
            public int IDCurrency = int.MinValue;
            public bool KeepUpSide = false;
            public int Ordering = int.MinValue;

            /// <summary>
            /// The record's primary key is IDPackingBox, which the read-only IDPackingBox property
            /// exposes.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDPackingBox;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDPackingBox = Value;
            }
        }
    }
}
