/*
 * Dialog wrapping one ISObjectMappingControl. Its properties pass straight through to that
 * control, and the control's DataChanged is raised again with the form as sender. The control
 * copies its caption into this form's title, so setting ISObjectType also retitles the window.
 * ExternalObjects and ISObjectType should be set before Mappings, whose setter uses both.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Exchange {
	public partial class MappingForm : Form {
		public MappingForm() {
			InitializeComponent();
		}

		public event EventHandler DataChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISObjectTypeEnum ISObjectType {
			get { return isObjectMappingControl1.ISObjectType; }
			set { isObjectMappingControl1.ISObjectType = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISObjectMappingList Mappings {
			get { return isObjectMappingControl1.Mappings; }
			set { isObjectMappingControl1.Mappings = value; }
		}

		public bool AddingEnabled {
			get { return isObjectMappingControl1.AddingEnabled; }
			set { isObjectMappingControl1.AddingEnabled = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<IDName> ExternalObjects { 
			get { return isObjectMappingControl1.ExternalObjects; }
			set { isObjectMappingControl1.ExternalObjects = value; }
		}

		/// <summary>
		/// The original event args are passed through unchanged.
		/// </summary>
		private void isObjectMappingControl1_DataChanged(object sender, EventArgs e) {
			if (DataChanged != null)
				DataChanged(this, e);
		}
	}
}
