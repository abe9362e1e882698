using System.Drawing;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A print template: its name (the report definition or a user's template file), the title
    /// shown in the print menu, its image and the header and footer printed with it.
    /// </summary>
    public class PrinterTemplate
    {
        public PrinterTemplate()
        {
        }

        public PrinterTemplate(string name, string templateName, Image image, string templateHeader, string templateFooter)
        {
            Name = name;
            TemplateName = templateName;
            Image = image;
            TemplateHeader = templateHeader;
            TemplateFooter = templateFooter;
        }

        public string Name { get; set; }
        public string TemplateName { get; set; }
        public Image Image { get; set; }
        public string TemplateHeader { get; set; }
        public string TemplateFooter { get; set; }
    }
}
