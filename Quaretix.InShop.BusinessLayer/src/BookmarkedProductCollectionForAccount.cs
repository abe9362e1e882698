namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The products an account has bookmarked.
	/// </summary>
	public class BookmarkedProductCollectionForAccount : BasicCollection
	{
		public BookmarkedProductCollectionForAccount(BusinessCore inpBussinessCore, string inpName, Account Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public BookmarkedProductCollectionForAccount(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		internal override MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		public BookmarkedProduct this[int index]
		{
			get { return (BookmarkedProduct)GetObject(index); }
		}

		/// <summary>
		/// The bookmark of the product, or null.
		/// </summary>
		public BookmarkedProduct FindBookmark(int IDProduct)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDProduct == IDProduct) return this[i];
			}
			return null;
		}

		/// <summary>
		/// Marks the product's bookmark as removed; it is deleted when the collection is saved.
		/// </summary>
		public void RemoveBookmark(int IDProduct)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDProduct == IDProduct)
				{
					Remove(i);
					return;
				}
			}
		}
	}
}
