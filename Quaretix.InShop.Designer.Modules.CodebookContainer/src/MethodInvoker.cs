/*
 * Routes host events to the codebook module. A selected content-tree node ID is mapped to the
 * codebook screen to show. Language, currency, refresh, selection and text-action notifications go
 * to the shared InstanceInfo.Instance and its ActiveCodebook. Most forwarding methods first check
 * that Instance, and usually ActiveCodebook, are non-null, so those calls do nothing when no
 * codebook is open. ContentTreeNodeSelected, LazyRefresh and the ShowCodebook overloads use
 * Instance without that check. DoAction parses textual commands that end in SelectItem.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using TreeItemInfo = Quaretix.InShop.Designer.Modules.Menu.TreeItemInfo;
using DockPanelInfo = Quaretix.InShop.Designer.Modules.Menu.DockPanelInfo;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Codebooks.Properties_;
using Quaretix.InShop.Designer.Codebooks.GDPR;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The class has no fields of its own; every method acts on state reached through InstanceInfo,
    /// mostly InstanceInfo.Instance.
    /// </summary>
    public class MethodInvoker : Actions.ModuleMethodInvoker
    {
        #region MethodInvoker impl

        /// <summary>
        /// The tree item's ItemID decides which codebook opens. Several IDs share a target, and any
        /// ID without a case falls to default, which opens the Languages codebook. A new tree node
        /// therefore needs its own case, or it will show languages.
        /// </summary>
        public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
        {
            int id = treeItemInfo.ItemID;
            #region Codebook identificators

            switch (id)
            {
                /* ###--------------------------###
                 * ### Countries/Stores         ###
                 * ###--------------------------### */
                #region Languages
                case 2001:
                    InstanceInfo.Instance.ShowLanguagesCodebook();
                    break;
                #endregion
                #region Countries
                case 2002:
                    InstanceInfo.Instance.ShowCountriesCodebook();
                    break;
                #endregion
                #region Currencies
                case 2003:
                    InstanceInfo.Instance.ShowCurrenciesCodebook();
                    break;
                #endregion
                /* ###--------------------------###
                 * ### Warehouse/supply         ###
                 * ###--------------------------### */
                #region Suppliers
                case 2004:
                    InstanceInfo.Instance.ShowSuppliersCodebook();
                    break;
                #endregion
                #region Manufacturers
                case 2005:
                    InstanceInfo.Instance.ShowManufacturersCodebook();
                    break;
                #endregion
                #region PriceLists
                // Both 500000 and 500000100 open the price lists codebook.
                case 500000:
                    InstanceInfo.Instance.ShowPriceListsCodebook();
                    break; 
                #endregion
                case 500000100: //## Price lists
                    InstanceInfo.Instance.ShowPriceListsCodebook();
                    break;
                /* ###--------------------------###
                 * ### VAT                      ###
                 * ###--------------------------### */
                #region VAT rates
                case 2007:
                    InstanceInfo.Instance.ShowVATRatesCodebook();
                    break; 
                #endregion
                /* ###--------------------------###
                 * ### Users and groups        ###
                 * ###--------------------------### */
                #region Account groups
                case 2008:
                    InstanceInfo.Instance.ShowAccountGroupsCodebook();
                    break; 
                #endregion
                /* ###--------------------------###
                 * ### Sales                    ###
                 * ###--------------------------### */
                #region Distribution methods
                case 600000200:
                    InstanceInfo.Instance.ShowDeliveryMethodsCodebook();
                    break;
                #endregion
                #region Packing boxes
                case 600000210:
                    // ShowGivenCodebook opens a codebook by its type, with an empty context and no
                    // parameters.
                    InstanceInfo.Instance.ShowGivenCodebook(typeof(PackingBoxesCodebook), String.Empty);
                    break;
                #endregion
                /* ###--------------------------###
                 * ###  Products                ###
                 * ###--------------------------### */
                #region Property groups
                case 111005:
                // 111005 and 111005100 both open property groups.
                case 111005100:
                    InstanceInfo.Instance.ShowPropertyGroupsCodebook();
                    break;
                #endregion
                #region Properties
                case 111005200:
                    InstanceInfo.Instance.ShowPropertiesCodebook();
                    break; 
                #endregion
                #region Storerooms
                case 111006:
                    InstanceInfo.Instance.ShowStoreroomsCodebook();
                    break; 
                #endregion
                #region Component groups
                case 200001:
                    InstanceInfo.Instance.ShowComponentGroupsCodebook();
                    break;
                #endregion
                #region Users with access
                case 111007:
                    InstanceInfo.Instance.ShowGivenCodebook(typeof(UsersWithAccessCodebook), String.Empty);
                    break;
                #endregion
                /* ###--------------------------###
                 * ### Marketing                ###
                 * ###--------------------------### */
                #region Payment methods
                case 600000100:
                    InstanceInfo.Instance.ShowPaymentsCodebook();
                    break;
                #endregion
                /* ###--------------------------###
                 * ### Configuration            ###
                 * ###--------------------------### */
                #region Legal title codebook
                case 888000100:
                    InstanceInfo.Instance.ShowLegalTitlesCodebook();
                    break;
                #endregion
                #region GDPR - result of processing
                case 888000200:
                    InstanceInfo.Instance.ShowGivenCodebook(typeof(ProcessingReasonKindCodebook), String.Empty);
                    break;
                #endregion
                // This case opens no codebook. It follows the "settings-gdpr" link through
                // InstanceInfo.Invoker and sets ModuleHidden on the passed tree item, so the
                // caller sees the flag after return.
                case 888000000: //## GDPR
                    InstanceInfo.Invoker.FollowLink("settings-gdpr");
                    treeItemInfo.ModuleHidden = true;
                    break;
                default:
                    InstanceInfo.Instance.ShowLanguagesCodebook();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// When the module is visible, every codebook refreshes at once. Otherwise only
        /// RefreshRequired is set, leaving the refresh to code that reads that flag later.
        /// </summary>
        public void LazyRefresh()
        {
            //## po zobrazeni zkontroluj jestli se nema nektery ciselnik obnovit
            if (InstanceInfo.Instance.Visible)
                InstanceInfo.Instance.RefreshAllCodebooks();
            else
                InstanceInfo.Instance.RefreshRequired = true;
        }

        /// <summary>
        /// Menu clicks and all dock panel events are accepted and ignored.
        /// </summary>
        public void OnMenuItemClick(Menu.MenuItemInfo menuItemInfo) { }

        public void OnDockPanelShow(DockPanelInfo dpi) { }
        public void OnDockPanelHide(DockPanelInfo dpi) { }
        public void OnDockPanelClosed(DockPanelInfo dpi) { }
        public void OnDockPanelReopened(DockPanelInfo dpi) { }
        public void OnDockPanelPinnedUp(DockPanelInfo dpi) { }

        /// <summary>
        /// The language argument is not used; the active codebook gets
        /// InstanceInfo.Infrastructure.ActiveLanguage as it is at call time.
        /// </summary>
        public void ActiveLanguageChanged(Quaretix.InShop.BusinessLayer.Language language)
        {
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.ActiveCodebook != null))
            {
                InstanceInfo.Instance.ActiveCodebook.ActiveLanguageChanged(
                    InstanceInfo.Infrastructure.ActiveLanguage
                );
            }
        }

        /// <summary>
        /// As with language, the currency argument is not used; the active codebook gets
        /// InstanceInfo.Infrastructure.DefaultCurrency.
        /// </summary>
        public void DefaultCurrencyChanged(Quaretix.InShop.BusinessLayer.Currency currency)
        {
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.ActiveCodebook != null))
            {
                InstanceInfo.Instance.ActiveCodebook.DefaultCurrencyChanged(
                    InstanceInfo.Infrastructure.DefaultCurrency
                );
            }
        }


        /// <summary>
        /// Only the grid of the currently active codebook is refreshed, not other open codebooks.
        /// </summary>
        public void Refresh()
        {
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.ActiveCodebook != null))
            {
                InstanceInfo.Instance.ActiveCodebook.RefreshGrid();
            }
        }

        /// <summary>
        /// Semicolons are first turned into commas, so both work as separators. For example, "A;
        /// B,C" becomes "A", " B", "C", and each name is trimmed before RefreshCodebook. A trailing
        /// separator yields an empty name that is still passed on. codebooks must be non-null when
        /// Instance exists.
        /// </summary>
        public void Refresh(string codebooks)
        {
            if (InstanceInfo.Instance != null)
            {
                string[] cbks = codebooks.Replace(';', ',').Split(',');
                foreach (string cbk in cbks)
                    InstanceInfo.Instance.RefreshCodebook(cbk.Trim());
            }
        }


        /// <summary>
        /// Selects the item with this ID in the active codebook's view; with no active codebook the
        /// call does nothing.
        /// </summary>
        public void SelectItem(int id)
        {
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.ActiveCodebook != null))
            {
                InstanceInfo.Instance.ActiveCodebook.SelectItem(id);
            }
        }


        public void DoAction(string action)
        {
            // Pending window messages are processed before every action, including each recursive
            // call for a segment.
            Application.DoEvents();
            // A compound command is split on ';' and each part runs through DoAction in order. For
            // example, "select:12;show:15" selects 12 and then 15.
            if (action.Contains(";"))
            {
                try
                {
                    string[] actions = action.Split(';');
                    foreach (string act in actions)
                    {
                        DoAction(act);
                    }
                }
                finally { }
            }
            else
            {
                // A single command has the form name:argument. Only the first two colon parts
                // count, so "select:42:x" gives arg "42", and a command without a colon gets an
                // empty arg.
                string[] values = action.Split(':');
                string actName = values[0];
                string arg = String.Empty;
                if (values.Length > 1)
                    arg = values[1];
                // Names are compared in lower case, so "Select" and "SHOW" match.
                switch (actName.ToLower())
                {
                    // "select" and "show" both select the item. A non-numeric argument, an empty
                    // segment such as one from "a;;b", or an unknown name does nothing.
                    case "select":
                    case "show":
                        int itemId;
                        if (Int32.TryParse(arg, out itemId))
                            SelectItem(itemId);
                        break;
                }
            }
        }

        /// <summary>
        /// Passed on only when the module instance exists.
        /// </summary>
        public void AgendsStatusUpdated()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.AgendsStatusUpdated();
        }

        /// <summary>
        /// The type, context and parameters go straight to ShowGivenCodebook, without the Instance
        /// null check the forwarding methods above use.
        /// </summary>
        public void ShowCodebook(Type codebookType, string context, params CodebookParameter[] parameters)
        {
            InstanceInfo.Instance.ShowGivenCodebook(codebookType, context, parameters);
        }

        /// <summary>Zobrazit ciselnik bez udaneho dodaneho kontextu</summary>
        public void ShowCodebook(Type codebookType)
        {
            // Same as the other overload with an empty context and no parameters.
            InstanceInfo.Instance.ShowGivenCodebook(codebookType, String.Empty);
        }
        
        /// <summary>
        /// A new PropertySelector is created on each call; nothing is cached or shared between
        /// callers.
        /// </summary>
        public IPropertySelector GetPropertySelect()
        {
            return new PropertySelector();
        }

        #endregion
    }
}
