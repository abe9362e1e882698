/*
 * Gathers the loyalty module settings: three basic flags plus the order-gain and buying-for-points
 * sub-settings, all kept in the global settings section "LoyaltySetting". The constructor builds
 * the sub-objects and loads immediately; defaults are applied first and are overwritten only by
 * values actually found. SaveSetting creates the section when missing, writes the "Basic"
 * subsection and both sub-settings, and then saves the section.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer.Loyalty
{
    public class LoyaltySetting
    {
        private BusinessCore _businessCore;

        public bool ModuleEnabled { get; set; }

        public bool AutoCreateAccount;

        /// <summary>
        /// Derived from AutoCreateAccount: true gives ENABLED, false gives DISABLED.
        /// </summary>
        public Account.EnumPointsAccountState DefaultLoyaltyAccountState
        {
            get
            {
                return (AutoCreateAccount ? Account.EnumPointsAccountState.ENABLED : Account.EnumPointsAccountState.DISABLED);
            }
        }

        /// <summary>
        /// Starts as true. setDefault does not reset it, so it keeps its current value unless the
        /// "Basic" subsection supplies one.
        /// </summary>
        private bool _FreeDeliveryOnProductForPoints = true;

        public bool FreeDeliveryOnProductForPoints
        {
            get
            {
                return _FreeDeliveryOnProductForPoints;
            }
            set
            {
                _FreeDeliveryOnProductForPoints = value;
            }
        }


        private GainForOrderSetting gainForOrderSetting;

        public GainForOrderSetting GainForOrderSetting
        {
            get
            {
                return gainForOrderSetting;
            }
        }
        private BuyingForPointsSetting buyingForPointsSetting;

        public BuyingForPointsSetting BuyingForPointsSetting
        {
            get
            {
                return buyingForPointsSetting;
            }
        }

        /// <summary>
        /// The sub-objects must exist before LoadSetting runs, because setDefault calls setDefault
        /// on both of them.
        /// </summary>
        public LoyaltySetting(BusinessCore core)
        {
            _businessCore = core;
            gainForOrderSetting = new GainForOrderSetting();
            buyingForPointsSetting = new BuyingForPointsSetting();
            LoadSetting();
        }
        private void LoadSetting()
        {
            GlobalSettSection section = _businessCore.GetGlobalSettSection("LoyaltySetting");
            // Defaults are applied before the null check, so a missing section still leaves every
            // value at its default.
            setDefault();
            if (section == null) return;
            // FindValue returns the raw value; asBool keeps the current default when it is null or
            // neither a bool nor a string.
            var v = section.FindValue("Basic", "AutoCreateAccount");
            AutoCreateAccount = Functions.asBool(v, AutoCreateAccount);
            v = section.FindValue("Basic", "ModuleEnabled");
            ModuleEnabled = Functions.asBool(v, ModuleEnabled);
            v = section.FindValue("Basic", "FreeDeliveryOnProductForPoints");
            FreeDeliveryOnProductForPoints = Functions.asBool(v, FreeDeliveryOnProductForPoints);
            // Each sub-setting resets itself to defaults again inside Load before reading its own
            // subsection.
            gainForOrderSetting.Load(section, "GainForOrderSetting");
            buyingForPointsSetting.Load(section, "BuyingForPointsSetting");
        }

        public void SaveSetting()
        {
            string section_name = "LoyaltySetting";
            // create setting section if it doesn't exists
            GlobalSettSection section = _businessCore.GetGlobalSettSection(section_name);
            // A new section gets its code as TextID and is saved before values are written into
            // it.
            if (section == null)
            {
                section = _businessCore.CreateGlobalSettSection();
                section.SectionCode = section_name;
                section.TextID = section.SectionCode;
                section.Save();
            }
            section.PrepareForUpdate();
            saveBasic(section);
            gainForOrderSetting.Save(section, "GainForOrderSetting");
            buyingForPointsSetting.Save(section, "BuyingForPointsSetting");
            // The section is saved once, after the Basic subsection and both sub-settings have
            // written their values.
            section.Save();
        }

        /// <summary>
        /// Uses the same create-if-missing pattern as GainForOrderSetting.Save: a new subsection is
        /// saved with its section before its values are set.
        /// </summary>
        private void saveBasic(GlobalSettSection section)
        {
            string subsection_name = "Basic";
            // create subsetting section if it doesn't exists
            GlobalSettSubSection subsection = section.FindSubSection(subsection_name);
            if (subsection == null)
            {
                section.PrepareForUpdate();
                subsection = section.AddNewSubSection();
                subsection.SubSectionCode = subsection_name;
                subsection.Save();
                section.Save();
            }
            subsection.PrepareForUpdate();
            subsection.SettGlobalValue("ModuleEnabled",ModuleEnabled, true);
            subsection.SettGlobalValue("AutoCreateAccount", AutoCreateAccount, true);
            subsection.SettGlobalValue("FreeDeliveryOnProductForPoints", FreeDeliveryOnProductForPoints, true);
        }

        /// <summary>
        /// Resets ModuleEnabled, AutoCreateAccount and both sub-settings;
        /// FreeDeliveryOnProductForPoints is not touched.
        /// </summary>
        private void setDefault()
        {
            ModuleEnabled = false;// default is off!
            AutoCreateAccount = true;
            gainForOrderSetting.setDefault();
            buyingForPointsSetting.setDefault();
        }
    }
}
