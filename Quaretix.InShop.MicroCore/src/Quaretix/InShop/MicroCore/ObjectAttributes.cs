using System;
using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Snapshot of an object's attributes with those of its nested objects and collections, kept
	/// by name, so a cached object can be rebuilt without reading the database.
	/// </summary>
	[Serializable]
	public class ObjectAttributes
	{
		public BaseAttributes Attributes;
		public Dictionary<string, ObjectAttributes> children = new Dictionary<string, ObjectAttributes>();

		public ObjectAttributes(BaseAttributes attributes)
		{
			Attributes = attributes;
		}

		public void Add(string name, ObjectAttributes child)
		{
			children.Add(name, child);
		}
	}
}
