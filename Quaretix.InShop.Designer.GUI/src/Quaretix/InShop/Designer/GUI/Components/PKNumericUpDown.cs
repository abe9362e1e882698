using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// NumericUpDown that selects its whole text when it gets the focus (SelectAllOnFocus).
    /// </summary>
    public class PKNumericUpDown : NumericUpDown
    {
        public PKNumericUpDown()
        {
        }

        public PKNumericUpDown(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public bool SelectAllOnFocus { get; set; }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (SelectAllOnFocus)
                Select(0, Text.Length);
        }
    }
}
