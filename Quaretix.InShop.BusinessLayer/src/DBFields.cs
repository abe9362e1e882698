/*
 * DBFields names the columns of the processing-reason rule tables for code that reads these rows
 * directly. Each name is the field's type prefix (int, bit) joined to the field name.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Column names of the GDPR rule tables (type prefix + field name).
	/// </summary>
	public static class DBFields
	{
		public const string dbf_ProcessingReasonRule_IDProcessingReasonKind = "intIDProcessingReasonKind";
		public const string dbf_ProcessingReasonRule_BuiltIn = "bitBuiltIn";
		public const string dbf_ProcessingReasonRule_RuleType = "intRuleType";
		public const string dbf_ProcessingReasonRule_ExpirationBorder = "intExpirationBorder";
		public const string dbf_ProcessingReasonRule_DefExpirationBorder = "intDefExpirationBorder";
		public const string dbf_ProcessingReasonRule_ExpirationUnit = "intExpirationUnit";
		public const string dbf_ProcessingReasonRule_DefExpirationUnit = "intDefExpirationUnit";
		/// <summary>
		/// The kind-to-event table uses the same kind key column name and built-in flag column name
		/// as the rule table.
		/// </summary>
		public const string dbf_ProcessingReasonKindToEvent_IDProcessingReasonKind = "intIDProcessingReasonKind";
		public const string dbf_ProcessingReasonKindToEvent_BuiltIn = "bitBuiltIn";
		public const string dbf_ProcessingReasonRuleInOrderState_BuiltIn = "bitBuiltIn";
	}
}
