/*
 * Empty user control with only designer initialization and no behavior.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Exchange {
	public partial class ImportColumnDefinition_ : UserControl {
		public ImportColumnDefinition_() {
			InitializeComponent();
		}
	}
}
