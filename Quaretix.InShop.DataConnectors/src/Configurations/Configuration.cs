using System.IO;
using System.Xml;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// A connector's configuration file (configuration element): channels, preferences, relation
	/// database and runtime listeners. Changes are kept in the document until it is saved.
	/// </summary>
	public class Configuration {
		private IRelationDatabase _defaultRelationDatabase;

		internal Configuration(XmlDocument document, string path) {
			Document = document;
			Path = path;
			XmlElement root = document.DocumentElement;
			Channels = new Channels(Channel.Child(root, "channels"));
			Runtime = new RuntimeConfiguration(Channel.Child(root, "runtime"));
		}

		internal XmlDocument Document { get; private set; }

		/// <summary>
		/// The file the configuration was loaded from.
		/// </summary>
		public string Path { get; private set; }

		public Channels Channels { get; private set; }

		public RuntimeConfiguration Runtime { get; private set; }

		/// <summary>
		/// The relation database of the relationDatabase element (an XML file, relative to the
		/// configuration's folder); without it, one kept in memory.
		/// </summary>
		public IRelationDatabase DefaultRelationDatabase {
			get {
				if (_defaultRelationDatabase == null) {
					XmlElement element = Document.DocumentElement["relationDatabase"];
					string file = element == null ? null : element.GetAttribute("path");
					if (string.IsNullOrEmpty(file)) _defaultRelationDatabase = new XmlRelationDatabase();
					else _defaultRelationDatabase = new XmlRelationDatabase(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)), file));
				}
				return _defaultRelationDatabase;
			}
		}

		/// <summary>
		/// The preference of that name (preferences/preference element), or null.
		/// </summary>
		public Preference getPreference(string name) {
			XmlElement preferences = Document.DocumentElement["preferences"];
			if (preferences == null) return null;
			foreach (XmlElement e in preferences.SelectNodes("preference")) {
				if (e.GetAttribute("name") == name) return new Preference(e);
			}
			return null;
		}

		internal void setPreference(string name, string value) {
			Preference preference = getPreference(name);
			if (preference == null) {
				XmlElement e = Document.CreateElement("preference");
				e.SetAttribute("name", name);
				Channel.Child(Document.DocumentElement, "preferences").AppendChild(e);
				preference = new Preference(e);
			}
			preference.Value = value;
		}

		/// <summary>
		/// The typed view of the preferences that a connector reads.
		/// </summary>
		public T GetPreferenceWraper<T>() where T : PreferenceWraper, new() {
			T wraper = new T();
			wraper.Configuration = this;
			return wraper;
		}
	}
}
