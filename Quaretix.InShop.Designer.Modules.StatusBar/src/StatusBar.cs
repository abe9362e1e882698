/*
 * Exposes the status bar as a designer module that other modules drive by method name. The host
 * calls InitInfrastructure to store shared references in InstanceInfo, then CreatingInstance to
 * build the StatusBarControl, then Show to place its strip. InvokeMethod forwards each call to a
 * new StatusBarMethodInvoker, which acts on that control through InstanceInfo. Status text works
 * as a stack: ShowTempStatus pushes the current item and shows a new one, and RestoreStatus pops
 * back to the newest unexpired item. SetMainStatusInfo changes the main text without removing a
 * temporary message shown on top of it.
 */
namespace Quaretix.InShop.Designer.Modules
{
    using System;
    using System.CodeDom;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Resources;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.Designer.Modules.Actions;

    public class StatusBar : IDesignerModule
    {
        /// <summary>
        /// Has no state of its own and reads and writes everything through InstanceInfo. Most
        /// members use InstanceInfo.Instance unchecked and need CreatingInstance to have run; only
        /// the language, currency, version and licence members test it for null.
        /// </summary>
        public class StatusBarMethodInvoker : ModuleMethodInvoker
        {
            /// <summary>
            /// The count picks one of four localized texts: zero or less, exactly one, 2 to 4, and
            /// 5 or more. The last two insert the count grouped by thousands. When more than one
            /// record is selected, a selection text with that count is appended after a space; for
            /// example, value 12 and selectedCount 3 give the 5-or-more text for "12", then the
            /// selection text for "3".
            /// </summary>
            public void ShowRecordsCount(int value, int selectedCount)
            {
                if (selectedCount <= 1)
                {
                    string shownText = string.Empty;

                    if (value <= 0)
                        shownText = InstanceInfo.Infrastructure.LanguageManager.GetString(0x2c);
                    else if (value == 1)
                    {
                        shownText = InstanceInfo.Infrastructure.LanguageManager.GetString(0x2d);
                    }
                    else if ((value > 1) && (value < 5))
                    {
                        shownText = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x2e), value.ToString("#,##0."));
                    }
                    else
                    {
                        shownText = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x2f), value.ToString("#,##0."));
                    }

                    this.SetMainStatusInfo(shownText);
                }
                else
                {
                    string shownText;
                    if (value <= 0)
                        shownText = InstanceInfo.Infrastructure.LanguageManager.GetString(0x2c);
                    else if (value == 1)
                    {
                        shownText = InstanceInfo.Infrastructure.LanguageManager.GetString(0x2d);
                    }
                    else if ((value > 1) && (value < 5))
                    {
                        shownText = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x2e), value.ToString("#,##0."));
                    }
                    else
                    {
                        shownText = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x2f), value.ToString("#,##0."));
                    }

                    this.SetMainStatusInfo(shownText + " " + string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x30), selectedCount.ToString("#,##0.")));
                }
            }

            /// <summary>
            /// Does the same for filtered lists: getShownMessage builds the text from the visible
            /// and total counts, and the selection suffix is added only when selectedCount exceeds
            /// 1.
            /// </summary>
            public void ShowRecordsCount(int visibleCount, int fullCount, int selectedCount)
            {
                if (selectedCount <= 1)
                {
                    this.SetMainStatusInfo(this.getShownMessage(visibleCount, fullCount));
                }
                else
                {
                    string text = this.getShownMessage(visibleCount, fullCount);
                    this.SetMainStatusInfo(text + " " + string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x30), selectedCount.ToString("#,##0.")));
                }
            }

            /// <summary>
            /// fullCount is tested first: zero or less and exactly 1 each have a fixed text. When
            /// every record is visible, counts of 2 to 4 use the plain-count text, and larger
            /// counts pass both numbers to the 5-or-more text. When only part is visible, there are
            /// three texts: one for 1 visible, one for 2 to 4 visible, and one for every other
            /// visible count, including 0. For example, visibleCount 3 and fullCount 10 give the
            /// 2-to-4 partial text with "3" and "10".
            /// </summary>
            private string getShownMessage(int visibleCount, int fullCount)
            {
                string text = string.Empty;
                if (fullCount <= 0)
                    text = InstanceInfo.Infrastructure.LanguageManager.GetString(0x2c);
                else if (fullCount == 1)
                {
                    text = InstanceInfo.Infrastructure.LanguageManager.GetString(0x2d);
                }
                else if (visibleCount == fullCount)
                {
                    if ((visibleCount > 1) && (visibleCount < 5))
                    {
                        text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x2e), visibleCount.ToString("#,##0."));
                    }
                    else
                    {
                        text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x2f), visibleCount.ToString("#,##0."), fullCount.ToString("#,##0."));
                    }
                }
                else if (visibleCount == 1)
                {
                    text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x37), fullCount.ToString("#,##0."));
                }
                else if ((visibleCount > 1) && (visibleCount < 5))
                {
                    text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x36), visibleCount.ToString("#,##0."), fullCount.ToString("#,##0."));
                }
                else
                {
                    text = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(0x35), visibleCount.ToString("#,##0."), fullCount.ToString("#,##0."));
                }

                return text;
            }

            /// <summary>
            /// Expired entries popped on the way are discarded, and a null entry ends the search.
            /// If nothing usable remains, DefaultStatus is shown with no timeout. A restored item
            /// goes through UpdateStatusLabelInfo, which makes a new StatusItem, so its timeout
            /// counts again from now.
            /// </summary>
            public void RestoreStatus()
            {
                if (InstanceInfo.Instance.History.Count > 0)
                {
                    while (InstanceInfo.Instance.History.Count > 0)
                    {
                        StatusItem item = InstanceInfo.Instance.History.Pop();
                        if (item == null)
                        {
                            break;
                        }
                        if (!item.Timeouted())
                        {
                            InstanceInfo.Instance.CurrentItem = item;
                            this.UpdateStatusLabelInfo(item.Text, item.Timeout);
                            return;
                        }
                    }
                }

                this.UpdateStatusLabelInfo(InstanceInfo.Instance.DefaultStatus, -1);
            }

            public void ShowTempStatus(string tempText)
            {
                this.ShowTempStatus(tempText, -1);
            }

            /// <summary>
            /// The item on screen is pushed first so that RestoreStatus or the timer can bring it
            /// back. A timeout of -1, which the one-argument overload passes, never expires; a
            /// positive value is in seconds and starts the timer.
            /// </summary>
            public void ShowTempStatus(string tempText, int timeout)
            {
                if (InstanceInfo.Instance.CurrentItem != null)
                    InstanceInfo.Instance.History.Push(InstanceInfo.Instance.CurrentItem);

                this.UpdateStatusLabelInfo(tempText, timeout);
            }

            /// <summary>
            /// Clearing History and stopping the timer first means no earlier pushed or timed text
            /// can reappear over this one.
            /// </summary>
            public void UpdateStatusLabelInfo(string itemValue)
            {
                InstanceInfo.Instance.ResetHistory();
                this.UpdateStatusLabelInfo(itemValue, -1);
            }

            /// <summary>
            /// A non-empty History means a temporary message is showing. In that case the text goes
            /// into the History entry that is restored next, instead of replacing what is on
            /// screen.
            /// </summary>
            public void SetMainStatusInfo(string text)
            {
                if (InstanceInfo.Instance.History.Count == 0)
                    this.UpdateStatusLabelInfo(text, -1);
                else
                    InstanceInfo.Instance.SetMainStatusItem(text);
            }

            /// <summary>
            /// Label width is the measured text width, truncated, plus 5, with a minimum of 200.
            /// For example, text measuring 150.7 px gives 155 and so 200, and text measuring 310.2
            /// px gives 315. Only a positive timeout starts the timer.
            /// </summary>
            private void UpdateStatusLabelInfo(string itemValue, int timeout)
            {
                InstanceInfo.Instance.StatusLabelInfo.Text = itemValue;
                InstanceInfo.Instance.CurrentItem = new StatusItem(itemValue, timeout);
                int labelWidth = ((int) InstanceInfo.Instance.CreateGraphics().MeasureString(itemValue, InstanceInfo.Instance.StatusLabelInfo.Font).Width) + 5;
                InstanceInfo.Instance.StatusLabelInfo.Width = (labelWidth <= 200) ? 200 : InstanceInfo.Instance.StatusLabelInfo.Width = labelWidth;
                InstanceInfo.Instance.StatusLabelInfo.Invalidate();
                InstanceInfo.Instance.Invalidate();
                if (timeout > 0)
                    InstanceInfo.Instance.RunTimer();
            }

            public void UpdateStatusLabelUserName(string itemValue)
            {
                InstanceInfo.Instance.StatusLabelUserName.Text = itemValue;
                InstanceInfo.Instance.StatusLabelUserName.Invalidate();
                InstanceInfo.Instance.Invalidate();
            }

            public void UpdateStatusLabelWarehouse(string itemValue)
            {
                InstanceInfo.Instance.StatusLabelWarehouse.Text = itemValue;
                InstanceInfo.Instance.StatusLabelWarehouse.Invalidate();
            }

            public void UpdateStatusLabelShopName(string itemValue)
            {
                InstanceInfo.Instance.StatusLabelShopName.Text = itemValue;
                InstanceInfo.Instance.StatusLabelShopName.Invalidate();
            }

            /// <summary>
            /// Rebuilds the language drop-down and marks the active entry again. Does nothing while
            /// no control exists.
            /// </summary>
            public void ActiveLanguageChanged(Language language)
            {
                if (InstanceInfo.Instance != null)
                {
                    InstanceInfo.Instance.ShowLanguages();
                    InstanceInfo.Instance.UpdateSelectedLanguages();
                }
            }

            public void RefreshLanguages()
            {
                if (InstanceInfo.Instance != null)
                {
                    InstanceInfo.Instance.ShowLanguages();
                    InstanceInfo.Instance.UpdateSelectedLanguages();
                }
            }

            public void DefaultCurrencyChanged()
            {
                if (InstanceInfo.Instance != null)
                {
                    InstanceInfo.Instance.ShowDefaultCurrency();
                }
            }

            public void UpdateStatusLabelVersion(string itemValue)
            {
                if (InstanceInfo.Instance != null)
                {
                    InstanceInfo.Instance.StatusLabelVersion.Text = itemValue;
                }
            }

            public void UpdateStatusLabelLicence(string itemValue)
            {
                if (InstanceInfo.Instance != null)
                {
                    InstanceInfo.Instance.StatusLabelLicense.Text = itemValue;
                }
            }
        }

        public Guid ModuleUniqueID
        {
            get
            {
                return new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}");
            }
        }

        public string ModuleName
        {
            get
            {
                return "StatusBar";
            }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get
            {
                return DesignerModuleInstanceType.Unique;
            }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get
            {
                return DesignerModuleLayoutType.BottomPanel;
            }
        }

        /// <summary>
        /// Null before CreatingInstance and after DisposingInstance.
        /// </summary>
        public UserControl ClientInstance
        {
            get
            {
                if (InstanceInfo.Instance == null)
                    return null;
                return InstanceInfo.Instance;
            }
        }

        public bool CanDispose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The status bar adds no menu, tree or toolbar entries.
        /// </summary>
        public void CreateMenuItems(Quaretix.InShop.Designer.Modules.Menu.MenuItems menuItems)
        {
        }

        public void CreateTreeItems(Quaretix.InShop.Designer.Modules.Menu.TreeItems treeItems)
        {
        }

        public void CreateToolBars(Quaretix.InShop.Designer.Modules.Menu.ToolBars toolBars)
        {
        }

        /// <summary>
        /// Must run before CreatingInstance, because the StatusBarControl constructor reads
        /// InstanceInfo.Infrastructure.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public bool CreatingInstance()
        {
            InstanceInfo.Instance = new StatusBarControl();
            return true;
        }

        /// <summary>
        /// Only the StatusStrip is added to the client area, so WinForms moves it out of the
        /// StatusBarControl into the host.
        /// </summary>
        public bool Show(ScrollableControl clientArea)
        {
            clientArea.Controls.Add(InstanceInfo.Instance.StatusStrip);
            return true;
        }

        /// <summary>
        /// The strip is disposed on its own because, once Show has moved it, disposing the control
        /// no longer reaches it. Clearing Instance makes ClientInstance return null and the
        /// null-checked invoker members do nothing.
        /// </summary>
        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                lock (InstanceInfo.Instance)
                {
                    InstanceInfo.Instance.StatusStrip.Dispose();
                    InstanceInfo.Instance.Dispose();
                    InstanceInfo.Instance = null;
                }
            }

            return true;
        }

        /// <summary>
        /// A new invoker per call works because all status state lives in InstanceInfo.
        /// </summary>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return new StatusBarMethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
