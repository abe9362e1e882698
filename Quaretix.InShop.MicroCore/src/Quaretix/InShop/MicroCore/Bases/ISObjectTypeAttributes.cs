using System;

namespace Quaretix.InShop.MicroCore.Bases
{
	/// <summary>
	/// A kind of shop object, its config names and default rights.
	/// IDISObjectType is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ISObjectTypeAttributes : BaseAttributes
	{
		public int IDISObjectType = int.MinValue;
		public string Description = string.Empty;
		public string ConfigName = string.Empty;
		public string ConfigCollection = string.Empty;
		public bool ACCESSEnabled = false;
		public bool READEnabled = false;
		public bool WRITEEnabled = false;
		public bool CHANGEEnabled = false;
		public bool DELETEEnabled = false;
		public bool EXECUTEEnabled = false;
		public bool CHANGERIGHTSEnabled = false;

		public override int GetPrimaryKey()
		{
			return IDISObjectType;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDISObjectType = Value;
		}
	}
}
