/*
 * Holds the shop's delivery, parcel and packing settings in memory and moves them to and from the
 * DELIVERYSETTINGS global settings section through BusinessCore. A load reads the BASIC,
 * MERGINGPARCELS and PARCELSBYSIZE subsections; BASIC and MERGINGPARCELS values are cast strictly,
 * while PARCELSBYSIZE values go through the tolerant asBool and asDouble converters. SaveSetting
 * writes the same three subsections back and creates the section on first use. Clone and
 * ResetToDefault both build an instance that skips loading and then rely on CopyTo, so CopyTo must
 * list every setting. Every instance made from another shares the same BusinessCore, so they all
 * read and write the same store.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer{
    /// <summary>
    /// Delivery, parcel and packing settings held in the DELIVERYSETTINGS global section; field
    /// initialisers are the defaults.
    /// </summary>
    public class DeliverySetting {
        /// <summary>
        /// Used by LoadSetting, SaveSetting, Clone and ResetToDefault; every derived instance
        /// receives this same core, so they all work against one settings store.
        /// </summary>
        private BusinessCore _BusinessCore;

        /// <summary>
        /// Both default to false and have no setters; only LoadSetting or CopyTo change them.
        /// </summary>
        bool _MergingItemsDisabled;
        bool _WaitForAllGoods;

        /// <summary>
        /// Weight defaults of 0.1, 30 and 0.1; when a saved section exists LoadSetting overwrites
        /// all three by a direct cast, so the defaults then survive only in unsaved setups or
        /// default instances.
        /// </summary>
        double _MinimalPackingWeight = 0.1;
        double _MaxParcelWeight = 30;
        double _MinimalParcelWeight = 0.1;

        /// <summary>
        /// A default product measures 5 by 1 by 1 until a PARCELSBYSIZE value replaces a dimension.
        /// </summary>
        public double DefProductLength { get; set; } = 5;
        public double DefProductWidth { get; set; } = 1;
        public double DefProductHeight { get; set; } = 1;
        /// <summary>
        /// Int32.MinValue means no oversized dimension is configured.
        /// </summary>
        public double DefOversizedProductLength { get; set; } = Int32.MinValue;
        public double DefOversizedProductWidth { get; set; } = Int32.MinValue;
        public double DefOversizedProductHeight { get; set; } = Int32.MinValue;
        /// <summary>
        /// The default packing is a 5 by 5 by 5 cube.
        /// </summary>
        public double DefPackingLength { get; set; } = 5;
        public double DefPackingWidth { get; set; } = 5;
        public double DefPackingHeight { get; set; } = 5;
        public double DefOversizedPackingLength { get; set; } = Int32.MinValue;
        public double DefOversizedPackingWidth { get; set; } = Int32.MinValue;
        public double DefOversizedPackingHeight { get; set; } = Int32.MinValue;
        /// <summary>
        /// The false initialiser survives only in default instances; LoadSetting always replaces it
        /// with the web.config value first.
        /// </summary>
        bool _OneStandaloneParcelForAllInOneParcel = false;
        public bool UsePackingBoxesEnabled { get; set; } = true;
        public bool AddPriceOfBoxToPackingPrice { get; set; } = true;
        public double FragilePackageMargin { get; set; } = 1;
        public double PackagesDistance { get; set; } = 0;
        /// <summary>
        /// Like the other PARCELSBYSIZE values these defaults remain when the stored entry is
        /// missing or unreadable, because the current value is passed as the fallback.
        /// </summary>
        public double ApproxFillPercentage { get; set; } = 70;
        private bool _MergingItemsFromStorage = false;
        private bool _MergingVariousItems = false;
        public double DefBoxSideWallThickness { get; set; } = 0.5;
        public double DefBoxTopBottomWallThickness { get; set; } = 1;
        public double MaxParcelLength { get; set; } = 200;

        /// <summary>
        /// With defaultValues true nothing is loaded, which Clone and ResetToDefault rely on.
        /// </summary>
        public DeliverySetting(BusinessCore inBusinessCore, bool defaultValues) {
            // Stored before the load below, which reads the settings section through this core.
            _BusinessCore = inBusinessCore;

            // With a missing section the loaded instance still differs from a default one in the
            // web.config flag.
            if(!defaultValues)
                LoadSetting();
        }

        public void LoadSetting() {
            // May be null when nothing has been saved yet; the branch below handles that.
            GlobalSettSection section = _BusinessCore.GetGlobalSettSection("DELIVERYSETTINGS");

            // The web.config value is the fallback when the section lacks or blanks the stored
            // flag.
            bool OneStandaloneParcelForAllInOne = _BusinessCore.getWebConfigValue("Checkout.MergingParcels.OnlyOneStandaloneForAllInOne", false);
            // Assigned before the section check so the web.config value applies even when no
            // section exists.
            _OneStandaloneParcelForAllInOneParcel = OneStandaloneParcelForAllInOne;

			// Without a saved section every value keeps its default, except the flag taken from
			// web.config.
			if(section != null)
			{
                // BASIC and MERGINGPARCELS values are cast directly, so a missing or mistyped
                // entry throws instead of falling back.
                _Floor = (bool)section.FindValue("BASIC", "Floor");
                _MinimalPackingWeight = (double)section.FindValue("BASIC", "MinimalPackingWeight");
                _MaxParcelWeight = (double)section.FindValue("BASIC", "MaxParcelWeight");
                _MinimalParcelWeight = (double)section.FindValue("BASIC", "MinimalParcelWeight");

                _MergingItemsDisabled = (bool)section.FindValue("MERGINGPARCELS", "MergingItemsDisabled");
                _MergingItemsFromStorage = (bool)section.FindValue("MERGINGPARCELS", "MergingItemsFromStorage");
                _MergingVariousItems = (bool)section.FindValue("MERGINGPARCELS", "MergingVariousItems");
                _WaitForAllGoods = (bool)section.FindValue("MERGINGPARCELS", "WaitForAllGoods");
                // Traced through asBool: a stored "TRUE" gives true, "0" gives false, and a null
                // or empty entry gives the web.config value read above.
                _OneStandaloneParcelForAllInOneParcel = asBool(section.FindValue("MERGINGPARCELS", "OnlyOneStandaloneForAllInOne"), OneStandaloneParcelForAllInOne);

                // PARCELSBYSIZE values go through asBool and asDouble, so missing or unreadable
                // entries keep the current value.
                UsePackingBoxesEnabled = asBool(section.FindValue("PARCELSBYSIZE", "UsePackingBoxesEnabled"), UsePackingBoxesEnabled);
                AddPriceOfBoxToPackingPrice = asBool(section.FindValue("PARCELSBYSIZE", "AddPriceOfBoxToPackingPrice"), AddPriceOfBoxToPackingPrice);
                FragilePackageMargin = asDouble(section.FindValue("PARCELSBYSIZE", "FragilePackageMargin"), FragilePackageMargin);
                PackagesDistance = asDouble(section.FindValue("PARCELSBYSIZE", "PackagesDistance"), PackagesDistance);
                ApproxFillPercentage = asDouble(section.FindValue("PARCELSBYSIZE", "ApproxFillPercentage"), ApproxFillPercentage);
                DefBoxSideWallThickness = asDouble(section.FindValue("PARCELSBYSIZE", "DefBoxSideWallThickness"), DefBoxSideWallThickness);
                DefBoxTopBottomWallThickness = asDouble(section.FindValue("PARCELSBYSIZE", "DefBoxTopBottomWallThickness"), DefBoxTopBottomWallThickness);
                DefProductLength = asDouble(section.FindValue("PARCELSBYSIZE", "DefProductLength"), DefProductLength);
                DefProductWidth = asDouble(section.FindValue("PARCELSBYSIZE", "DefProductWidth"), DefProductWidth);
                DefProductHeight = asDouble(section.FindValue("PARCELSBYSIZE", "DefProductHeight"), DefProductHeight);
                DefPackingLength = asDouble(section.FindValue("PARCELSBYSIZE", "DefPackingLength"), DefPackingLength);
                DefPackingWidth = asDouble(section.FindValue("PARCELSBYSIZE", "DefPackingWidth"), DefPackingWidth);
                DefPackingHeight = asDouble(section.FindValue("PARCELSBYSIZE", "DefPackingHeight"), DefPackingHeight);
                // Oversized dimensions fall back to Int32.MinValue, not to the current value.
                DefOversizedProductLength = asDouble(section.FindValue("PARCELSBYSIZE", "DefOversizedProductLength"), Int32.MinValue);
                // A reload therefore resets a dimension to -2147483648 when its key is missing,
                // even if the instance held a configured value before.
                DefOversizedProductWidth = asDouble(section.FindValue("PARCELSBYSIZE", "DefOversizedProductWidth"), Int32.MinValue);
                DefOversizedProductHeight = asDouble(section.FindValue("PARCELSBYSIZE", "DefOversizedProductHeight"), Int32.MinValue);
                DefOversizedPackingLength = asDouble(section.FindValue("PARCELSBYSIZE", "DefOversizedPackingLength"), Int32.MinValue);
                DefOversizedPackingWidth = asDouble(section.FindValue("PARCELSBYSIZE", "DefOversizedPackingWidth"), Int32.MinValue);
                DefOversizedPackingHeight = asDouble(section.FindValue("PARCELSBYSIZE", "DefOversizedPackingHeight"), Int32.MinValue);
            }
        }


        /// <summary>
        /// Starts from defaults so no load runs, then copies every setting over.
        /// </summary>
        public DeliverySetting Clone(){
            // Passing true skips LoadSetting, so the clone mirrors this instance rather than
            // whatever storage holds now.
            DeliverySetting res = new DeliverySetting(_BusinessCore, true);
            CopyTo(res);
            return res;
        }

        public void SaveSetting() {
            var sectionCode = "DELIVERYSETTINGS";
            // Same section code LoadSetting reads, so a save followed by a load finds these
            // values.
            GlobalSettSection section = _BusinessCore.GetGlobalSettSection(sectionCode);
            // First save creates and stores the section before values are written into it.
            if(section == null) {
                // The new section uses its code as its TextID and is saved empty before any value
                // is set.
                section = _BusinessCore.CreateGlobalSettSection();
                section.SectionCode = sectionCode;
                section.TextID = section.SectionCode;
                section.Save();
            }
            // Prepares the section before values are set; the final Save writes them.
            section.PrepareForUpdate();

            string sectName = "BASIC";
            // Subsections and keys are written in the same order LoadSetting reads them.
            section.SetValue(sectName, "Floor",       _Floor, true);
            section.SetValue(sectName, "MinimalPackingWeight",   _MinimalPackingWeight);
            section.SetValue(sectName, "MaxParcelWeight",        _MaxParcelWeight);
            section.SetValue(sectName, "MinimalParcelWeight",    _MinimalParcelWeight);
            
            sectName = "MERGINGPARCELS";
            section.SetValue(sectName, "MergingItemsDisabled", _MergingItemsDisabled, true);
            section.SetValue(sectName, "MergingItemsFromStorage", _MergingItemsFromStorage);
            section.SetValue(sectName, "MergingVariousItems", _MergingVariousItems);
            section.SetValue(sectName, "WaitForAllGoods", _WaitForAllGoods);
            // Stored under a different key than LoadSetting reads.
            section.SetValue(sectName, "OneStandaloneParcelForAllInOneParcel", _OneStandaloneParcelForAllInOneParcel);
            
            sectName = "PARCELSBYSIZE";
            section.SetValue(sectName, "UsePackingBoxesEnabled", this.UsePackingBoxesEnabled, true);
            section.SetValue(sectName, "AddPriceOfBoxToPackingPrice", this.AddPriceOfBoxToPackingPrice);
            section.SetValue(sectName, "FragilePackageMargin", this.FragilePackageMargin);
            section.SetValue(sectName, "PackagesDistance", this.PackagesDistance);
            section.SetValue(sectName, "ApproxFillPercentage", this.ApproxFillPercentage);
            section.SetValue(sectName, "DefBoxSideWallThickness", this.DefBoxSideWallThickness);
            section.SetValue(sectName, "DefBoxTopBottomWallThickness", this.DefBoxTopBottomWallThickness);
            section.SetValue(sectName, "DefProductLength", this.DefProductLength);
            section.SetValue(sectName, "DefProductWidth", this.DefProductWidth);
            section.SetValue(sectName, "DefProductHeight", this.DefProductHeight);
            section.SetValue(sectName, "DefPackingLength", this.DefPackingLength);
            section.SetValue(sectName, "DefPackingWidth", this.DefPackingWidth);
            section.SetValue(sectName, "DefPackingHeight", this.DefPackingHeight);

            // Oversized values are written even when unset, so -2147483648 is stored and reads
            // back as a double, keeping the unset marker on the next load.
            section.SetValue(sectName, "DefOversizedProductLength", this.DefOversizedProductLength, true);
            section.SetValue(sectName, "DefOversizedProductWidth", this.DefOversizedProductWidth, true);
            section.SetValue(sectName, "DefOversizedProductHeight", this.DefOversizedProductHeight, true);
            section.SetValue(sectName, "DefOversizedPackingLength", this.DefOversizedPackingLength, true);
            section.SetValue(sectName, "DefOversizedPackingWidth", this.DefOversizedPackingWidth, true);
            section.SetValue(sectName, "DefOversizedPackingHeight", this.DefOversizedPackingHeight, true);

            // Values set above reach storage only with this Save.
            section.Save();

        }

        /// <summary>
        /// Overwrites this instance with defaults without touching storage; call SaveSetting to
        /// persist.
        /// </summary>
        public void ResetToDefault(){
            // The default instance never reads web.config, so after a reset
            // OneStandaloneParcelForAllInOneParcel is false whatever web.config says.
            var res = new DeliverySetting(_BusinessCore, true);
            res.CopyTo(this);
        }

        /// <summary>
        /// Any new setting must be added here too, or Clone and ResetToDefault silently drop it.
        /// </summary>
        public void CopyTo(DeliverySetting target) {
            // Private fields are assigned directly because the merging flags have no setters;
            // access works since target is the same class.
            target._OneStandaloneParcelForAllInOneParcel = _OneStandaloneParcelForAllInOneParcel;
            target._Floor = _Floor;
            target._MinimalPackingWeight = _MinimalPackingWeight;
            target._MaxParcelWeight = _MaxParcelWeight;
            target._MinimalParcelWeight = _MinimalParcelWeight;

            target._MergingItemsDisabled = _MergingItemsDisabled;
            target._MergingItemsFromStorage = _MergingItemsFromStorage;
            target._MergingVariousItems = _MergingVariousItems;
            target._WaitForAllGoods = _WaitForAllGoods;
            // PARCELSBYSIZE settings follow, copied through their public setters.
            target.UsePackingBoxesEnabled = UsePackingBoxesEnabled;
            target.AddPriceOfBoxToPackingPrice = AddPriceOfBoxToPackingPrice;
            target.FragilePackageMargin = FragilePackageMargin;
            target.PackagesDistance = PackagesDistance;
            target.ApproxFillPercentage = ApproxFillPercentage;
            target.DefBoxSideWallThickness = DefBoxSideWallThickness;
            target.DefBoxTopBottomWallThickness = DefBoxTopBottomWallThickness;
            target.DefProductLength = DefProductLength;
            target.DefProductWidth = DefProductWidth;
            target.DefProductHeight = DefProductHeight;
            target.DefPackingLength = DefPackingLength;
            target.DefPackingWidth = DefPackingWidth;
            target.DefPackingHeight = DefPackingHeight;

            // Copied as they stand, so an unset -2147483648 stays unset on the target.
            target.DefOversizedProductLength = DefOversizedProductLength;
            target.DefOversizedProductWidth = DefOversizedProductWidth;
            target.DefOversizedProductHeight = DefOversizedProductHeight;
            target.DefOversizedPackingLength = DefOversizedPackingLength;
            target.DefOversizedPackingWidth = DefOversizedPackingWidth;
            target.DefOversizedPackingHeight = DefOversizedPackingHeight;
        }

        /// <summary>
        /// Accepts bool, or a string where "1" or "true" in any case is true; empty string, null
        /// and other types give the default.
        /// </summary>
        private bool asBool(object value, bool defValue) {
            // Traced: true gives true; "1", "true" and "True" give true; "yes" and "0" give false
            // rather than the default; a boxed int such as 1 is neither bool nor string and gives
            // the default.
            if(value != null && value is bool)
                return (bool)value;
            else if(value != null && value is string)
                if((string)value == String.Empty)
                    return defValue;
                else
                    return value.ToString() == "1" || value.ToString().ToLower() == "true";
            else
                return defValue;
        }

        /// <summary>
        /// Strings parse with the current culture, so "0,5" or "0.5" depends on locale; failures
        /// give the default.
        /// </summary>
        private double asDouble(object value, double defValue) {
            if(value == null)
                return defValue;
            else if(value != null && value is double) {
                return (double)value;
            } else {
                if(value is string) {
                    var v = value.ToString();
                    try {
                        return Convert.ToDouble(v);
                    } catch {
                        return defValue;
                    }
                }
                // Any other type, such as a boxed int 5 or a float, is not converted and gives the
                // default.
                return defValue;
            }
        }

        /// <summary>
        /// Defaults to true, but LoadSetting overwrites it by a direct cast whenever the section
        /// exists.
        /// </summary>
        bool _Floor = true;
        /// <summary>
        /// Plain read and write; SaveSetting stores it as the first BASIC entry.
        /// </summary>
        public bool Floor
        {
            get { return _Floor; }
            set { _Floor = value; }
        }

        /// <summary>
        /// No range check is made here, so a negative or zero weight is kept and later saved as
        /// given.
        /// </summary>
        public double MinimalPackingWeight
        {
            get { return _MinimalPackingWeight; }
            set { _MinimalPackingWeight = value; }
        }

        /// <summary>
        /// Default 30; any value set here is written by the next SaveSetting.
        /// </summary>
        public double MaxParcelWeight
        {
            get { return _MaxParcelWeight; }
            set { _MaxParcelWeight = value; }
        }

        /// <summary>
        /// Default 0.1, read and saved under BASIC like the other weights.
        /// </summary>
        public double MinimalParcelWeight
        {
            get { return _MinimalParcelWeight; }
            set { _MinimalParcelWeight = value; }
        }

        /// <summary>
        /// Merging flags are read-only here; they change only through loading or CopyTo.
        /// </summary>
        public bool MergingItemsDisabled{
            // Reflects the last load or copy; callers cannot change it on this instance.
            get { return _MergingItemsDisabled; }
        }

        /// <summary>
        /// After a load this is the stored value, or the web.config value when the stored entry is
        /// missing or empty.
        /// </summary>
        public bool OneStandaloneParcelForAllInOneParcel {
            get { return _OneStandaloneParcelForAllInOneParcel; }
        }

        /// <summary>
        /// Read from MERGINGPARCELS by a direct cast, so it is defined only after a load or a copy.
        /// </summary>
        public bool MergingItemsFromStorage {
            get { return _MergingItemsFromStorage; }
        }

        /// <summary>
        /// False by default and set only by a load or CopyTo.
        /// </summary>
        public bool MergingVariousItems {
            get { return _MergingVariousItems; }
        }

        /// <summary>
        /// False by default; a saved section replaces it through a direct cast during the load.
        /// </summary>
        public bool WaitForAllGoods{
            get{ return _WaitForAllGoods; }
        }

    }
}
