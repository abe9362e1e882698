/*
 * Holds one discount applied to an order as a database row and exposes it as a business object.
 * OrderAppliedDiscountAttributes carries the column values, with DB_NULL_VALUE or empty defaults
 * marking unset data, and OrderAppliedDiscount reads and writes them through BaseBusinessObject
 * helpers. A discount is found either by its row key or by the pair of order ID and guid;
 * constructors load by one of these or start a new record marked INSERTED with the order's ID and
 * a guid. Each scalar getter calls CheckAttributes before returning a field, and each setter
 * passes the new value through SetAttrribute.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Row values of one applied discount; IDRow is the long primary key that the overrides below
	/// hand to BaseAttributes.
	/// </summary>
	internal class OrderAppliedDiscountAttributes : BaseAttributes
	{
		#region Constructors and Destructors
		#endregion

		#region BaseAttributes implementation
		public override long GetLongPrimaryKey()
		{
			return this.IDRow;
		}

		public override void SetPrimaryKey(long Value)
		{
			this.IDRow = Value;
		}

		public override bool IsLongPrimaryKey
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Properties
		public long IDRow = DBEngine.DB_NULL_VALUE;
		public int IDOrder = DBEngine.DB_NULL_VALUE;
		/// <summary>
		/// With IDOrder this forms the lookup pair used by the order-and-guid constructors, under
		/// the column names intIDOrder and guid.
		/// </summary>
		public Guid guid = Guid.Empty;
		public string Label = string.Empty;
		public bool FreeShipping = false;
		public Int16 DiscountType = 0;
		/// <summary>
		/// Numeric amounts start at DB_NULL_VALUE rather than 0, so a stored 0 is a set value, not
		/// an unset one.
		/// </summary>
		public double RelativeDiscount = DBEngine.DB_NULL_VALUE;
		public double DiscountValue = DBEngine.DB_NULL_VALUE;
		public double DiscountValueWithVat = DBEngine.DB_NULL_VALUE;
		public double VatRateValue = DBEngine.DB_NULL_VALUE;
		public string Code = string.Empty;
		public string Remark = string.Empty;
		public string Params = string.Empty;
		public string Details = string.Empty;
		public bool WasInOriginal = false;
		public bool Cancelled = false;
		#endregion
	}

	public class OrderAppliedDiscount : BaseBusinessObject
	{
		#region Constants
		/// <summary>
		/// The one attributes instance returned by Attributes and changed by every property setter.
		/// </summary>
		private OrderAppliedDiscountAttributes _Attributes = new OrderAppliedDiscountAttributes();
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// Cached order object; set directly when a discount is created for an order, otherwise
		/// filled by the Order getter.
		/// </summary>
		private Order _Order = null;

		public OrderAppliedDiscount(BusinessCore core, ObjectAttributes objAttrs)
			: base(core, objAttrs)
		{
		}
		public OrderAppliedDiscount(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ }
		/// <summary>
		/// Loads the discount of the given order with the given guid by matching the intIDOrder and
		/// guid columns.
		/// </summary>
		public OrderAppliedDiscount(BusinessCore inBusinessCore, int IDOrder, Guid guid)
			: base(inBusinessCore)
		{
			String[] fieldNames = new string[] { "intIDOrder", "guid" }; 
			object[] fieldValues = new object[] { IDOrder, guid };
			LoadByForeignKeys(fieldNames, fieldValues);
		}
		
		public OrderAppliedDiscount(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ }
		
		/// <summary>
		/// Starts a new record for the order: copies its ID, draws a fresh guid and marks the
		/// object INSERTED.
		/// </summary>
		public OrderAppliedDiscount(BusinessCore inBusinessCore, Order order) :
			base(inBusinessCore)
		{
			_Order = order;
			_Attributes.IDOrder = order.IDOrder;
			_Attributes.guid = Guid.NewGuid();
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Finds or creates the discount with this guid in this order; a null order or empty guid
		/// throws ENullObject. If the order has an ID the row is loaded by order ID and guid, and
		/// when no row exists CreateNewIfNotExists chooses between a new record with that guid and
		/// rethrowing EdbItmNotExists.
		/// </summary>
		internal OrderAppliedDiscount(BusinessCore inBusinessCore, Order inOrder, Guid inGuid, bool CreateNewIfNotExists) :
			base(inBusinessCore)
		{
			if (inOrder == null || inGuid == Guid.Empty) throw new Quaretix.InShop.Misc.Exceptions.ENullObject();
			if (inOrder.IDOrder != DBEngine.DB_NULL_VALUE && inGuid != Guid.Empty)
			{
				String[] fieldNames = new string[] { "intIDOrder", "guid" };
				object[] fieldValues = new object[] { inOrder.IDOrder, inGuid };
				try
				{
					LoadByForeignKeys(fieldNames, fieldValues);
				}
				catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists ex)
				{
					if (CreateNewIfNotExists)
						CreateNew(inOrder, inGuid);
					else
						throw ex;
				}
			}
			else
			{
				// The order has no ID yet, so no stored row can match; either start a new record
				// or throw EObjectNotInserted.
				if (CreateNewIfNotExists)
					CreateNew(inOrder, inGuid);
				else throw new Quaretix.InShop.Misc.Exceptions.EObjectNotInserted();
			}
		}

		public OrderAppliedDiscount(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) :
			base(inBusinessCore, propertyInfos, KeyObjects) { }
		public OrderAppliedDiscount(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) :
			base(inBusinessCore, propertyInfos, KeyObjects) { }

		/// <summary>
		/// Unlike the public order constructor, keeps the caller's guid instead of drawing a new
		/// one, and caches the order object in _Order.
		/// </summary>
		private void CreateNew(Order inOrder, Guid inGuid)
		{
			_Order = inOrder;
			_Attributes.guid = inGuid;
			_Attributes.IDOrder = inOrder.IDOrder;
			_SaveState = EnumSaveState.INSERTED;
		}
		#endregion

		#region BaseBusinessObject implementation
		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}
		#endregion

		#region Properties
		public long IDRow
		{
			get { CheckAttributes(); return _Attributes.IDRow; }
		}

		public int IDOrder
		{
			get { CheckAttributes(); return _Attributes.IDOrder; }
		}

		/// <summary>
		/// The getter passes the cached order and IDOrder to GetPropertyValue and stores the result
		/// back in _Order. The setter updates the cached object and IDOrder together through
		/// SetProperty, using DB_NULL_VALUE as the ID when value is null.
		/// </summary>
		public Order Order
		{
			get
			{
				return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);
			}
			set
			{
				_Order = (Order)SetProperty(_Order, value, ref _Attributes.IDOrder, (value != null)? value.IDOrder : DBEngine.DB_NULL_VALUE);
			}
		}

		public Guid guid
		{
			get { CheckAttributes(); return _Attributes.guid; }
			// SetAttrribute receives the field by reference and its result is assigned to the same
			// field again; every setter below repeats this pattern.
			set { _Attributes.guid = SetAttrribute<Guid>(ref _Attributes.guid, value); }
		}

		public Int16 DiscountType
		{
			get { CheckAttributes(); return _Attributes.DiscountType; }
			set { _Attributes.DiscountType = SetAttrribute<Int16>(ref _Attributes.DiscountType, value); }
		}

		public string Label
		{
			get { CheckAttributes(); return _Attributes.Label; }
			set { _Attributes.Label = SetAttrribute(ref _Attributes.Label, value); }
		}
		public string Code
		{
			get { CheckAttributes(); return _Attributes.Code; }
			set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value); }
		}

		public string Params
		{
			get { CheckAttributes(); return _Attributes.Params; }
			set { _Attributes.Params = SetAttrribute(ref _Attributes.Params, value); }
		}

		public string Remark
		{
			get { CheckAttributes(); return _Attributes.Remark; }
			set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value); }
		}

		public string Details
		{
			get { CheckAttributes(); return _Attributes.Details; }
			set { _Attributes.Details = SetAttrribute(ref _Attributes.Details, value); }
		}

		public bool FreeShipping
		{
			get { CheckAttributes(); return _Attributes.FreeShipping; }
			set { _Attributes.FreeShipping = SetAttrribute(ref _Attributes.FreeShipping, value); }
		}

		public bool WasInOriginal
		{
			get { CheckAttributes(); return _Attributes.WasInOriginal; }
			set { _Attributes.WasInOriginal = SetAttrribute(ref _Attributes.WasInOriginal, value); }
		}

		public bool Cancelled
		{
			get { CheckAttributes(); return _Attributes.Cancelled; }
			set { _Attributes.Cancelled = SetAttrribute(ref _Attributes.Cancelled, value); }
		}

		public double DiscountValue
		{
			get { CheckAttributes(); return _Attributes.DiscountValue; }
			set { _Attributes.DiscountValue = SetAttrribute(ref _Attributes.DiscountValue, value); }
		}

		public double DiscountValueWithVat
		{
			get { CheckAttributes(); return _Attributes.DiscountValueWithVat; }
			set { _Attributes.DiscountValueWithVat = SetAttrribute(ref _Attributes.DiscountValueWithVat, value); }
		}

		public double VatRateValue
		{
			get { CheckAttributes(); return _Attributes.VatRateValue; }
			set { _Attributes.VatRateValue = SetAttrribute(ref _Attributes.VatRateValue, value); }
		}

		public double RelativeDiscount
		{
			get { CheckAttributes(); return _Attributes.RelativeDiscount; }
			set { _Attributes.RelativeDiscount = SetAttrribute(ref _Attributes.RelativeDiscount, value); }
		}
		#endregion
	}
}
