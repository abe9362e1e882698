using System;

namespace Quaretix.InShop.BusinessLayer.Compact
{
	/// <summary>
	/// The compact object of an ISObject-based object; other objects refer to it by UniqueID.
	/// </summary>
	[Serializable]
	public class ISObjectBaseCompactObject : BaseCompactObject
	{
		public string UniqueID;
	}
}
