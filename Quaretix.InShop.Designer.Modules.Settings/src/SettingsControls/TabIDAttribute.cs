using System;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// The settings tab (tree item) id that shows the page; [TabID(id)].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TabIDAttribute : Attribute
    {
        public TabIDAttribute(int tabID)
        {
            TabID = tabID;
        }

        public int TabID { get; private set; }
    }
}
