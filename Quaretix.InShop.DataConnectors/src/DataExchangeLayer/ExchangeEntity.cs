using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaretix.InShop.DataConnectors.DataTransformLayer;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// One kind of record a channel carries (entity element: name, mode), with its transfers:
	/// whole-file transformations (transform elements) and per-element transfers (element
	/// elements).
	/// </summary>
	public class ExchangeEntity {
		private readonly XmlElement _element;

		internal ExchangeEntity(XmlElement element, string direction) {
			_element = element;
			Direction = direction;
			Transfers = element.SelectNodes("transform").Cast<XmlElement>().Select(e => (Transfer)new Transform(e)).ToList();
			TransferElements = element.SelectNodes("element").Cast<XmlElement>().Select(e => (Transfer)new TransformElement(e)).ToList();
		}

		/// <summary>
		/// The channel the entity belongs to: "import" or "export".
		/// </summary>
		public string Direction { get; private set; }

		public string Name {
			get { return _element.GetAttribute("name"); }
		}

		/// <summary>
		/// What the run transfers; None (or no mode) leaves the entity out.
		/// </summary>
		public Mode Mode {
			get {
				string mode = _element.GetAttribute("mode");
				return string.IsNullOrEmpty(mode) ? Mode.None : (Mode)Enum.Parse(typeof(Mode), mode, true);
			}
			set { _element.SetAttribute("mode", value.ToString()); }
		}

		public IEnumerable<Transfer> Transfers { get; private set; }

		public IEnumerable<Transfer> TransferElements { get; private set; }

		/// <summary>
		/// Set when every element of a continuous run is done.
		/// </summary>
		public bool Finished { get; set; }

		public bool isLastElement(TransformElement element) {
			return TransferElements.LastOrDefault() == element;
		}
	}
}
