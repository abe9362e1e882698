/*
 * Holds the column values of one payment method attached to an order: the price and fee with and
 * without VAT, the VAT rate, the amount paid, the payment dates and states, the transaction data,
 * a token and the linked order and payment-method IDs. Each field starts at a DBEngine null
 * marker, an empty string, false, Guid.Empty or a default enum state, and the primary key is
 * IDOrderPaymentMethod.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
	#region Attributes
	public class OrderPaymentMethodAttributes : ISObjectBaseAttributes
	{
		public int	IDOrderPaymentMethod = DBEngine.INTEGER_NULL_VALUE;
		public String	NameForCust = String.Empty;
		public String	NameForMerch = String.Empty;
		/// <summary>
		/// Amounts start at DECIMAL_NULL_VALUE rather than zero, so an unset amount is told apart
		/// from a zero one.
		/// </summary>
		public double	PriceExcludingFee = DBEngine.DECIMAL_NULL_VALUE;
		public double	PriceExcludingFeeWithVAT = DBEngine.DECIMAL_NULL_VALUE;
		public double	Fee = DBEngine.DECIMAL_NULL_VALUE;
		public double	FeeWithVAT = DBEngine.DECIMAL_NULL_VALUE;
		public double	VATRate = DBEngine.DECIMAL_NULL_VALUE;
		public double PaidAmount = DBEngine.DECIMAL_NULL_VALUE;
		public DateTime PaymentIssuedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime PaymentAcceptedOn = DBEngine.DATETIME_NULL_VALUE;
		public string VarSymbol = string.Empty;
		/// <summary>
		/// Both states are stored as short casts of enum values, starting at NOTISSUEDYET and
		/// payresult_Unknown.
		/// </summary>
		public short PaymentState = (short)EnumPaymentState.NOTISSUEDYET;
		public short InnerPaymentState = (short)OrderPaymentMethod.EnumInnerPaymentState.payresult_Unknown;
		public bool IssuedByCustomer = false;
		///<summary>
		/// field is readonly
		/// references to Orders.IDOrder
		/// </summary>
		public int	IDOrder = DBEngine.INTEGER_NULL_VALUE;
		//<ref conditiontype="ENTITY" linkname="PaymentMethod" field="IDPaymentMethod,FullName">PaymentMethods</ref>
		public int	IDPaymentMethod = DBEngine.INTEGER_NULL_VALUE;	//<summary> Informace o uskutecnene transakci</summary>
		public bool Refused = false;
		public string TransactionID = string.Empty;	//<summary> Zkostrukturovane data z objednavky </summary>
		public string TransactionParams = string.Empty;
		public string Token = string.Empty;
		public DateTime TokenValidTo = DBEngine.DATETIME_NULL_VALUE;
		public bool AdditionalPayment = false;
		public string IDPaymentSubmethod = string.Empty;
		/// <summary>
		/// Starts as Guid.Empty until a value is assigned.
		/// </summary>
		public Guid PaymentGUID = Guid.Empty;
		public DateTime PaymentAddedOn = DBEngine.DATETIME_NULL_VALUE;

		public OrderPaymentMethodAttributes()	:	base()	{}
		/// <summary>
		/// The generic key accessors map directly onto IDOrderPaymentMethod.
		/// </summary>
		public override int GetPrimaryKey()	{return IDOrderPaymentMethod;}
		public override void SetPrimaryKey(int Value)	{IDOrderPaymentMethod = Value;}
	}
	#endregion

}
