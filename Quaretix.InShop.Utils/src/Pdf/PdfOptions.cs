/*
 * Two enums describe text added to PDF pages: which pages get it and where on the page it sits,
 * with each value labelled in Czech via Description.
 */
using System.ComponentModel;

namespace Quaretix.InShop.Utils.Pdf
{
    public enum EnumAddTextOnPages
    {
        [Description("Jen na první")]
        FIRST,
        [Description("Jen na poslední")]
        LAST,
        [Description("Na každou")]
        EACH,
        [Description("Každou druhou")]
        EACHSECOND
    }

    /// <summary>
    /// The values carry no explicit numbers, so TOPLEFT is 0 and BOTTOMRIGHT is 6.
    /// </summary>
    public enum EnumAddTextPosition
    {
        [Description("Nahoře vlevo")]
        TOPLEFT,
        [Description("Nahoře uprostřed")]
        TOPMIDDLE,
        [Description("Nahoře napravo")]
        TOPRIGHT,
        [Description("Uprostřed")]
        CENTER,
        [Description("Dole vlevo")]
        BOTTOMLEFT,
        [Description("Dole uprostřed")]
        BOTTOMMIDDLE,
        [Description("Dole napravo")]
        BOTTOMRIGHT
    }
}
