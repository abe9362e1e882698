/*
 * Holds one named setting value together with its display name, declared type, input mask and a
 * set of flags (button, editable, read-only, multi-select), plus an optional map of values per
 * currency. The class has no logic of its own: constructors fill the fields and properties expose
 * them, so callers decide how the flags and the currency map are used. Nothing checks that Value
 * actually matches ValueType.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class PaymentElement
    {
        #region vars
        private string valueName;
        private string valueFriendlyName;
        private object value;
        /// <summary>
        /// Starts as an empty string rather than null, so readers of ValueMask get a non-null
        /// string unless a caller assigns null.
        /// </summary>
        private string valueMask = string.Empty;
        private Type valueType;
        private bool button = false;
        private bool editPossible = false;
        private bool readOnly = false;
        private bool dependsOnCurrency = false;
        /// <summary>
        /// Stays null unless it is passed to the seven-argument constructor or assigned through
        /// CurrencyValues; no empty dictionary is ever created here.
        /// </summary>
        private Dictionary<string, object> currencyValues;
        #endregion

        /// <summary>
        /// Leaves every field at its default: null for the names, value, type and currency map,
        /// false for all flags, and an empty mask.
        /// </summary>
        public PaymentElement()
        {
        }

        /// <summary>
        /// Leaves dependsOnCurrency false and currencyValues null, so an element built this way
        /// reports no currency dependency.
        /// </summary>
        public PaymentElement(string valueName, string valueFriendlyName, object value, Type valueType, bool button)
        {
            this.valueName = valueName;
            this.valueFriendlyName = valueFriendlyName;
            this.value = value;
            this.valueType = valueType;
            this.button = button;
        }

        public PaymentElement(
            string valueName, string valueFriendlyName, object value, Type valueType, bool button,
            bool dependsOnCurrency, Dictionary<string, object> currencyValues
        )
        {
            this.valueName = valueName;
            this.valueFriendlyName = valueFriendlyName;
            this.value = value;
            this.valueType = valueType;
            this.button = button;
            this.dependsOnCurrency = dependsOnCurrency;
            this.currencyValues = currencyValues;            
        }

        #region properties
        public string ValueName
        {
            get { return valueName; }
            set { valueName = value; }
        }

        public string ValueMask
        {
            get { return valueMask; }
            set { valueMask = value; }
        }

        public string ValueFriendlyName
        {
            get { return valueFriendlyName; }
            set { valueFriendlyName = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool MultiSelect { get; set; }

        public string PossibleValuesAttrName { get; set; }

        /// <summary>
        /// Has no setter, so the flag can only become true through the seven-argument constructor;
        /// assigning CurrencyValues later does not change it.
        /// </summary>
        public bool DependsOnCurrency
        {
            get { return dependsOnCurrency; }
        }

        public Dictionary<string, object> CurrencyValues
        {
            get { return currencyValues; }
            set { currencyValues = value; }
        }

        public Type ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        public bool EditPossible
        {
            get { return editPossible; }
            set { editPossible = value; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public bool Button
        {
            get { return button; }
            set { button = value; }
        }
        #endregion
    }
}
