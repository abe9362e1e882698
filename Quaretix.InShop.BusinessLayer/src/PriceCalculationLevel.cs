using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// PriceCalculationLevel implements a business object.
    /// </summary>

    public class PriceCalculationLevel : BaseBusinessObject
    {
        /// <summary>
        /// Which price a level's discounts apply to (DiscountApplyWayOnPrice): the base price of
        /// the calculation or the running price.
        /// </summary>
        public enum EnumDiscountApplyWayOnPrice
        {
            BasePrice = 0,
            Price = 1
        }

        /// <summary>
        /// Static, lazily filled cache of the primary key label, shared by all levels.
        /// </summary>
        private static string _primaryKeyLabelLower;
        /// <summary>
        /// Returns a primary key value corresponding to a business object.
        /// </summary>
        public int IDPriceCalculationLevel
        {
            get
            {
                return _Attributes.IDPriceCalculationLevel;
            }
        }

        private PriceCalculationLevelAttributes _Attributes = new PriceCalculationLevelAttributes();

        /// <summary>
        /// Digit identifies calculation level - internal identifikation.
        /// </summary>
        public string EnumName
        {
            get
            {
                CheckAttributes("EnumName");
                return _Attributes.EnumName;
            }
            set
            {
                _Attributes.EnumName = SetAttrribute(ref _Attributes.EnumName, value);
            }
        }

        /// <summary>
        /// Discount application type on price - defines a way of adding discounts on price.
        /// </summary>
        public short DiscountApplyWayOnPrice
        {
            get
            {
                CheckAttributes("DiscountApplyWayOnPrice");
                return _Attributes.DiscountApplyWayOnPrice;
            }
            set
            {
                _Attributes.DiscountApplyWayOnPrice = SetAttrribute<short>(ref _Attributes.DiscountApplyWayOnPrice, value);
            }
        }

        /// <summary>
        /// PriceCalculationLevel description.
        /// </summary>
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

        /// <summary>
        /// Rounding type of the price.
        /// </summary>
        public short RoundingType
        {
            get
            {
                CheckAttributes("RoundingType");
                return _Attributes.RoundingType;
            }
            set
            {
                _Attributes.RoundingType = SetAttrribute(ref _Attributes.RoundingType, value);
            }
        }
        /// <summary>
        /// Discount application = 0, only selling price (without tax). = 1, only when the highest price.
        /// </summary>
        public short DiscountApplicationType
        {
            get
            {
                CheckAttributes("DiscountApplicationType");
                return _Attributes.DiscountApplicationType;
            }

            set
            {
                _Attributes.DiscountApplicationType = SetAttrribute<short>(ref _Attributes.DiscountApplicationType, value);
            }
        }

        /// <summary>
        /// External module to PriceCalculation
        /// </summary>
        public string strExternalModules
        {
            get
            {
                CheckAttributes("strExternalModules");
                return _Attributes.strExternalModules;
            }

            set
            {
                // Clears the parsed type cache so the next read parses the new string again.
                _ExternalModules = null;
                _Attributes.strExternalModules = SetAttrribute<string>(ref _Attributes.strExternalModules, value);
            }
        }
        /// <summary>
        /// Returns whether an external module is defined.
        /// </summary>
        /// <returns>true - when an external module is defined</returns>
        public bool IsDefinedExternalModule()
        {
            // Reading ExternalModules parses the string and loads assemblies on first use, and it
            // allocates a new array on every call.
            return ExternalModules != null && ExternalModules.Length > 0;
        }

        /// <summary>
        /// Returns interfaces of external modules.
        /// </summary>
        /// <returns>Returns interfaces of specified modules which let you access a module functionality.</returns>
        public Quaretix.InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface[] GetInterfaces()
        {
            // Returns null when no module is defined. Module instances are shared through
            // PriceModule.ExtModules, so one type is created only once per that list.
            Quaretix.InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface[] Modules = null;
            if (IsDefinedExternalModule())
            {
                //read existing modules
                Modules = new Quaretix.InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface[ExternalModules.Length];
                for (int i = 0; i < ExternalModules.Length; i++)
                {
                    //exists?
                    for (int j = 0; j < _BusinessCore.PriceModule.ExtModules.Count; j++)
                    {
                        // Matches on the exact runtime type; an instance of a derived type does
                        // not count as a match.
                        if (_BusinessCore.PriceModule.ExtModules[j].GetType() == ExternalModules[i])
                        {
                            Modules[i] = _BusinessCore.PriceModule.ExtModules[j];
                            break;
                        }
                    }

                    //if does not exists -> add new
                    if (Modules[i] == null)
                    {
                        // Requires a public parameterless constructor. The instance is added to
                        // the shared list so that later calls reuse it.
                        Modules[i] = Activator.CreateInstance(ExternalModules[i]) as Quaretix.InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface;
                        _BusinessCore.PriceModule.ExtModules.Add(Modules[i]);// add the module to the list
                    }
                }
            }
            return Modules;
        }
        /// <summary>
        /// External pricecalculation module
        /// </summary>
        private List<System.Type> _ExternalModules = null;
        private Type[] ExternalModules
        {
            get
            {
                string[] Module;
                char[] delimiters = new char[] { ';' };
                // Parsed only once until the setter resets the cache. An empty string skips
                // parsing and yields null.
                if (_ExternalModules == null && strExternalModules != string.Empty)
                {
                    string[] LocalModulesArray = strExternalModules.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
                    _ExternalModules = new List<System.Type>(LocalModulesArray.Length);
                    delimiters = new char[] { '[', ']' };
                    foreach (string WholeType in LocalModulesArray)
                    {
                        Module = WholeType.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
                        // Entries that do not split into exactly two parts, or whose type does not
                        // implement the plugin interface, are skipped silently; Assembly.Load
                        // throws if the assembly cannot be found.
                        if (Module.Length == 2)
                        {
                            System.Reflection.Assembly LocalAssembly = System.Reflection.Assembly.Load(Module[1]);
                            if (LocalAssembly != null)
                            {
                                System.Type LocalType = LocalAssembly.GetType(Module[0]);
                                if (LocalType != null)
                                {
                                    System.Type TypeInterface = LocalType.
                                        GetInterface(typeof(Quaretix.InShop.Modules.InshopPaymentPluginInterface.IInshopPaymentPluginInterface).ToString(), true);
                                    if (TypeInterface != null)
                                    {
                                        _ExternalModules.Add(LocalType);
                                    }
                                }
                            }
                        }
                    }
                }
                // After parsing, an empty list gives an empty array, so IsDefinedExternalModule
                // returns false both for that and for null.
                return _ExternalModules != null ? _ExternalModules.ToArray() : null;
            }
        }
        /// <summary>
        /// Check that the selling price is not below the purchase price
        /// </summary>
        public bool CheckBuyingPrice
        {
            get
            {
                CheckAttributes("CheckBuyingPrice");
                return _Attributes.CheckBuyingPrice;
            }
            set
            {
                _Attributes.CheckBuyingPrice = SetAttrribute<bool>(ref _Attributes.CheckBuyingPrice, value);
            }
        }

        /// <summary>
        /// Creates new instance of PriceCalculationLevel.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        /// <param name="PrimaryKey">The primary key value.</param>
        public PriceCalculationLevel(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Creates new instance of PriceCalculationLevel from specified data.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        /// <param name="Data">Object data sent from server.</param>
        /// <param name="Property">Property name.</param>
        public PriceCalculationLevel(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Creates new instance of PriceCalculationLevel.
        /// </summary>
        /// <param name="inBusinessCore">Reference to BusinessCore instance.</param>
        internal PriceCalculationLevel(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        { }

        /// <summary>
        /// Returns a set of BaseAttributes belonging to a business object.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
		/// Returns concatenated primary key fields in lower-case.
		/// </summary>
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
		
			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
		
			return _primaryKeyLabelLower;
		}
    }
}
