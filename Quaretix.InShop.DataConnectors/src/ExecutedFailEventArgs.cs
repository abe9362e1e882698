/*
 * Carries the data of a failed or cancelled connector step: the constructor stores the step,
 * message, exception and entities, and listeners read them through properties that only the class
 * itself can set.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Raised when a step of a connector run fails or is cancelled (ExecutedStornoException).
	/// </summary>
	public class ExecutedFailEventArgs : EventArgs {
		/// <summary>
		/// Each argument is stored as given, without checks, so any of them may be null.
		/// </summary>
		public ExecutedFailEventArgs(ActionsIdentifier actionIdentifier, string message, Exception exception, IEnumerable<ExchangeEntity> exchangeEntites) {
			ActionIdentifier = actionIdentifier;
			Message = message;
			Exception = exception;
			ExchangeEntites = exchangeEntites;
		}

		public ActionsIdentifier ActionIdentifier { get; private set; }
		public string Message { get; private set; }
		public Exception Exception { get; private set; }
		public IEnumerable<ExchangeEntity> ExchangeEntites { get; private set; }
	}
}
