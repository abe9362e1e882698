/*
 * BookmarkedProduct stores one account-to-product link as a row. The four-argument constructor
 * looks the pair up by its two foreign-key columns, or builds a new unsaved row. The Account and
 * Product properties resolve the related objects from the ID fields held in the attributes and
 * keep the resolved object in a field. The base class does the loading and saving, and Get_Module
 * supplies the module it uses.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A product an account has bookmarked (its product clipboard); saved with the account's
	/// bookmark collection.
	/// </summary>
	public class BookmarkedProduct : BaseBusinessObject
	{
		private BookmarkedProductAttributes _Attributes = new BookmarkedProductAttributes();
		private Product _Product;
		private Account _Account;

		public BookmarkedProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public BookmarkedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public BookmarkedProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

		/// <summary>
		/// The account's bookmark of the product; a missing one is created in memory (written on
		/// the next save) when CreateNewIfNotExists is set, otherwise EdbItmNotExists is thrown.
		/// </summary>
		public BookmarkedProduct(BusinessCore inBusinessCore, Product inProduct, Account inAccount, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			// Both objects are required even when a new row is created, because their keys fill
			// that row.
			if (inProduct == null || inAccount == null) throw new Misc.Exceptions.ENullObject();
			// int.MinValue stands for a missing key here. A stored row can only be looked up when
			// both keys are set.
			if (inProduct.IDProduct != int.MinValue && inAccount.IDAccount != int.MinValue)
			{
				try
				{
					// The values follow the same order as the column names.
					LoadByForeignKeys(new string[] { "intIDAccount", "intIDProduct" }, new object[] { inAccount.IDAccount, inProduct.IDProduct });
				}
				catch (Misc.Exceptions.EdbItmNotExists)
				{
					// Without CreateNewIfNotExists, the lookup failure reaches the caller
					// unchanged.
					if (!CreateNewIfNotExists) throw;
					CreateNew(inProduct, inAccount);
				}
			}
			else if (CreateNewIfNotExists) CreateNew(inProduct, inAccount);
			else throw new Misc.Exceptions.EObjectNotInserted();
		}

		private void CreateNew(Product inProduct, Account inAccount)
		{
			_Product = inProduct;
			_Account = inAccount;
			_Attributes.IDProduct = inProduct.IDProduct;
			_Attributes.IDAccount = inAccount.IDAccount;
			// Marking the object INSERTED is what makes the next save write it.
			_SaveState = EnumSaveState.INSERTED;
		}

		public int IDRow
		{
			get { return _Attributes.IDRow; }
		}

		public int IDAccount
		{
			get { CheckAttributes("IDAccount"); return _Attributes.IDAccount; }
		}

		public int IDProduct
		{
			get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
		}

		public Account Account
		{
			// The getter stores whatever GetPropertyValue returns in _Account. A later read
			// therefore passes that object back in, together with the current IDAccount.
			get { return _Account = (Account)GetPropertyValue("Account", _Account, IDAccount); }
			// A null account passes int.MinValue as the new key, the same missing-key value the
			// constructor checks for.
			internal set { _Account = (Account)SetProperty(_Account, value, ref _Attributes.IDAccount, value != null ? value.IDAccount : int.MinValue); }
		}

		public Product Product
		{
			get { return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct); }
			internal set { _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue); }
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}
	}
}
