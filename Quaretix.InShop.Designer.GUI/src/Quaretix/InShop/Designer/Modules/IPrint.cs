using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A list that prints its items with templates: which templates, the collection type printed
    /// and an optional control with the settings of a template.
    /// </summary>
    public interface IPrint
    {
        bool SupportPrinting { get; }

        List<PrinterTemplate> GetPrintTemplates();

        Type PrintCollectionType { get; }

        UserControl GetPrintSettingsControl(PrinterTemplate selectedTemplate);
    }
}
