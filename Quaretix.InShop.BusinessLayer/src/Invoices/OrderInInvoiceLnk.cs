/*
 * Represents one row linking an order to an invoice, either found by the pair of foreign keys or
 * marked INSERTED with the IDs both objects hold at the time. Its ID values live in _Attributes.
 * Getters call CheckAttributes before reading, and setters pass values through SetAttrribute. The
 * collection classes wrap the base list for these links, and the ForOrder variant binds the list
 * to an Order owner.
 */
using System.Reflection;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Invoices;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
    public class OrderInInvoice : BaseBusinessObject
    {
        /// <summary>
        /// Set only by CreateNew. An object loaded by its keys leaves this and _Invoice unassigned.
        /// </summary>
        private Order _Order;
        private Invoice _Invoice;

        /// <summary>
        /// Holds IDRow, IDOrder and IDInvoice for the properties below. CreateNew writes to it
        /// directly rather than through SetAttrribute.
        /// </summary>
        Quaretix.InShop.MicroCore.Users.Invoices.OrderInInvoiceAttributes _Attributes
            = new Quaretix.InShop.MicroCore.Users.Invoices.OrderInInvoiceAttributes();

        /// <summary>
        /// Finds the order-invoice link row, or creates one. A null order or invoice throws
        /// ENullObject.
        /// </summary>
        internal OrderInInvoice(BusinessCore inBusinessCore, Order inOrder, Invoice inInvoice, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // This check runs first because both branches below read IDOrder and IDInvoice.
            if (inOrder == null || inInvoice == null)

                throw new ENullObject();

            // The lookup runs only when both sides already have IDs; int.MinValue marks an unsaved
            // object.
            if (inOrder.IDOrder != int.MinValue && inInvoice.IDInvoice != int.MinValue)
            {

                // The names and the values are matched by position, so the two arrays must list
                // the keys in the same order.
                string[] PropNames = 
					{"intIDOrder", "intIDInvoice"};
                object[] Values = 
					{inOrder.IDOrder, inInvoice.IDInvoice};

                try
                {
                    // Only EdbItmNotExists is caught. Any other failure from the lookup propagates
                    // out of the constructor.
                    base.LoadByForeignKeys(PropNames, Values);
                }
                catch (EdbItmNotExists)
                {
                    // When no row is found and CreateNewIfNotExists is false, the object is left
                    // unloaded and nothing is thrown.
                    if (CreateNewIfNotExists)

                        this.CreateNew(inOrder, inInvoice);
                }
            }
            else

                if (CreateNewIfNotExists)

                    this.CreateNew(inOrder, inInvoice);

                else

                    throw new EObjectNotInserted();
        }

        /// <summary>
        /// Copies both IDs as they are now, which may be int.MinValue for an unsaved side, and
        /// marks the link INSERTED.
        /// </summary>
        private void CreateNew(Order inOrder, Invoice inInvoice)
        {
            // Keeps references to the source objects, not only their IDs.
            _Invoice = inInvoice;
            _Order = inOrder;

            // For example, a saved order with ID 12 and an unsaved invoice give IDOrder 12 and
            // IDInvoice int.MinValue.
            _Attributes.IDOrder = inOrder.IDOrder;
            _Attributes.IDInvoice = inInvoice.IDInvoice;

            // The inherited state is set directly, after both IDs are copied.
            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// This overload and the three below do nothing beyond passing their arguments to the
        /// matching base constructor.
        /// </summary>
        public OrderInInvoice(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public OrderInInvoice(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }

        public OrderInInvoice(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        { }

        public OrderInInvoice(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        /// <summary>
        /// Read-only here; no setter exists in this class.
        /// </summary>
        public int IDRow
        {
            get
            {
                CheckAttributes("IDRow");
                return _Attributes.IDRow;
            }
        }
        public int IDOrder
        {
            get
            {
                CheckAttributes("IDOrder");
                return _Attributes.IDOrder;
            }
            set
            {
                // The field receives the return value of SetAttrribute, which also gets the field
                // by reference.
                _Attributes.IDOrder = SetAttrribute(ref _Attributes.IDOrder, value);
            }
        }
        public int IDInvoice
        {
            get
            {
                CheckAttributes("IDInvoice");
                return _Attributes.IDInvoice;
            }
            set
            {
                _Attributes.IDInvoice = SetAttrribute(ref _Attributes.IDInvoice, value);
            }
        }


    }
    #region collections
    /// <summary>
    /// Adds no members; each constructor forwards to BasicCollection.
    /// </summary>
    public class OrderInInvoiceCollection : BasicCollection
    {
        public OrderInInvoiceCollection(BusinessCore core, string name) : base(core, name)
        {
        }

        public OrderInInvoiceCollection(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        /// <summary>
        /// Protected: owner-bound lists are made through subclasses such as
        /// OrderInInvoiceCollectionForOrder.
        /// </summary>
        protected OrderInInvoiceCollection(BusinessCore core, string name, BaseBusinessObject owner) 
            : base(core, name, owner)
        {
        }
        public OrderInInvoiceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }
    }
    /// <summary>
    /// Narrows the owner parameter to Order, so an owner-bound list of links can only be created
    /// for an order.
    /// </summary>
    public class OrderInInvoiceCollectionForOrder : OrderInInvoiceCollection
    {
        public OrderInInvoiceCollectionForOrder(BusinessCore core, string name, Order owner) 
            : base(core, name, owner)
        {
        }

        public OrderInInvoiceCollectionForOrder(BasicCollection parentCollection) 
            : base(parentCollection)
        {
        }
    }
    #endregion
}
