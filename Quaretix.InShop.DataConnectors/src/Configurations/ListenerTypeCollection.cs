using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// Listener classes named by assembly-qualified type names.
	/// </summary>
	public class ListenerTypeCollection : List<string> {
		internal ListenerTypeCollection(IEnumerable<string> typeNames) : base(typeNames) { }

		/// <summary>
		/// A new instance of each listener type; a type that is not a T is an error of the
		/// configuration.
		/// </summary>
		public IEnumerable<T> GetListenersInstance<T>() {
			List<T> result = new List<T>();
			foreach (string typeName in this) {
				result.Add((T)Activator.CreateInstance(Type.GetType(typeName, true)));
			}
			return result;
		}
	}
}
