using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The dashboard's messages: the warnings the tiles show (BasicWidgetControl.showWarning), one
    /// at a time, each with its button; the button opens the place the warning's key names
    /// (InterModuleMethodInvoker.FollowLink). The warnings' bar is hidden while it has none.
    /// </summary>
    public class MessagesWidgetControl : BasicWidgetControl
    {
        private readonly WarningPanel warningPanel = new WarningPanel();

        public MessagesWidgetControl()
        {
            Size = new System.Drawing.Size(590, 48);
            warningPanel.Dock = DockStyle.Fill;
            warningPanel.AutoHide = true;
            warningPanel.Visible = false;
            warningPanel.CanClose = false;
            warningPanel.OnActionButtonClick += delegate (object sender, WarningButtonEventArgs e)
            {
                InstanceInfo.Infrastructure.InterModuleMethodInvoker.FollowLink(e.Key);
            };
            mainPanel.Controls.Add(warningPanel);
        }

        /// <summary>
        /// Shows the warning (strong: as a strong one) in place of the one with the same key.
        /// </summary>
        public void ShowWarning(string text, bool strong, string buttonText, string key, string group)
        {
            for (int i = warningPanel.Items.Count - 1; i >= 0; i--)
                if (warningPanel.Items[i].Key == key) warningPanel.Items.RemoveAt(i);
            if (strong)
                warningPanel.AddStrongWarning(text, buttonText, key, group);
            else
                warningPanel.AddWarning(text, buttonText, key, group);
        }

        public void HideWarnings(string group)
        {
            warningPanel.ClearAll(group);
        }
    }
}
