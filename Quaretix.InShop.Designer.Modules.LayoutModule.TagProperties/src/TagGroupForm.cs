/*
 * Builds and shows a modal dialog for editing one tag group. Each UpdateGui call creates a new
 * TagGroupControl in the fill panel, passes it the infrastructure and the form's info panel, loads
 * the group's tags and then applies the theme. The three-argument UpdateGui first runs the
 * two-argument one and then selects one tag and hides the tag list. Each static method of
 * TagGroupFormHelper creates a form and sets Infrastructure from InstanceInfo before calling
 * UpdateGui, which reads that property straight away, and then shows the form with ShowDialog. The
 * TextGroup variants do the same with TagCombineForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
	/// <summary>
	/// Zobrazeni formulare pro nastaveni pouze skupiny		
	/// </summary>
	public partial class TagGroupForm : Form
    {
        /// <summary>
        /// Stays null until a caller sets it, and UpdateGui dereferences it at once, so it must be
        /// set before UpdateGui is called.
        /// </summary>
        DesignerInfrastructure _Infrastructure = null;
        public DesignerInfrastructure Infrastructure
        {
            get { return _Infrastructure; }
            set { _Infrastructure = value; }
        }
         
        TagGroupControl tgc = null;


        public TagGroupForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The panel is cleared first so that calling this again replaces the earlier control
        /// instead of adding a second one. The title starts as the localized default and is
        /// overwritten only by a non-empty caption, so a null or "" caption keeps the default.
        /// </summary>
        public void UpdateGui(string tagGroup, string caption)
        {
            this.Text = _Infrastructure.LanguageManager.GetString(ShopLanguageSection.TagFormCaption_Default);

            panel.Controls.Clear();

            tgc = new TagGroupControl();
            tgc.Infrastructure = Infrastructure;
            tgc.InfoPanel = infoPanel1;
            tgc.Dock = DockStyle.Fill;
            panel.Controls.Add(tgc);

            tgc.TagGroupID = tagGroup;
            tgc.LoadTags();

            // The Close button text is looked up through InstanceInfo.Infrastructure, not through
            // this form's Infrastructure property.
            button1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(ShopLanguageSection.BarClose);

            if (!string.IsNullOrEmpty(caption))
                this.Text = caption;

            // Theming runs after the new control has been added to the form's control tree.
            ThemeColorManager.ThemeForm(this);
        }


        /// <summary>
        /// Returns the control made by the latest UpdateGui call, and null before the first one.
        /// </summary>
        public TagGroupControl userControl { get { return tgc; } }

        public void UpdateGui(string tagGroup, string tag, string caption)
        {
            UpdateGui(tagGroup, caption);

            // This must come after UpdateGui, because only that call creates tgc.
            tgc.SelectTag(tag);
            tgc.HideTags();
        }
    }


    public class TagGroupFormHelper
    {
        public static void ShowForm(string TagGroup, string tag, string Caption)
        {
            TagGroupForm frm = new TagGroupForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(TagGroup, tag, Caption);
            frm.ShowDialog();
        }

        /// <summary>
        /// The switch strip appears only when two or more tags are passed, so with one tag or none
        /// it stays hidden. Each requested tag is matched against the group's tag names with
        /// ToLower on both sides. A match adds one button, an unmatched tag adds none, and the
        /// break stops at the first match. Example: Tags {"Header","Footer","Logo"} against a group
        /// that holds header and footer gives two buttons. TagLabels is read at the same index as
        /// Tags, so it must be at least as long.
        /// </summary>
        public static void ShowForm(string TagGroup, string tag, string Caption, string[] Tags, string[] TagLabels)
        {
            TagGroupForm frm = new TagGroupForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(TagGroup, tag, Caption);

            if (Tags != null
                && Tags.Length > 1)
            {
                frm.userControl.TagSwitch.Visible = true;

                for (int i = 0; i < Tags.Length; i++)
                {
                    string lowerTag = Tags[i].ToLower();
                    for (int j = 0; j < frm.userControl.TagGroups.Tags.Count; j++)
                    {
                        if (frm.userControl.TagGroups.Tags[j].Name.ToLower() == lowerTag)
                        {
                            ToolStripButton btn = new ToolStripButton(TagLabels[i]);
                            btn.Click += frm.userControl.btnTagSelect_Click;
                            btn.Image = Resources.book;
                            // The button keeps the caller's original spelling of the tag, not the
                            // lower-cased form, for btnTagSelect_Click to use.
                            btn.Tag = Tags[i];
                            frm.userControl.TagSwitch.Items.Add(btn);
                            break;
                        }
                    }
                }
            }

            frm.ShowDialog();

        }

        /// <summary>
        /// Unlike the overloads that take a tag, this one selects no tag and does not call
        /// HideTags.
        /// </summary>
        public static void ShowForm(string TagGroup, string Caption)
        {
            Modules.LayoutModule.TagProperties.TagGroupForm frm = new Modules.LayoutModule.TagProperties.TagGroupForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(TagGroup, Caption);
            frm.ShowDialog();
        }

        public static void ShowFormWithTexts(string TagGroup, string Caption, string TextGroup)
        {
            Modules.LayoutModule.TagProperties.TagCombineForm frm = new TagCombineForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(TagGroup, Caption, TextGroup);
            frm.ShowDialog();
        }

        public static void ShowFormWithTexts(string TagGroup, string Tag, string Caption, string TextGroup)
        {
            Modules.LayoutModule.TagProperties.TagCombineForm frm = new TagCombineForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(TagGroup, Tag, Caption, TextGroup);
            frm.ShowDialog();
        }

        public static void ShowFormWithTexts(string TagGroup, string Tag, string Caption, string TextGroup, string Description)
        {
            Modules.LayoutModule.TagProperties.TagCombineForm frm = new TagCombineForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(TagGroup, Tag, Caption, TextGroup, Description);
            frm.ShowDialog();
        }

        /// <summary>
        /// Uses the TagCombineForm overload that takes only the caption and the TextGroup object.
        /// </summary>
        public static void ShowTextGroupForm(string Caption, Quaretix.InShop.LayoutModule.TextGroup TextGroup, string Description)
        {
            Modules.LayoutModule.TagProperties.TagCombineForm frm = new TagCombineForm();
            frm.Infrastructure = InstanceInfo.Infrastructure;

            frm.UpdateGui(Caption, TextGroup);
            frm.ShowDialog();
        }

    }
}
