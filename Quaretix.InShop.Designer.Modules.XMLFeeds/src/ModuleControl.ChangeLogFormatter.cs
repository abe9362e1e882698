/*
 * Turns change-log entries for global settings into localized one-line messages for the XML feeds
 * module. GetMessage reads the item's subsection code, key name and old and new values, translates
 * them through the LanguageManager given to the constructor, and fills the four placeholders of
 * the msgPropertyChanged template. Any other kind of log item yields null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks.ChangeLogging;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
    {
    public partial class ModuleControl : UserControl
        {
        private class ChangeLogFormatter : IChangeLogFormatter
            {
            /// <summary>
            /// May be null, in which case getText returns empty strings and every looked-up text in
            /// a message is empty.
            /// </summary>
            Quaretix.InShop.Designer.Languages.LanguageManager _LanguageManager;
            /// <summary>Konstruktor</summary>
            public ChangeLogFormatter(Quaretix.InShop.Designer.Languages.LanguageManager langManager)
                {
                _LanguageManager = langManager;
                }

            /// <summary>Vraci text hlasky (na ziskani textu se pouziva LanguageManager)</summary>
            private string getText(string key)
                {
                // Texts are read only once a language is selected, from the XMLFeeds group under
                // the ChangeLogFormatter. prefix, e.g. key "true" is read as
                // ChangeLogFormatter.true.
                if (_LanguageManager != null && _LanguageManager.SelectedLanguage != null)
                    return _LanguageManager.GetString("XMLFeeds", "ChangeLogFormatter." + key);
                return string.Empty;
                }

            /// <summary>Vraci textovy popis</summary>
            public string GetMessage(IChangeLogItem logItem)
                {
                if (logItem is GlobalSectionChangeLogItem)
                    {
                    GlobalSectionChangeLogItem item = logItem as GlobalSectionChangeLogItem;
                    string subsection = getText("Subsection." + item.SubSectionCode);
                    string keyname = getText(item.KeyName);
                    // A key name without a translation falls back to the raw KeyName, while the
                    // subsection text has no fallback and stays empty.
                    if (string.IsNullOrEmpty(keyname))
                        keyname = item.KeyName;
                    string prevValue = formatValue(logItem.PrevValue);
                    string newValue = formatValue(logItem.NewValue);

                    // Placeholder names compare ignoring case under the current culture.
                    Dictionary<string, string> templateValues = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                    templateValues.Add("subsection", subsection);
                    templateValues.Add("keyName", keyname);
                    templateValues.Add("prevValue", prevValue);
                    templateValues.Add("newValue", newValue);
                    return Quaretix.InShop.Misc.General.StringUtils.Format(getText("msgPropertyChanged"), templateValues);
                    }

                return null;
                }

            private string formatValue(object value)
                {
                // Null prints as empty and booleans print as the localized true or false texts, so
                // a flag switched from false to true shows those two texts instead of False and
                // True.
                if (value == null)
                    return string.Empty;
                else if (value is bool)
                    {
                    if ((bool)value)
                        return getText("true");
                    else
                        return getText("false");
                    }
                else
                    return value.ToString();
                }
            }
        }
    }
