/*
 * Models one extra charge on an order and moves lists of such charges to and from XML.
 * ParseExtraPay and CreateExtraPayXml are inverses: each root attribute and each child element's
 * attributes map one-to-one onto the list's totals and its entries. On an instance, CalcInitPrice
 * must run before ApplyDiscount, because every discount is taken as a percentage of the initial
 * values that CalcInitPrice stores. Values are kept per unit, and the ForAmount properties scale
 * them by Amount.
 */
namespace Quaretix.InShop.Modules.PriceModule
{
	using System;
	using Quaretix.InShop.BusinessLayer;
	using System.Xml;
	using Quaretix.InShop.Misc.General;
	using General = Quaretix.InShop.Misc.General;
	using System.Collections.Generic;
	using System.Linq;

	public class ExtraPay
	{
		public enum EnumExtraPayApplyDiscount {
			NOTAPPLY = 0,
			PRODUCTDISCOUNTS = 1,
			VOLUMEDISCOUNTS = 2,
			ALLDISCOUNTS = 3
		}

		/// <summary>
		/// NONE = -1 is the default for IncludeAt, so a new instance is not included at any price
		/// level until set.
		/// </summary>
		public enum EnumExtraPayInclude {
			NONE = -1,
			PRODUCTPRICE = 0,
			SUMPRODUCTSPRICE = 1,
			ORDERPRICE = 2,
			CATALOGUEPRICE = 3
		}

		/// <summary>
		/// Třída pro popis XML s cenami pro extrapay
		/// </summary>
		public class OrderExtraPay
		{
			/// <summary>
			/// Each field matches the attribute of the same name on one child element of the
			/// extra-pay XML.
			/// </summary>
			public double Value = 0;
			public double ValueWithVat = 0;
			public double ValueForAmountWithVat = 0;
			public double ValueForAmount = 0;
			public string Discount = string.Empty;
			public int IDExtraPayType = 0;
		}

		/// <summary>
		/// Třída pro popis XML s cenami pro extrapay
		/// </summary>
		public class OrderExtraPaylist : List<OrderExtraPay>
		{
			/// <summary>
			/// These totals match the root element's attributes of the same names, independent of
			/// the entries in the list itself.
			/// </summary>
			public double Sum = 0;

			public double Sum_101 = 0;
			public double Sum_102 = 0;
			public double Sum_103 = 0;
			public double Sum_104 = 0;
			public double Sum_105 = 0;

			public double SumWithVat = 0;

			public double SumWithVat_101 = 0;
			public double SumWithVat_102 = 0;
			public double SumWithVat_103 = 0;
			public double SumWithVat_104 = 0;
			public double SumWithVat_105 = 0;
		}

		/// <summary>
		/// Reads the root attributes into the totals, then turns each child node of the root,
		/// whatever its name, into one entry in document order.
		/// </summary>
		public static OrderExtraPaylist ParseExtraPay(string value)
		{
			XmlDocument node = new XmlDocument();
			OrderExtraPaylist eprice = new OrderExtraPaylist();
			try {
				node.LoadXml(value);

				eprice.Sum = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "Sum", typeof(double));
				eprice.Sum_101 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "Sum_101", typeof(double));
				eprice.Sum_102 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "Sum_102", typeof(double));
				eprice.Sum_103 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "Sum_103", typeof(double));
				eprice.Sum_104 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "Sum_104", typeof(double));
				eprice.Sum_105 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "Sum_105", typeof(double));
				eprice.SumWithVat = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "SumWithVat", typeof(double));
				eprice.SumWithVat_101 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "SumWithVat_101", typeof(double));
				eprice.SumWithVat_102 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "SumWithVat_102", typeof(double));
				eprice.SumWithVat_103 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "SumWithVat_103", typeof(double));
				eprice.SumWithVat_104 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "SumWithVat_104", typeof(double));
				eprice.SumWithVat_105 = (double)General.StaticFunctions.GetAttributeValue(node.DocumentElement, "SumWithVat_105", typeof(double));

				foreach (XmlNode cNode in node.DocumentElement.ChildNodes) {
					OrderExtraPay epay = new OrderExtraPay();
					epay.Value = (double)General.StaticFunctions.GetAttributeValue(cNode, "Value", typeof(double));
					epay.ValueWithVat = (double)General.StaticFunctions.GetAttributeValue(cNode, "ValueWithVat", typeof(double));
					epay.ValueForAmount = (double)General.StaticFunctions.GetAttributeValue(cNode, "ValueForAmount", typeof(double));
					epay.ValueForAmountWithVat = (double)General.StaticFunctions.GetAttributeValue(cNode, "ValueForAmountWithVat", typeof(double));
					epay.IDExtraPayType = (int)General.StaticFunctions.GetAttributeValue(cNode, "IDExtraPayType", typeof(int));
					epay.Discount = (string)General.StaticFunctions.GetAttributeValue(cNode, "Discount", typeof(string));
					eprice.Add(epay);
				}
			}
			catch (System.Exception) {
			}
			// Malformed XML makes LoadXml throw before anything is read, so an empty list with
			// zero totals comes back; an exception later keeps the totals and entries read before
			// it.
			return eprice;
		}

		/// <summary>
		/// Builds the XML that ParseExtraPay reads back: the totals become root attributes, and
		/// each list entry becomes one child element.
		/// </summary>
		internal static XmlDocument CreateExtraPayXml(OrderExtraPaylist list)
		{
			XmlDocument retXml = new XmlDocument();
			XmlElement epay = retXml.CreateElement("ExtraPay");
			retXml.AppendChild(epay);
			XmlDeclaration decla;
			// The declaration is inserted before the root so that it is the document's first node.
			decla = retXml.CreateXmlDeclaration("1.0", "Windows-1250", null);
			retXml.InsertBefore(decla, retXml.DocumentElement);

			General.StaticFunctions.SetAttributeValue(epay, "Sum", list.Sum);
			General.StaticFunctions.SetAttributeValue(epay, "Sum_101", list.Sum_101);
			General.StaticFunctions.SetAttributeValue(epay, "Sum_102", list.Sum_102);
			General.StaticFunctions.SetAttributeValue(epay, "Sum_103", list.Sum_103);
			General.StaticFunctions.SetAttributeValue(epay, "Sum_104", list.Sum_104);
			General.StaticFunctions.SetAttributeValue(epay, "Sum_105", list.Sum_105);
			General.StaticFunctions.SetAttributeValue(epay, "SumWithVat", list.SumWithVat);
			General.StaticFunctions.SetAttributeValue(epay, "SumWithVat_101", list.SumWithVat_101);
			General.StaticFunctions.SetAttributeValue(epay, "SumWithVat_102", list.SumWithVat_102);
			General.StaticFunctions.SetAttributeValue(epay, "SumWithVat_103", list.SumWithVat_103);
			General.StaticFunctions.SetAttributeValue(epay, "SumWithVat_104", list.SumWithVat_104);
			General.StaticFunctions.SetAttributeValue(epay, "SumWithVat_105", list.SumWithVat_105);

			foreach (OrderExtraPay epay2I in list) {
				// The epay variable is reused here, but children are appended to
				// retXml.DocumentElement, so every entry is a direct child of the root and none is
				// nested in the previous one.
				epay = retXml.CreateElement("ExtraPay");
				retXml.DocumentElement.AppendChild(epay);
				General.StaticFunctions.SetAttributeValue(epay, "Discount", epay2I.Discount);
				General.StaticFunctions.SetAttributeValue(epay, "IDExtraPayType", epay2I.IDExtraPayType);
				General.StaticFunctions.SetAttributeValue(epay, "Value", epay2I.Value);
				General.StaticFunctions.SetAttributeValue(epay, "ValueForAmount", epay2I.ValueForAmount);
				General.StaticFunctions.SetAttributeValue(epay, "ValueForAmountWithVat", epay2I.ValueForAmountWithVat);
				General.StaticFunctions.SetAttributeValue(epay, "ValueWithVat", epay2I.ValueWithVat);
			}

			return retXml;
		}

		private bool _IncludeForPayment = false;

		public bool IncludeForPayment
		{
			get { return _IncludeForPayment; }
			set { _IncludeForPayment = value; }
		}

		private bool _IncludeForDelivery = false;

		public bool IncludeForDelivery
		{
			get { return _IncludeForDelivery; }
			set { _IncludeForDelivery = value; }
		}

		private EnumExtraPayApplyDiscount _ApplyOnDiscounts = EnumExtraPayApplyDiscount.NOTAPPLY;

		public EnumExtraPayApplyDiscount ApplyOnDiscounts
		{
			get { return _ApplyOnDiscounts; }
			set { _ApplyOnDiscounts = value; }
		}

		private EnumExtraPayInclude _IncludeAt = EnumExtraPayInclude.NONE;

		public EnumExtraPayInclude IncludeAt
		{
			get { return _IncludeAt; }
			set { _IncludeAt = value; }
		}

		/// <summary>
		/// Asks the price to apply ExtraPayDef at the country VAT rate, so ExtraPayDef must be set
		/// first. The result is stored both as the initial value and as the current value. With
		/// VATFree, the current gross equals the net while the initial gross keeps the VAT: net 100
		/// and gross 121 give ValueWithVat 100 and InitValueWithVat 121.
		/// </summary>
		public void CalcInitPrice(CalcPrice price, bool VATFree)
		{
			CalcDiscount cdisc = price.ApplyDiscount(this.ExtraPayDef, price.CountryVatRate);
			cdisc.CalculatePricesForVat(price.CountryVatRate);
			this._InitValue = cdisc.Value;
			this._InitValueWithVat = cdisc.ValueWithVat;

			this._Value = cdisc.Value;
			if (!VATFree) this._ValueWithVat = cdisc.ValueWithVat; else this._ValueWithVat = _Value;
		}

		/// <summary>
		/// Only percentage discounts change anything; absolute ones are ignored. Each one subtracts
		/// a share of the initial value, so discounts add up instead of compounding: from 100,
		/// applying 10 % and then 5 % leaves 85, not 85.5.
		/// </summary>
		public void ApplyDiscount(CalcDiscount discount)
		{
			if (!discount.Discount.IsAbsolute) {
				this._Value -= _InitValue * discount.Discount.Value * 0.01;
				this._ValueWithVat -= _InitValueWithVat * discount.Discount.Value * 0.01;
			}
		}

		private Discount _ExtraPayDef = null;

		public Discount ExtraPayDef
		{
			get { return _ExtraPayDef; }
			set { _ExtraPayDef = value; }
		}

		private double _Value = 0;

		public double Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		private double _ValueWithVat = 0;

		public double ValueWithVat
		{
			get { return _ValueWithVat; }
			set { _ValueWithVat = value; }
		}

		/// <summary>
		/// This is the value fixed by CalcInitPrice; it is the base for every percentage in
		/// ApplyDiscount.
		/// </summary>
		private double _InitValue = 0;

		public double InitValue
		{
			get { return _InitValue; }
			set { _InitValue = value; }
		}

		private double _InitValueWithVat = 0;

		public double InitValueWithVat
		{
			get { return _InitValueWithVat; }
			set { _InitValueWithVat = value; }
		}

		/// <summary>
		/// The unit count that the ForAmount properties multiply or divide by; it defaults to 1.
		/// </summary>
		private double _Amount = 1.0;

		public double Amount
		{
			get { return _Amount; }
			set { _Amount = value; }
		}

		/// <summary>
		/// Converts between the per-unit and the total value. With Value 20 and Amount 3 it returns
		/// 60, and setting 60 stores 20. If Amount is 0, the setter divides a double by zero and so
		/// stores infinity or NaN.
		/// </summary>
		public double ValueForAmount
		{
			get
			{
				return _Value * Amount;
			}
			set
			{
				_Value = value / Amount;
			}
		}

		/// <summary>
		/// Converts the gross value between per unit and total in the same way as ValueForAmount.
		/// </summary>
		public double ValueWithForAmount
		{
			get
			{
				return _ValueWithVat * Amount;
			}
			set
			{
				_ValueWithVat = value / Amount;
			}
		}
	}
}
