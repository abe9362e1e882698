using System.Xml;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer {
	/// <summary>
	/// A per-element transfer of a continuous connector (element element: its source file).
	/// </summary>
	public class TransformElement : Transfer {
		internal TransformElement(XmlElement element) : base(element) { }

		public string SourceDataFile { get { return Element.GetAttribute("source"); } }

		public bool Finished { get; set; }
	}
}
