using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Reads and writes an INI file: "[section]" lines, "variable=value" lines, ";" comments.
	/// Sections are kept under their names with the brackets; names ignore case.
	/// </summary>
	public class IniFileHelper {
		protected string _path;
		protected Dictionary<string, Section> sections = new Dictionary<string, Section>(StringComparer.CurrentCultureIgnoreCase);
		private Encoding _encoding = Encoding.Default;

		public void Load(string path) {
			Load(path, Encoding.Default);
		}

		public void Load(string path, Encoding encoding) {
			_path = path;
			_encoding = encoding;
			sections = new Dictionary<string, Section>(StringComparer.CurrentCultureIgnoreCase);
			string current = null;
			foreach (string rawLine in File.ReadAllLines(path, encoding)) {
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith(";")) continue;
				if (line.StartsWith("[") && line.EndsWith("]")) {
					current = line;
					if (!sections.ContainsKey(current)) sections.Add(current, new Section(current));
					continue;
				}
				int equals = line.IndexOf('=');
				if (current == null || equals < 0) continue;
				TrySetValue(current, line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
			}
		}

		/// <summary>
		/// The section of that name (with the brackets); an unknown name throws
		/// KeyNotFoundException.
		/// </summary>
		public Section this[string sectionName] {
			get { return sections[sectionName]; }
		}

		/// <summary>
		/// The names of the sections whose name contains the text, ignoring case.
		/// </summary>
		public List<string> TryFindSectionsByName(string name) {
			List<string> result = new List<string>();
			foreach (string section in sections.Keys) {
				if (section.IndexOf(name, StringComparison.CurrentCultureIgnoreCase) >= 0) result.Add(section);
			}
			return result;
		}

		/// <summary>
		/// Sets the variable, adding the section and the variable when missing.
		/// </summary>
		public void TrySetValue(string sectionName, string variable, string value) {
			Section section;
			if (!sections.TryGetValue(sectionName, out section)) sections.Add(sectionName, section = new Section(sectionName));
			section[variable] = value;
		}

		public void Save() {
			Save(null);
		}

		/// <summary>
		/// Writes the sections back to the file loaded, in the encoding given or else the one it
		/// was read in.
		/// </summary>
		public void Save(Encoding encoding) {
			StringBuilder text = new StringBuilder();
			foreach (Section section in sections.Values) {
				text.AppendLine(section.Name);
				foreach (KeyValuePair<string, string> variable in section) text.Append(variable.Key).Append('=').AppendLine(variable.Value);
				text.AppendLine();
			}
			File.WriteAllText(_path, text.ToString(), encoding ?? _encoding);
		}
	}
}
