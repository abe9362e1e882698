using System;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A module that adds its own tab to the editors of other modules' items.
    /// </summary>
    public interface IIntegratedModule : IDesignerModule
    {
        /// <summary>
        /// The tab for an editor of items of ItemType in the given context, or null for none.
        /// </summary>
        IIntegrableEditControl getItemEditorTab(Type ItemType, string context);
    }
}
