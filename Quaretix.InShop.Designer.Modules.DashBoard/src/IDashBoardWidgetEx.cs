using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// A tile whose caption bar also has an icon on its right (with its tool tip and click) and a
    /// settings button.
    /// </summary>
    public interface IDashBoardWidgetEx : IDashBoardWidget
    {
        Image RightIcon { get; }

        bool RightIconEnabled { get; }

        void RightIconClicked();

        string RightIconToolTip { get; }

        bool SettingEnabled { get; }

        void SettingClicked();

        void SettingChanged();
    }
}
