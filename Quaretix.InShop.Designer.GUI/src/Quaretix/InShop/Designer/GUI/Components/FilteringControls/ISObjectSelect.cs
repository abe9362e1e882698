/*
 * Provides a drop-down filter control that lists business objects of type T and reports the chosen
 * object's primary key as its filter value. Setting Infrastructure reloads the list through
 * LoadObjects, which finds T's collection type by reflection. Each change of selection updates the
 * tool tip and raises FilterChanged.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components.FilteringControls
{
    /// <summary>
    /// Filter control choosing one business object of type T from a drop-down list (the first
    /// entry, empty, means no filter). The objects are loaded from T's collection
    /// (T's full name + "Collection") once Infrastructure is set; FilterValue is the chosen
    /// object's primary key.
    /// </summary>
    public class ISObjectSelect<T> : UserControl, IAddFilterControl where T : BaseBusinessObject
    {
        public event EventHandler FilterChanged;

        private readonly ComboBox combo = new ComboBox();
        private DesignerInfrastructure infrastructure;
        private ToolTip toolTipControl;

        public ISObjectSelect()
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Dock = DockStyle.Fill;
            // Fires on every change of selection, including the reset to the empty entry when the
            // list is reloaded.
            combo.SelectedIndexChanged += delegate
            {
                UpdateToolTip();
                if (FilterChanged != null)
                    FilterChanged(this, EventArgs.Empty);
            };
            Controls.Add(combo);
            Height = combo.Height;
            Width = 150;
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                LoadItems();
            }
        }

        public string ConstraintName { get; set; }

        public ToolTip ToolTipControl
        {
            get { return toolTipControl; }
            set { toolTipControl = value; UpdateToolTip(); }
        }

        public T SelectedObject
        {
            get
            {
                ObjectItem item = combo.SelectedItem as ObjectItem;
                return item == null ? null : item.Object;
            }
        }

        public object FilterValue
        {
            get
            {
                T selected = SelectedObject;
                // The key is boxed as object; null when the empty entry is chosen.
                return selected == null ? null : (object)selected.LongPrimaryKey;
            }
        }

        /// <summary>The objects offered; by default all of T's collection.</summary>
        protected virtual BasicCollection LoadObjects()
        {
            // The collection type is looked up only in T's own assembly; if none is found the list
            // holds only the empty entry. The constructor gets the business core and the
            // collection type's short name.
            Type collectionType = typeof(T).Assembly.GetType(typeof(T).FullName + "Collection");
            if (collectionType == null)
                return null;
            return (BasicCollection)Activator.CreateInstance(collectionType, infrastructure.BusinessCore, collectionType.Name);
        }

        private void LoadItems()
        {
            combo.Items.Clear();
            // The empty entry always comes first and is selected after each load.
            combo.Items.Add(new ObjectItem(null));
            if (infrastructure != null && infrastructure.BusinessCore != null)
            {
                BasicCollection objects = LoadObjects();
                if (objects != null)
                    for (int i = 0; i < objects.Count; i++)
                        if (objects[i] is T)
                            combo.Items.Add(new ObjectItem((T)objects[i]));
            }
            combo.SelectedIndex = 0;
        }

        private void UpdateToolTip()
        {
            if (toolTipControl != null)
                toolTipControl.SetToolTip(combo, combo.SelectedItem == null ? string.Empty : combo.SelectedItem.ToString());
        }

        private class ObjectItem
        {
            public readonly T Object;

            public ObjectItem(T obj)
            {
                Object = obj;
            }

            public override string ToString()
            {
                if (Object == null)
                    return string.Empty;
                // Shows a string Name property when the object's type has one, otherwise the
                // object's ToString.
                PropertyInfo name = Object.GetType().GetProperty("Name", typeof(string));
                return name != null ? (string)name.GetValue(Object, null) : Object.ToString();
            }
        }
    }
}
