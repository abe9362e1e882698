/*
 * Holds named string values attached to one payment method, stored as rows with their own IDRow
 * key and the payment method's ID. The PaymentMethod property loads the method from its ID on
 * first read and keeps object and ID in step when set. The collection looks entries up by name,
 * ignoring case, and AddNewAttr creates an entry already bound to a payment method before adding
 * it.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using System.Reflection;
//Quaretix.InShop.MicroCore.Orders.PaymentMethod<--modul
namespace Quaretix.InShop.BusinessLayer
{
    internal class  PaymentMethodForcedAttrsAttributes : BaseAttributes
    {
        public override int GetPrimaryKey() { return IDRow; }
        public override void SetPrimaryKey(int Value) { IDRow = Value; }

        /// <summary>
        /// int.MinValue marks an ID that is not set yet; IDRow is the primary key returned by
        /// GetPrimaryKey.
        /// </summary>
        public int IDRow = int.MinValue;

        //tyto Atributy reprezentuji core.MicroCore.PaymentMethodForcedAttrs
        public string Name = string.Empty;
        public string Value = string.Empty;
        public int IDPaymentMethod = int.MinValue;
    }

    public class PaymentMethodForcedAttrs : BaseBusinessObject 
	{
        #region Interni promenne
        PaymentMethodForcedAttrsAttributes _Attributes = new PaymentMethodForcedAttrsAttributes();
        PaymentMethod _PaymentMethod = null;
        #endregion Interni promenne

        #region Public Properties
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value, "Name");
            }
        }

        /// <summary>
        /// Value can represent not only Credit Card Type, but also customer defined forced inputs for another payment types (force input on customer payment selection)
        /// </summary>
        public string Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute<string>(ref _Attributes.Value, value, "Value");
            }
        }
        public int IDPaymentMethod
        {
            get
            {
                CheckAttributes("IDPaymentMethod");
                return _Attributes.IDPaymentMethod;
            }
        }
        public PaymentMethod PaymentMethod
        {
            get
            {
                return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);
            }
            set
            {
                // A null payment method stores int.MinValue as its ID.
                _PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, (value != null ? value.IDPaymentMethod : int.MinValue), "PaymentMethod");
            }
        }
        #endregion Public Properties

        protected override BaseAttributes Attributes { get { return _Attributes; } }

        public PaymentMethodForcedAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public PaymentMethodForcedAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        internal PaymentMethodForcedAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        /// <summary>
        /// paymentMethod must not be null: its ID is read directly after the property setter has
        /// run, which sets the ID a second time.
        /// </summary>
        internal PaymentMethodForcedAttrs(BusinessCore inBusinessCore, PaymentMethod paymentMethod)
            : base(inBusinessCore)
        {
            this.PaymentMethod = paymentMethod;

            _Attributes.IDPaymentMethod = paymentMethod.IDPaymentMethod;
        }
        public PaymentMethodForcedAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public PaymentMethodForcedAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
    }

    public class PaymentMethodForcedAttrsCollection : BasicCollection
    {
        public PaymentMethodForcedAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {

        }

        public PaymentMethodForcedAttrsCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Return value of key held in this Collection
        /// </summary>
        /// <param name="Key">Search key</param>
        /// <returns>null if key is not found</returns>
        public string FindValueByKey(string Key)
        {
            // Compares names in lower case and returns the first match's Value, or null when
            // nothing matches or the collection is empty.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name.ToLower() == Key.ToLower())
                {
                    return this[i].Value;
                }
            }
            return null;
        }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public new PaymentMethodForcedAttrs this[int index]
        {
            get
            {
                return (PaymentMethodForcedAttrs)GetObject(index);
            }
        }

        /// <summary>
        /// Same case-insensitive search as FindValueByKey, but it returns the entry itself, or
        /// null.
        /// </summary>
        public PaymentMethodForcedAttrs this[string key]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Name.ToLower() == key.ToLower()) return (PaymentMethodForcedAttrs)GetObject(i);
                }
                return null;
            }
        }

        /// <summary>
        /// Duplicate names are not checked, so two entries can share a name, and the lookups above
        /// then return the first one.
        /// </summary>
        public PaymentMethodForcedAttrs AddNewAttr(PaymentMethod Payment, string Name, string Value)
        {
            PaymentMethodForcedAttrs pma = new PaymentMethodForcedAttrs(this.BusinessCore, Payment);
            pma.Name = Name;
            pma.Value = Value;

            this.Add(pma);
            return pma;
        }
    }



}
