/*
 * List of wizard pages that announces structural changes made through its own methods with
 * ListUpdated, and relays page state changes with PageStateChanged. Add, Insert, Remove and
 * RemoveAt hide the List versions with new, so calls made through a List<IWizzardItem> reference
 * skip the notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    #region class WizardPagesList
    public class WizardPagesList : List<IWizzardItem>
    {
        /// <summary>
        /// Only Add links the page back to this list and forwards its StateChanged; Insert and
        /// InsertRange do neither.
        /// </summary>
        public new void Add(IWizzardItem page)
        {
            base.Add(page);
            //Zajistit, aby "stranka" mela odkaz na svoji kolekci
            page.Pages = this;
            page.StateChanged += new System.EventHandler(Page_StateChanged);
            if (ListUpdated != null)
                ListUpdated(this, EventArgs.Empty);
        }

        public new void Insert(int index, IWizzardItem page)
        {
            base.Insert(index, page);
            if (ListUpdated != null)
                ListUpdated(this, EventArgs.Empty);
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            if (ListUpdated != null)
                ListUpdated(this, EventArgs.Empty);
        }

        public new void Remove(IWizzardItem item)
        {
            base.Remove(item);
            if (ListUpdated != null)
                ListUpdated(this, EventArgs.Empty);
        }

        private void Page_StateChanged(object sender, System.EventArgs e)
        {
            if (PageStateChanged != null)
                PageStateChanged(sender, e);
        }

        public event EventHandler PageStateChanged;

        public event EventHandler ListUpdated;

        /// <summary>
        /// Keeps the given order at consecutive positions: index 2 with [A, B] puts A at 2 and B at
        /// 3. Raises one ListUpdated per batch, and nothing for null or empty input.
        /// </summary>
        public void InsertRange(int index, List<IWizzardItem> addPages)
        {
            if (addPages == null || addPages.Count == 0) return;
            foreach (var item in addPages)
            {
                base.Insert(index, item);
                index++;
            }
            if (ListUpdated != null)
                ListUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes each listed page, then raises a single ListUpdated; null or empty input raises
        /// nothing.
        /// </summary>
        internal void Remove(List<IWizzardItem> removePages)
        {
            if (removePages == null || removePages.Count == 0) return;
            foreach (var item in removePages)
            {
                base.Remove(item);
            }
            if (ListUpdated != null)
                ListUpdated(this, EventArgs.Empty);
        }

    }
    #endregion
}
