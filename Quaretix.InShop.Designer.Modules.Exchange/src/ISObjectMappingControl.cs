/*
 * Edits mappings from external IDs to InShop object UniqueIDs in a two-column grid: column 0 holds
 * the external ID, with an IDName kept in its Tag, and column 1 is a combo whose value is an
 * InShop UniqueID. Setting Mappings rebuilds the grid. It fills rows from ExternalObjects, loads
 * the combo items for ISObjectType, then writes the existing mappings into matching rows and
 * appends rows for the rest. ISObjectType and ExternalObjects should therefore be set before
 * Mappings. Edits are written back into the same ISObjectMappingList when a cell is validated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.Exchange {
	public partial class ISObjectMappingControl : UserControl, IStateLocalizableControl {

		/// <summary>
		/// Never null once the Mappings setter has run; the list passed in is edited directly
		/// rather than copied.
		/// </summary>
		ISObjectMappingList _mappings = new ISObjectMappingList();
		ISObjectTypeEnum _iSObjectType;
		bool _captionVisible;
		/// <summary>
		/// Combo data source sorted by Name; rebuilt by fillInshopObjects and extended by
		/// btnAddInshopItem_Click.
		/// </summary>
		List<IDName> _idNames;

		public Dictionary<string, string> StateTexts { get; } = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

		/// <summary>
		/// Nesting counter: events are suppressed while it is above zero, and unlocking never takes
		/// it below zero.
		/// </summary>
		int _eventsLock = 0;

		public event EventHandler DataChanged;

		public ISObjectMappingControl() {
			InitializeComponent();

			if (InstanceInfo.Infrastructure != null)
				InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
		}

		public event EventHandler StateKeyChanged;

		/// <summary>
		/// Popup, na kterém je tento ovládací prvek umístěný, pokud nejde o modální form.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Quaretix.InShop.Designer.GUI.Components.PKPopup Popup { get; set; }

		public bool CaptionVisible {
			get { return _captionVisible; }
			set {
				_captionVisible = value;
				panelCaption.Visible = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal List<IDName> ExternalObjects { get; set; }

		public bool AddingEnabled {
			get {
				return grid1.AllowUserToAddRows;
			}
			set {
				// Enabling adding also makes column 0 editable, so typed rows can get an external
				// ID.
				grid1.AllowUserToAddRows = value;
				colExternal.ReadOnly = !value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ISObjectTypeEnum ISObjectType {
			get { return _iSObjectType; }
			set {
				// StateStringKey is derived from the type, so StateStringKey is raised only on a
				// real change, while the caption is refreshed on every set.
				if (value != _iSObjectType) {
					_iSObjectType = value;
					StateKeyChanged?.Invoke(this, EventArgs.Empty);
				}
				showISObjectType();
			}
		}

		void showISObjectType() {
			// Inside a MappingForm the window title mirrors the caption.
			lblCaption.Text = getText("captionMappingOf." + _iSObjectType.ToString());
			if (this.ParentForm is MappingForm)
				this.ParentForm.Text = lblCaption.Text;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISObjectMappingList Mappings {
			get { return _mappings; }
			set {
				_mappings = value;
				if (_mappings == null)
					_mappings = new ISObjectMappingList();

				// The grid rows must exist before showMappings, which matches mappings to rows
				// through the IDName in each column 0 Tag.
				if (this.ExternalObjects != null) {
					fillExternalObjects();
				}

				fillInshopObjects();


				showMappings();
			}
		}

		public string StateStringKey {
			get { return this.ISObjectType.ToString(); }
		}

		public string TextTable { get; set; }

		void lockEvents() {
			_eventsLock++;
		}
		void unlockEvents() {
			if (_eventsLock > 0)
				_eventsLock--;
		}
		bool isEventsLocked() {
			return _eventsLock > 0;
		}

		string getText(string key) {
			if (InstanceInfo.Infrastructure.LanguageManager != null) {
				return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
			}
			return null;
		}

		void RaiseDataChanged() {
			if (isEventsLocked())
				return;
			if (DataChanged != null)
				DataChanged(this, EventArgs.Empty);
		}


		/// <summary>
		/// Rows are created in one Add call, then each row shows the Name and keeps the IDName for
		/// matching.
		/// </summary>
		void fillExternalObjects() {
			grid1.Rows.Clear();
			if (ExternalObjects != null && ExternalObjects.Count > 0) {
				grid1.Rows.Add(ExternalObjects.Count);
			}
			for (int i = 0; i < ExternalObjects.Count; i++) {
				IDName idName = ExternalObjects[i];
				grid1.Rows[i].Cells[0].Value = idName.Name;
				grid1.Rows[i].Cells[0].Tag = idName;
			}
		}

		void fillInshopObjects() {
			// The collection is chosen by the integer value of ISObjectType, and every item is
			// treated as an ISObjectBase.
			BasicCollection col = InstanceInfo.Infrastructure.BusinessCore.GetCollectionByISObjectType((int)this.ISObjectType);

			var list = col.GetItems();
			_idNames = list.ConvertAll<IDName>(delegate(BaseBusinessObject bo) {
				IDName idName = new IDName();
				idName.ID = (bo as ISObjectBase).UniqueID;
				idName.Name = getISOName(bo as ISObjectBase);
				return idName;
			});

			_idNames.Sort(delegate (IDName item1, IDName item2) {
				// A null Name (all three fields empty) sorts before any other name.
				return string.Compare(item1.Name, item2.Name);
			});
			// The combo displays Name but stores the UniqueID string as the cell value, which
			// CellValidated reads back as InshopUID.
			colInshop.DataSource = _idNames;
			colInshop.DisplayMember = "Name";
			colInshop.ValueMember = "ID";
		}

		/// <summary>
		/// Falls back from name to Description to TextID; the result is null when none is a
		/// non-empty string.
		/// </summary>
		string getISOName(ISObjectBase bo) {
			string name =bo.GetValue("name") as string;
			if (string.IsNullOrEmpty(name))
				name = bo.GetValue("Description") as string;
			if (string.IsNullOrEmpty(name))
				name= bo.GetValue("TextID") as string;
			return name;
		}

		void showMappings() {
			checkBox1.Checked = _mappings.ReturnsExternalWhenMissing;

			// Records external IDs already placed so the second loop appends only orphan mappings.
			// Example: ExternalObjects A and B, mappings A→x and C→y: row A gets x, B stays empty,
			// and a new row C gets y.
			Dictionary<string,bool> addedIDs=new Dictionary<string, bool>();

			for (int i = 0; i < grid1.Rows.Count; i++) {
				IDName idn = grid1.Rows[i].Cells[0].Tag as IDName;
				if (idn != null) {
					ISObjectMapping mapping = _mappings.Find(delegate (ISObjectMapping item) {
						return item.ExternalUID == idn.ID;
					});
					if (mapping != null) {
						addedIDs.Add(mapping.ExternalUID, true);
						grid1.Rows[i].Cells[1].Value = mapping.InshopUID;
					}
				}
			}
			foreach (var mapping in _mappings) {
				if (!addedIDs.ContainsKey(mapping.ExternalUID)) {
					//add     
					int rowIdx = grid1.Rows.Add();
					IDName idn = new IDName();
					idn.ID = mapping.ExternalUID;
					idn.Name = mapping.ExternalUID;
					grid1.Rows[rowIdx].Cells[0].Value = mapping.ExternalUID;
					grid1.Rows[rowIdx].Cells[0].Tag = idn;
					grid1.Rows[rowIdx].Cells[1].Value = mapping.InshopUID;
				}
			}
		}

		private void grid1_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			// Raised for any cell value change, including values set by showMappings, unless the
			// event lock is held.
			RaiseDataChanged();
		}

		private void btnClose_Click(object sender, EventArgs e) {
			//commit
			if (grid1.IsCurrentCellDirty) {
				grid1.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}

			if (Popup != null)
				Popup.Close();
		}

		private void grid1_UserAddedRow(object sender, DataGridViewRowEventArgs e) {
			// Gives new user rows an empty IDName so that CellValidated has an identity to fill
			// in.
			IDName idn = new IDName();
			e.Row.Cells[0].Tag = idn;
		}

		private void grid1_CellValidated(object sender, DataGridViewCellEventArgs e) {
			if (isEventsLocked())
				return;
			IDName idn = grid1.Rows[e.RowIndex].Cells[0].Tag as IDName;
			if (idn == null) {
				idn = new IDName();
				grid1.Rows[e.RowIndex].Cells[0].Tag = idn;
			}

			// Renaming an ID drops the mapping under the old ID; the lines below then re-add it
			// under the new one if column 1 has a value. Example: row A→x renamed to B leaves only
			// B→x.
			if (AddingEnabled && e.ColumnIndex == 0) {
				string name = grid1.Rows[e.RowIndex].Cells[0].Value as string;
				if (!string.IsNullOrEmpty(idn.ID) && idn.ID != name) {
					string oldId = idn.ID;
					var oldMapping = _mappings.Find(delegate (ISObjectMapping item) {
						return item.ExternalUID == oldId;
					});
					if (oldMapping != null)
						_mappings.Remove(oldMapping);
				}
				idn.ID = name;
				idn.Name = name;
			}
			string inshopUid = grid1.Rows[e.RowIndex].Cells[1].Value as string;
			if (!string.IsNullOrEmpty(idn.ID)) {
				bool insert = false;
				var mapping = _mappings.Find(delegate (ISObjectMapping item) {
					return item.ExternalUID == idn.ID;
				});

				if (mapping == null) {
					mapping = new ISObjectMapping();
					insert = true;
					mapping.ExternalUID = idn.ID;
				}
				// Both sides are needed to keep a mapping; clearing the combo on row A removes A's
				// existing mapping, and a new mapping without an InShop value is never added.
				if (!string.IsNullOrEmpty(mapping.ExternalUID) && !string.IsNullOrEmpty(inshopUid)) {
					mapping.InshopUID = inshopUid;
					if (insert)
						_mappings.Add(mapping);
				} else if (!insert) {
					_mappings.Remove(mapping);
				}
			}
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e) {
			_mappings.ReturnsExternalWhenMissing = checkBox1.Checked;
		}

		private void btnAddInshopItem_Click(object sender, EventArgs e) {
			//Dialog se seznamem	
			string methodName = getAddMethodName(this.ISObjectType);
			object result = InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
				"CodebookContainer",
				methodName,
				new object[] { InstanceInfo.Infrastructure }
			);
			BaseBusinessObject bo = result as BaseBusinessObject;
			if (bo != null) {
				ISObjectBase iso = bo as ISObjectBase;
				IDName n = new IDName();
				n.ID = iso.UniqueID;
				n.Name = getISOName(iso);
				_idNames.Add(n);
				_idNames.Sort(delegate (IDName item1, IDName item2) {
					return string.Compare(item1.Name, item2.Name);
				});
				// The data source is assigned again after the sort so that the combo shows the new
				// item.
				colInshop.DataSource = _idNames;
				colInshop.DisplayMember = "Name";
				colInshop.ValueMember = "ID";

				if (grid1.CurrentCell != null && grid1.CurrentCell.ColumnIndex == 1 && grid1.CurrentCell.Value == null)
					grid1.CurrentCell.Value = n.ID;

			}
		}

		string getAddMethodName(ISObjectTypeEnum isoType) {
			return "Add" + isoType.ToString();
		}
	}

	/// <summary>
	/// ID and display name pair, used both as the row Tag and as a combo item; for InShop items ID
	/// is the UniqueID.
	/// </summary>
	public class IDName {
		public string ID { get; set; }
		public string Name { get; set; }
	}

}
