using System;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Reads (Select) and writes (Update) a channel's data in the external system. The result is
	/// reported by the Completed or Failed events, which may come later from another thread.
	/// </summary>
	public abstract class DataProvider {
		public event EventHandler<EventArgs<States>> SelectCompleted;
		public event EventHandler<EventArgs<Exception>> SelectFailed;
		public event EventHandler<EventArgs<States>> UpdateCompleted;
		public event EventHandler<EventArgs<Exception>> UpdateFailed;
		public event EventHandler<DebugEventArgs> DebugEvent;

		/// <summary>
		/// Reads the data of the channel's entities into the channel's source data location.
		/// </summary>
		public abstract void Select(Channel channel);

		/// <summary>
		/// Writes the channel's target data files into the external system.
		/// </summary>
		public abstract void Update(Channel channel);

		protected void OnSelectCompleted(States state) {
			EventHandler<EventArgs<States>> handler = SelectCompleted;
			if (handler != null) handler(this, new EventArgs<States>(state));
		}

		protected void OnSelectFailed(Exception exception) {
			EventHandler<EventArgs<Exception>> handler = SelectFailed;
			if (handler != null) handler(this, new EventArgs<Exception>(exception));
		}

		protected void OnUpdateCompleted(States state) {
			EventHandler<EventArgs<States>> handler = UpdateCompleted;
			if (handler != null) handler(this, new EventArgs<States>(state));
		}

		protected void OnUpdateFailed(Exception exception) {
			EventHandler<EventArgs<Exception>> handler = UpdateFailed;
			if (handler != null) handler(this, new EventArgs<Exception>(exception));
		}

		protected void debugMessage(string message) {
			EventHandler<DebugEventArgs> handler = DebugEvent;
			if (handler != null) handler(this, new DebugEventArgs { Message = message });
		}
	}
}
