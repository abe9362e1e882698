/*
 * Turns a list's items into text lines and shows them in a print preview. GetLines builds the
 * header, one line per item and the footer, filling {Name} placeholders through Fill. Print then
 * lays those lines out page by page. The BeginPrint and PrintPage handlers share one line counter,
 * so each page starts where the previous one stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Printing
{
    /// <summary>
    /// Prints the items of a list: the header, a line per item and the footer, shown in the print
    /// preview. The template (a file) gives the line of an item, where {Property} stands for the
    /// item's value of that property (a dotted path); without a file an item's line is its text.
    /// Values of printSettings stand for {Name} in the header and footer.
    /// </summary>
    public class PrintingHelper
    {
        /// <summary>
        /// A placeholder name starts with a letter or underscore and may contain digits and dots,
        /// so "{Price.Value}" matches with group 1 "Price.Value", while "{1x}" is left as written.
        /// </summary>
        private static readonly Regex Placeholder = new Regex(@"\{([A-Za-z_][A-Za-z0-9_.]*)\}");
        private readonly DesignerInfrastructure infrastructure;

        public PrintingHelper(DesignerInfrastructure infrastructure)
        {
            this.infrastructure = infrastructure;
        }

        /// <summary>The lines printed for the items.</summary>
        public List<string> GetLines(BasicCollection data, string template, string header, string footer, Hashtable printSettings)
        {
            // The template is read once for all items, and its trailing line breaks are trimmed so
            // each item gives one line; an empty or nonexistent path leaves itemLine null.
            string itemLine = !string.IsNullOrEmpty(template) && File.Exists(template) ? File.ReadAllText(template).TrimEnd('\r', '\n') : null;
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(header))
                lines.Add(Fill(header, delegate(string name) { return printSettings == null ? null : printSettings[name]; }));
            for (int i = 0; i < data.Count; i++)
            {
                object item = data[i];
                IInShopItem shopItem = item as IInShopItem;
                // Without a template, or for an item that is not IInShopItem, the line is the
                // TextID of an ISObjectBase item, otherwise the item's own text.
                if (itemLine == null || shopItem == null)
                    lines.Add(Convert.ToString(item is ISObjectBase ? ((ISObjectBase)item).TextID : item));
                else
                    lines.Add(Fill(itemLine, delegate(string name) { return shopItem.GetValue(name); }));
            }
            if (!string.IsNullOrEmpty(footer))
                lines.Add(Fill(footer, delegate(string name) { return printSettings == null ? null : printSettings[name]; }));
            return lines;
        }

        private static string Fill(string text, Func<string, object> value)
        {
            return Placeholder.Replace(text, delegate(Match m)
            {
                object v = value(m.Groups[1].Value);
                // A placeholder whose value is null becomes empty, and so does every header and
                // footer placeholder when printSettings is null.
                return v == null ? string.Empty : v.ToString();
            });
        }

        public void Print(BasicCollection data, string template, string header, string footer, Hashtable printSettings)
        {
            List<string> lines = GetLines(data, template, header, footer, printSettings);
            int next = 0;
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(FontFamily.GenericSansSerif, 10))
            {
                document.DocumentName = Path.GetFileName(template ?? string.Empty);
                // Resetting here makes each new print run, such as printing from the preview after
                // it has rendered, start again from the first line.
                document.BeginPrint += delegate { next = 0; };
                document.PrintPage += delegate(object sender, PrintPageEventArgs e)
                {
                    float y = e.MarginBounds.Top;
                    float height = font.GetHeight(e.Graphics);
                    // A line is drawn only if it ends within the bottom margin: with margins 100
                    // high and a 16-unit line, a page holds 6 lines.
                    while (next < lines.Count && y + height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += height;
                    }
                    e.HasMorePages = next < lines.Count;
                };
                using (PrintPreviewDialog preview = new PrintPreviewDialog())
                {
                    preview.Document = document;
                    // The document and font are disposed only after the dialog closes, because the
                    // preview renders through them.
                    preview.ShowDialog();
                }
            }
        }
    }
}
