using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The suggestions of a text box: the texts (an object's ShowProperty, or the object itself)
    /// of the objects the owner gives for the typed text, offered by the box's auto-completion;
    /// the object whose text equals the box's text is the selected one.
    /// </summary>
    internal class SuggestSource
    {
        private IList objects;

        public string ShowProperty { get; set; }

        public object FindObject(string text)
        {
            if (objects == null || string.IsNullOrEmpty(text))
                return null;
            foreach (object o in objects)
                if (string.Equals(TextOf(o), text, StringComparison.CurrentCultureIgnoreCase))
                    return o;
            return null;
        }

        /// <summary>Asks for the objects of the text and offers their texts in the box.</summary>
        public void Update(TextBox box, object sender, EventHandler<SuggestListNeededEventArgs> handler)
        {
            if (handler == null)
                return;
            SuggestListNeededEventArgs e = new SuggestListNeededEventArgs(box.Text);
            handler(sender, e);
            objects = e.SuggestList;
            AutoCompleteStringCollection texts = new AutoCompleteStringCollection();
            if (objects != null)
                foreach (object o in objects)
                    texts.Add(TextOf(o));
            box.AutoCompleteMode = AutoCompleteMode.Suggest;
            box.AutoCompleteSource = AutoCompleteSource.CustomSource;
            box.AutoCompleteCustomSource = texts;
        }

        public string TextOf(object o)
        {
            if (o == null)
                return string.Empty;
            if (!string.IsNullOrEmpty(ShowProperty))
            {
                PropertyInfo pi = o.GetType().GetProperty(ShowProperty);
                if (pi != null)
                    return Convert.ToString(pi.GetValue(o, null));
            }
            return o.ToString();
        }
    }
}
