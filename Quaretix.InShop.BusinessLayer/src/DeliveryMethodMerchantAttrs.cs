/*
 * Holds merchant-defined attributes of a delivery method, each with a name, a value and a
 * visibility flag. They are kept in a raw attribute row and read and written through the
 * business-object base class. Name, Value and Visible carry ExchangeAttrs(true), while the id
 * properties do not. The collection finds entries by index or by name ignoring case. GetValue
 * reads a value by name through the string indexer and gives null when no entry matches.
 */
using System;
using System.Reflection;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer
{
    public class DeliveryMethodMerchantAttrsAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        public int IDRow = int.MinValue;
        public string Name = string.Empty;
        public string Value = string.Empty;
        public int IDDeliveryMethod = int.MinValue;
        /// <summary>
        /// New rows start with Visible false until it is set.
        /// </summary>
        public bool Visible = false;


        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return IDRow;
        }

    }


    #region DeliveryMethodMerchantAttrs



    public class DeliveryMethodMerchantAttrs : BaseBusinessObject
    {
        private DeliveryMethodMerchantAttrsAttributes _Attributes = new DeliveryMethodMerchantAttrsAttributes();
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value);
            }
        }

        [ExchangeAttrs(true)]
        public string Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute(ref _Attributes.Value, value);
            }
        }

        [ExchangeAttrs(true)]
        public bool Visible
        {
            get
            {
                CheckAttributes("Visible");
                return _Attributes.Visible;
            }
            set
            {
                _Attributes.Visible = SetAttrribute(ref _Attributes.Visible, value);
            }
        }


        public int IDDeliveryMethod
        {
            get
            {
                CheckAttributes("IDDeliveryMethod");
                return _Attributes.IDDeliveryMethod;
            }
        }

        DeliveryMethod _DeliveryMethod = null;

        public DeliveryMethod DeliveryMethod
        {
            get
            {
                // GetPropertyValue gets both the cached object and the raw id, and its result
                // replaces the cache for the next read.
                return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
            }
            set
            {
                // Assigning null clears the link by writing int.MinValue into the raw id.
                _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue);
            }
        }
        /// <summary>
        /// Adds nothing beyond the base serialisation, because the override only passes its
        /// arguments on.
        /// </summary>
        public override void ToXml(XmlElement element, DataExchangeConfig.ExchConfigItem cfgItem, int level)
        {
            base.ToXml(element, cfgItem, level);
        }
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
        {

        }


        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
        {
        }


        internal DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore) : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Public here, while the forced-attribute counterpart's matching constructor is internal.
        /// A null DeliveryMethod throws NullReferenceException.
        /// </summary>
        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, DeliveryMethod DeliveryMethod)
          : base(inBusinessCore)
        {
            _DeliveryMethod = DeliveryMethod;
            _Attributes.IDDeliveryMethod = DeliveryMethod.IDDeliveryMethod;
        }



        /// <summary>
        /// Starts from an empty object and then assigns KeyObjects[i] to propertyInfos[i] through
        /// reflection, pair by pair in array order. KeyObjects needs at least as many items as
        /// propertyInfos, or indexing throws. Each property must be writable and accept the value's
        /// type, so IDRow and IDDeliveryMethod, which have no setter, cannot be targets. For
        /// example, properties {Name, Value} with objects {"Color", "Red"} give an entry with Name
        /// "Color" and Value "Red".
        /// </summary>
        public DeliveryMethodMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : this(inBusinessCore)
        {

            for (var i = 0; i < propertyInfos.Length; i++) propertyInfos[i].SetValue(this, KeyObjects[i], null);


        }


    }
    #endregion
    #region DeliveryMethodMerchantAttrsCollection



    public class DeliveryMethodMerchantAttrsCollection : BasicCollection
    {
        public DeliveryMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public DeliveryMethodMerchantAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection)
        {

        }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return (_BusinessCore.MicroCore.Orders.DeliveryMethod);
        }

        public new DeliveryMethodMerchantAttrs this[int index]
        {
            get
            {
                return (DeliveryMethodMerchantAttrs)GetObject(index);
            }

        }

        public new DeliveryMethodMerchantAttrs this[string key]
        {
            get
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // ToLower on both sides makes the match ignore case, and the first match wins;
                    // a null key throws.
                    if (this[i].Name.ToLower() == key.ToLower()) return (DeliveryMethodMerchantAttrs)GetObject(i);
                }
                return null;
            }
        }

        /// <summary>
        /// string.Compare with ignoreCase true accepts a null name, unlike the string indexer, and
        /// then matches only an entry whose Name is null.
        /// </summary>
        public DeliveryMethodMerchantAttrs FindByName(string name)
        {
           for(int i=0;i<this.Count;i++)
           {
            if (string.Compare(this[i].Name, name, true)==0) return this[i];
           }

           return null;
        }


        //Vraci hodnotu vlastnosti
        public string GetValue(string key)
        {
            // Goes through the string indexer, so a null key throws instead of returning null.
            DeliveryMethodMerchantAttrs attr = this[key];
            if (attr != null) return attr.Value;
            return null;
        }



    }
    #endregion
}
