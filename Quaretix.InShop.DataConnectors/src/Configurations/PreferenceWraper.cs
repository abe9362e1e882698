/*
 * Every typed accessor goes through GetString, which looks the preference up by the calling
 * property's name. The typed getters parse that text and fall back to the type's default when
 * parsing fails, while Set formats the value back to text for setPreference.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// Base of a connector's typed preferences: each property reads and writes the preference of
	/// its own name. A missing or empty preference reads as the type's default.
	/// </summary>
	public abstract class PreferenceWraper {
		/// <summary>
		/// Must be assigned before any accessor runs, since every getter and Set dereference it.
		/// </summary>
		public Configuration Configuration { get; internal set; }

		protected string GetString([CallerMemberName] string name = null) {
			Preference preference = Configuration.getPreference(name);
			return preference == null ? null : preference.Value;
		}

		protected bool GetBool([CallerMemberName] string name = null) {
			bool result;
			return bool.TryParse(GetString(name), out result) && result;
		}

		protected int GetInt([CallerMemberName] string name = null) {
			int result;
			int.TryParse(GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			return result;
		}

		protected decimal GetDecimal([CallerMemberName] string name = null) {
			decimal result;
			decimal.TryParse(GetString(name), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
			return result;
		}

		protected DateTime GetDateTime([CallerMemberName] string name = null) {
			DateTime result;
			DateTime.TryParse(GetString(name), CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
			return result;
		}

		protected T GetEnum<T>([CallerMemberName] string name = null) where T : struct {
			T result;
			Enum.TryParse(GetString(name), true, out result);
			return result;
		}

		protected void Set(object value, [CallerMemberName] string name = null) {
			// Formattable values (numbers, dates and enums) are written in the invariant culture
			// so the getters can parse them back. A bool goes through Convert.ToString as True or
			// False, which GetBool accepts.
			string text = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
			Configuration.setPreference(name, text);
		}
	}
}
