using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// A tile of the dashboard: its control, where it stands, and its caption bar (icon, title by
    /// Name, a click on the title).
    /// </summary>
    public interface IDashBoardWidget
    {
        Control WidgetInstance { get; }

        WidgetPosition Position { get; }

        Image MainIcon { get; }

        void Refresh();

        /// <summary>
        /// The tile's name, also the key of its title text.
        /// </summary>
        string Name { get; }

        void LoadData();

        /// <summary>
        /// Whether the tile has a caption bar (icon and title).
        /// </summary>
        bool CaptionBarEnabled { get; }

        void TitleClicked();

        /// <summary>
        /// The dashboard was shown (true) or hidden (false).
        /// </summary>
        void DashboardVisibilityChanged(bool value);
    }
}
