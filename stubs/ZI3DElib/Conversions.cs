// Stand-in for the outside library ZI3DElib (its Conversions class): only the members the
// business layer calls, doing the real work with .NET's own region data.
using System;
using System.Globalization;

namespace ZI3DElib
{
	/// <summary>
	/// Conversions of codes to names.
	/// </summary>
	public static class Conversions
	{
		/// <summary>
		/// The English name of the country with the ISO 3166 code (two or three letters), e.g. "DE"
		/// gives "Germany"; an unknown code is returned as given.
		/// </summary>
		public static string GetCountryName(string code)
		{
			if (string.IsNullOrWhiteSpace(code)) return code;
			string trimmed = code.Trim();
			try
			{
				if (trimmed.Length == 2)
					return new RegionInfo(trimmed.ToUpperInvariant()).EnglishName;
				foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
				{
					RegionInfo region;
					try { region = new RegionInfo(culture.Name); }
					catch (ArgumentException) { continue; }
					if (string.Equals(region.ThreeLetterISORegionName, trimmed, StringComparison.OrdinalIgnoreCase))
						return region.EnglishName;
				}
			}
			catch (ArgumentException)
			{
			}
			return code;
		}
	}
}
