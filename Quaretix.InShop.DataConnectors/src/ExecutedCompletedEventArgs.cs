using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Raised when a step of a connector run ends. IsExecuteCompleted marks the end of the whole
	/// run (import or export), State its outcome.
	/// </summary>
	public class ExecutedCompletedEventArgs : EventArgs {
		public ExecutedCompletedEventArgs(ActionsIdentifier actionIdentifier, IEnumerable<ExchangeEntity> exchangeEntites)
			: this(actionIdentifier, false, States.Success, exchangeEntites) { }

		public ExecutedCompletedEventArgs(ActionsIdentifier actionIdentifier, bool isExecuteCompleted, States state, IEnumerable<ExchangeEntity> exchangeEntites) {
			ActionIdentifier = actionIdentifier;
			IsExecuteCompleted = isExecuteCompleted;
			State = state;
			ExchangeEntites = exchangeEntites;
		}

		public ActionsIdentifier ActionIdentifier { get; private set; }
		public bool IsExecuteCompleted { get; private set; }
		public States State { get; private set; }
		public IEnumerable<ExchangeEntity> ExchangeEntites { get; private set; }
	}
}
