/*
 * Event data for the start and the end of a transform, which DataConnector raises as EsActionStart
 * and EsActionFinish.
 */
using System;


namespace Quaretix.InShop.DataConnectors {
	public class EsEventArgsStart : EventArgs {
		public EsAction Action { get; set; }
		public DateTime startTime { get; set; }
	}

	public class EsEventArgsFinish : EventArgs {
		public EsAction Action { get; set; }
		public Int16 RestultState { get; set; }
		public string Message { get; set; }
		public string Detail { get; set; }
	}
}
