using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// atributy tridy EetProviderAttrs
	/// </summary>
	internal class EetProviderAttrsAttributes : BaseAttributes
	{
		/// <summary>
		/// unikatni cislo radku atributu
		/// </summary>
		public int IDRow = Int32.MinValue;
		/// <summary>
		/// Jméno atributu ISCFG_EET_EETATTRS.Name  nebo atributu Merchantu
		/// </summary>
		public string Name = string.Empty;
		/// <summary>
		/// Definice hodnoty  ISCFG_EET_EETATTRS.Value nebo hodnota atributu merchanta
		/// </summary>
		public string Value = string.Empty;
		/// <summary>
		/// cizí klíč na EET poskytovatele
		/// </summary>
		public int IDEETProvider = Int32.MinValue;

		#region " BaseAttributes "
		public override int GetPrimaryKey()
		{
			return IDRow;
		}
		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
		#endregion //BaseAttributes
	} //EetProviderAttrsAttributes
} //Quaretix.InShop.BusinessLayer
