/*
 * Serializable field holder for a compare parameter, where ID also serves as the primary key.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	[Serializable]
	public class CompareParamAttributes : Quaretix.InShop.MicroCore.BaseAttributes {
		public override int GetPrimaryKey() {
			return ID;
		}

		public override void SetPrimaryKey(int Value) {
			ID = Value;
		}

		/// <summary>
		/// int.MinValue marks ID and PropertyID as not yet assigned.
		/// </summary>
		public int ID = int.MinValue;
		public string Name = string.Empty;
		public int PropertyID = int.MinValue;
		public bool IsProperty = false;
	}
}
