/*
 * Shows the URL references of a shop object in a two-column grid and writes edits of address or
 * description straight back into the reference objects, raising DataChanged. OnlyProtected picks
 * which collection is used, so it must be set before UpdateData or ReadAllFiles. ReadAllFiles
 * takes a snapshot of the stored files of every reference that already has a database id, keyed by
 * the reference object. Save later recreates each snapshotted file under the reference's current
 * id when it differs from the file's old sub-level, writes the new files and empties the snapshot.
 * The working order is therefore ReadAllFiles, then the ids change, then Save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.UrlReferences
{
    /// <summary>
    /// The links and files of a shop object (its other URL references, or with OnlyProtected its
    /// protected ones): their address and description, edited in a grid. ReadAllFiles reads the
    /// files of the references (a copy of the object stores them again on Save).
    /// </summary>
    public class OtherUrlReferences : UserControl
    {
        public event EventHandler DataChanged;

        private readonly DesignerInfrastructure infrastructure;
        private readonly ISObjectBase item;
        private readonly DataGridView grid = new DataGridView();
        /// <summary>
        /// Files read by ReadAllFiles, keyed by the reference object itself, so Save can read each
        /// key's id as it is at save time; Save consumes and clears it.
        /// </summary>
        private readonly Dictionary<URLReference, List<SQLFile>> readFiles = new Dictionary<URLReference, List<SQLFile>>();
        /// <summary>
        /// True while UpdateData fills the grid, so that grid_CellValueChanged ignores the values
        /// being added instead of writing them back and raising DataChanged.
        /// </summary>
        private bool filling;

        public OtherUrlReferences(DesignerInfrastructure infrastructure, ISObjectBase item)
        {
            this.infrastructure = infrastructure;
            this.item = item;
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Column 0 is the address and column 1 the description; grid_CellValueChanged relies
            // on this order.
            grid.Columns.Add("URLAddress", "URL");
            grid.Columns.Add("Description", string.Empty);
            grid.CellValueChanged += grid_CellValueChanged;
            Controls.Add(grid);
        }

        public bool OnlyProtected { get; set; }

        public bool ReadOnly
        {
            get { return grid.ReadOnly; }
            set { grid.ReadOnly = value; }
        }

        private URLReferenceCollection References
        {
            get { return OnlyProtected ? item.ProtectedUrlReferences : item.OtherUrlReferences; }
        }

        /// <summary>
        /// Shows the references.
        /// </summary>
        public void UpdateData()
        {
            filling = true;
            try
            {
                grid.Rows.Clear();
                URLReferenceCollection references = References;
                for (int i = 0; i < references.Count; i++)
                {
                    URLReference reference = references[i];
                    int row = grid.Rows.Add(reference.URLAddress, reference.Description);
                    // The row keeps the reference itself in Tag, so later edits change this object
                    // in the collection.
                    grid.Rows[row].Tag = reference;
                }
            }
            finally
            {
                filling = false;
            }
        }

        /// <summary>
        /// Reads the stored files of the references.
        /// </summary>
        public void ReadAllFiles()
        {
            readFiles.Clear();
            SQLFileSystem fs = new SQLFileSystem(infrastructure.DbEngine);
            URLReferenceCollection references = References;
            for (int i = 0; i < references.Count; i++)
            {
                URLReference reference = references[i];
                // References not yet stored (id 0 or less) have no files to read and are left out
                // of the snapshot.
                if (reference.IDURLReference <= 0)
                    continue;
                // One file system is reused for all references, so it is cleared first; otherwise
                // each list would also hold the files of earlier references.
                fs.Clear();
                fs.LoadFilesFromLevel(SQLLevels.ISOBJECTHASMANYSQLFILES, reference.IDURLReference);
                // A new list is built so the entry keeps its own set of files while the file
                // system is cleared and refilled for the next reference.
                readFiles[reference] = new List<SQLFile>(fs.Files);
            }
        }

        /// <summary>
        /// Stores the files read (ReadAllFiles) under the references as they are now, when a
        /// reference got another id (a copy of the object was saved).
        /// </summary>
        public void Save(int idOwner, int idISObject)
        {
            SQLFileSystem fs = new SQLFileSystem(infrastructure.DbEngine);
            foreach (KeyValuePair<URLReference, List<SQLFile>> entry in readFiles)
            {
                // The key's id is read now, after it may have changed. For example, a file read
                // under sub-level 12 whose reference now has id 40 is recreated under 40. If the
                // id is still 12, the file is skipped, so a Save without an id change stores
                // nothing new.
                int subLevel = entry.Key.IDURLReference;
                if (subLevel <= 0)
                    continue;
                foreach (SQLFile file in entry.Value)
                {
                    if (file.SubLevelID == subLevel)
                        continue;
                    // The new file is created under the reference's current id and the idISObject
                    // given, with the old data, and then takes over the old file's names, path,
                    // description, thumbnail, size and image type.
                    SQLFile copy = fs.CreateFile(SQLLevels.ISOBJECTHASMANYSQLFILES, subLevel, idISObject, file.Data);
                    copy.OriginalFileName = file.OriginalFileName;
                    copy.OriginalExtension = file.OriginalExtension;
                    copy.OriginalPath = file.OriginalPath;
                    copy.FileDescription = file.FileDescription;
                    copy.Thumbnail = file.Thumbnail;
                    copy.DataWidth = file.DataWidth;
                    copy.DataHeight = file.DataHeight;
                    copy.ImageType = file.ImageType;
                    copy.DataAssigned = true;
                }
            }
            // The snapshot is cleared after writing, so a second Save without a new ReadAllFiles
            // creates no files.
            fs.ApplyChanges(idISObject, idISObject);
            readFiles.Clear();
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes made by UpdateData itself and changes reported for the header row (index -1)
            // are ignored.
            if (filling || e.RowIndex < 0)
                return;
            URLReference reference = grid.Rows[e.RowIndex].Tag as URLReference;
            if (reference == null)
                return;
            // Convert.ToString turns a cleared cell (null) into an empty string, so the reference
            // never gets a null address or description.
            string value = Convert.ToString(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            if (e.ColumnIndex == 0)
                reference.URLAddress = value;
            else
                reference.Description = value;
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }
    }
}
