/*
 * Links one product to one order-gift range as a stored row keyed by IDRow, holding both foreign
 * keys and an ordering value. Column values live in the nested attributes object: getters call
 * CheckAttributes before reading, and setters go through SetAttrribute. The OrderGiftRange and
 * Product references are resolved from, or written back to, the matching ID fields. The
 * range-and-product constructor either loads the existing link by both foreign keys or builds an
 * unsaved one marked INSERTED. The collection classes expose links by index and find a link by
 * product ID.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.OrderGifts {
	public class OrderGiftProduct : BaseBusinessObject {
		#region OrderGiftAttributes class

		/// <summary>
		/// Holds the raw column values. Each key and Ordering start at int.MinValue, which the
		/// constructor and the reference setters use to mean no value.
		/// </summary>
		new class OrderGiftAttributes : BaseAttributes {
			public override int GetPrimaryKey() { return IDRow; }

			public override void SetPrimaryKey(int Value) { IDRow = Value; }
			public int IDRow = int.MinValue;
			public int IDOrderGiftRange = int.MinValue;
			public int IDProduct = int.MinValue;
			public int Ordering = int.MinValue;
		}

		#endregion

		#region Attributes declaration

		private OrderGiftAttributes _Attributes;

		protected override BaseAttributes Attributes { get { return _Attributes; } }

		/// <summary>
		/// Creates the attributes object only once, so repeated calls keep any values already
		/// loaded.
		/// </summary>
		protected override void CreateAttributes() {
			if(_Attributes == null)
				_Attributes = new OrderGiftAttributes();
		}

		#endregion

		#region Attribute methods ////////////////////////////////////////////

		/// <summary>
		/// Returns the primary key without calling CheckAttributes, unlike the other getters.
		/// </summary>
		public int IDRow {
			get {
				return _Attributes.IDRow;
			}
		}
		
		public int IDOrderGiftRange {
			get {
				CheckAttributes("IDOrderGiftRange");
				return _Attributes.IDOrderGiftRange;
			}
			set {
				_Attributes.IDOrderGiftRange = SetAttrribute(ref _Attributes.IDOrderGiftRange, value);
			}
		}

		public int IDProduct {
			get {
				CheckAttributes("IDProduct");
				return _Attributes.IDProduct;
			}
			set {
				_Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value);
			}
		}

		public int Ordering {
			get {
				CheckAttributes("Ordering");
				return _Attributes.Ordering;
			}
			set {
				_Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value);
			}
		}
		#endregion----------------------------------------------------------
		
		#region Property pointers declaration

		OrderGiftRange _OrderGiftRange;
		Product _Product;

		#endregion

		#region Constructors //////////////////////////////////////////////////////////

		public OrderGiftProduct(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public OrderGiftProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

		public OrderGiftProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public OrderGiftProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

		public OrderGiftProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

		public OrderGiftProduct(BusinessCore inBusinessCore, OrderGiftRange inOrderGiftRange, Product inProduct, bool CreateNewIfNotExists) : base(inBusinessCore) {
			if (inOrderGiftRange == null || inProduct == null) {
				throw new Misc.Exceptions.ENullObject();
			}
			// An existing link row can be looked up only when both sides already carry IDs, and
			// the lookup uses the two foreign-key column names. If either ID is still
			// int.MinValue, the object is created new, or EObjectNotInserted is thrown when
			// CreateNewIfNotExists is false.
			if (inOrderGiftRange.IDOrderGiftRange != int.MinValue && inProduct.IDProduct != int.MinValue) {
				string[] PropertyNames = new string[] { "intIDOrderGiftRange", "intIDProduct" };
				object[] KeyValues = new object[] { inOrderGiftRange.IDOrderGiftRange, inProduct.IDProduct };
				try {
					LoadByForeignKeys(PropertyNames, KeyValues);
				} catch (Misc.Exceptions.EdbItmNotExists) {
					// A missing row becomes a new unsaved link only when CreateNewIfNotExists is
					// set.
					if (CreateNewIfNotExists) CreateNew(inOrderGiftRange, inProduct);
				}
			} else if (CreateNewIfNotExists) CreateNew(inOrderGiftRange, inProduct);
			else throw new Misc.Exceptions.EObjectNotInserted();
		}

		/// <summary>
		/// Fills both reference fields and both key attributes directly rather than through the
		/// property setters, then marks the object INSERTED so the next save inserts a row.
		/// Example: range ID 5 and product ID 12 give IDOrderGiftRange 5 and IDProduct 12.
		/// </summary>
		private void CreateNew(OrderGiftRange inOrderGiftRange, Product inProduct) {
			_Product = inProduct;
			_OrderGiftRange = inOrderGiftRange;
			_Attributes.IDOrderGiftRange = inOrderGiftRange.IDOrderGiftRange;
			_Attributes.IDProduct = inProduct.IDProduct;
			_SaveState = EnumSaveState.INSERTED;
		}

		#endregion

		#region Object reference methods ////////////////////////////////////////////////////

		/// <summary>
		/// Resolves the range through GetPropertyValue using the stored IDOrderGiftRange. The
		/// setter keeps the field and the key in step, writing int.MinValue when the value is null.
		/// </summary>
		public OrderGiftRange OrderGiftRange {
			get {
				return (OrderGiftRange)GetPropertyValue("OrderGiftRange", _OrderGiftRange, IDOrderGiftRange);
			}
			set {
				_OrderGiftRange = (OrderGiftRange)SetProperty(_OrderGiftRange, value, ref _Attributes.IDOrderGiftRange, (value != null ? value.IDOrderGiftRange : int.MinValue));
			}
		}
		public Product Product {
			get {
				return (Product)GetPropertyValue("Product", _Product, IDProduct);
			}
			set {
				_Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, (value != null ? value.IDProduct : int.MinValue));
			}
		}
		#endregion---------------------------------------------------------------------------
	}
	
//---------------------------------------------------------------
//------ collection of objects associated with an object --------
//------ having a reference to it -------------------------------
//---------------------------------------------------------------
	
	public class OrderGiftProductCollection : BasicCollection {

		public OrderGiftProductCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
		protected OrderGiftProductCollection(BusinessCore inpBussinessCore, string inpName, OrderGiftRange Owner) : base(inpBussinessCore, inpName, Owner) { }

		public OrderGiftProduct this[int index] {
			get {
				return (OrderGiftProduct)GetObject(index);
			}
		}

		/// <summary>
		/// Scans linearly and returns the first link whose IDProduct equals the product's ID, or
		/// null when none matches.
		/// </summary>
		internal OrderGiftProduct FindProduct(Product product) {
			for (int i = 0; i < Count; i++) {
				if (this[i].IDProduct == product.IDProduct) return this[i];
			}
			return null;
		}
	}

	public class OrderGiftProductCollectionForRange : OrderGiftProductCollection {
		public OrderGiftProductCollectionForRange(BusinessCore inpBussinessCore, string inpName, OrderGiftRange Owner) : base(inpBussinessCore, inpName, Owner) { }
	}
}
