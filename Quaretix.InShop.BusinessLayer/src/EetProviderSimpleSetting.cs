/*
 * Parses one line produced by EetProvider.GetSettingAsString back into the few settings that
 * IsSeriousSettingChange compares, and exposes them by name through IInShopItem.GetValue.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// trida pro parsovani samostatneho nastaveni ze stringu ziskaneho z EetProvider.GetSettingAsString()
	/// </summary>
	public class EetProviderSimpleSetting : Modules.IInShopItem
	{
		/// <summary>
		/// Kod poskytovatele
		/// </summary>
		public string Code;
		#region real settings

		/// <summary>
		/// Active
		/// </summary>
		public bool Active;

		/// <summary>
		/// je tohle testovaci nastaveni?
		/// </summary>
		public bool IsTest;
		/// <summary>
		/// je tohle playground nastaveni?
		/// </summary>
		public bool IsPlayground;

		/// <summary>
		/// email pro varovani v pripade, ze sluzba je nekoretkni
		/// </summary>
		public string WarningEmail;

		#endregion //real settings

		/// <summary>
		/// konstruktor z EetProvider.GetSettingAsString()
		/// </summary>
		/// <param name="line">rádka ziskaná z funkce</param>
		public EetProviderSimpleSetting(string line)
		{
			string str = line;
			//kod poskytovatele pred dvojteckou
			int zdrojDvojtecka = str.IndexOf(':');
			// The provider code is taken only when a colon appears after the first character;
			// otherwise Code stays null and the whole line is parsed as settings.
			if (zdrojDvojtecka > 0)
			{
				Code = str.Substring(0, zdrojDvojtecka);
				Code = Code.Trim();
				str = str.Substring(zdrojDvojtecka + 1).Trim();
			}

			//parsovani podle delimiteru
			string[] items = str.Split(';');
			foreach (string item in items)
			{
				parseItem(item);
			}
		}

		private void parseItem(string item)
		{
			KeyValuePair<string,string> kvp = splitKeyValue(item);
			if (!string.IsNullOrEmpty(kvp.Key))
			{
				string attrname = kvp.Key;
				string attrvalue = kvp.Value;

				// Keys are matched case-insensitively and any other key, such as the ALLATTRS
				// block, is ignored.
				switch (attrname.ToLower())
				{
					case "active":
						Active = asBool(attrvalue, false);
						break;
					case "istest":
						IsTest = asBool(attrvalue, false);
						break;
					case "isplayground":
						IsPlayground = asBool(attrvalue, false);
						break;
					case "warningemail":
						WarningEmail = attrvalue;
						break;
				}
			}
		}

		private KeyValuePair<string, string> splitKeyValue(string item)
		{
			string k, v;
			int zdrojRovnitko = item.IndexOf('=');
			// An item with no '=' or with '=' as its first character returns a default pair whose
			// null Key makes parseItem skip it.
			if (zdrojRovnitko > 0)
			{
				k = item.Substring(0, zdrojRovnitko).Trim();
				v = item.Substring(zdrojRovnitko + 1).Trim();
				return new KeyValuePair<string,string>(k, v);
			}

			return new KeyValuePair<string,string>();
		}

		private bool asBool(string v, bool defValue)
		{
			if (string.IsNullOrEmpty(v)) return defValue;

			v = v.ToLower();
			// Accepts the "True"/"False" written by bool.ToString as well as "1"/"0"; any other
			// text gives defValue.
			if (v == "1" || v == "true")
				return true;
			else if (v == "0" || v == "false")
				return false;

			return defValue;
		}

		#region Interface Quaretix.InShop.Modules.IInShopItem
		/// <summary>
		/// name/property access attribute for name based work with EET setting
		/// </summary>
		/// <param name="name">attribute name</param>
		/// <returns>attribite value</returns>
		public object GetValue(string name)
		{
			// Unknown names return null instead of throwing.
			switch (name.ToLower())
			{
				case "istest": return IsTest;
				case "isplayground": return IsPlayground;
				case "active": return Active;
				case "warningemail": return WarningEmail;
				default: return null;
			}
		}
		#endregion //interface
	}
}
