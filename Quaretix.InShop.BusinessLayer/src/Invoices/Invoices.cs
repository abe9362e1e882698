/*
 * InvoiceItem is a business object for one line of an invoice. Each of its properties reads or
 * writes a field of a private InvoiceItemAttributes record through base-class helpers: getters
 * call CheckAttributes with the property's name before returning the field, and setters go through
 * SetAttrribute. The Invoice property links the item to its parent by IDInvoice, and the cached
 * parent is kept in _Invoice. Items are built by primary key, by property keys, from ObjectData,
 * or found or created by invoice and Guid. The collection classes give typed indexers over
 * BasicCollection, with owned variants for an invoice, an order or an account.
 */
using System;
using System.Reflection;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Invoices;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
    /// <summary>
    /// Invoice item on invoice
    /// </summary>
    public class InvoiceItem : BaseBusinessObject
    {
        #region Public attributes
        /// <summary>
        /// Read-only: it has no setter and, unlike the properties further down, no ExchangeAttrs
        /// attribute.
        /// </summary>
        public int IDInvoiceItem
        {
            get
            {
                CheckAttributes("IDInvoiceItem");
                return _Attributes.IDInvoiceItem;
            }
        }
        /// <summary>
        /// There is no setter, so this field changes only through the Invoice setter or the
        /// constructors, which write _Attributes.IDInvoice directly; it holds int.MinValue after
        /// Invoice is set to null.
        /// </summary>
        public int IDInvoice
        {
            get
            {
                CheckAttributes("IDInvoice");
                return _Attributes.IDInvoice;
            }
        }
        /// <summary>
        /// The find-or-create constructor uses Guid together with IDInvoice as the lookup key.
        /// </summary>
        [ExchangeAttrs(true)]
        public string Guid
        {
            get
            {
                CheckAttributes("Guid");
                return _Attributes.Guid;
            }
            set
            {
                // Each setter in this class follows the same pattern: it passes the field by ref
                // to SetAttrribute and then assigns the returned value back to that same field.
                _Attributes.Guid = SetAttrribute(ref _Attributes.Guid, value);
            }
        }
        [ExchangeAttrs(true)]
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set
            {
                _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value);
            }
        }
        [ExchangeAttrs(true)]
        public string EAN
        {
            get
            {
                CheckAttributes("EAN");
                return _Attributes.EAN;
            }
            set
            {
                _Attributes.EAN = SetAttrribute(ref _Attributes.EAN, value);
            }
        }
        [ExchangeAttrs(true)]
        public string CatalogueNumber
        {
            get
            {
                CheckAttributes("CatalogueNumber");
                return _Attributes.CatalogueNumber;
            }
            set
            {
                _Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Note
        {
            get
            {
                CheckAttributes("Note");
                return _Attributes.Note;
            }
            set
            {
                _Attributes.Note = SetAttrribute(ref _Attributes.Note, value);
            }
        }
        /// <summary>
        /// Like every numeric field here, this is a plain double; no setter in this class checks
        /// its range.
        /// </summary>
        [ExchangeAttrs(true)]
        public double Guarantee
        {
            get
            {
                CheckAttributes("Guarantee");
                return _Attributes.Guarantee;
            }
            set
            {
                _Attributes.Guarantee = SetAttrribute(ref _Attributes.Guarantee, value);
            }
        }
        /// <summary>
        /// Setting Quantity does not recompute Price or PriceWithVAT, and no other setter here
        /// derives a value from another field either.
        /// </summary>
        [ExchangeAttrs(true)]
        public double Quantity
        {
            get
            {
                CheckAttributes("Quantity");
                return _Attributes.Quantity;
            }
            set
            {
                _Attributes.Quantity = SetAttrribute(ref _Attributes.Quantity, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Unit
        {
            get
            {
                CheckAttributes("Unit");
                return _Attributes.Unit;
            }
            set
            {
                _Attributes.Unit = SetAttrribute(ref _Attributes.Unit, value);
            }
        }
        [ExchangeAttrs(true)]
        public double VAT
        {
            get
            {
                CheckAttributes("VAT");
                return _Attributes.VAT;
            }
            set
            {
                _Attributes.VAT = SetAttrribute(ref _Attributes.VAT, value);
            }
        }
        /// <summary>
        /// UnitPrice, UnitPriceWithVAT, Price and PriceWithVAT are stored independently; nothing in
        /// this class calculates one of them from VAT or Quantity.
        /// </summary>
        [ExchangeAttrs(true)]
        public double UnitPrice
        {
            get
            {
                CheckAttributes("UnitPrice");
                return _Attributes.UnitPrice;
            }
            set
            {
                _Attributes.UnitPrice = SetAttrribute(ref _Attributes.UnitPrice, value);
            }
        }
        [ExchangeAttrs(true)]
        public double UnitPriceWithVAT
        {
            get
            {
                CheckAttributes("UnitPriceWithVAT");
                return _Attributes.UnitPriceWithVAT;
            }
            set
            {
                _Attributes.UnitPriceWithVAT = SetAttrribute(ref _Attributes.UnitPriceWithVAT, value);
            }
        }
        [ExchangeAttrs(true)]
        public double Price
        {
            get
            {
                CheckAttributes("Price");
                return _Attributes.Price;
            }
            set
            {
                _Attributes.Price = SetAttrribute(ref _Attributes.Price, value);
            }
        }
        [ExchangeAttrs(true)]
        public double PriceWithVAT
        {
            get
            {
                CheckAttributes("PriceWithVAT");
                return _Attributes.PriceWithVAT;
            }
            set
            {
                _Attributes.PriceWithVAT = SetAttrribute(ref _Attributes.PriceWithVAT, value);
            }
        }
        /// <summary>
        /// Number1 to Number3 and Text1 to Text3 are generic slots, and no meaning is given to them
        /// in this class.
        /// </summary>
        [ExchangeAttrs(true)]
        public double Number1
        {
            get
            {
                CheckAttributes("Number1");
                return _Attributes.Number1;
            }
            set
            {
                _Attributes.Number1 = SetAttrribute(ref _Attributes.Number1, value);
            }
        }
        [ExchangeAttrs(true)]
        public double Number2
        {
            get
            {
                CheckAttributes("Number2");
                return _Attributes.Number2;
            }
            set
            {
                _Attributes.Number2 = SetAttrribute(ref _Attributes.Number2, value);
            }
        }
        [ExchangeAttrs(true)]
        public double Number3
        {
            get
            {
                CheckAttributes("Number3");
                return _Attributes.Number3;
            }
            set
            {
                _Attributes.Number3 = SetAttrribute(ref _Attributes.Number3, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Text1
        {
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
            set
            {
                _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Text2
        {
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
            set
            {
                _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Text3
        {
            get
            {
                CheckAttributes("Text3");
                return _Attributes.Text3;
            }
            set
            {
                _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value);
            }
        }
        #endregion

        #region Public attribute objects
        /// <summary>
        /// The getter passes the cached _Invoice and the current IDInvoice to GetPropertyValue and
        /// stores the result back in _Invoice. The setter passes _Attributes.IDInvoice by ref
        /// together with the new ID.
        /// </summary>
        [ExchangeAttrs(true)]
        public Invoice Invoice
        {
            get
            {
                // Resolved lazily from IDInvoice and cached in _Invoice.
                return _Invoice = (Invoice)GetPropertyValue("Invoice", _Invoice, this.IDInvoice);
            }
            set
            {
                // A null invoice stores int.MinValue as IDInvoice.
                _Invoice = (Invoice)SetProperty(_Invoice, value, ref _Attributes.IDInvoice, value != null ? value.IDInvoice : int.MinValue);
            }
        }
        #endregion
        #region BaseBusinessObject members
        /// <summary>
        /// It is set when the field is declared, so it exists before any base constructor logic
        /// that runs afterwards; the base class reaches it through the Attributes override.
        /// </summary>
        private Quaretix.InShop.MicroCore.Users.Invoices.InvoiceItemAttributes _Attributes
            = new Quaretix.InShop.MicroCore.Users.Invoices.InvoiceItemAttributes();
		protected override BaseAttributes Attributes { get { return _Attributes; } }
		/// <summary>
		/// The null guard stops an existing attribute record, and any values already loaded into
		/// it, from being replaced.
		/// </summary>
		protected override void CreateAttributes()
		{
			if(_Attributes == null) _Attributes = new Quaretix.InShop.MicroCore.Users.Invoices.InvoiceItemAttributes();
		}
		#endregion
	
		#region BussinesObject members
		/// <summary>
		/// Cached parent: it stays null until a constructor, the Invoice setter or the Invoice
		/// getter fills it.
		/// </summary>
		private Invoice _Invoice = null;
		#endregion
		#region Constructors
		/// <summary>
		/// Loads an existing item by its primary key; all of the work is done in the base
		/// constructor.
		/// </summary>
		public InvoiceItem(BusinessCore inBusinessCore, int PrimaryKey):
			base(inBusinessCore, PrimaryKey){}

		/// <summary>
		/// Builds the item from key values matched by position to the given properties; the base
		/// class does this.
		/// </summary>
		public InvoiceItem(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects):
			base(inBusinessCore, propertyInfos, KeyObjects){}

		/// <summary>
		/// Builds the item from ObjectData for the named property, again through the base
		/// constructor.
		/// </summary>
		public InvoiceItem(BusinessCore inBusinessCore, ObjectData Data, string Property):
			base(inBusinessCore, Data, Property){}

        /// <summary>
        /// Throws ENullObject for a null invoice. The item copies the invoice's current ID, which
        /// may still be int.MinValue if the invoice is unsaved, and is marked INSERTED.
        /// </summary>
        public InvoiceItem(BusinessCore inBusinessCore, Invoice inInvoice)
            : base(inBusinessCore)
        {
            if (inInvoice == null)
            {
                throw new ENullObject();
            }
            _Invoice = inInvoice;
            // The ID is an int and is copied by value, so nothing in this class carries a later
            // change to the invoice's IDInvoice into this field.
            _Attributes.IDInvoice = inInvoice.IDInvoice;
            // Marks the item INSERTED without setting a Guid; the caller sets Guid afterwards if
            // one is needed.
            _SaveState = EnumSaveState.INSERTED;
        }
        /// <summary>
        /// Finds an item by invoice and Guid, or creates one. A null invoice or an empty Guid
        /// throws ENullObject.
        /// </summary>
        public InvoiceItem(BusinessCore inBusinessCore, Invoice inInvoice, string inGuid, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			// The outcomes are: if the invoice is saved and a row is found, the item is loaded; if
			// it is saved and no row is found, the item is created or EdbItmNotExists is rethrown;
			// if the invoice is unsaved, the item is created or EObjectNotInserted is thrown.
			// IsNullOrEmpty lets a Guid made only of whitespace through.
			if(inInvoice == null || String.IsNullOrEmpty(inGuid))
			{
				throw new ENullObject();
			}

			// A saved invoice is searched by the foreign keys intIDInvoice and strGuid; an unsaved
			// one cannot have stored items, so it is never searched.
			if(inInvoice.IDInvoice != int.MinValue)
			{
				// Names and values pair up by position, so for invoice 42 and Guid "g1" the lookup
				// is intIDInvoice = 42 and strGuid = "g1"; the two arrays have to stay the same
				// length and in the same order.
				string[] PropNames = 
					{"intIDInvoice", "strGuid"};
				object[] Values = 
					{inInvoice.IDInvoice, inGuid};

				try
				{
					// Only EdbItmNotExists is caught here, so every other exception from the load
					// reaches the caller unchanged.
					LoadByForeignKeys(PropNames, Values);
				}
				catch(EdbItmNotExists)
				{
					// When no row is found and CreateNewIfNotExists is false, the exception is
					// passed on to the caller.
					if(CreateNewIfNotExists) CreateNew(inInvoice, inGuid);
					else throw;
				}
			}
			else
				if(CreateNewIfNotExists) 
				CreateNew(inInvoice, inGuid);
				else
				throw new EObjectNotInserted();
        }
        /// <summary>
        /// Links the new item to its invoice and Guid and marks it INSERTED, so the next save
        /// inserts it.
        /// </summary>
        private void CreateNew(Invoice inInvoice, string inGuid)
        {
            // The fields are written directly, so SetAttrribute is not called for Guid or
            // IDInvoice on this path.
            _Invoice = inInvoice;
            _Attributes.Guid = inGuid;
            _Attributes.IDInvoice = inInvoice.IDInvoice;
            // As in the invoice-only constructor, the INSERTED state is what tells the save step
            // that this item is a new row.
            _SaveState = EnumSaveState.INSERTED;
        }
		#endregion

    }

    /// <summary>
    /// Typed view over BasicCollection; the indexer casts each element to InvoiceItem.
    /// </summary>
    public class InvoiceItemCollection : BasicCollection
    {
        /// <summary>
        /// Collection with no owner, for lists that are not tied to a particular invoice.
        /// </summary>
        public InvoiceItemCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        /// <summary>
        /// Protected, so within this document only InvoiceItemCollectionForInvoice builds an owned
        /// item collection.
        /// </summary>
        protected InvoiceItemCollection(BusinessCore inpBussinessCore, string inpName, Invoice Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        /// <summary>
        /// Read-only indexer. A non-null element of another type makes the cast throw
        /// InvalidCastException, while a null element is returned as null.
        /// </summary>
        public InvoiceItem this[int index]
        {
            get
            {
                return (InvoiceItem)GetObject(index);
            }
        }
    }

    /// <summary>
    /// The owned variant used by Invoice.InvoiceItems, bound to its invoice.
    /// </summary>
    public class InvoiceItemCollectionForInvoice : InvoiceItemCollection
    {
        /// <summary>
        /// Passes the owning invoice straight to the protected base constructor.
        /// </summary>
        public InvoiceItemCollectionForInvoice(BusinessCore inpBussinessCore, string inpName, Invoice Owner)
            : base(inpBussinessCore, inpName, Owner) { }
    }

    /// <summary>
    /// Typed collection of Invoice objects, built the same way as InvoiceItemCollection.
    /// </summary>
    public class InvoiceCollection : BasicCollection
    {
        public InvoiceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        /// <summary>
        /// The owner is cast to BaseBusinessObject, so the object passed in must derive from it or
        /// the cast throws.
        /// </summary>
        protected InvoiceCollection(BusinessCore inpBussinessCore, string inpName, ISObjectBase owner)
            : base(inpBussinessCore, inpName, (BaseBusinessObject)owner) { }

        /// <summary>
        /// Casts each element to Invoice, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        public Invoice this[int index]
        {
            get
            {
                return (Invoice)GetObject(index);
            }
        }
    }

    /// <summary>
    /// The Order is handed to the protected InvoiceCollection constructor, which casts it to
    /// BaseBusinessObject.
    /// </summary>
    public class InvoiceCollectionForOrder : InvoiceCollection
    {
        public InvoiceCollectionForOrder(BusinessCore inpBussinessCore, string inpName, Order owner)
            : base(inpBussinessCore, inpName, owner) { }
    }

    /// <summary>
    /// The Account goes through the same cast to BaseBusinessObject in the InvoiceCollection
    /// constructor.
    /// </summary>
    public class InvoiceCollectionForAccount : InvoiceCollection
    {
        public InvoiceCollectionForAccount(BusinessCore inpBussinessCore, string inpName, Account owner)
            : base(inpBussinessCore, inpName, owner) { }
    }
}
