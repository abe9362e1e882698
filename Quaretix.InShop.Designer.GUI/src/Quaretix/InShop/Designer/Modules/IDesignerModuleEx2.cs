using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A module whose instance can be created without loading its data (EnsureData loads it later)
    /// and that offers buttons for the host when its panel is undocked.
    /// </summary>
    public interface IDesignerModuleEx2 : IDesignerModule
    {
        bool CreatingInstance(bool dataNeeded);

        void EnsureData();

        List<ToolStripButton> CreateUnDockedButtons();

        event EventHandler<DesignerModuleEventArgs> UnDockedButtonsChanged;
    }
}
