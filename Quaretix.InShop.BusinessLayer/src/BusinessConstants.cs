namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Table and column names the [Table]/[Field] attributes of the GDPR objects name (the same
	/// names the objects' literal [Table] attributes give).
	/// </summary>
	public static class BusinessConstants
	{
		public const string dbfc_Did_BuiltIn = "BuiltIn";
		public const string tabProcessingReasonRule = "ProcessingReasonRule";
		public const string dbfc_ProcessingReasonRule_IDRule = "intIDRule";
		public const string tabProcessingReasonKindToEvent = "ProcessingReasonKindToEvent";
		public const string dbfc_ProcessingReasonKindToEvent_IDRow = "intIDRow";
		public const string dbf_ProcessingReasonKindToEvent_Event = "intEvent";
		public const string dbf_ProcessingReasonRuleInOrderState_IDRule = "intIDRule";
		public const string dbf_ProcessingReasonRuleInOrderState_OrderState = "intOrderState";
	}
}
