using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Quaretix.InShop.Tests.Languages;

namespace Quaretix.InShop.Tests.Codebooks
{
    /// <summary>
    /// A list opened as the codebook tree opens it (CodebookHelper.InstantiateCodebook into a
    /// control of a shown window), over a logged-in core in a transaction rolled back on Dispose.
    /// </summary>
    public sealed class CodebookHost : IDisposable
    {
        public readonly BusinessCore Core;
        public readonly DesignerInfrastructure Infrastructure;
        public readonly Form Window = new Form { Width = 1000, Height = 700 };

        public CodebookHost()
        {
            Core = StandIn.Login();
            ConfigManager config = new ConfigManager();
            config.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "config.xml"));
            string dir = Path.Combine(Path.GetTempPath(), "inshop-codebooks");
            Infrastructure = new DesignerInfrastructure(Core, CzechLanguageFolder.CreateManager(),
                new DesignerPaths(dir, dir, dir, dir, CzechLanguageFolder.Path), config, 1, new List<IDesignerModule>());
            Window.Show();
        }

        public T Open<T>(T codebook) where T : BaseCodebook
        {
            CodebookHelper.InstantiateCodebook(Window, true, codebook, Infrastructure, Infrastructure.InterModuleMethodInvoker);
            Application.DoEvents();
            return codebook;
        }

        /// <summary>
        /// Answers the next message box the list shows (while action runs) with the result; gives
        /// the box's caption and text, null when none came.
        /// </summary>
        public string Answer(DialogResult result, Action action)
        {
            string shown = null;
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form is Quaretix.InShop.Designer.GUI.Dialogs.HTMLDialog && form.Visible && !before.Contains(form))
                    {
                        timer.Stop();
                        shown = form.Text + ": " + string.Join(" ", form.Controls.OfType<TextBox>().Select(t => t.Text));
                        form.DialogResult = result;
                        return;
                    }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return shown;
        }

        /// <summary>The edit form the list opened last.</summary>
        public MasterEditForm EditForm
        {
            get { return Application.OpenForms.OfType<MasterEditForm>().LastOrDefault(); }
        }

        /// <summary>Types the text into the editor's field of the property.</summary>
        public static void Fill(MasterEditForm form, string property, string text)
        {
            // a field of a CodebookEditControl ("fld" + property), else a control of that name
            Control field = form.ClientUserControl.Controls.Find("fld" + property.Replace(".", ""), true).SingleOrDefault()
                ?? form.ClientUserControl.Controls.Find(property, true).Single();
            if (field is ComboBox)
                ((ComboBox)field).SelectedIndex = int.Parse(text);
            else if (field is CheckBox)
                ((CheckBox)field).Checked = bool.Parse(text);
            else
                field.Text = text;
        }

        public static void Click(Control owner, string button)
        {
            ((Button)owner.Controls.Find(button, true).Single()).PerformClick();
            Application.DoEvents();
        }

        public void Dispose()
        {
            Window.Dispose();
            Core.DBEngineMod.Dispose();
        }
    }
}
