/*
 * Holds forced name/value attributes tied to a delivery method and keeps them in a collection.
 * DeliveryMethodForcedAttrsAttributes is the raw row, and int.MinValue in it marks an id that is
 * not set. DeliveryMethodForcedAttrs reads that row through CheckAttributes and writes it through
 * SetAttrribute, both base-class calls. The collection finds entries by position or by name
 * ignoring case. AddNewAttr creates an entry bound to a delivery method, sets Name and Value, and
 * then adds it.
 */
using System;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
 internal class DeliveryMethodForcedAttrsAttributes:Quaretix.InShop.MicroCore.BaseAttributes
 {
  /// <summary>
  /// int.MinValue marks a row that has no primary key yet, and GetPrimaryKey returns it as is.
  /// </summary>
  public int IDRow=int.MinValue;
  public string Name=string.Empty;
  public string Value=string.Empty;
  public int IDDeliveryMethod=int.MinValue;

  #region BaseAttributes Members

  public override int GetPrimaryKey()
  {
	return IDRow;
  }

  public override void SetPrimaryKey(int Value)
  {
	 IDRow=Value;
  }

  #endregion
 }

 
 #region DeliveryMethodForcedAttrs



 public class DeliveryMethodForcedAttrs  :BaseBusinessObject 
 { 
private DeliveryMethodForcedAttrsAttributes _Attributes = new DeliveryMethodForcedAttrsAttributes();
 public int IDRow
 {
  get
  {
    return _Attributes.IDRow;
  }
 }

 public  string Name
 {
  get
  {
   CheckAttributes("Name");
   return _Attributes.Name;
  }
  set
  {
    _Attributes.Name=SetAttrribute(ref _Attributes.Name,value);
  }
 }

 public  string Value
 {
  get
  {
   CheckAttributes("Value");
   return _Attributes.Value;
  }
  set
  {
    _Attributes.Value=SetAttrribute(ref _Attributes.Value,value);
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

 DeliveryMethod _DeliveryMethod=null;

 public DeliveryMethod DeliveryMethod
 {
  get
  {
   // The cached object and IDDeliveryMethod are passed to GetPropertyValue, and its result is
   // stored back, so the next read passes the newly cached object.
   return _DeliveryMethod=(DeliveryMethod)GetPropertyValue("DeliveryMethod",_DeliveryMethod,IDDeliveryMethod);
  }
  set
  {
    // Assigning null stores int.MinValue as the id, the same value a fresh row starts with;
    // otherwise the id is copied from the assigned delivery method.
    _DeliveryMethod=(DeliveryMethod)SetProperty(_DeliveryMethod,value,ref _Attributes.IDDeliveryMethod,value!=null ? value.IDDeliveryMethod : int.MinValue); 
  }
 }



  protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
  {
   get { return _Attributes; }
  }
        public DeliveryMethodForcedAttrs(BusinessCore inBusinessCore,int PrimaryKey):base(inBusinessCore,PrimaryKey)
        {
          
        }


        public DeliveryMethodForcedAttrs(BusinessCore inBusinessCore,Quaretix.InShop.MicroCore.ObjectData Data,string Property):base(inBusinessCore,Data,Property)
        {
        }


        internal DeliveryMethodForcedAttrs(BusinessCore inBusinessCore):base(inBusinessCore)
        {
        }

        /// <summary>
        /// Sets the cached object and the raw id directly instead of going through the
        /// DeliveryMethod setter. Passing null throws NullReferenceException when IDDeliveryMethod
        /// is read.
        /// </summary>
        internal DeliveryMethodForcedAttrs(BusinessCore inBusinessCore, DeliveryMethod DeliveryMethod)
          : base(inBusinessCore)
        {
            _DeliveryMethod = DeliveryMethod;
            _Attributes.IDDeliveryMethod = DeliveryMethod.IDDeliveryMethod;
        }


        public DeliveryMethodForcedAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos,BaseBusinessObject[] KeyObjects):base(inBusinessCore,propertyInfos,KeyObjects)
        {
        }


        public DeliveryMethodForcedAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos,object[] KeyObjects):base(inBusinessCore,propertyInfos,KeyObjects)
        {
        }



 }
 #endregion
 #region DeliveryMethodForcedAttrsCollection



    public class DeliveryMethodForcedAttrsCollection  :BasicCollection 
    {
        public DeliveryMethodForcedAttrsCollection(BusinessCore inpBussinessCore,string inpName,BaseBusinessObject Owner)
            :base(inpBussinessCore,inpName,Owner)
            {
            }
        public DeliveryMethodForcedAttrsCollection(BasicCollection inParentCollection):base(inParentCollection)
        {

        }


        /// <summary>
        /// Returns the Value of the first entry whose Name matches Key ignoring case, or null when
        /// none does; a null Key throws on ToLower. With entries "Weight" and "weight",
        /// FindValueByKey("WEIGHT") returns the first one's Value.
        /// </summary>
        public string FindValueByKey(string Key)
        {

          

            for (int i=0;i<this.Count;i++)
            {
             if (this[i].Name.ToLower()==Key.ToLower())
             {
                 return this[i].Value; 
             }
    

            }
   
          return null;
        }

        internal override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            // Entries belong to the Orders.DeliveryMethod module, the same module the merchant
            // attribute collection returns.
            return (_BusinessCore.MicroCore.Orders.DeliveryMethod);
        }

        public new  DeliveryMethodForcedAttrs this[int  index]
        {
            get
            {
                return (DeliveryMethodForcedAttrs)GetObject(index);
            }

        }

        /// <summary>
        /// Uses the same linear, case-insensitive, first-match search as FindValueByKey, but
        /// returns the entry itself rather than its Value.
        /// </summary>
        public new  DeliveryMethodForcedAttrs this[string  key]
        {
            get
            {
                for (int i=0;i<this.Count;i++)
                {
                 if  (this[i].Name.ToLower()==key.ToLower()) return (DeliveryMethodForcedAttrs)GetObject(i) ;
                }
                return null;
            }
        }

  public DeliveryMethodForcedAttrs AddNewAttr(DeliveryMethod Delivery,string Name,string Value)
  {
      // The constructor binds the new entry to Delivery before Name and Value are set, so a null
      // Delivery throws before anything is added.
      DeliveryMethodForcedAttrs res=new DeliveryMethodForcedAttrs(base.BusinessCore,Delivery);
      res.Name=Name;
      res.Value=Value;
      this.Add(res);
      return res;
  }


    }
 #endregion
}
