/*
 * Reads a configuration XML file into a Configuration holding the document and its path, and
 * writes the document back to that same path, indented. Whitespace is dropped on load, so a save
 * reflows the file.
 */
using System.IO;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// Loads and saves connector configuration files.
	/// </summary>
	public static class ConfigurationManager {
		public static Configuration Load(string path) {
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = false;
			document.Load(path);
			return new Configuration(document, path);
		}

		public static void Save(Configuration configuration) {
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
			using (XmlWriter writer = XmlWriter.Create(configuration.Path, settings)) {
				configuration.Document.Save(writer);
			}
		}
	}
}
