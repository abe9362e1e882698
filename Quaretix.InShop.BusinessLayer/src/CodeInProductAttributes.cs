using System;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using System.Security.Cryptography;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Sparuje sa ku konkretnemu produktu
    /// </summary>
    [Serializable]
    public class CodeInProductAttributes : BaseAttributes
    {
			#region Constructors and Destructors
			#endregion
			#region Properties
			#region BaseAttributes implementation
			/// <summary>
			/// Primary key is the 64-bit IDCodeInProduct.
			/// </summary>
			public override void SetPrimaryKey(long Value)
			{
				this.IDCodeInProduct = Value;
			}

			public override long GetLongPrimaryKey()
			{
				return this.IDCodeInProduct;
			}
			public override bool IsLongPrimaryKey
			{
				get
				{
					return true;
				}
			}
			#endregion
			/// <summary>
			/// PK
			/// </summary>
			public Int64 IDCodeInProduct = DBEngine.DB_NULL_VALUE;
			/// <summary>
			/// alfanumericky kod
			/// </summary>
			public string Code = string.Empty;
			/// <summary>
			/// Produkt, ktoreho sa kod tyka
			/// </summary>
			public Int32 IDProduct = DBEngine.DB_NULL_VALUE;
			/// <summary>
			/// Datum a cas pridania
			/// </summary>
			public DateTime AddedOn = DBEngine.DATETIME_NULL_VALUE;
			/// <summary>
			/// Informacia, ci bol kod zrusny
			/// </summary>
			public bool IsDisabled = false;
			/// <summary>
			/// Datum a cas zmazania
			/// </summary>
			public DateTime DisabledOn = DBEngine.DATETIME_NULL_VALUE;
			/// <summary>
			/// Informacia, ci bol kod rezervovany
			/// </summary>
			public bool IsReserved = false;
			/// <summary>
			/// Datum a cas posledného rezervovania
			/// </summary>
			public DateTime ReservedOn = DBEngine.DATETIME_NULL_VALUE;
			/// <summary>
			/// Informacia, ci bol kod pouzity na nejaky nakup (nasparovany)
			/// </summary>
			public bool IsUsed = false;
			/// <summary>
			/// Datum a cas pouzitia
			/// </summary>
			public DateTime UsedOn = DBEngine.DATETIME_NULL_VALUE;
			/// <summary>
			/// ID polohy v zozname objednanych produktov
			/// </summary>
			public Int32 IDOrderedProduct = DBEngine.DB_NULL_VALUE;
			#endregion
    }
}
