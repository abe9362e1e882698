using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// One XSLT step (route element): source file (in the source data location) through the
	/// stylesheet (in the stylesheet location) to the target file, written to the target data
	/// location, or back to the source data location for a following route when
	/// outputToSourceData is true.
	/// </summary>
	public class Route {
		private readonly XmlElement _element;

		internal Route(XmlElement element) {
			_element = element;
		}

		public string Name { get { return _element.GetAttribute("name"); } }
		public string SourceDataFile { get { return _element.GetAttribute("source"); } }
		public string Stylesheet { get { return _element.GetAttribute("stylesheet"); } }
		public string TargetDataFile { get { return _element.GetAttribute("target"); } }
		public bool OutputToSourceData { get { return _element.GetAttribute("outputToSourceData") == "true"; } }
	}
}
