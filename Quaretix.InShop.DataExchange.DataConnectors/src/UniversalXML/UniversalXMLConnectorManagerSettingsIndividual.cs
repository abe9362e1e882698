/*
 * Holds the per-user settings of the universal XML connector module as typed properties over the
 * base class's string-keyed indexer. Each property reads by casting the stored object back to its
 * declared type, and writes by assigning the value under the same key. The indexer and the
 * provider named in the class attributes therefore carry all of the state. Sixteen entries are
 * strings ending in Bindings with an empty default; the rest are a date cutoff, one more string
 * and three switches that default to false. Nothing here validates or interprets a value; that is
 * left to the code that reads it.
 */
using System;

namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    /// <summary>
    /// Values are read and written through UniversalSettingsProvider rather than the default
    /// provider, so where they are stored is decided there.
    /// </summary>
    [global::System.Configuration.SettingsProviderAttribute(typeof(global::Quaretix.InShop.DataExchange.DataConnectors.UniversalXML.UniversalSettingsProvider))]
    [global::System.Configuration.SettingsGroupNameAttribute(UniversalXMLConnectorManagerSettingsIndividual.SettingsGroupName)]
    
    public class UniversalXMLConnectorManagerSettingsIndividual : DataExchange.DataConnectors.DataConnectorSettings
    {
        /// <summary>
        /// Changing this string makes previously saved settings for this module unreachable.
        /// </summary>
        public const string SettingsGroupName = "Modules.EconomicsSystems.UniXMLConnectorModule";

        /// <summary>
        /// Each property name doubles as its storage key, so the string indexer must match the
        /// property name exactly.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ParentBindings
        {
            // The plain string cast passes a null stored value through as null, while any
            // non-string object throws InvalidCastException.
            get
            {
                return ((string)(this["ParentBindings"]));
            }
            set
            {
                // This key literal must match the one in the getter exactly, otherwise a written
                // value is never read back.
                this["ParentBindings"] = value;
            }
        }
        /// <summary>
        /// The empty default means a fresh setup reads back an empty string rather than null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PriceListBindings
        {
            get
            {
                // Same cast rule as ParentBindings: null passes, and a non-string stored value
                // throws.
                return ((string)(this["PriceListBindings"]));
            }
            set
            {
                // Any string is accepted here, including null; no format check happens on
                // assignment.
                this["PriceListBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LanguagesBindings
        {
            get
            {
                // Returns the empty default until a value has been stored under this key.
                return ((string)(this["LanguagesBindings"]));
            }
            set
            {
                this["LanguagesBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrencyBindings
        {
            get
            {
                // Only the key differs from the neighbouring binding properties, so a mistyped key
                // silently creates a separate entry.
                return ((string)(this["CurrencyBindings"]));
            }
            set
            {
                this["CurrencyBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CountryBindings
        {
            get
            {
                return ((string)(this["CountryBindings"]));
            }
            set
            {
                this["CountryBindings"] = value;
            }
        }
        /// <summary>
        /// Follows the same pattern as the other Bindings entries: user-scoped, empty default,
        /// string cast on read.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RateTypesBindings
        {
            get
            {
                return ((string)(this["RateTypesBindings"]));
            }
            set
            {
                this["RateTypesBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PaymentBindings
        {
            get
            {
                // A null stored value reaches the caller as null, so readers that call string
                // methods on it need a null check.
                return ((string)(this["PaymentBindings"]));
            }
            set
            {
                this["PaymentBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DeliveryMethodsBindings
        {
            get
            {
                // The stored text is returned as is, with no trimming or parsing here.
                return ((string)(this["DeliveryMethodsBindings"]));
            }
            set
            {
                this["DeliveryMethodsBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OrderStateBindings
        {
            get
            {
                return ((string)(this["OrderStateBindings"]));
            }
            set
            {
                this["OrderStateBindings"] = value;
            }
        }
        /// <summary>
        /// Import and export bindings are separate entries, so one entity can carry different
        /// bindings in each direction; products have only an import entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportProductBindings
        {
            get
            {
                return ((string)(this["ImportProductBindings"]));
            }
            set
            {
                this["ImportProductBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportCustomerBindings
        {
            get
            {
                // Reads the customer import entry; its export counterpart is stored under its own
                // key.
                return ((string)(this["ImportCustomerBindings"]));
            }
            set
            {
                this["ImportCustomerBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportOrderBindings
        {
            get
            {
                return ((string)(this["ImportOrderBindings"]));
            }
            set
            {
                // Overwrites any earlier value for this key; nothing from the export entries is
                // affected.
                this["ImportOrderBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportInvoicesBindings
        {
            get
            {
                return ((string)(this["ImportInvoicesBindings"]));
            }
            set
            {
                this["ImportInvoicesBindings"] = value;
            }
        }
        /// <summary>
        /// The export entries for customers, orders and invoices mirror the import entries, but
        /// under keys of their own.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportCustomerBindings
        {
            get
            {
                return ((string)(this["ExportCustomerBindings"]));
            }
            set
            {
                this["ExportCustomerBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportOrderBindings
        {
            get
            {
                // Same string cast rule as the other Bindings properties.
                return ((string)(this["ExportOrderBindings"]));
            }
            set
            {
                this["ExportOrderBindings"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportInvoicesBindings
        {
            get
            {
                return ((string)(this["ExportInvoicesBindings"]));
            }
            set
            {
                // Assigning the empty string restores the same value the default provides.
                this["ExportInvoicesBindings"] = value;
            }
        }
        /// <summary>
        /// The default is parsed from text by the settings infrastructure, so its format must stay
        /// parseable by the culture the provider uses.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.1.2000")]
        public global::System.DateTime OrderDateTimeIgnoreTo
        {
            // Nothing is converted on read, so the value held under this key must already be a
            // DateTime.
            get
            {
                // The cast is unboxing, so a stored value that is not a DateTime throws
                // InvalidCastException here.
                return ((global::System.DateTime)(this["OrderDateTimeIgnoreTo"]));
            }
            set
            {
                // The DateTime is boxed on storage; the "1.1.2000" default applies only while
                // nothing has been stored.
                this["OrderDateTimeIgnoreTo"] = value;
            }
        }
        /// <summary>
        /// Defaults to false until a value is stored under this key.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool WithAlreadyExportedOrders
        {
            get
            {
                // Unboxing cast; a stored value of another type throws rather than falling back to
                // the default.
                return ((bool)(this["WithAlreadyExportedOrders"]));
            }
            set
            {
                // The bool is boxed on storage, which keeps the getter's unboxing cast valid.
                this["WithAlreadyExportedOrders"] = value;
            }
        }
        /// <summary>
        /// Unlike its neighbours this string has no Bindings suffix, but it keeps the same empty
        /// default and string cast.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OrderStateExportDisable
        {
            get
            {
                // Null and non-string values behave as they do for the Bindings properties.
                return ((string)(this["OrderStateExportDisable"]));
            }
            set
            {
                this["OrderStateExportDisable"] = value;
            }
        }
        /// <summary>
        /// Another switch that defaults to false, stored under its own name like the others.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool UnregisteredToAddressbook
        {
            get
            {
                // Same unboxing rule as WithAlreadyExportedOrders: a stored value of another type
                // throws instead of falling back to false.
                return ((bool)(this["UnregisteredToAddressbook"]));
            }
            set
            {
                this["UnregisteredToAddressbook"] = value;
            }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("false")]
        public bool UseTreeAsDepartment
        {
            get
            {
                // Unboxing cast, so the provider must return a bool for this key, never a string
                // such as "false".
                return ((bool)(this["UseTreeAsDepartment"]));
            }
            set
            {
                // The value is stored without any dependency on the other switches; no other
                // setting changes with it.
                this["UseTreeAsDepartment"] = value;
            }
        }
    }
}
