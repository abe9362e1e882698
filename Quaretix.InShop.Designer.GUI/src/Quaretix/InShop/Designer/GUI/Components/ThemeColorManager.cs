/*
 * Supplies the Designer's fixed colour table and applies it to controls. GetActiveTheme always
 * returns the single theme name, GetColorElementData looks up a ColorElement and falls back to
 * Bg1's colours, and ThemeForm sets a control's background to Bg1's first colour before walking
 * every nested child to give themed AVGradientPanel instances the SectionClient gradient.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Colours of the Designer's theme. There is one theme, TMetroSilversTheme; each ColorElement
    /// has its colours (GetColorElementData), and ThemeForm gives a form or control the theme's
    /// background and its gradient panels the section colours.
    /// </summary>
    public static class ThemeColorManager
    {
        public const string TMetroSilversTheme = "TMetroSilversTheme";

        /// <summary>
        /// Each entry holds a first colour, a second colour and an angle; entries with equal
        /// colours and angle 0 are used as solid colours.
        /// </summary>
        private static readonly Dictionary<ColorElement, ColorElementData> colors = new Dictionary<ColorElement, ColorElementData>
        {
            { ColorElement.Bg1, new ColorElementData(Color.FromArgb(243, 243, 243), Color.FromArgb(225, 225, 225), 90f) },
            { ColorElement.MAIN_BACKGROUND1_COLOR2, new ColorElementData(Color.FromArgb(235, 235, 235), Color.FromArgb(215, 215, 215), 90f) },
            { ColorElement.SectionClient, new ColorElementData(Color.FromArgb(250, 250, 250), Color.FromArgb(235, 235, 235), 90f) },
            { ColorElement.StyleableSectionTab5, new ColorElementData(Color.FromArgb(245, 245, 245), Color.FromArgb(228, 228, 228), 90f) },
            { ColorElement.LocalisationPanel, new ColorElementData(Color.FromArgb(255, 244, 204), Color.FromArgb(255, 244, 204), 0f) },
            { ColorElement.kceForeground, new ColorElementData(Color.FromArgb(0, 102, 204), Color.FromArgb(0, 102, 204), 0f) },
            { ColorElement.GridRow, new ColorElementData(Color.White, Color.White, 0f) },
            { ColorElement.GridRowAlternate, new ColorElementData(Color.FromArgb(242, 246, 250), Color.FromArgb(242, 246, 250), 0f) },
            { ColorElement.OrderStateNew, new ColorElementData(Color.FromArgb(0, 0, 192), Color.FromArgb(0, 0, 192), 0f) },
            { ColorElement.OrderStateAccepted, new ColorElementData(Color.FromArgb(0, 128, 128), Color.FromArgb(0, 128, 128), 0f) },
            { ColorElement.OrderStateCancelOrder, new ColorElementData(Color.FromArgb(128, 128, 128), Color.FromArgb(128, 128, 128), 0f) },
            { ColorElement.OrderStateExecutedOrder, new ColorElementData(Color.FromArgb(0, 128, 0), Color.FromArgb(0, 128, 0), 0f) },
            { ColorElement.OrderStateRejected, new ColorElementData(Color.FromArgb(192, 0, 0), Color.FromArgb(192, 0, 0), 0f) },
            { ColorElement.OrderStateOutstanding, new ColorElementData(Color.FromArgb(192, 96, 0), Color.FromArgb(192, 96, 0), 0f) },
            { ColorElement.OrderStateShippedOrder, new ColorElementData(Color.FromArgb(96, 0, 160), Color.FromArgb(96, 0, 160), 0f) },
            { ColorElement.OrderStateUnExecutableOrder, new ColorElementData(Color.FromArgb(160, 0, 80), Color.FromArgb(160, 0, 80), 0f) },
            { ColorElement.OrderStateReactionOrder, new ColorElementData(Color.FromArgb(160, 128, 0), Color.FromArgb(160, 128, 0), 0f) },
        };

        public static string GetActiveTheme()
        {
            return TMetroSilversTheme;
        }

        /// <summary>The colours of the element; an element the theme does not know has the background's.</summary>
        public static ColorElementData GetColorElementData(ColorElement element)
        {
            ColorElementData data;
            // Unknown elements return the Bg1 entry instead of throwing.
            return colors.TryGetValue(element, out data) ? data : colors[ColorElement.Bg1];
        }

        /// <summary>
        /// Gives the control the theme's background and every gradient panel inside it (with
        /// themes enabled) the colours of the sections.
        /// </summary>
        public static void ThemeForm(Control control)
        {
            control.BackColor = colors[ColorElement.Bg1].FirstColor;
            ThemeChildren(control);
        }

        private static void ThemeChildren(Control control)
        {
            // Recursion goes into every child, including panels whose ThemesEnabled is off, so
            // themed panels nested inside them are still reached.
            foreach (Control child in control.Controls)
            {
                AVGradientPanel panel = child as AVGradientPanel;
                if (panel != null && panel.ThemesEnabled)
                {
                    ColorElementData section = colors[ColorElement.SectionClient];
                    panel.ColorGradientStart = section.FirstColor;
                    panel.ColorGradientEnd = section.SecondColor;
                }
                ThemeChildren(child);
            }
        }
    }
}
