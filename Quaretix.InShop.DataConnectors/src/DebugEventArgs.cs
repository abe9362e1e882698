/*
 * Event data carrying one settable text message.
 */
using System;

namespace Quaretix.InShop.DataConnectors {
	public class DebugEventArgs : EventArgs {
		public string Message { get; set; }
	}
}
