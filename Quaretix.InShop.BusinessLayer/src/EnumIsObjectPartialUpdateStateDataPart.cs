namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Data part of an ISObjectPartialUpdateState; UNDEFINED (0) is no part (the parts are
	/// PartialDataExchange.PartIDEnum).
	/// </summary>
	public enum EnumIsObjectPartialUpdateStateDataPart
	{
		IS_OBJECT_PARTIAL_UPDATE_STATE_DATA_PART_UNDEFINED = 0
	}
}
