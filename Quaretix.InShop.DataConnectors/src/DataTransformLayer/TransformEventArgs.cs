/*
 * Carries one route's entity and its resolved source, stylesheet and target paths. The
 * transformator passes the same instance to BeforeTransform and AfterTransform, and the properties
 * are set only by the constructor.
 */
using System;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.DataTransformLayer {
	/// <summary>
	/// One route of a transformation: what runs through what into what.
	/// </summary>
	public class TransformEventArgs : EventArgs {
		public TransformEventArgs(ExchangeEntity entity, Route route, string sourceFile, string stylesheetFile, string targetFile) {
			Entity = entity;
			Route = route;
			SourceFile = sourceFile;
			StylesheetFile = stylesheetFile;
			TargetFile = targetFile;
		}

		public ExchangeEntity Entity { get; private set; }
		public Route Route { get; private set; }
		public string SourceFile { get; private set; }
		public string StylesheetFile { get; private set; }
		public string TargetFile { get; private set; }
	}
}
