using System.Collections.Generic;
using System.Windows.Forms;

namespace DesignerUtils
{
    public static class ControlExtensions
    {
        /// <summary>
        /// All nested child controls of the control, depth first; the control itself comes first
        /// when includeSelf is set.
        /// </summary>
        public static IEnumerable<Control> FindAllChildren(this Control control, bool includeSelf)
        {
            if (includeSelf)
                yield return control;
            foreach (Control child in control.Controls)
                foreach (Control c in child.FindAllChildren(true))
                    yield return c;
        }
    }
}
