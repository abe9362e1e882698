namespace Quaretix.InShop.MicroCore.Users.Rights
{
	/// <summary>
	/// The data of a rights holder as handed between RightsHolder and its module: the attributes and
	/// whether they changed (BaseData.IsChangeObject).
	/// </summary>
	public class RightsHolderData : BaseData
	{
		public RightsHolderAttributes RightsHolder;
	}
}
