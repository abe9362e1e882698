/*
 * Defines the purchased-download link that ties one ordered product to one URL reference, together
 * with the typed collections that hold such links. Each link counts downloads and invalid access
 * attempts, and it records suspension and disabling state, an expiry time and a confirmation check
 * code. A link is built in one of three ways: by primary key through the base class, by a GUID
 * through a dedicated read procedure, or from a product and URL reference pair. The pair path
 * finds the existing row by both foreign keys, or else prepares a new row to be inserted on save.
 * Related objects are cached in fields, and the rules for whether the order is paid or free go
 * through the product to its order.
 */
using System;
using System.Reflection;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Collection of OrderedURLReference items; the indexer below hides the base indexer so that
	/// callers get the typed item instead of a plain object.
	/// </summary>
	public class OrderedURLReferenceCollection : BasicCollection
	{
		public OrderedURLReferenceCollection(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName){}
		public OrderedURLReferenceCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner){}
		public OrderedURLReferenceCollection(BasicCollection parentCollection) : base(parentCollection) {}

		/// <summary>
		/// Select item by index
		/// </summary>
		/// <returns>item Selected by index</returns>
		public new OrderedURLReference this[Int32 index]
		{
			// GetObject returns a base object and the cast assumes that only OrderedURLReference
			// items were placed in this collection.
			get{return (OrderedURLReference)GetObject(index);}
		}
	}

	/// <summary>
	/// Adds nothing to the base collection except that the owner passed in must be an
	/// OrderedProduct; the two sibling classes below do the same for Order and Account owners.
	/// </summary>
	public class OrderedURLReferenceCollectionForOrderedProduct : OrderedURLReferenceCollection
	{
		public OrderedURLReferenceCollectionForOrderedProduct(BusinessCore core, String inpName, OrderedProduct Owner) : base(core, inpName, Owner) {}
		public OrderedURLReferenceCollectionForOrderedProduct(BasicCollection parentCollection) : base(parentCollection) {}
	}

	public class OrderedURLReferenceCollectionForOrder : OrderedURLReferenceCollection
	{
		public OrderedURLReferenceCollectionForOrder(BusinessCore core, String inpName, Order Owner) : base(core, inpName, Owner) {}
		public OrderedURLReferenceCollectionForOrder(BasicCollection parentCollection) : base(parentCollection) {}
	}

	public class OrderedURLReferenceCollectionForAccount : OrderedURLReferenceCollection
	{
		public OrderedURLReferenceCollectionForAccount(BusinessCore core, String inpName, Account Owner) : base(core, inpName, Owner) {}
		public OrderedURLReferenceCollectionForAccount(BasicCollection parentCollection) : base(parentCollection) {}
	}

	#region serialisation
	//!!!!!!!!!!!!! Please do not change Attributes name. The serialised data can be unreadable
	//Jak prosim nemen nazvy items. Pokud se provedou tyto zmeny, muze se stat, ze se dana instance
	// vubec nenacte!!!!!
	/// <summary>
	/// Attributes of Class
	/// </summary>
	internal class OrderedURLReferenceAttributes : BaseAttributes
	{
		/// <summary>
		/// Primary key
		/// </summary>
		public Int32 IDOrderedURLReference = Int32.MinValue;
		/// <summary>
		/// ID of ordered product
		/// </summary>
		public Int32 IDOrderedProduct = Int32.MinValue;
		/// <summary>
		/// ID of URL reference
		/// </summary>
		public Int32 IDURLReference = Int32.MinValue;
		/// <summary>
		/// No of Downloads
		/// </summary>
		public Int32 DownloadCount = 0;
		/// <summary>
		/// Last Download
		/// </summary>
		public DateTime LastDownload = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// Download confirmation Code
		/// </summary>
		public String CheckCode = String.Empty;
		/// <summary>
		/// When Check Code was generated
		/// </summary>
		public DateTime CheckCreated = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// Time of first invalid access (invalid cookie check code)
		/// </summary>
		public DateTime FirstInvalidAccess = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// No of invalid accesses
		/// </summary>
		public Int32 InvalidAccessCount = Int32.MinValue;
		/// <summary>
		/// specifie if URLReference is temporary suspended
		/// </summary>
		public Boolean TempSuspended = false;
		/// <summary>
		/// Specifi when URLReference disallow bacause ot too many invalid accesses
		/// </summary>
		public DateTime TempSuspendedOn = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// Specifie if Product Access is completly disabled
		/// </summary>
		public Boolean Disabled = false;
		/// <summary>
		/// Specifie until what time is product download available
		/// </summary>
		public DateTime ValidTo = DBEngine.DATETIME_NULL_VALUE;

		/// <summary>
		/// set Primary key
		/// </summary>
		/// <param name="Value">new Primary key</param>
		public override void SetPrimaryKey(int Value)
		{
			// Constructors test this key against Int32.MinValue, so setting it here marks the
			// attributes as belonging to a stored row.
			IDOrderedURLReference = Value;
		}

		/// <summary>
		/// Get Primary key
		/// </summary>
		/// <returns>primary key</returns>
		public override int GetPrimaryKey()
		{
			// Returns Int32.MinValue until a key has been assigned.
			return IDOrderedURLReference;
		}
	}
	#endregion



	/// <summary>
	/// Each Url reference represents a connection between user and presentation of goods. Each ordered product has assigned
	/// one or many Url references, which points to downloadable goods
	/// </summary>
	public class OrderedURLReference : BaseBusinessObject
	{
		/// <summary>
		/// Holds the column values of the row; ID fields start at Int32.MinValue, which the code
		/// treats as "no row yet".
		/// </summary>
		private OrderedURLReferenceAttributes _Attributes = new OrderedURLReferenceAttributes();
		/// <summary>
		/// Cached related objects: they are filled lazily by the OrderedProduct and URLReference
		/// properties, or set directly by CreateNew.
		/// </summary>
		private OrderedProduct _OrderedProduct =  null;
		private URLReference _URLReference = null;

		public OrderedURLReference(BusinessCore core, ObjectData data, String PropertyName) : base(core, data, PropertyName) {}
		public OrderedURLReference(BusinessCore core, ObjectAttributes objAttrs) : base(core, objAttrs) {}
		public OrderedURLReference(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey){}
		public OrderedURLReference(BusinessCore inBusinessCore) : base(inBusinessCore){}
		public OrderedURLReference(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}
		public OrderedURLReference(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}
		/// <summary>
		/// Loads the row whose GUID matches; any non-OK read result ends in an exception, so a
		/// constructed instance always has data behind it.
		/// </summary>
		public OrderedURLReference(BusinessCore inBusinessCore, String guid) : base(inBusinessCore)
		{
			LoadByGuid(guid);
		}

		/// <summary>
		/// Reads through the procedure registered as read_by_guid, then maps the result tables,
		/// derives the column prefix, sets the primary key and stores the object data in the cache.
		/// </summary>
		private void LoadByGuid(String guid)
		{
			BaseModule module = Get_Module();
			SimpleProcedure proc = GetProcedure(EnumProcedureTypes.read_by_guid.ToString());
			BaseData data = AssignDataToMicroCore();

			List<SqlParameter> parameters = new List<SqlParameter>();
			parameters.Add(new SqlParameter("@guid",guid));

			// data is passed by ref, so the module may replace it with the object it filled from
			// the result set.
			RESULT_STATE enResult = module.ReadObjectByParams(ref data, proc.SqlName, parameters.ToArray());
			// The exception built from the result code carries the procedure name, the GUID and
			// the result name in its Data dictionary to help with diagnosis.
			if(enResult != RESULT_STATE.OK)
			{
				Exception e = _BusinessCore.GetExceptionByResult(enResult, module.LastException);
				e.Data.Add("procedure.SqlName", proc.SqlName);
				e.Data.Add("guid", guid);
				e.Data.Add("result", enResult.ToString());
				throw e;
			}
			// These steps come after the result check, so they run only on a successful read.
			data.Data.Tables = proc.MappedTables;
			_Prefix = GetDataPrefix(data);
			_lPrefix = _Prefix.ToLower();
			SetPrimaryKey(data.Data);
			SaveDataToCache(_ObjectData);
		}


		/// <summary>
		/// Looks up the link row for a given product and URL reference pair, or prepares a new row;
		/// both arguments must be non-null or ENullObject is thrown.
		/// </summary>
		internal OrderedURLReference(BusinessCore inBusinessCore,  OrderedProduct inProduct, URLReference inURLReference, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if((inProduct==null)||(inURLReference==null)) throw new ENullObject();

			// A database lookup is possible only when both sides already carry real IDs, meaning
			// neither is Int32.MinValue.
			if((inProduct.IDOrderedProduct!=Int32.MinValue)&&(inURLReference.IDURLReference!=Int32.MinValue))
			{
				string[] strPropNames = new String[]{"intIDURLReference", "intIDOrderedProduct"};
				Object[] oPropValues = new Object[]{inURLReference.IDURLReference, inProduct.IDOrderedProduct};
				try
				{
					// Searches on both foreign key columns, with the URL reference ID first and
					// the product ID second, matching the order of the names above.
					LoadByForeignKeys(strPropNames, oPropValues);
				}
				catch(EdbItmNotExists)
				{
					// When no row matches and CreateNewIfNotExists is false, the exception is not
					// rethrown, so the constructor returns without calling CreateNew.
					if(CreateNewIfNotExists) CreateNew(inProduct, inURLReference);
				}
			}
			else
			{
				// At least one side is not yet stored, so no row can exist: either a new row is
				// prepared or EObjectNotInserted is thrown.
				if(CreateNewIfNotExists) CreateNew(inProduct, inURLReference);
				else throw new EObjectNotInserted();
			}
		}

		/// <summary>
		/// Fills in both cached objects and their IDs and marks the object as INSERTED, so that the
		/// next save writes a new row.
		/// </summary>
		private void CreateNew(OrderedProduct inProduct, URLReference inURLReference)
		{
			_URLReference = inURLReference;
			_OrderedProduct = inProduct;
			_Attributes.IDURLReference = inURLReference.IDURLReference;
			_Attributes.IDOrderedProduct = _OrderedProduct.IDOrderedProduct;
			_SaveState = EnumSaveState.INSERTED;
		}
		/// <summary>
		/// Attributes of Objects
		/// </summary>
		protected override BaseAttributes Attributes{get{return _Attributes;}}
		/// <summary>
		/// Foreign key to OrderedProduct
		/// </summary>
		public Int32 IDOrderedProduct
		{
			// There is no setter; the foreign key changes only through the OrderedProduct property
			// setter, which keeps the ID and the cached object in step.
			get{CheckAttributes(); return _Attributes.IDOrderedProduct;}
		}
		/// <summary>
		/// Foreign key to URLReference
		/// </summary>
		public Int32 IDURLReference
		{
			get{CheckAttributes(); return _Attributes.IDURLReference;}
		}
		/// <summary>
		/// No of sucessfull downloads
		/// </summary>
		public Int32 DownloadCount
		{
			// Starts at 0 on a new row, while InvalidAccessCount starts at Int32.MinValue.
			get{CheckAttributes("DownloadCount"); return _Attributes.DownloadCount;}
			set{_Attributes.DownloadCount = SetAttrribute(ref _Attributes.DownloadCount, value);}
		}
		/// <summary>
		/// Time of last Download
		/// </summary>
		public DateTime LastDownload
		{
			get{CheckAttributes("LastDownload"); return _Attributes.LastDownload;}
			set{_Attributes.LastDownload = SetAttrribute(ref _Attributes.LastDownload, value);}
		}
		/// <summary>
		/// Time of check code generation
		/// </summary>
		public DateTime CheckCreated
		{
			get{CheckAttributes("CheckCreated"); return _Attributes.CheckCreated;}
			set{_Attributes.CheckCreated = SetAttrribute(ref _Attributes.CheckCreated, value);}
		}
		/// <summary>
		/// Code of confirmation
		/// </summary>
		public String CheckCode
		{
			get{CheckAttributes("CheckCode"); return _Attributes.CheckCode;}
			set{_Attributes.CheckCode = SetAttrribute(ref _Attributes.CheckCode, value);}
		}
		/// <summary>
		/// No of invalid download attempts
		/// </summary>
		public Int32 InvalidAccessCount
		{
			get{CheckAttributes("InvalidAccessCount"); return _Attributes.InvalidAccessCount;}
			set{_Attributes.InvalidAccessCount = SetAttrribute(ref _Attributes.InvalidAccessCount, value);}
		}
		/// <summary>
		/// Time of first invalid Access
		/// </summary>
		public DateTime FirstInvalidAccess
		{
			get{CheckAttributes("FirstInvalidAccess"); return _Attributes.FirstInvalidAccess;}
			set{_Attributes.FirstInvalidAccess = SetAttrribute(ref _Attributes.FirstInvalidAccess, value);}
		}
		/// <summary>
		/// Time when was reference paused
		/// </summary>
		public DateTime TempSuspendedOn
		{
			get{CheckAttributes("TempSuspendedOn"); return _Attributes.TempSuspendedOn;}
			set{_Attributes.TempSuspendedOn = SetAttrribute(ref _Attributes.TempSuspendedOn, value);}
		}
		/// <summary>
		/// Specifies if downloading is susppended for reason of too many invalid download attempts
		/// </summary>
		public Boolean TempSuspended
		{
			get{CheckAttributes("TempSuspended"); return _Attributes.TempSuspended;}
			set{_Attributes.TempSuspended = SetAttrribute(ref _Attributes.TempSuspended, value);}
		}
		/// <summary>
		/// Specifie if Access is disabled
		/// </summary>
		public Boolean Disabled
		{
			get{CheckAttributes("Disabled"); return _Attributes.Disabled;}
			set{_Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value);}
		}
		/// <summary>
		/// Specifie until what time will be file availble to download
		/// </summary>
		public DateTime ValidTo
		{
			get{CheckAttributes("ValidTo"); return _Attributes.ValidTo;}
			set{_Attributes.ValidTo = SetAttrribute(ref _Attributes.ValidTo, value);}
		}
		/// <summary>
		/// Ordered Product
		/// </summary>
		public OrderedProduct OrderedProduct
		{
			// Passes the cached object and the foreign key to GetPropertyValue and caches whatever
			// it returns, so later reads can reuse the same instance.
			get{return _OrderedProduct = (OrderedProduct)GetPropertyValue("OrderedProduct", _OrderedProduct, IDOrderedProduct);}
			// Assigning null sets the foreign key to Int32.MinValue; otherwise the key takes the
			// new product's ID.
			internal set{_OrderedProduct = (OrderedProduct)SetProperty(_OrderedProduct, value , ref _Attributes.IDOrderedProduct, (value!=null)?value.IDOrderedProduct:Int32.MinValue);}
		}
		/// <summary>
		/// URLReference
		/// </summary>
		public URLReference URLReference
		{
			get{return _URLReference = (URLReference)GetPropertyValue("UrlReference", _URLReference, IDURLReference);}
			internal set{_URLReference = (URLReference)SetProperty(_URLReference, value , ref _Attributes.IDURLReference, (value!=null)?value.IDURLReference:Int32.MinValue);}
		}
		/// <summary>
		/// Order coressponding with OrderedProduct
		/// </summary>
		public Order Order
		{
			// Returns null when the product can't be resolved; each access resolves the product
			// through the getter again.
			get{ if (OrderedProduct != null) return OrderedProduct.Order; else return null;}
		}
		/// <summary>
		/// Indicate od order is paid
		/// </summary>
		public Boolean IsPaid
		{
			// Counts as paid when the selected payment method is in the PAID, PENDING or
			// AUTHORIZED state; a missing order or a missing payment method gives false.
			get{ if ((Order != null) && (Order.SelectedPaymentMethod) != null) 
				 return (Order.SelectedPaymentMethod.PaymentState == (Int32) EnumPaymentState.PAID)
				    || (Order.SelectedPaymentMethod.PaymentState == (Int32) EnumPaymentState.PENDING)
				    || (Order.SelectedPaymentMethod.PaymentState == (Int32) EnumPaymentState.AUTHORIZED);
				 else return false;
			}
		}
		/// <summary>
		/// The URL reference is saved before this row, and only if it was loaded or assigned on
		/// this instance; a reference never reached through the property is not saved here.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if (_URLReference != null)
				_URLReference.Save();
			base.SaveAttrs(CheckVersion);
		}
		/// <summary>
		/// Generates new CheckCode and updates CheckCreated 
		/// </summary>
		public void GenerateNewCheckCode()
		{
			// The code is the absolute value of a new GUID's hash written in decimal, so it has no
			// sign and at most ten digits; for example a hash of -48213 gives "48213".
			this.CheckCode =  System.Math.Abs(Guid.NewGuid().GetHashCode()).ToString();
			// Local time is recorded alongside the code so that its age can be judged later.
			this.CheckCreated = System.DateTime.Now;
		}
		/// <summary>
		/// Specifie wheter product ordered is free (total 0), Order is null return false.
		/// </summary>
		public Boolean IsFree
		{
			get 
			{ 
				// With no order there is no price to check; otherwise the link is free only when
				// the customer price is exactly 0 and the order has no non-electronic goods.
				if (Order == null) return false; 
				else return (Order.CustomerPrice == 0) && !Order.HasNonElectronicGoods;
			}	
		}
	}
}
