using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attributy pouzivane v procesu exportu a importu
    /// </summary>
    public class ExchangeAttrs : Attribute
    {
        #region Atributy

        /// <summary>
        /// Set only through the constructors, so it is fixed once the attribute is applied.
        /// </summary>
        private bool _ExchangeEnabled;
        /// <summary>
        /// Atribut vracejici informaci, zda je vlastnost povolena pro export a import
        /// </summary>
        public bool ExchangeEnabled
        {
            get
            {
                return _ExchangeEnabled;
            }
        }

        private string _ParentPropInItem = String.Empty;
        /// <summary>
        /// Nazev parent property v polozce
        /// </summary>
        public string ParentPropInItem
        {
            get
            {
                return _ParentPropInItem;
            }
        }

        private bool _IsDependant = false;
        /// <summary>
        /// Pokud hodnota je nastavena na true, pak se nejedna o vlastnost, ktera je taxativne dana ISObjektem, ale jeho rodicem nebo teoreticky i vyssi vrstvou
        /// </summary>
        public bool IsDependant
        {
            get
            {
                return _IsDependant;
            }
        }

        private string _OwnerPropertyInOwner = String.Empty;
        /// <summary>
        /// Atribut slouzi pro specifikaci vlastnosti dle rodice, pokud tato je dana parent vlastnosti
        /// </summary>
        public string OwnerPropertyInOwner
        {
            get
            {
                return _OwnerPropertyInOwner;
            }
            set
            {
                _OwnerPropertyInOwner = value;
            }
        }

        private bool _ExportableISObject = false;
        /// <summary>
        /// Pokud je pouzit atribut, pak to znamena, ze se provadi nad polozkami z EXTLink
        /// </summary>
        public bool ExportableISObject
        {
            get
            {
                return _ExportableISObject;
            }
            set
            {
                _ExportableISObject = value;
            }
        }

        /// <summary>
        /// Per the summary, this is honoured only on kits and ignored in other structures.
        /// </summary>
        private bool _CreateNewISObjectEnabled = false;
        /// <summary>
        /// Pokud je toho atributu vyuzito, tak se pri selhani importu pokusi o vytvoreni daneho ISObjektu adih ISObjektu - pouze pokud je dany atribut pouzit na kit - v jinych strukturach nelze prevzit
        /// </summary>
        public bool CreateNewISObjectEnabled
        {
            get
            {
                return _CreateNewISObjectEnabled;
            }
            set
            {
                _CreateNewISObjectEnabled = value;
            }
        }

        #endregion

        #region Metody, events

        #region Metody

        /// <summary>
        /// Atribut slouzi pro specifikaci jmena metody, ktera bude vykonana pri vytvareni instance na ICollection
        /// </summary>
        public string CreateCollectionMethod
        {
            // Named method that is called to create the collection before it is filled, as in
            // LangISObjectBase.LanguageAttrs with EnsureLanguageDependant.
            get;
            set;
        }

        /// <summary>
        /// Atribut slouzi pro specifikaci jmena metody, ktera bude vykonana pri vytvareni instance na IBusinessObject
        /// </summary>
        public string CreateObjectMethod
        {
            get;
            set;
        }
        /// <summary>
        /// Atribut slouzi pro specifikaci jmena vlastnosti IBusinessObjektu, ktera se Pouzije jako pattern pro klic pri vyhldavani v DBEngine databazi
        /// </summary>
        public string KeyProperty
        {
            get;
            set;
        }
        /// <summary>
        /// Atribut slouzi pro specifikaci jmena metody, ktera bude vykonana pred provedenim prevzeti do objektu
        /// </summary>
        public string ValidationMethod
        {
            get;
            set;
        }
        #endregion
        #endregion
        #region Konstruktory

        public ExchangeAttrs(bool exchangeEnabled)
        {
            _ExchangeEnabled = exchangeEnabled;
        }

        public ExchangeAttrs(bool exchangeEnabled, string parentProp)
        {
            _ExchangeEnabled = exchangeEnabled;
            _ParentPropInItem = parentProp;
        }

        public ExchangeAttrs(bool exchangeEnabled, string parentPropInItem, string ownerPropertyInOwner)
        {
            _ExchangeEnabled = exchangeEnabled;
            _ParentPropInItem = parentPropInItem;
            _OwnerPropertyInOwner = ownerPropertyInOwner;
        }

        public ExchangeAttrs(bool exchangeEnabled, bool isDependant)
        {
            _ExchangeEnabled = exchangeEnabled;
            _IsDependant = isDependant;
        }

        #endregion
    }
}
