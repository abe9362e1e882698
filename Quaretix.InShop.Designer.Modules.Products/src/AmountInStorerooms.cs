using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The amounts of a product in the storerooms: one row per storeroom (AllStorerooms) with the
    /// product's amount there (States); an amount the user changes is written into the product's
    /// row of that storeroom (made when missing), IsChange is set and OnDataChanged raised.
    /// Lock/Unlock stop the grid from taking edits while the data are being given.
    /// </summary>
    public class AmountInStorerooms : UserControl
    {
        public event EventHandler OnDataChanged;

        private readonly DataGridView grid = new DataGridView();
        private StoreroomCollection allStorerooms;
        private ProductInStoreroomCollection states;
        private int locks;

        public AmountInStorerooms()
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("Storeroom", string.Empty);
            grid.Columns.Add("Amount", string.Empty);
            grid.Columns[0].ReadOnly = true;
            grid.CellValueChanged += grid_CellValueChanged;
            Controls.Add(grid);
        }

        public Product Product { get; set; }

        public bool IsChange { get; set; }

        public bool ReadOnly
        {
            get { return grid.ReadOnly; }
            set { grid.ReadOnly = value; }
        }

        public StoreroomCollection AllStorerooms
        {
            get { return allStorerooms; }
            set
            {
                allStorerooms = value;
                Fill();
            }
        }

        public ProductInStoreroomCollection States
        {
            get { return states; }
            set
            {
                states = value;
                IsChange = false;
                Fill();
            }
        }

        public void Lock()
        {
            locks++;
        }

        public void Unlock()
        {
            if (locks > 0)
                locks--;
        }

        /// <summary>
        /// Ends the edit of a cell, so its value is taken.
        /// </summary>
        public void EndEditing()
        {
            grid.EndEdit();
        }

        private void Fill()
        {
            Lock();
            try
            {
                grid.Rows.Clear();
                if (allStorerooms == null)
                    return;
                for (int i = 0; i < allStorerooms.Count; i++)
                {
                    Storeroom storeroom = allStorerooms[i];
                    ProductInStoreroom state = states == null ? null : states.FindByStoreroom(storeroom.IDStoreroom);
                    int row = grid.Rows.Add(storeroom.Name, state == null || state.Amount == int.MinValue ? (object)null : state.Amount);
                    grid.Rows[row].Tag = storeroom;
                }
            }
            finally
            {
                Unlock();
            }
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (locks > 0 || e.RowIndex < 0 || e.ColumnIndex != 1 || Product == null)
                return;
            double amount;
            if (!double.TryParse(Convert.ToString(grid.Rows[e.RowIndex].Cells[1].Value), out amount))
                return;
            ProductInStoreroom state = Product.AddNewStoreroom((Storeroom)grid.Rows[e.RowIndex].Tag);
            state.Amount = amount;
            IsChange = true;
            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }
    }
}
