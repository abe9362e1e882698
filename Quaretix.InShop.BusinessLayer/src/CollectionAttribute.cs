using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Names the business config entry of a collection class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class CollectionAttribute : Attribute
	{
		public CollectionAttribute(string configName)
		{
			ConfigName = configName;
		}

		public string ConfigName { get; private set; }
	}
}
