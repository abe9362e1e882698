using System.Runtime.CompilerServices;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// The folders and files of a channel (locations element, one attribute per property). Every
	/// public property is a path: the deployer fills them all by reflection.
	/// </summary>
	public class Locations {
		private readonly XmlElement _element;

		internal Locations(XmlElement element) {
			_element = element;
		}

		/// <summary>Data read from the external system, the input of the transformations.</summary>
		public string SourceDataLocation { get { return Get(); } set { Set(value); } }
		/// <summary>Output of the transformations.</summary>
		public string TargetDataLocation { get { return Get(); } set { Set(value); } }
		/// <summary>XSLT templates of the routes.</summary>
		public string StylesheetLocation { get { return Get(); } set { Set(value); } }
		public string TemplateLocation { get { return Get(); } set { Set(value); } }
		public string DataLocation { get { return Get(); } set { Set(value); } }
		public string DllFileLocation { get { return Get(); } set { Set(value); } }
		public string SourceFileLocation { get { return Get(); } set { Set(value); } }
		public string SourceFileLocationFromDB { get { return Get(); } set { Set(value); } }
		public string SourceFileLocationImgProduct { get { return Get(); } set { Set(value); } }
		public string SourceFileLocationImgCategory { get { return Get(); } set { Set(value); } }
		public string SourceFileProductData { get { return Get(); } set { Set(value); } }
		public string SourceFileOrderData { get { return Get(); } set { Set(value); } }
		public string SourceFileCustomerData { get { return Get(); } set { Set(value); } }

		private string Get([CallerMemberName] string name = null) {
			return _element.GetAttribute(name);
		}

		private void Set(string value, [CallerMemberName] string name = null) {
			_element.SetAttribute(name, value ?? string.Empty);
		}
	}
}
