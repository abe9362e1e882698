using System;
using System.Reflection;
using Quaretix.InShop.Utils.JSON;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Parametry konverze hodnoty. Parametry je možné předat stejnou syntaxí jako WebBaseConnector.
	/// </summary>
	public class ValueConversion
	{
		private EnumValueConversionType? _type = null;
		/// <summary>
		/// Typ konverze hodnot
		/// </summary>
		public EnumValueConversionType Type
		{
			get
			{
				// The kind is resolved lazily on first read and then cached, so a Table assigned
				// after that read no longer changes it; set Type explicitly to override.
				if (!_type.HasValue)
				{
					// Without a table, or with an unknown table type, the kind falls back to
					// FULLREPLACEBYTABLE.
					if (Table!=null)
					{
						switch (Table.TableType)
						{
							case ConversionTable.ConversionTableType.FULLREPLACE:
								_type= EnumValueConversionType.FULLREPLACEBYTABLE;
								break;
							case ConversionTable.ConversionTableType.PARTIALREPLACE:
								_type = EnumValueConversionType.PARTIALREPLACEBYTABLE;
								break;
							case ConversionTable.ConversionTableType.IFCONTAINSTHEN:
								_type = EnumValueConversionType.CONTAINSBYTABLE;
								break;
							default:
								_type = EnumValueConversionType.FULLREPLACEBYTABLE;
								break;
						}
					}else
						_type = EnumValueConversionType.FULLREPLACEBYTABLE;
				}
				return (EnumValueConversionType)_type;
			}
			set { _type = value;}
		}
		/// <summary>
		/// Tabulka konverze
		/// </summary>
		public ConversionTable Table { get; set; }
		/// <summary>
		/// argument funkce konverze
		/// </summary>
		public string Arg1 { get; set; }
		/// <summary>
		/// argument funkce konverze
		/// </summary>
		public string Arg2 { get; set; }
		/// <summary>
		/// construktor podle json
		/// </summary>
		public ValueConversion(JSONObject json)
		{
			// Only the table is read from JSON; Type then follows from the table's type.
			if (json.Contains("table"))
			{
				JSONObject jOnTable = json["table"] as JSONObject;
				if (jOnTable != null)
				{
					Table = new ConversionTable(jOnTable);
				}
			}
		}
		/// <summary>
		/// vytvoří instanci nastavenou defaultně
		/// </summary>
		public ValueConversion()
		{
		}
		/// <summary>
		/// Construktor parametry převodu z WebBaseConnector syntaxe
		/// </summary>
		/// <param name="line"></param>
		public ValueConversion( string line)
		{
			// Example: "Type=CONTAINSBYTABLE;Arg1=x" gives two name=value pairs, while
			// "FULLREPLACEBYTABLE" alone is taken as the kind.
			string[] p = line.Split(';');
			if (p.Length == 1)
			{
				string value = p[0];
				//pokud je parametr jen jeden a neobsahuje znak "=", budeme ho brát jako Type
				if (!value.Contains("="))
				{
					// Text that does not convert to the enum yields NONE.
					Type = value.ConvertTo(EnumValueConversionType.NONE);
					return;
				}
			}
			// v ostatních variantách zpracujeme jednotlivé hodnoty
			foreach (string parameter in p)
			{
				// A part without a value is passed on with an empty string.
				string[] pr = parameter.SplitNameValue();
				string name = pr[0];
				string value = string.Empty;
				if (pr.Length > 1) value = pr[1];
				setProperty(name,value);
			}
		}
		/// <summary>
		/// Nastaví hodnotu parametru konverze, konverze typu stringu na typ vlastnosti je provedena pokud možno
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		private void setProperty(string name, string value)
		{
			// Names match public instance properties case-insensitively; unknown names are
			// silently ignored, so a mistyped parameter has no effect.
			PropertyInfo property = GetType().GetProperty(name,
			                                              BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
			if (property!=null)
			{
				object propertyValue = value.ConvertToSystemType(property.PropertyType);
				property.SetValue(this,propertyValue);
			}
				
		}
	}
}
