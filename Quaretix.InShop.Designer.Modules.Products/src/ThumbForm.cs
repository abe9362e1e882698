/*
 * A dialog that shows a thumbnail tool with OK and cancel buttons. Callers reach the tool through
 * the Tool and MainPanel properties. The constructor builds the controls, gives the tool the
 * shared infrastructure, and then sets the localized texts.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
	/// <summary>
	/// Pomocny formular pro zobrazovani a nastavovani thumbnailu pro produkt.
	/// </summary>
	public partial class ThumbForm : Form
	{


		public ThumbForm()
		{
			InitializeComponent();
			tool.Infrastructure = InstanceInfo.Infrastructure;
			UpdateGui();
		}

		public Panel MainPanel
		{
			get { return panel; }
		}

		public MKThumbnailTool Tool
		{
			get { return tool; }
		}

		private void UpdateGui()
		{
			// The title panel and the window caption share one language string. The theme is
			// applied after the texts are set.
			pTitle.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2562);
			this.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2562);
			btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(10);
			btnStorno.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(13);
			ThemeColorManager.ThemeForm(this);
		}
	}
}
