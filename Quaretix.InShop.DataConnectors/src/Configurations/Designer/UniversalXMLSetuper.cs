/*
 * Parses binding text typed as "name=value" lines into parameters and writes them into the import
 * binding, the export binding or both, under names prefixed by a kind. The constructor reads the
 * preference wrapper from the configuration that the base class loads. Each Set method picks the
 * kind and the channels, then hands off to SetBindings.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Settings of the universal XML connector: its preferences and its bindings, named values
	/// given as text ("name=value", one a line) and kept as binding parameters named
	/// "kind.name" (Parent, a code table or an imported or exported object).
	/// </summary>
	public class UniversalXMLSetuper : BaseSetuper {
		public UniversalXMLSetuper(string configurationPath) : base(configurationPath) {
			PreferenceWraper = Configuration.GetPreferenceWraper<UniversalXMLPreferenceWraper>();
		}

		public UniversalXMLPreferenceWraper PreferenceWraper { get; private set; }

		public static List<Parameter> GetBindingsFromString(string bindings) {
			List<Parameter> result = new List<Parameter>();
			if (String.IsNullOrEmpty(bindings)) return result;
			// Splitting on both '\r' and '\n' and dropping empty entries skips blank lines, so
			// "a=1\r\n\r\nb" yields two parameters.
			foreach (string line in bindings.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
				// Only the first '=' separates, so "url=x=y" gives name "url" and value "x=y". A
				// line without '=' gets an empty value.
				int equals = line.IndexOf('=');
				if (equals < 0) result.Add(new Parameter(line.Trim(), string.Empty));
				else result.Add(new Parameter(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()));
			}
			return result;
		}

		public void SetParentBindings(List<Parameter> bindings) {
			SetBindings("Parent", bindings, true, true);
		}

		public void SetCodebookBindings(eTabMappingType type, List<Parameter> bindings) {
			SetBindings(type.ToString(), bindings, true, true);
		}

		/// <summary>
		/// Import objects go only to the import binding and export objects only to the export
		/// binding, while Parent and code tables go to both.
		/// </summary>
		public void SetImportBindings(eImportExportObjectNames name, List<Parameter> bindings) {
			SetBindings(name.ToString(), bindings, true, false);
		}

		public void SetExportBindings(eImportExportObjectNames name, List<Parameter> bindings) {
			SetBindings(name.ToString(), bindings, false, true);
		}

		private void SetBindings(string kind, List<Parameter> bindings, bool import, bool export) {
			foreach (Parameter binding in bindings) {
				// SetParameter overwrites an existing name, so when a name repeats, the last value
				// wins.
				if (import) Configuration.Channels.Import.Binding.SetParameter(kind + "." + binding.Name, binding.Value);
				if (export) Configuration.Channels.Export.Binding.SetParameter(kind + "." + binding.Name, binding.Value);
			}
		}
	}
}
