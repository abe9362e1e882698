using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The product filters of a rights holder (Owner; e.g. the default filters for all customers)
    /// as a list whose check marks turn each filter on or off; the changes stay in Filters until
    /// the caller saves them.
    /// </summary>
    public class FiltersForRightsHolderControl : UserControl
    {
        private readonly CheckedListBox lbFilters = new CheckedListBox();
        private FilterForRightsHolderCollection filters;
        private bool loading;

        public FiltersForRightsHolderControl()
        {
            lbFilters.Name = "lbFilters";
            lbFilters.Dock = DockStyle.Fill;
            lbFilters.CheckOnClick = true;
            lbFilters.ItemCheck += lbFilters_ItemCheck;
            Controls.Add(lbFilters);
            Size = new System.Drawing.Size(260, 180);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>The rights holder the filters belong to.</summary>
        public RightsHolder Owner { get; set; }

        /// <summary>Whether an edit is going on (the popup then stays open).</summary>
        public bool Editing { get; private set; }

        public FilterForRightsHolderCollection Filters
        {
            get { return filters; }
            set
            {
                filters = value;
                loading = true;
                try
                {
                    lbFilters.Items.Clear();
                    if (filters != null)
                        for (int i = 0; i < filters.Count; i++)
                        {
                            FilterForRightsHolder filter = (FilterForRightsHolder)filters[i];
                            lbFilters.Items.Add(string.IsNullOrEmpty(filter.Name) ? filter.IDFilter.ToString() : filter.Name, filter.Enabled);
                        }
                }
                finally
                {
                    loading = false;
                }
            }
        }

        private void lbFilters_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (loading || filters == null || e.Index >= filters.Count)
                return;
            ((FilterForRightsHolder)filters[e.Index]).Enabled = e.NewValue == CheckState.Checked;
        }
    }
}
