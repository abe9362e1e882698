using System;
using System.Collections;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// A suggesting box asks for the objects matching the typed Text; the handler puts them into
    /// SuggestList.
    /// </summary>
    public class SuggestListNeededEventArgs : EventArgs
    {
        public SuggestListNeededEventArgs(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; private set; }

        public IList SuggestList { get; set; }
    }
}
