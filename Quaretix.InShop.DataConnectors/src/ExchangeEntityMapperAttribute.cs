using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Marks a Mode property that takes the mode of a channel entity: the property named after
	/// the channel and the entity (ImportProduct for the import entity Product or Products).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ExchangeEntityMapperAttribute : Attribute {
		public static void ApplyMappers(object target, IEnumerable<ExchangeEntity> entites) {
			foreach (PropertyInfo property in target.GetType().GetProperties()) {
				if (!property.IsDefined(typeof(ExchangeEntityMapperAttribute), true)) continue;
				foreach (ExchangeEntity entity in entites) {
					string name = entity.Direction + entity.Name;
					if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase)
						|| string.Equals(property.Name + "s", name, StringComparison.OrdinalIgnoreCase)) {
						property.SetValue(target, entity.Mode, null);
					}
				}
			}
		}
	}
}
