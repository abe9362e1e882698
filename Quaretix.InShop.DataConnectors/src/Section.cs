using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// One section of an INI file: its name (with the brackets, as in the file) and its variables
	/// in file order. Variable names ignore case; a missing variable reads as null.
	/// </summary>
	public class Section : IEnumerable<KeyValuePair<string, string>> {
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
		private readonly List<string> _order = new List<string>();

		public Section(string name) {
			Name = name;
		}

		public string Name { get; private set; }

		public string this[string variable] {
			get {
				string value;
				return _values.TryGetValue(variable, out value) ? value : null;
			}
			set {
				if (!_values.ContainsKey(variable)) _order.Add(variable);
				_values[variable] = value;
			}
		}

		public void Add(string variable, string value) {
			this[variable] = value;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
			foreach (string variable in _order) yield return new KeyValuePair<string, string>(variable, _values[variable]);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
