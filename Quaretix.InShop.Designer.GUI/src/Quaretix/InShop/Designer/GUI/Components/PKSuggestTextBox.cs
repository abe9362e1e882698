using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Text box suggesting objects while the user types: it asks for them through
    /// ObjectListNeeded, offers their texts (ShowProperty) and gives the object whose text was
    /// chosen as SelectedObject.
    /// </summary>
    public class PKSuggestTextBox : TextBox
    {
        public event EventHandler<SuggestListNeededEventArgs> ObjectListNeeded;
        public event EventHandler OnNeedUpdateList;

        private readonly SuggestSource source = new SuggestSource();

        public string ShowProperty
        {
            get { return source.ShowProperty; }
            set { source.ShowProperty = value; }
        }

        public object SelectedObject
        {
            get { return source.FindObject(Text); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!Focused)
                return;
            if (OnNeedUpdateList != null)
                OnNeedUpdateList(this, EventArgs.Empty);
            source.Update(this, this, ObjectListNeeded);
        }
    }
}
