using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A tab an integrated module adds to another module's editor (IIntegratedModule.getItemEditorTab):
    /// an editor of the same item whose owner is the editor it is added to.
    /// </summary>
    public interface IIntegrableEditControl : IMasterEditControl
    {
        event EventHandler OnDataChanged;

        IMasterEditControl Owner { get; set; }

        bool IsTabVisible { get; }

        TabControl ParentTabControl { get; set; }
    }
}
