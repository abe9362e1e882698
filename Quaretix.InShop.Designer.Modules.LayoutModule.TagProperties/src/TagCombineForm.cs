using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// A tag group's settings together with a group of user texts (TagGroupFormHelper's
    /// ShowFormWithTexts and ShowTextGroupForm); values and texts are saved as they are changed.
    /// </summary>
    public partial class TagCombineForm : Form
    {
        public TagCombineForm()
        {
            InitializeComponent();
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// The tags of tagGroup with the texts of textGroup; a non-empty caption replaces the
        /// default title.
        /// </summary>
        public void UpdateGui(string tagGroup, string caption, string textGroup)
        {
            SetCaption(caption);
            tagGroupControl1.Infrastructure = Infrastructure;
            tagGroupControl1.InfoPanel = infoPanel1;
            tagGroupControl1.TagGroupID = tagGroup;
            tagGroupControl1.LoadTags();
            textGroupControl1.TextGroupID = textGroup;
            textGroupControl1.LoadTexts();
            ThemeColorManager.ThemeForm(this);
        }

        /// <summary>
        /// As above with only the tag of that name shown.
        /// </summary>
        public void UpdateGui(string tagGroup, string tag, string caption, string textGroup)
        {
            UpdateGui(tagGroup, caption, textGroup);
            tagGroupControl1.SelectTag(tag);
            tagGroupControl1.HideTags();
        }

        /// <summary>
        /// As above with the description in the info panel.
        /// </summary>
        public void UpdateGui(string tagGroup, string tag, string caption, string textGroup, string description)
        {
            UpdateGui(tagGroup, tag, caption, textGroup);
            tagGroupControl1.FixedInfoText = description;
            infoPanel1.Text = description;
        }

        /// <summary>
        /// Only the texts of the group.
        /// </summary>
        public void UpdateGui(string caption, Quaretix.InShop.LayoutModule.TextGroup textGroup)
        {
            SetCaption(caption);
            tagGroupControl1.Visible = false;
            splitter1.Visible = false;
            textGroupControl1.TextGroup = textGroup;
            ThemeColorManager.ThemeForm(this);
        }

        private void SetCaption(string caption)
        {
            Text = string.IsNullOrEmpty(caption) ? Infrastructure.LanguageManager.GetString(ShopLanguageSection.TagFormCaption_Default) : caption;
            button1.Text = Infrastructure.LanguageManager.GetString(ShopLanguageSection.BarClose);
        }
    }
}
