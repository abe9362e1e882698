using System;
using System.Reflection;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer
{
    #region Class PaymentDeliveryCombo Declaration
    /// <summary>
    ///   Platebni a Dodaci metody, ktere lze spolu kombinovat.
    /// </summary>
    public class PaymentDeliveryCombo : BaseBusinessObject
    {
        #region Attributes declaration
        /// <summary>
        ///   Vraci IDRow objektu platebni metoda
        /// </summary>
        public Int32 IDRow
        {
            get { return _Attributes.IDRow; }
        }

        /// <summary>
        ///   Vraci IDPaymentMethod objektu platebni metoda
        /// </summary>
        public Int32 IDPaymentMethod
        {
            get
            {
               // Called before the value is read, so the attribute is checked first rather than
               // returning a default value.
               CheckAttributes("IDPaymentMethod");
               return _Attributes.IDPaymentMethod;
            }
        }

        /// <summary>
        ///   Vraci IDDeliveryMethod objektu platebni metoda
        /// </summary>
        public Int32 IDDeliveryMethod
        {
            get
            {
               CheckAttributes("IDDeliveryMethod");
               return _Attributes.IDDeliveryMethod;
            }
        }
        #endregion
        #region Association - Definition
        /// <summary>
        ///   Vraci PaymentMethod objektu platebni metoda
        /// </summary>
        public PaymentMethod PaymentMethod
        {
          // The result is written back to the field, so later reads reuse the same instance and do
          // not fetch it again by IDPaymentMethod.
          get { return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod);}
          // Keeps the cached object and the stored key in step. Assigning null writes
          // Int32.MinValue into IDPaymentMethod, so the pairing then holds no payment method.
          internal set { _PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : Int32.MinValue, "PaymentMethod"); }
       }

        /// <summary>
        ///   Vraci DeliveryMethod objektu platebni metoda
        /// </summary>
        [ExchangeAttrs(true)]
        public DeliveryMethod DeliveryMethod
        {
          get { return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);}
          // Same as the PaymentMethod setter: null stores Int32.MinValue as the delivery key.
          internal set { _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : Int32.MinValue, "DeliveryMethod"); }
       }
        #endregion
        #region PRIVATE ITEMS
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
 
        /// <summary> Atributy Idetifikatory </summary>
        private PaymentDeliveryComboAttributes _Attributes = new PaymentDeliveryComboAttributes();
        /// <summary> Instance objektu </summary>
        private PaymentMethod _PaymentMethod = null;
        private DeliveryMethod _DeliveryMethod = null;
        #endregion
        #region Constructors
        #region Multi-Key constructors
        /// <summary>
        ///   * Primarni konstruktor - pro vytvoreni instancni vazby na zaznam s existujicim primarnim klicem
        ///   * Secondary Constructor - pro vytvoreni instance na zaznam s konkretnimi hodnotami u identifikatoru
        ///   * [ CreateNewIc => metoda zastoupena nasledujicim konstruktorem ] 
        ///   * Konstruktor k vytvoreni nove instance objektu PaymentDeliveryCombo a pripojeni se na objekty, ktere jsou v nem obsazeny. 
        ///     <param name="inPaymentMethod">Instance Masteru</param>
        ///   * [ CreateNewICRC => metoda zastoupena nasledujicim konstruktorem ]
        ///   * Konstruktor k vytvoreni nove instance objektu PaymentDeliveryCombo a pripojeni se na objekty, ktere jsou v nem obsazeny. 
        ///     <param name="inPaymentMethod">Instance Masteru</param>
        ///     <param name="inDeliveryMethod">Instance Masteru</param>
        /// </summary>
        #endregion
        public PaymentDeliveryCombo(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Loads the pairing of the two given identifiers through their foreign-key columns instead
        /// of the primary key.
        /// </summary>
        public PaymentDeliveryCombo(BusinessCore inBusinessCore,
                                    Int32 IDPaymentMethod,
                                    Int32 IDDeliveryMethod)
            : base(inBusinessCore)
        { 
			// Field names and key values are matched by position, so the two arrays must keep the
			// same order and length.
			string[] fieldNames = {"intIDPaymentMethod",
			"intIDDeliveryMethod"};
            object[] keys = {IDPaymentMethod,
			IDDeliveryMethod};
			LoadByForeignKeys(fieldNames,keys);
		}

        /// <summary>
        ///   Konstruktor se na výsledek dotazu pøipojí, aniž by zkoušel pøistupovat do databáze
        /// </summary>
        /// <param name="Data">Výsledek dotazu do databáze</param>
        public PaymentDeliveryCombo(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property) { }

        internal PaymentDeliveryCombo(BusinessCore inBusinessCore)
            : base(inBusinessCore) { }


        /// <summary>
        /// Finds the pairing of the two methods, or prepares a new unsaved one when
        /// CreateNewIfNotExists is true. Both methods must be non-null, or ENullObject is thrown
        /// before any database access.
        /// </summary>
        internal PaymentDeliveryCombo(BusinessCore inBusinessCore, PaymentMethod inPaymentMethod,
                                                                DeliveryMethod inDeliveryMethod,
                                                                Boolean CreateNewIfNotExists)
            :base(inBusinessCore)
        {
            if (inPaymentMethod == null || inDeliveryMethod == null)
                throw new ENullObject();

            // A pairing is looked up only when both sides already carry identifiers; otherwise it
            // can only be created as new, or the constructor fails with EObjectNotInserted.
            if (inPaymentMethod.IDPaymentMethod != Int32.MinValue && inDeliveryMethod.IDDeliveryMethod != Int32.MinValue)
            {
                string[] fieldNames = { "intIDPaymentMethod", "intIDDeliveryMethod" };
                object[] keys = { inPaymentMethod.IDPaymentMethod, inDeliveryMethod.IDDeliveryMethod };
                try
                {
                    LoadByForeignKeys(fieldNames, keys);
                }
                catch (EdbItmNotExists ex)
                {
                    // Only a missing row leads to creation; any other failure from
                    // LoadByForeignKeys passes through unchanged. Without CreateNewIfNotExists,
                    // the missing-row exception goes back to the caller.
                    if (CreateNewIfNotExists)
                        CreateNew(inPaymentMethod, inDeliveryMethod);
                    else
                        throw ex;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inPaymentMethod, inDeliveryMethod);
            else
                throw new EObjectNotInserted();
        }

        public PaymentDeliveryCombo(BusinessCore inBusinessCore,
                                PropertyInfo[] propertyInfos,
                                BaseBusinessObject[] KeyObjects)
            :base(inBusinessCore,propertyInfos,KeyObjects){}

        public PaymentDeliveryCombo(BusinessCore inBusinessCore,
								PropertyInfo[] propertyInfos,
								Object[] KeyObjects)
	   :base(inBusinessCore,propertyInfos,KeyObjects){}
        #endregion
        #region PRIVATE CONSTRUCTORS - INT.METHODS
        /// <summary>
        ///   Tuto metodu mohou volat jen konstruktory pro vytvoreni noveho profilu.
        /// </summary>
        private void CreateNew(PaymentMethod inPaymentMethod, DeliveryMethod inDeliveryMethod)
        {
            //Set Pointers              
            _DeliveryMethod = inDeliveryMethod;
            _PaymentMethod = inPaymentMethod;

            // The identifiers are copied as well as the references, because the key getters read
            // _Attributes, not the cached objects.
            _Attributes.IDDeliveryMethod = inDeliveryMethod.IDDeliveryMethod;
            _Attributes.IDPaymentMethod = inPaymentMethod.IDPaymentMethod;

            //Set SaveState
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion
   }
    #endregion    

    #region Class PaymentDeliveryComboCollection Declaration
    public class PaymentDeliveryComboCollection : BasicCollection
    {

        internal PaymentDeliveryComboCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name) {}
        protected PaymentDeliveryComboCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) {}

        public PaymentDeliveryComboCollection(BasicCollection inParentCollection) : base(inParentCollection) {}

        #region PRIVATE - INT.METHODS

        /// <summary>
        ///   Vracia modul pridruzeny ku kolekcii
        /// </summary>
        internal override BaseModule Get_Module()
        {
            // All pairing collections use the payment-method module, including the ones owned by a
            // delivery method.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        #endregion

        #region Items Implementation
        /// <summary>
        ///   Pristup k objektum v kolekci
        /// </summary>
        /// <value>Atribut definuje jake objekty budou v kolekci</value>
        public new PaymentDeliveryCombo this[Int32 index]
        {
            // The cast holds because this collection stores only PaymentDeliveryCombo objects.
            get { return (PaymentDeliveryCombo)GetObject(index); }
        }

        /// <summary>
        /// Returns the first pairing whose payment identifier matches, so duplicates after the
        /// first are ignored. Returns null for an empty list or when nothing matches.
        /// </summary>
        public PaymentMethod FindPayment(int idpayment)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDPaymentMethod == idpayment)
                    return this[i].PaymentMethod;
            }
            return null;
        }

        /// <summary>
        /// Same search by delivery identifier. The first match wins, and null means no match.
        /// </summary>
        public DeliveryMethod FindDelivery(int iddelivery)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDDeliveryMethod == iddelivery)
                    return this[i].DeliveryMethod;
            }
            return null;
        }

        #endregion
    }

    #endregion

    #region Class PaymentDeliveryComboCollectionForPayment Declaration
    /// <summary>
    /// Pairings belonging to one payment method. Only the owner differs; the search methods are
    /// inherited.
    /// </summary>
    public class PaymentDeliveryComboCollectionForPayment : PaymentDeliveryComboCollection
    {
        internal PaymentDeliveryComboCollectionForPayment(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) {}
        public PaymentDeliveryComboCollectionForPayment(BasicCollection inParentCollection) : base(inParentCollection) {}
    }
    #endregion

    #region Class PaymentDeliveryComboCollectionForDelivery Declaration
    /// <summary>
    /// Pairings belonging to one delivery method, set up the same way as the payment variant.
    /// </summary>
    public class PaymentDeliveryComboCollectionForDelivery : PaymentDeliveryComboCollection
    {
        internal PaymentDeliveryComboCollectionForDelivery(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) {}
        public PaymentDeliveryComboCollectionForDelivery(BasicCollection inParentCollection) : base(inParentCollection) {}
    }
    #endregion
}
