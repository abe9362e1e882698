/*
 * Turns a configuration name into a shop object type, plus an optional list of filter constraints
 * and default property values, and sets type values on new records for a subset of those names.
 * GetIsObjectType and SetInitProps both switch on the lowercased name, so alias pairs such as
 * "extrapay_1" and "settlingextrapay" behave the same in each. GetIsObjectTypeOrNull wraps
 * GetIsObjectType for callers that want null instead of an exception. Each DefaultProps entry
 * carries two things: Constraint, Operator and ConstraintValue describe a filter, and Property and
 * Value describe a default to assign.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Maps exchange configuration names to shop object types, together with default filters and
	/// default values for new records.
	/// </summary>
	public class StaticFuncs
	{
		/// <summary>
		/// Props returns the extra filter constraints and default property values for the name, or
		/// null when there are none. Matching is case-insensitive. Any name not listed is passed to
		/// GetISObjectTypeByConfigName unchanged.
		/// </summary>
		public static ISObjectType GetIsObjectType(BusinessCore Core, string configName, out List<DefaultProps> Props)
		{
			// ISType is set by every case. Props stays null unless a case builds a list, so
			// callers must check Props for null before iterating it.
			ISObjectType ISType = null;
			Props = null;

			#region Init ISType based on configName
			// A null configName throws here.
			switch(configName.ToLower())
			{
				// Both names resolve to the "account" type. Value holds the role object returned
				// by GetRole, while ConstraintValue holds the numeric role ID as text, because the
				// filter compares a number and the default assigns an object.
				case "customer":
				case "customer_infos":
					ISType = Core.GetISObjectTypeByConfigName("account");
					DefaultProps dp2 = new DefaultProps();
					dp2.Constraint = "RoleID";
					dp2.Property = "Role";
					dp2.Value = Core.GetRole(EnumRole.Customer);
					// The filter uses the Customer role's ID, as SetInitProps does.
					dp2.ConstraintValue = ((int)EnumRole.Customer).ToString();
					Props = new List<DefaultProps>();
					Props.Add(dp2);
					break;

				// Tag groups get one entry: the filter compares Using to "1", and the default sets
				// Using to 1. No Operator is set here.
				case "businesstaggroups":
					ISType = Core.GetISObjectTypeByConfigName("TAGGROUPS");
					DefaultProps dp3 = new DefaultProps();
					dp3.Constraint = "Using";
					dp3.Property = "Using";
					dp3.Value = 1;
					dp3.ConstraintValue = "1";
					Props = new List<DefaultProps>();
					Props.Add(dp3);
					break;

				case "neworder":
					ISType = Core.GetISObjectTypeByConfigName("order");
					// These filters apply only when not in server mode. In server mode, Props
					// stays null and no constraint is added.
					if(!Core.ServerMode)
					{
						DefaultProps dp4 = new DefaultProps();
						// The filter compares IsNew to 1 with NotEqual, while the default for the
						// New property is 0. The filter value and the default value are separate
						// fields and need not match.
						dp4.Constraint = "IsNew";
						dp4.Property = "New";
						dp4.Value = 0;
						dp4.Operator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.NotEqual;
						dp4.ConstraintValue = 1.ToString();
						Props = new List<DefaultProps>();
						Props.Add(dp4);
					}
					break;

				// Deleted orders get only a filter on IsDeleted equal to "1". Property and Value
				// are left unset, so no default value comes with this entry.
				case "deletedorder":
					ISType = Core.GetISObjectTypeByConfigName("order");
					DefaultProps dp7 = new DefaultProps();
					dp7.Constraint = "IsDeleted";
					dp7.Operator = EnumCompareOperator.Equal;
					dp7.ConstraintValue = "1";
					Props = new List<DefaultProps>();
					Props.Add(dp7);
					break;

				#region Discount, ExtraPay
				// Value is the enum as int, while ConstraintValue is the same enum cast to short
				// and then turned into text. Both must stay the same number, and SetInitProps also
				// assigns it as a short.
				case "volumediscount":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp10 = new DefaultProps();
					dp10.Constraint = "DiscountType";
					dp10.Property = "DiscountType";
					dp10.Value = (int)EnumDiscountType.VOLUME;
					dp10.Operator = EnumCompareOperator.Equal;
					dp10.ConstraintValue = ((short)EnumDiscountType.VOLUME).ToString();
					Props = new List<DefaultProps>();
					Props.Add(dp10);
					break;
				// "extrapay" selects every type from 100 upward, so it includes the numbered extra
				// pays 101 to 105 listed below.
				case "extrapay":
					// The filter uses GreaterOrEqual with "100", so a discount of type 103 passes
					// and a discount of type 8 does not.
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp24 = new DefaultProps();
					dp24.Constraint = "DiscountType";
					dp24.Property = "DiscountType";
					dp24.Value = 100;
					dp24.Operator = EnumCompareOperator.GreaterOrEqual;
					dp24.ConstraintValue = "100";
					Props = new List<DefaultProps>();
					Props.Add(dp24);
					break;
				// The numbered extra pays write their type number twice: as an enum for Value and
				// as a literal string for ConstraintValue ("101" here). If the enum's number
				// changes, the literal must change with it.
				case "extrapay_1":
				case "settlingextrapay":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp25 = new DefaultProps();
					dp25.Constraint = "DiscountType";
					dp25.Property = "DiscountType";
					dp25.Value = (int)EnumDiscountType.EXTRAPAY_1;
					dp25.Operator = EnumCompareOperator.Equal;
					dp25.ConstraintValue = "101";
					Props = new List<DefaultProps>();
					Props.Add(dp25);
					break;
				case "extrapay_2":
				case "authorextrapay":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp26 = new DefaultProps();
					dp26.Constraint = "DiscountType";
					dp26.Property = "DiscountType";
					dp26.Value = (int)EnumDiscountType.EXTRAPAY_2;
					dp26.Operator = EnumCompareOperator.Equal;
					dp26.ConstraintValue = "102";
					Props = new List<DefaultProps>();
					Props.Add(dp26);
					break;
				case "extrapay_3":
				case "userextrapay1":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp27 = new DefaultProps();
					dp27.Constraint = "DiscountType";
					dp27.Property = "DiscountType";
					dp27.Value = (int)EnumDiscountType.EXTRAPAY_3;
					dp27.Operator = EnumCompareOperator.Equal;
					dp27.ConstraintValue = "103";
					Props = new List<DefaultProps>();
					Props.Add(dp27);
					break;
				case "extrapay_4":
				case "userextrapay2":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp28 = new DefaultProps();
					dp28.Constraint = "DiscountType";
					dp28.Property = "DiscountType";
					dp28.Value = (int)EnumDiscountType.EXTRAPAY_4;
					dp28.Operator = EnumCompareOperator.Equal;
					dp28.ConstraintValue = "104";
					Props = new List<DefaultProps>();
					Props.Add(dp28);
					break;
				case "extrapay_5":
				case "userextrapay3":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp29 = new DefaultProps();
					dp29.Constraint = "DiscountType";
					dp29.Property = "DiscountType";
					dp29.Value = (int)EnumDiscountType.EXTRAPAY_5;
					dp29.Operator = EnumCompareOperator.Equal;
					dp29.ConstraintValue = "105";
					Props = new List<DefaultProps>();
					Props.Add(dp29);
					break;

				case "otherdiscount":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp11 = new DefaultProps();
					dp11.Constraint = "DiscountType";
					dp11.Property = "DiscountType";
					dp11.Value = 100;
					dp11.Operator = EnumCompareOperator.GreaterOrEqual;
					// The filter uses the range 7 to 10 inclusive, through two constraints. The
					// default value 100 is set separately from that range.
					dp11.ConstraintValue = "7";
					Props = new List<DefaultProps>();
					Props.Add(dp11);
					// A second entry with the same Constraint adds the upper bound. For example,
					// type 8 passes both checks (8 >= 7 and 8 <= 10), while type 11 fails the
					// LessOrEqual check.
					DefaultProps dp11b = new DefaultProps();
					dp11b.Constraint = "DiscountType";
					dp11b.Property = "DiscountType";
					dp11b.Value = 100;
					dp11b.Operator = EnumCompareOperator.LessOrEqual;
					dp11b.ConstraintValue = "10";
					Props.Add(dp11b);
					break;
				case "actiondiscount":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp12 = new DefaultProps();
					// When exchanging, a dedicated constraint with the value "1" is used instead
					// of matching on the type number directly.
					if(Core.ForExchange)
					{
						// Both branches keep the same Property and Value, so new records get the
						// ACTION type either way. Only the constraint name and its value differ
						// between exchange and normal mode.
						dp12.Constraint = "IsActionDiscountForExchange";
						dp12.Property = "DiscountType";
						dp12.Value = (int)EnumDiscountType.ACTION;
						dp12.Operator = EnumCompareOperator.Equal;
						dp12.ConstraintValue = "1";
					}
					else
					{
						dp12.Constraint = "DiscountType";
						dp12.Property = "DiscountType";
						dp12.Value = (int)EnumDiscountType.ACTION;
						dp12.Operator = EnumCompareOperator.Equal;
						dp12.ConstraintValue = ((short)EnumDiscountType.ACTION).ToString();
					}

					Props = new List<DefaultProps>();
					Props.Add(dp12);
					break;
				case "personaldiscount":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp13 = new DefaultProps();
					dp13.Constraint = "DiscountType";
					dp13.Property = "DiscountType";
					dp13.Value = (int)EnumDiscountType.PERSONAL;
					dp13.Operator = EnumCompareOperator.Equal;
					dp13.ConstraintValue = ((short)EnumDiscountType.PERSONAL).ToString();
					Props = new List<DefaultProps>();
					Props.Add(dp13);
					break;
				case "specialdiscount":
					ISType = Core.GetISObjectTypeByConfigName("discount");
					DefaultProps dp14 = new DefaultProps();
					dp14.Constraint = "DiscountType";
					dp14.Property = "DiscountType";
					dp14.Value = (int)EnumDiscountType.SPECIAL;
					dp14.Operator = EnumCompareOperator.Equal;
					dp14.ConstraintValue = ((short)EnumDiscountType.SPECIAL).ToString();
					Props = new List<DefaultProps>();
					Props.Add(dp14);
					break;
				#endregion

				#region Product DataParts
				// Both names filter products on DataPartNotSent equal to 1. The Int16 cast still
				// gives the text "1". "allpricesupdate" below uses 2 the same way.
				case "productavailability":
				case "productinstoreroomupdate":
					ISType = Core.GetISObjectTypeByConfigName("product");
					if(!Core.ServerMode)
					{
						DefaultProps dp17 = new DefaultProps();
						dp17.Constraint = "DataPartNotSent";
						dp17.Property = "DataPart";
						dp17.Value = 1;
						dp17.Operator = EnumCompareOperator.Equal;
						dp17.ConstraintValue = ((Int16)1).ToString();
						Props = new List<DefaultProps>();
						Props.Add(dp17);
					}
					break;
				case "allpricesupdate":
					ISType = Core.GetISObjectTypeByConfigName("product");
					if(!Core.ServerMode)
					{
						DefaultProps dp18 = new DefaultProps();
						dp18.Constraint = "DataPartNotSent";
						dp18.Property = "DataPart";
						dp18.Value = 2;
						dp18.Operator = EnumCompareOperator.Equal;
						dp18.ConstraintValue = ((Int16)2).ToString();
						Props = new List<DefaultProps>();
						Props.Add(dp18);
					}
					break;
				#endregion

				case "accountautochangedprocessingreasons":
					ISType = Core.GetISObjectTypeByConfigName("account");
	
					// The filter is used only in server mode. The second constraint has no fixed
					// value; its instruction takes the value from the date-from setting.
					if(Core.ServerMode)
					{
						// Both entries use the same dp30 variable, but each one is a new object
						// added to the list, so the second assignment does not overwrite the first
						// entry.
						DefaultProps dp30 = null;
						Props = new List<DefaultProps>();
						dp30 = new DefaultProps();
						dp30.Constraint = "HasReasonChangedAfterAccount";
						dp30.Value = true;
						dp30.Operator = EnumCompareOperator.Equal;
						dp30.ConstraintValue = "1";
						Props.Add(dp30);
						dp30 = new DefaultProps();
						dp30.Constraint = "AnyReasonChangedOn";
						dp30.Value = null;
						dp30.Operator = EnumCompareOperator.Greater;
						dp30.ConstraintValue = String.Empty;
						dp30.AddInstruction("UseDateFromAsValue");
						Props.Add(dp30);
					}
					
					break;


				// The original configName is passed on, not its lowercased form, so its casing
				// reaches GetISObjectTypeByConfigName unchanged.
				default:
					ISType = Core.GetISObjectTypeByConfigName(configName);
					break;
			}
			#endregion

			return ISType;
		}
		/// <summary>
		/// The same as GetIsObjectType, but any exception gives null for both the type and Props.
		/// </summary>
		public static ISObjectType GetIsObjectTypeOrNull(BusinessCore Core, string configName, out List<DefaultProps> Props)
		{
			// The out parameter is shared with the callee, which assigns Props before it throws.
			try
			{
				return GetIsObjectType(Core, configName, out Props);
			}
			catch(Exception)
			{
				// In some cases, such as the account reasons case, Props already holds a list when
				// a later call throws. Resetting it here makes a null type always come with null
				// Props.
				Props = null;
				return null;
			}
		}

		/// <summary>
		/// Sets type values only on new records, so existing discounts keep the type they already
		/// have. Names not listed here leave the object unchanged.
		/// </summary>
		public static void SetInitProps(BusinessCore Core, string configName, ISObjectBase BObject)
		{
			ISObjectType ISType = null;
			#region Init ISType based on configName
			// Names are matched in lowercase, as in GetIsObjectType, and a null configName throws.
			// Some names that have filters in GetIsObjectType, such as "extrapay", "otherdiscount"
			// and "neworder", have no case here, so they leave the object unchanged.
			switch(configName.ToLower())
			{
				case "customer":
					// A customer gets the Customer role if the record is new or has no role yet
					// (Int32.MinValue). An existing account with a role other than Customer throws
					// EInvalidRole rather than being changed.
					if(BObject.GetTotalSaveState() == EnumSaveState.New || (BObject as Account).IDRole == Int32.MinValue) (BObject as Account).AccountRole = Core.GetRole(EnumRole.Customer);
					else if((BObject as Account).IDRole != (int)EnumRole.Customer) throw new EInvalidRole("Account already exists in another role " + (BObject as Account).IDRole.ToString());
					break;
				#region Discount, ExtraPay
				// A type is set only when GetTotalSaveState reports New. A record loaded for
				// update keeps its stored DiscountType, even if that differs from this name's
				// type.
				case "volumediscount":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.VOLUME;
					break;
				// ACTION is set whether or not Core.ForExchange is true. The exchange mode affects
				// only the filter built in GetIsObjectType.
				case "actiondiscount":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.ACTION;
					break;
				case "personaldiscount":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.PERSONAL;
					break;
				case "specialdiscount":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.SPECIAL;
					break;
				// Of the cases here, only the settling extra pay also sets IsAbsolute on new
				// records. The other numbered extra pays set only the type.
				case "extrapay_1":
				case "settlingextrapay":
					if(BObject.GetTotalSaveState() == EnumSaveState.New)
					{
						(BObject as Discount).DiscountType = (short)EnumDiscountType.EXTRAPAY_1;
						(BObject as Discount).IsAbsolute = true;
					}
					break;
				// The remaining extra pay cases follow the same pattern as the one above. Each
				// alias pair maps to the same enum value used as the default in GetIsObjectType.
				case "extrapay_2":
				case "authorextrapay":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.EXTRAPAY_2;
					break;
				case "extrapay_3":
				case "userextrapay1":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.EXTRAPAY_3;
					break;
				case "extrapay_4":
				case "userextrapay2":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.EXTRAPAY_4;
					break;
				case "extrapay_5":
				case "userextrapay3":
					if(BObject.GetTotalSaveState() == EnumSaveState.New) (BObject as Discount).DiscountType = (short)EnumDiscountType.EXTRAPAY_5;
					break;
				#endregion
			}
			#endregion

		}
	}
}
