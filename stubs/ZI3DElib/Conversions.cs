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
		/// The English name of the country with the ISO 3166 two-letter code, e.g. "DE" gives
		/// "Germany"; an unknown code is returned as given.
		/// </summary>
		public static string GetCountryName(string code)
		{
			if (string.IsNullOrWhiteSpace(code)) return code;
			try
			{
				return new RegionInfo(code.Trim().ToUpperInvariant()).EnglishName;
			}
			catch (ArgumentException)
			{
				return code;
			}
		}
	}
}
