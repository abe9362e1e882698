using System;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Event arguments carrying one value (a result state or an exception).
	/// </summary>
	public class EventArgs<T> : EventArgs {
		public EventArgs(T data) {
			Data = data;
		}

		public T Data { get; private set; }
	}
}
