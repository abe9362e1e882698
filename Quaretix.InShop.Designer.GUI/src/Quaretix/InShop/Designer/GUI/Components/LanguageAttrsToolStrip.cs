using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The language strip of an editor of texts by language: a list of the languages an item has
    /// texts in (a collection of language attributes, each with IDLanguage and Language), and
    /// buttons to add and delete a language. The editor reads the selected language and takes
    /// the attributes of it from its collection (GetLanguageAttribute). OnLanguageChanged is
    /// raised when the user selects another language.
    /// </summary>
    public class LanguageAttrsToolStrip : ToolStrip
    {
        public event EventHandler OnLanguageChanged;
        public event EventHandler OnAddLanguageClicked;
        public event EventHandler OnDeleteLanguageClicked;

        private readonly ToolStripLabel label = new ToolStripLabel();
        private readonly ToolStripComboBox comboLanguages = new ToolStripComboBox();
        private readonly ToolStripButton btnAdd = new ToolStripButton("+");
        private readonly ToolStripButton btnDelete = new ToolStripButton("-");
        private readonly List<Language> languages = new List<Language>();
        private bool updating;

        public LanguageAttrsToolStrip()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            comboLanguages.DropDownStyle = ComboBoxStyle.DropDownList;
            comboLanguages.SelectedIndexChanged += delegate
            {
                if (!updating && OnLanguageChanged != null)
                    OnLanguageChanged(this, EventArgs.Empty);
            };
            btnAdd.Click += delegate
            {
                if (OnAddLanguageClicked != null)
                    OnAddLanguageClicked(this, EventArgs.Empty);
            };
            btnDelete.Click += delegate
            {
                if (OnDeleteLanguageClicked != null)
                    OnDeleteLanguageClicked(this, EventArgs.Empty);
            };
            Items.AddRange(new ToolStripItem[] { label, comboLanguages, btnAdd, btnDelete });
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// The languages listed, in the order of the list.
        /// </summary>
        public List<Language> Languages
        {
            get { return new List<Language>(languages); }
        }

        public int ComboBoxSelectedIndex
        {
            get { return comboLanguages.SelectedIndex; }
        }

        /// <summary>
        /// Lists the languages of the attributes; the language selected stays selected when it is
        /// still there, else the active language, else the first one.
        /// </summary>
        public void RefreshLanguages(BasicCollection languageAttrs)
        {
            int selectedID = GetSelectedLanguageID();
            updating = true;
            try
            {
                languages.Clear();
                comboLanguages.Items.Clear();
                for (int i = 0; i < languageAttrs.Count; i++)
                {
                    Language language = ((BaseBusinessObject)languageAttrs[i]).GetValue("Language") as Language;
                    if (language == null || languages.Exists(l => l.IDLanguage == language.IDLanguage))
                        continue;
                    languages.Add(language);
                    comboLanguages.Items.Add(language.Name);
                }
                int index = languages.FindIndex(l => l.IDLanguage == selectedID);
                if (index < 0 && Infrastructure != null && Infrastructure.ActiveLanguage != null)
                    index = languages.FindIndex(l => l.IDLanguage == Infrastructure.ActiveLanguage.IDLanguage);
                if (index < 0 && languages.Count > 0)
                    index = 0;
                comboLanguages.SelectedIndex = index;
                btnDelete.Enabled = languages.Count > 0;
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// The id of the selected language, -1 when none is.
        /// </summary>
        public int GetSelectedLanguageID()
        {
            Language language = GetSelectedLanguage();
            return language == null ? -1 : language.IDLanguage;
        }

        public Language GetSelectedLanguage()
        {
            int index = comboLanguages.SelectedIndex;
            return index >= 0 && index < languages.Count ? languages[index] : null;
        }

        public bool LanguageExists(int idLanguage)
        {
            return languages.Exists(l => l.IDLanguage == idLanguage);
        }

        /// <summary>
        /// Selects the language without raising OnLanguageChanged.
        /// </summary>
        public void SelectLanguage(int idLanguage)
        {
            updating = true;
            try
            {
                comboLanguages.SelectedIndex = languages.FindIndex(l => l.IDLanguage == idLanguage);
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// The attributes of the language in the collection, null when it has none.
        /// </summary>
        public BaseBusinessObject GetLanguageAttribute(BasicCollection languageAttrs, int idLanguage)
        {
            for (int i = 0; i < languageAttrs.Count; i++)
            {
                BaseBusinessObject attrs = (BaseBusinessObject)languageAttrs[i];
                if (Convert.ToInt32(attrs.GetValue("IDLanguage")) == idLanguage)
                    return attrs;
            }
            return null;
        }
    }
}
