using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Raised before a step of a connector run; a listener sets CancelRequired to stop the run.
	/// </summary>
	public class ExecutedBeginEventArgs : EventArgs {
		public ExecutedBeginEventArgs(ActionsIdentifier actionIdentifier) {
			ActionIdentifier = actionIdentifier;
			IsFirst = true;
		}

		public ActionsIdentifier ActionIdentifier { get; private set; }
		public IEnumerable<ExchangeEntity> ExchangeEntites { get; set; }
		public bool IsFirst { get; set; }
		public bool CancelRequired { get; set; }
	}
}
