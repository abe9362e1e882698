using System;
using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Attribute snapshots of a collection's items, by item index (null for an empty slot). It is an
	/// ObjectAttributes itself so it can be a child of its owner's snapshot.
	/// </summary>
	[Serializable]
	public class ObjectAttributesList : ObjectAttributes
	{
		private List<ObjectAttributes> _items = new List<ObjectAttributes>();

		public bool ReadAll = false;

		public ObjectAttributesList()
			: base(null)
		{
		}

		public void Add(ObjectAttributes item)
		{
			_items.Add(item);
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public ObjectAttributes this[int index]
		{
			get { return _items[index]; }
		}
	}
}
