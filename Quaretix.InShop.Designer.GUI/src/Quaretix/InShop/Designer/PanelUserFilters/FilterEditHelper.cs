using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.PanelUserFilters
{
    /// <summary>
    /// Creates and edits a user filter of a module's list in the filter dialog and saves it through
    /// the Designer's FilterManager.
    /// </summary>
    public static class FilterEditHelper
    {
        /// <summary>
        /// Edits the filter; true when the user saved it.
        /// </summary>
        public static bool EditFilter(DesignerInfrastructure infrastructure, Guid moduleID, Filter filter)
        {
            FilterManager manager = GetManager(infrastructure);
            using (FilterEditForm form = new FilterEditForm(infrastructure, manager.GetConstraints(moduleID), filter, false))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                form.ApplyTo(filter);
                filter.ModuleID = moduleID;
                manager.SaveFilter(filter);
                return true;
            }
        }

        /// <summary>
        /// A new filter of the module named after its number (index), saved; null when the user
        /// cancels. enabled: whether the user asked to turn it on at once.
        /// </summary>
        public static Filter CreateFilter(DesignerInfrastructure infrastructure, Guid moduleID, int index, bool fastAllowed, out bool enabled)
        {
            enabled = false;
            FilterManager manager = GetManager(infrastructure);
            Filter filter = new Filter();
            filter.ModuleID = moduleID;
            string name = infrastructure.LanguageManager.GetString("Normal", "FilterEditHelper.NewFilterName");
            filter.Name = string.Format(string.IsNullOrEmpty(name) ? "Filtr {0}" : name, index);
            using (FilterEditForm form = new FilterEditForm(infrastructure, manager.GetConstraints(moduleID), filter, fastAllowed))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
                form.ApplyTo(filter);
                enabled = form.EnableFilter;
                manager.SaveFilter(filter);
                return filter;
            }
        }

        /// <summary>
        /// A new filter of the module (a fast one allowed), saved; null when the user cancels.
        /// </summary>
        public static Filter CreateFilter(DesignerInfrastructure infrastructure, Guid moduleID, int index)
        {
            bool enabled;
            return CreateFilter(infrastructure, moduleID, index, true, out enabled);
        }

        private static FilterManager GetManager(DesignerInfrastructure infrastructure)
        {
            FilterManager manager = (FilterManager)infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
            if (manager == null)
            {
                manager = new FilterManager(infrastructure);
                infrastructure.SetObjectToHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager, manager);
            }
            return manager;
        }
    }
}
