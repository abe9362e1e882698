/*
 * Collects calculation log entries in a list. CalcLog keeps a stack of nested prefixes and stamps
 * the current prefix onto each message as the entry is added. PriceLogItem carries price values,
 * currency, price list and expiry alongside its message, and ToString renders them as one line. A
 * caller pushes a prefix with AddPrefix before logging a nested step and pops it with RemovePrefix
 * afterwards.
 */
using Quaretix.InShop.Modules.PriceModule;
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	public class CalcLog : List<LogItem>
	{
		private List<string> prefixes;
		/// <summary>
		/// Holds every pushed prefix joined together, each followed by ": ". For example,
		/// AddPrefix("A") then AddPrefix("B") leaves "A: B: ".
		/// </summary>
		private string Prefix = String.Empty;

		public void Add(LogItem item)
		{
			// The prefix is written into the item itself when it is added. Prefixes pushed or
			// popped later do not change entries already in the list.
			item.Message = this.Prefix + item.Message;
			base.Add(item);
		}

		public void AddPrefix(string p)
		{
			if (prefixes == null)
				prefixes = new List<string>();
			prefixes.Add(p);
			Prefix = Prefix+p + ": ";
		}
		public void RemovePrefix()
		{
			if (prefixes != null && prefixes.Count > 0)
			{
				string lst = prefixes[prefixes.Count - 1];
				prefixes.RemoveAt(prefixes.Count - 1);
				// Cuts the last prefix plus its two separator characters. With Prefix "A: B: " and
				// last prefix "B", it drops 3 characters and leaves "A: ". With no prefixes
				// pushed, nothing happens.
				this.Prefix = this.Prefix.Substring(0, this.Prefix.Length - (lst.Length + 2));
			}
		}
	}

	public class LogItem
	{
		public string Message;

		public LogItem(string msg)
		{
			Message = msg;
		}
		public override string ToString()
		{
			return Message;
		}
	}

	public class PriceLogItem : LogItem
	{
		/// <summary>
		/// Int32.MinValue marks "no value". ToString leaves out the part for any value field that
		/// still holds it, so a missing nullable argument keeps this marker.
		/// </summary>
		public double Value = Int32.MinValue;
		public double ValueWithVat = Int32.MinValue;
		public Nullable<EnumBasicPriceType> PriceType;
		public string CurrencyCode;
		public string PriceList;

		public bool IsAdjustedValue;
		public bool IsAdjustedValueWithVat;
		public bool IsCalculatedValue;
		public bool IsCalculatedValueWithVat;
		public Nullable<DateTime> PriceValidTo;

		public PriceLogItem(string msg, 
			Nullable<double> value, 
			Nullable<double> valueWithVat, 
			string currencyCode, 
			string priceList, 
			Nullable<EnumBasicPriceType> priceType, 
			DateTime priceValidTo):base(msg)
		{
			if (value.HasValue)
				Value = value.Value;
			if (valueWithVat.HasValue)
				ValueWithVat = valueWithVat.Value;
			CurrencyCode = currencyCode;
			PriceType = priceType;
			this.PriceList = priceList;
			IsAdjustedValue = false;
			IsAdjustedValueWithVat = false;
			// Passing DateTime.MinValue means no expiry, so PriceValidTo stays null and ToString
			// prints no date.
			if (priceValidTo > DateTime.MinValue)
				PriceValidTo = priceValidTo;
		}
		public PriceLogItem(string msg, CalcPrice price, Nullable<EnumBasicPriceType> priceType)
			: base(msg)
		{
			Value = price.Value;
			ValueWithVat = price.ValueWithVat;
			// Without a currency, CurrencyCode stays null and ToString omits the currency part.
			if (price.Currency != null)
				CurrencyCode = price.Currency.Code;
			PriceType = priceType;
			this.PriceList = String.Empty;
			IsAdjustedValue = price.IsAdjustedValue;
			IsAdjustedValueWithVat = price.IsAdjustedValueWithVat;
			IsCalculatedValue = price.IsCalculatedValue;
			IsCalculatedValueWithVat = price.IsCalculatedValueWithVat;
		}
		public override string ToString()
		{
			// Traced example: message "X", Value 12.5 marked adjusted, ValueWithVat 15.125 gives
			// "X - Cena bez DPH: 12.5=, s DPH: 15.125". "=" marks an adjusted value, "~" a
			// calculated one, and "0.####" prints at most four decimals.
			string lineNote = Message + " - Cena ";
			if (Value != Int32.MinValue)
			{
				lineNote = lineNote + "bez DPH: " + Value.ToString("0.####");
				if (IsAdjustedValue)
					lineNote = lineNote + "=";
				if (IsCalculatedValue)
					lineNote = lineNote + "~";

				lineNote = lineNote + ", ";
			}
			if (ValueWithVat != Int32.MinValue)
			{
				lineNote = lineNote + "s DPH: " + ValueWithVat.ToString("0.####");
				if (IsAdjustedValueWithVat)
					lineNote = lineNote + "=";
				if (IsCalculatedValueWithVat)
					lineNote = lineNote + "~";
				
			}

			// Calling ToString on the nullable enum yields the enum member's name.
			if (PriceType.HasValue)
				lineNote = lineNote + ", " + PriceType.ToString();
			if (!String.IsNullOrEmpty(CurrencyCode))
				lineNote = lineNote + ", mena: " + CurrencyCode;
			if (!String.IsNullOrEmpty(PriceList))
				lineNote = lineNote + ", cenik: " + PriceList;
			if (PriceValidTo.HasValue)
				lineNote = lineNote+", plati do: " + PriceValidTo.Value.ToString("yyyy-MM-dd HH:mm:ss");
			return lineNote;
		}
	}
}
