/*
 * Holds shop-wide delivery-time rules, stores them as values in the BASIC subsection of the
 * DELIVERYTIMESETTINGS global settings section, and turns them into a SQL CASE expression giving
 * each product's delivery time. Every constructor first calls ResetToDefault, and LoadSetting then
 * overwrites the fields from the stored section when it exists. getFieldSQL emits WHEN branches
 * for forbidden, hidden and sale-forbidden products first. Then, depending on Mode, it uses the
 * product base's own delivery time or a fixed value chosen by the in-stock condition from
 * getSqlIsInStoreCondition. Clone and CopyTo copy every setting except LastModification.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DeliveryTimeSetting {
		/// <summary>
		/// Used only by Clone: the defaults set here are then overwritten by CopyTo.
		/// </summary>
		private DeliveryTimeSetting() {
			ResetToDefault();
		}

		/// <summary>
		/// Passing load false gives pure defaults without reading storage.
		/// </summary>
		public DeliveryTimeSetting(BusinessCore inBusinessCore, bool load) {
			ResetToDefault();
			if (load)
				LoadSetting(inBusinessCore);
		}

		public System.DateTime LastModification {
			get;
			set;
		}

		public DeliveryTimeSetting.DeliveryTimeUsage Mode {
			get;
			set;
		}

		public double ValueForForbidden {
			get;
			set;
		}

		public bool UseValueForForbidden {
			get;
			set;
		}

		public double ValueForSaleForbidden {
			get;
			set;
		}

		public bool UseValueForSaleForbidden {
			get;
			set;
		}

		public bool UseValueForHidden {
			get;
			set;
		}

		public double ValueForHidden {
			get;
			set;
		}

		public double ValueForNotInStore {
			get;
			set;
		}

		public double ValueForInStore {
			get;
			set;
		}

		public DeliveryTimeSetting.NotInStoreDetectionEnum NotInStoreDetection {
			get;
			set;
		}

		public double MinAmountInStore {
			get;
			set;
		}

		public bool UseNextSupplyDate {
			get;
			set;
		}

		public bool AutoSetNotInStore {
			get;
			set;
		}

		public bool AutoSetUnAvailableForSale {
			get;
			set;
		}

		public double NextSupplyPlusDays {
			get;
			set;
		}

		public bool UsePresetDelivery {
			get;
			set;
		}

		public double PresetDeliveryTime {
			get;
			set;
		}

		/// <summary>
		/// int.MinValue is the system's empty (NULL) value.
		/// </summary>
		public void ResetToDefault() {
			UseValueForSaleForbidden = false;
			UseValueForHidden = false;
			MinAmountInStore = 0.0;
			// UseValueForForbidden defaults to true while its value is empty, so getFieldSQL emits
			// -2147483648 for forbidden products until a value is set.
			UseValueForForbidden = true;
			ValueForForbidden = int.MinValue;
			ValueForHidden = int.MinValue;
			ValueForSaleForbidden = int.MinValue;
			NextSupplyPlusDays = 0.0;
			UseNextSupplyDate = true;
			AutoSetNotInStore = false;
			AutoSetUnAvailableForSale = false;
			ValueForInStore = 0.0;
			// With the default Mode ALWAYS, ValueForNotInStore and ValueForInStore take effect
			// only after Mode is changed.
			ValueForNotInStore = 7.0;
			UsePresetDelivery = false;
			PresetDeliveryTime = int.MinValue;
			NotInStoreDetection = DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG;
			Mode = DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS;
		}

		public void CopyTo(DeliveryTimeSetting target) {
			target.UseValueForSaleForbidden = UseValueForSaleForbidden;
			target.UseValueForHidden = UseValueForHidden;
			target.MinAmountInStore = MinAmountInStore;
			target.UseValueForForbidden = UseValueForForbidden;
			target.ValueForForbidden = ValueForForbidden;
			target.ValueForHidden = ValueForHidden;
			target.ValueForSaleForbidden = ValueForSaleForbidden;
			target.NextSupplyPlusDays = NextSupplyPlusDays;
			target.UseNextSupplyDate = UseNextSupplyDate;
			target.AutoSetNotInStore = AutoSetNotInStore;
			target.AutoSetUnAvailableForSale = AutoSetUnAvailableForSale;
			target.ValueForInStore = ValueForInStore;
			target.ValueForNotInStore = ValueForNotInStore;
			target.NotInStoreDetection = NotInStoreDetection;
			target.Mode = Mode;
			target.UsePresetDelivery = UsePresetDelivery;
			target.PresetDeliveryTime = PresetDeliveryTime;
		}

		/// <summary>
		/// Accepts a boxed bool, or a string where "1" or "true" in any case means true and any
		/// other non-empty text, such as "yes", means false. Null, the empty string and other types
		/// give defValue.
		/// </summary>
		private bool asBool(object value, bool defValue) {
			if (value != null && value is bool)
				return (bool) value;
			if (value != null && value is string) {
				if ((string) value == string.Empty)
					return defValue;
				return value.ToString() == "1" || value.ToString().ToLower() == "true";
			}
			return defValue;
		}

		/// <summary>
		/// Only a boxed double or a string is converted, the string using the current culture's
		/// number format. A boxed int, null or unparsable text returns defValue.
		/// </summary>
		private double asDouble(object value, double defValue) {
			if (value == null)
				return defValue;
			if (value is double) {
				return (double) value;
			}
			if (value is string) {
				string valueText = value.ToString();
				try {
					return System.Convert.ToDouble(valueText);
				} catch {
					return defValue;
				}
			}
			return defValue;
		}

		private void LoadSetting(BusinessCore core) {
			GlobalSettSection globalSettSection = core.GetGlobalSettSection("DELIVERYTIMESETTINGS");
			if (globalSettSection != null) {
				LastModification = globalSettSection.LastModification;
				// Mode may be stored as an int or as an enum name string. Any other type,
				// including null, leaves the current Mode.
				object storedValue = globalSettSection.FindValue("BASIC", "Mode");
				if (storedValue is int) Mode = (DeliveryTimeSetting.DeliveryTimeUsage) (int) storedValue;
				else if (storedValue is string) Mode = (DeliveryTimeSetting.DeliveryTimeUsage) System.Enum.Parse(typeof(DeliveryTimeSetting.DeliveryTimeUsage), storedValue as string);
				// These values are unboxed directly, so each must be stored as exactly bool or
				// double. Unlike the values read through asBool and asDouble, they have no default
				// fallback.
				UseValueForForbidden = (bool) globalSettSection.FindValue("BASIC", "UseValueForForbidden");
				ValueForForbidden = (double) globalSettSection.FindValue("BASIC", "ValueForForbidden");
				UseValueForSaleForbidden = (bool) globalSettSection.FindValue("BASIC", "UseValueForSaleForbidden");
				ValueForSaleForbidden = (double) globalSettSection.FindValue("BASIC", "ValueForSaleForbidden");
				UseValueForHidden = (bool) globalSettSection.FindValue("BASIC", "UseValueForHidden");
				ValueForHidden = (double) globalSettSection.FindValue("BASIC", "ValueForHidden");
				ValueForNotInStore = (double) globalSettSection.FindValue("BASIC", "ValueForNotInStore");
				ValueForInStore = (double) globalSettSection.FindValue("BASIC", "ValueForInStore");
				storedValue = globalSettSection.FindValue("BASIC", "NotInStoreDetection");
				// As with Mode, a name string or an int is accepted, and any other type keeps the
				// current value.
				if (storedValue is string) NotInStoreDetection = (DeliveryTimeSetting.NotInStoreDetectionEnum) System.Enum.Parse(typeof(DeliveryTimeSetting.NotInStoreDetectionEnum), storedValue as string);
				else if (storedValue is int) NotInStoreDetection = (DeliveryTimeSetting.NotInStoreDetectionEnum) storedValue;
				// A missing or unreadable key here keeps the value from ResetToDefault. The fixed
				// false passed for the AutoSet flags and UsePresetDelivery matches their defaults.
				MinAmountInStore = asDouble(globalSettSection.FindValue("BASIC", "MinAmountInStore"), MinAmountInStore);
				UseNextSupplyDate = asBool(globalSettSection.FindValue("BASIC", "UseNextSupplyDate"), UseNextSupplyDate);
				NextSupplyPlusDays = asDouble(globalSettSection.FindValue("BASIC", "NextSupplyPlusDays"), NextSupplyPlusDays);
				AutoSetNotInStore = asBool(globalSettSection.FindValue("BASIC", "AutoSetNotInStore"), false);
				AutoSetUnAvailableForSale = asBool(globalSettSection.FindValue("BASIC", "AutoSetUnAvailableForSale"), false);
				UsePresetDelivery = asBool(globalSettSection.FindValue("BASIC", "UsePresetDelivery"), false);
				PresetDeliveryTime = asDouble(globalSettSection.FindValue("BASIC", "PresetDeliveryTime"), PresetDeliveryTime);
			}
		}

		public void SaveSetting(BusinessCore core) {
			string sectionCode = "DELIVERYTIMESETTINGS";
			GlobalSettSection globalSettSection = core.GetGlobalSettSection(sectionCode);
			// The section, and below it the BASIC subsection, are created and saved if absent
			// before any value is written. The section is saved again after the subsection is
			// added.
			if (globalSettSection == null) {
				globalSettSection = core.CreateGlobalSettSection();
				globalSettSection.SectionCode = sectionCode;
				globalSettSection.TextID = globalSettSection.SectionCode;
				globalSettSection.Save();
			}
			// PrepareForUpdate comes before every SetValue, and the single Save at the end
			// persists them all.
			globalSettSection.PrepareForUpdate();
			string subSectionCode = "BASIC";
			GlobalSettSubSection globalSettSubSection = globalSettSection.FindSubSection(subSectionCode);
			if (globalSettSubSection == null) {
				globalSettSubSection = globalSettSection.AddNewSubSection();
				globalSettSubSection.SubSectionCode = subSectionCode;
				globalSettSubSection.Save();
				globalSettSection.Save();
			}
			// Enums are written as enum values, and LoadSetting reads them back whether they come
			// as an int or a name string.
			globalSettSection.SetValue(subSectionCode, "Mode", Mode);
			globalSettSection.SetValue(subSectionCode, "UseValueForForbidden", UseValueForForbidden);
			globalSettSection.SetValue(subSectionCode, "ValueForForbidden", ValueForForbidden);
			globalSettSection.SetValue(subSectionCode, "UseValueForSaleForbidden", UseValueForSaleForbidden);
			globalSettSection.SetValue(subSectionCode, "ValueForSaleForbidden", ValueForSaleForbidden);
			globalSettSection.SetValue(subSectionCode, "UseValueForHidden", UseValueForHidden);
			globalSettSection.SetValue(subSectionCode, "ValueForHidden", ValueForHidden);
			globalSettSection.SetValue(subSectionCode, "ValueForNotInStore", ValueForNotInStore);
			globalSettSection.SetValue(subSectionCode, "ValueForInStore", ValueForInStore);
			globalSettSection.SetValue(subSectionCode, "NotInStoreDetection", NotInStoreDetection);
			globalSettSection.SetValue(subSectionCode, "MinAmountInStore", MinAmountInStore);
			globalSettSection.SetValue(subSectionCode, "UseNextSupplyDate", UseNextSupplyDate);
			globalSettSection.SetValue(subSectionCode, "NextSupplyPlusDays", NextSupplyPlusDays);
			globalSettSection.SetValue(subSectionCode, "AutoSetNotInStore", AutoSetNotInStore);
			globalSettSection.SetValue(subSectionCode, "AutoSetUnAvailableForSale", AutoSetUnAvailableForSale);
			globalSettSection.SetValue(subSectionCode, "UsePresetDelivery", UsePresetDelivery);
			globalSettSection.SetValue(subSectionCode, "PresetDeliveryTime", PresetDeliveryTime);
			globalSettSection.Save();
		}

		private bool getIsSetting() {
			// This is false only when Mode is ALWAYS and all three override flags are off, which
			// is exactly when getFieldSQL reduces to "CASE  ELSE ProductBase.numDeliveryTime END
			// ". With the defaults it is true, because UseValueForForbidden starts as true.
			return !(Mode == DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS && !UseValueForForbidden && !UseValueForHidden) || UseValueForSaleForbidden;
		}

		public bool IsSetting {
			get { return getIsSetting(); }
		}

		private string doubleToSQL(double value) {
			// ToString follows the current culture, so a decimal comma is replaced for SQL; for
			// example 2,5 becomes 2.5.
			return value.ToString().Replace(",", ".");
		}

		public string getFieldSQL() {
			string sql = "CASE ";
			// SQL checks WHEN branches in order, so a product that is both forbidden and hidden
			// gets ValueForForbidden.
			if (UseValueForForbidden) {
				sql = sql + "WHEN Product.bitForbidden=1 then " + doubleToSQL(ValueForForbidden) + " \n";
			}
			if (UseValueForHidden)
				sql = sql + "WHEN Product.bitHidden=1 then " + doubleToSQL(ValueForHidden) + " \n";
			if (UseValueForSaleForbidden)
				sql = sql + "WHEN Product.bitSaleForbidden=1 then " + doubleToSQL(ValueForSaleForbidden) + " \n";
			string sqlIsInStoreCondition = string.Empty;
			// The in-stock condition is built only for INSTORE and NOTINSTORE.
			if (Mode != DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS)
				sqlIsInStoreCondition = getSqlIsInStoreCondition();
			switch (Mode) {
			case DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS:
				sql = sql + " ELSE ProductBase.numDeliveryTime ";
				break;
			case DeliveryTimeSetting.DeliveryTimeUsage.INSTORE:
				// With default detection this yields "WHEN IsNull(Product.bitNotInStore,0) = 0
				// then ProductBase.numDeliveryTime" followed by "ELSE 7". In-stock products keep
				// their own time, and the rest get ValueForNotInStore.
				sql = sql + " WHEN " + sqlIsInStoreCondition + " then ProductBase.numDeliveryTime \n";
				sql = sql + " ELSE " + doubleToSQL(ValueForNotInStore);
				break;
			// Here ValueForInStore is applied when the in-stock condition holds.
			case DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE:
				sql = sql + " WHEN " + sqlIsInStoreCondition + " then " + doubleToSQL(ValueForInStore) + " \n";
				// Products that fail the in-stock condition keep their own
				// ProductBase.numDeliveryTime.
				sql = sql + " ELSE  ProductBase.numDeliveryTime \n";
				break;
			}
			// A Mode outside the three cases adds no ELSE, so rows matching no WHEN get NULL from
			// SQL.
			return sql + "END ";
		}

		/// <summary>
		/// The mixed-case names are aliases with the same numbers, so Enum.Parse accepts stored
		/// names in either spelling.
		/// </summary>
		public enum DeliveryTimeUsage : int {
			ALWAYS = 0,
			INSTORE = 1,
			NOTINSTORE = 2,
			Always = ALWAYS, InStoreOnly = INSTORE, NotInStoreOnly = NOTINSTORE
		}

		public enum NotInStoreDetectionEnum : int {
			FLAG = 0,
			AMOUNT = 1,
			COMBINE = 2,
			Flag = FLAG, Amount = AMOUNT, Combine = COMBINE
		}

		private string getSqlIsInStoreCondition() {
			switch (NotInStoreDetection) {
			case DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG:
				return "IsNull(Product.bitNotInStore,0) = 0";
			case DeliveryTimeSetting.NotInStoreDetectionEnum.AMOUNT:
				// With MinAmountInStore 0 any positive stock counts. Otherwise stock must reach
				// that many multiples of numPieceAmount, for example MinAmountInStore 2 with
				// numPieceAmount 10 requires numAmountInStore >= 20.
				return (MinAmountInStore == 0.0)
					? "Product.numAmountInStore > 0"
					: "Product.numAmountInStore >= " + doubleToSQL(MinAmountInStore) + " * Product.numPieceAmount ";
			case DeliveryTimeSetting.NotInStoreDetectionEnum.COMBINE:
				// COMBINE requires both the flag test and the amount test.
				return "IsNull(Product.bitNotInStore,0) = 0 and " + ((MinAmountInStore == 0.0)
					? "Product.numAmountInStore > 0"
					: "Product.numAmountInStore >= " + doubleToSQL(MinAmountInStore) + " * Product.numPieceAmount ");
			default:
				// Unknown detection values behave like FLAG.
				return "IsNull(Product.bitNotInStore,0) = 0";
			}
		}

		public DeliveryTimeSetting Clone() {
			// The private constructor resets to defaults and CopyTo then overwrites all settings,
			// leaving LastModification at the default DateTime.
			DeliveryTimeSetting deliveryTimeSetting = new DeliveryTimeSetting();
			CopyTo(deliveryTimeSetting);
			return deliveryTimeSetting;
		}
	}
}
