/*
 * Edits a payment method's fields through the base edit control and, below them, the settings of
 * the built-in gateway whose PaymentID matches the method's PaymentIdent. UpdateGUI refreshes the
 * fields and then calls ShowGateway. ShowGateway finds the gateway class, fills the grid with one
 * row per PaymentElement from the stored attributes or the element defaults, and lets the gateway
 * adjust values and the grid. WriteValues later reads the grid back by position, converts each
 * value to text and stores it as a payment attribute. Grid rows and gateway.PaymentElements must
 * therefore stay index-aligned between the two calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a payment method in the list's edit form: its code, name, unique identifier (of a
    /// new method: the gateway it uses), price,
    /// order and whether it is offered; and, for the payment gateway built in for its identifier
    /// (an IPaymentInterface of this assembly whose PaymentID is the method's PaymentIdent), the
    /// gateway's settings in a property grid, kept with the method as its payment attributes.
    /// </summary>
    public class PaymentsCodebookEdit : CodebookEditControl
    {
        /// <summary>
        /// Filled by GatewayTypes on first use and shared by every editor instance.
        /// </summary>
        private static List<Type> gatewayTypes;
        private readonly AVPropertyGrid propertyGrid = new AVPropertyGrid();
        private IPaymentInterface gateway;

        public PaymentsCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Name", true);
            AddField("ISObject.ExternalID", false);
            AddField("PaymentPrice", false);
            AddField("Ordering", false);
            AddField("UsageEnabled", false);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.Dock = DockStyle.Bottom;
            propertyGrid.Height = 160;
            Controls.Add(propertyGrid);
            Size = new System.Drawing.Size(520, 420);
        }

        protected override Type ItemType
        {
            get { return typeof(PaymentMethod); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new PaymentMethod(Infrastructure.BusinessCore);
        }

        /// <summary>The gateway's settings.</summary>
        public AVPropertyGrid PropertyGrid
        {
            get { return propertyGrid; }
        }

        /// <summary>The built-in gateway of the edited method, null when it has none.</summary>
        public IPaymentInterface Gateway
        {
            get { return gateway; }
        }

        /// <summary>The built-in gateways (the IPaymentInterface classes of this assembly).</summary>
        public static List<Type> GatewayTypes
        {
            get
            {
                if (gatewayTypes == null)
                {
                    List<Type> types = new List<Type>();
                    // Only the assembly declaring IPaymentInterface is scanned. Abstract types,
                    // the interface itself included, are skipped because Activator.CreateInstance
                    // cannot build them.
                    foreach (Type type in typeof(IPaymentInterface).Assembly.GetTypes())
                        if (!type.IsAbstract && typeof(IPaymentInterface).IsAssignableFrom(type))
                            types.Add(type);
                    gatewayTypes = types;
                }
                return gatewayTypes;
            }
        }

        private PaymentMethod Method
        {
            get { return ActualItem as PaymentMethod; }
        }

        public override void UpdateGUI()
        {
            base.UpdateGUI();
            ShowGateway();
        }

        private void ShowGateway()
        {
            // Grid and gateway are reset first, so a method with no identifier or no matching
            // gateway shows an empty grid and WriteValues skips the attributes.
            propertyGrid.Clear();
            gateway = null;
            PaymentMethod method = Method;
            if (method == null || string.IsNullOrEmpty(method.PaymentIdent))
                return;
            foreach (Type type in GatewayTypes)
            {
                // Each candidate is built through its parameterless constructor just to read its
                // PaymentID, so every gateway type needs a public one. The match ignores case, so
                // identifiers differing only in case pick the same gateway.
                IPaymentInterface candidate = (IPaymentInterface)Activator.CreateInstance(type);
                if (string.Equals(candidate.PaymentID, method.PaymentIdent, StringComparison.OrdinalIgnoreCase))
                {
                    gateway = candidate;
                    break;
                }
            }
            if (gateway == null)
                return;
            gateway.Infrastructure = Infrastructure;
            foreach (PaymentElement element in gateway.PaymentElements)
            {
                object value = StoredValue(method, element);
                // The gateway may replace the stored or default value before it is shown.
                gateway.OnValueNeeded(element, this, ref value);
                // A bool becomes a check row. Int and double both become an integer row, so a
                // stored 2.7 shows as 3 through Convert.ToInt32, which rounds .5 to even (2.5
                // gives 2). Every other type is shown as text.
                if (element.ValueType == typeof(bool))
                    propertyGrid.AddBooleanPropertyItem(element.ValueName, element.ValueFriendlyName, value is bool && (bool)value, element.ReadOnly, 4);
                else if (element.ValueType == typeof(int) || element.ValueType == typeof(double))
                    propertyGrid.AddIntegerPropertyItem(element.ValueName, element.ValueFriendlyName, value == null ? 0 : Convert.ToInt32(value), element.ReadOnly, 4);
                else
                    propertyGrid.AddStringPropertyItem(element.ValueName, element.ValueFriendlyName, value == null ? string.Empty : value.ToString(), element.ReadOnly, 4);
            }
            gateway.AfterComponentsCreated(propertyGrid);
            // Forwards the gateway's own change notifications so the editor is marked changed;
            // each ShowGateway builds a new gateway, and only that one is hooked here.
            gateway.DataChanged += delegate { DataChanged(); };
        }

        /// <summary>The setting as the method keeps it (its payment attribute), else the element's default.</summary>
        private static object StoredValue(PaymentMethod method, PaymentElement element)
        {
            // A method whose PrimaryKey is zero or less reads no stored attributes, so all its
            // elements start from their defaults.
            string stored = method.PrimaryKey <= 0 ? null : method.GetPaymentAttribute(element.ValueName);
            if (string.IsNullOrEmpty(stored))
                return element.Value;
            if (element.ValueType == typeof(bool))
                return stored == "1" || string.Equals(stored, bool.TrueString, StringComparison.OrdinalIgnoreCase);
            if (element.ValueType == typeof(int) || element.ValueType == typeof(double))
            {
                double number;
                // Parsed with the invariant culture to match how SetPaymentAttribute writes
                // numbers; text that does not parse falls back to the default. The result is a
                // double even for int elements and is rounded when shown.
                return double.TryParse(stored, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? (object)number : element.Value;
            }
            return stored;
        }

        /// <summary>Writes the gateway's settings into the method's payment attributes.</summary>
        protected override void WriteValues(BaseBusinessObject item)
        {
            base.WriteValues(item);
            PaymentMethod method = item as PaymentMethod;
            if (method == null || gateway == null)
                return;
            List<PaymentElement> elements = gateway.PaymentElements;
            // Grid rows were added in PaymentElements order, so index i pairs a grid item with its
            // element. The loop stops at the shorter of the two lists.
            for (int i = 0; i < elements.Count && i < propertyGrid.Items.Count; i++)
            {
                object value = propertyGrid.Items[i].Value;
                // The gateway may change the value before it is stored.
                gateway.OnSettingNewValue(elements[i], this, ref value);
                SetPaymentAttribute(method, elements[i].ValueName, value);
            }
            // Runs after all attributes are set on the method, so the gateway saves its own data
            // last.
            gateway.SaveData();
        }

        private void SetPaymentAttribute(PaymentMethod method, string name, object value)
        {
            // Booleans become 1 or 0 and everything else becomes invariant text, e.g. 12.5 stays
            // 12.5 whatever the UI culture, never 12,5.
            string text = value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
            PaymentMethodPaymentAttrsCollection attrs = method.PaymentMethodPaymentAttrs;
            // Names are compared ignoring case. An existing attribute is updated in place, so no
            // duplicate name is added.
            for (int i = 0; i < attrs.Count; i++)
                if (string.Equals(attrs[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    attrs[i].Value = text;
                    return;
                }
            // The constructor receives the PaymentMethod and Name properties paired with the
            // values method and name.
            PaymentMethodPaymentAttrs attr = new PaymentMethodPaymentAttrs(Infrastructure.BusinessCore,
                new[] { typeof(PaymentMethodPaymentAttrs).GetProperty("PaymentMethod"), typeof(PaymentMethodPaymentAttrs).GetProperty("Name") },
                new object[] { method, name });
            attr.Value = text;
            attrs.Add(attr);
        }
    }
}
