using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Keeps the user's window placements and control properties in a file of the user's folder.
    /// A value is stored under its control's type name, a context and its name, with its type, so
    /// it reads back as what was saved (loadProperty returns null when nothing is stored).
    /// LoadProperties sets the named properties ("infoPanel.Visible": a field or property, then its
    /// property) of a control and remembers the names; SaveProperties stores them again.
    /// </summary>
    public class FormPlacementManager
    {
        private readonly string _fileName;
        private readonly int _idAccount;
        private readonly Dictionary<string, KeyValuePair<string, string>> _values = new Dictionary<string, KeyValuePair<string, string>>();
        private readonly ConditionalWeakTable<Control, string[]> _loadedProperties = new ConditionalWeakTable<Control, string[]>();
        private readonly ConditionalWeakTable<Form, object> _registeredForms = new ConditionalWeakTable<Form, object>();

        /// <param name="fileName">the file of the values (read when it exists)</param>
        /// <param name="idAccount">the user whose placements RegisterForm keeps</param>
        public FormPlacementManager(string fileName, int idAccount)
        {
            _fileName = fileName;
            _idAccount = idAccount;
            if (!File.Exists(fileName)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            foreach (XmlElement item in doc.DocumentElement.SelectNodes("item"))
                _values[item.GetAttribute("key")] = new KeyValuePair<string, string>(item.GetAttribute("type"), item.InnerText);
        }

        /// <summary>
        /// Places the form where the user had it (SaveFormPlacement with the same account).
        /// </summary>
        public void LoadFormPlacement(Form form, int idAccount)
        {
            string context = "Placement." + idAccount;
            object location = loadProperty(form, context, "Location");
            object size = loadProperty(form, context, "Size");
            object state = loadProperty(form, context, "WindowState");
            if (location is Point)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = (Point)location;
            }
            if (size is Size) form.Size = (Size)size;
            if (state is FormWindowState && (FormWindowState)state != FormWindowState.Minimized) form.WindowState = (FormWindowState)state;
        }

        public void SaveFormPlacement(Form form, int idAccount)
        {
            string context = "Placement." + idAccount;
            Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            saveProperty(form, context, "Location", bounds.Location);
            saveProperty(form, context, "Size", bounds.Size);
            saveProperty(form, context, "WindowState", form.WindowState);
        }

        /// <summary>
        /// Places the form as the logged-in user had it; SaveProperties(form) keeps its placement.
        /// </summary>
        public void RegisterForm(Form form)
        {
            _registeredForms.Remove(form);
            _registeredForms.Add(form, null);
            LoadFormPlacement(form, _idAccount);
        }

        public void LoadProperties(Control control, string context, string[] propertyNames)
        {
            _loadedProperties.Remove(control);
            _loadedProperties.Add(control, propertyNames);
            foreach (string name in propertyNames)
            {
                object value = loadProperty(control, context, name);
                if (value == null) continue;
                object owner;
                PropertyInfo property = FindProperty(control, name, out owner);
                if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
                    property.SetValue(owner, value, null);
            }
        }

        public void SaveProperties(Control control)
        {
            SaveProperties(control, null, true);
        }

        public void SaveProperties(Control control, string context)
        {
            SaveProperties(control, context, true);
        }

        /// <summary>
        /// Stores the properties LoadProperties set on the control; with savePlacement also the
        /// placement of a form passed to RegisterForm.
        /// </summary>
        public void SaveProperties(Control control, string context, bool savePlacement)
        {
            object registered;
            if (savePlacement && control is Form && _registeredForms.TryGetValue((Form)control, out registered))
                SaveFormPlacement((Form)control, _idAccount);
            string[] propertyNames;
            if (!_loadedProperties.TryGetValue(control, out propertyNames)) return;
            foreach (string name in propertyNames)
            {
                object owner;
                PropertyInfo property = FindProperty(control, name, out owner);
                if (property != null && property.CanRead)
                    saveProperty(control, context, name, property.GetValue(owner, null));
            }
        }

        public object loadProperty(Control control, string context, string name)
        {
            KeyValuePair<string, string> stored;
            if (!_values.TryGetValue(Key(control, context, name), out stored)) return null;
            Type type = Type.GetType(stored.Key);
            return type == null ? null : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(stored.Value);
        }

        /// <summary>
        /// Stores the value (null removes it) and writes the file.
        /// </summary>
        public void saveProperty(Control control, string context, string name, object value)
        {
            string key = Key(control, context, name);
            if (value == null)
                _values.Remove(key);
            else
                _values[key] = new KeyValuePair<string, string>(value.GetType().AssemblyQualifiedName,
                    TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value));
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("FormPlacement"));
            foreach (KeyValuePair<string, KeyValuePair<string, string>> item in _values)
            {
                XmlElement node = doc.CreateElement("item");
                node.SetAttribute("key", item.Key);
                node.SetAttribute("type", item.Value.Key);
                node.InnerText = item.Value.Value;
                doc.DocumentElement.AppendChild(node);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            doc.Save(_fileName);
        }

        private static string Key(Control control, string context, string name)
        {
            return (control == null ? string.Empty : control.GetType().FullName) + "|" + context + "|" + name;
        }

        /// <summary>
        /// The property a path names ("a.b.C": fields or properties of the control, the last one a
        /// property), with the object it belongs to.
        /// </summary>
        private static PropertyInfo FindProperty(object control, string path, out object owner)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            owner = control;
            string[] parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1 && owner != null; i++)
            {
                PropertyInfo property = owner.GetType().GetProperty(parts[i], flags);
                FieldInfo field = property == null ? owner.GetType().GetField(parts[i], flags) : null;
                owner = property != null ? property.GetValue(owner, null) : field != null ? field.GetValue(owner) : null;
            }
            return owner == null ? null : owner.GetType().GetProperty(parts[parts.Length - 1], flags);
        }
    }
}
