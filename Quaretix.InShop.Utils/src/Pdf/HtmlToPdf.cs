/*
 * Converts HTML into PDF bytes, and stamps configured lines of text onto the pages of an existing
 * PDF. AddPdfTextSetting holds one stamp's font, colours, anchor position, margins and shift in
 * millimetres, and which pages it goes on. It also writes its simple properties to a
 * "Name=value;..." string and reads them back by reflection. AddPdfTextsWithSetting pairs arrays
 * of lines with their settings. PdfUtils.writeToPdf copies every page into a new document and asks
 * each setting whether it applies to that page; addTextOnPage then uses the setting's anchor point
 * and rectangle to draw an optional background and the lines.
 */
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using TheArtOfDev.HtmlRenderer.PdfSharp;
using Quaretix.InShop.Utils.CSSParser;

/*
Tento metody slouží pro konverzi HTML do PDF.
Jsou tu pomocné funkce, které pracují přímo s byte[] širokým tokem apod.
 */
namespace Quaretix.InShop.Utils.Pdf
{
    /// <summary>
    /// Settings for one block of text stamped on PDF pages. Positions and margins are in
    /// millimetres and are converted to points only when a page is laid out.
    /// </summary>
    public class AddPdfTextSetting
    {
        /// <summary>
        /// Category names that group the visible properties in a property grid; a leading tab is an
        /// ordinary character that sorts before letters.
        /// </summary>
        protected const string POSITION_CAT = "Pozice";
        protected const string DESIGN_CAT = "Vzhled";
        protected const string PAGES_CAT = "\tStránky";

        /// <summary>
        /// Hidden, non-public text form of the text colour as a CSS value. ToString and
        /// ReadFromString include non-public properties, so the colour travels through this string
        /// while the Color property itself carries XmlIgnore.
        /// </summary>
        [Browsable(false)]
        protected string TextColor
        {
            get { return colorToStr(_TextColor); }
            set { _TextColor = colorFromString(value); }
        }

        /// <summary>
        /// Same role as TextColor, for the background colour; it reads and writes _BackgroundColor
        /// directly.
        /// </summary>
        [Browsable(false)]
        protected string BackColor
        {
            get { return colorToStr(_BackgroundColor); }
            set { _BackgroundColor = colorFromString(value); }
        }

        /// <summary>
        /// The getter reports points, and the setter builds a new Font that keeps the family and
        /// style; a serialised FontSize therefore round-trips as a point value.
        /// </summary>
        [Browsable(false)]
        protected float FontSize
        {
            get { return _Font.SizeInPoints; }
            set { _Font = new Font(_Font.FontFamily, value, _Font.Style); }
        }

        /// <summary>
        /// The setter builds a new Font that keeps the current size and style; an unknown family
        /// name is handled by the System.Drawing Font constructor.
        /// </summary>
        [Browsable(false)]
        protected string FontFamily
        {
            get { return _Font.FontFamily.Name; }
            set { _Font = new Font(value, _Font.Size, _Font.Style); }
        }

        /// <summary>
        /// The setter derives a new Font from the current one with only the style changed.
        /// </summary>
        [Browsable(false)]
        protected FontStyle FontStyle
        {
            get { return _Font.Style; }
            set { _Font = new Font(_Font, value); }
        }

        /// <summary>
        /// Font celého objektu, zde se musí nastavit velikost a další vlastnosti pro podoblast.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Font), "Verdana, 15pt")]
        [Category(DESIGN_CAT)]
        public Font Font
        {
            get { return _Font; }
            // Calling the FontStyle setter rebuilds the font from the given one. The stored _Font
            // is therefore a new instance with the same family, size and style, not the object
            // that was passed in.
            set
            {
                _Font = value;
                FontStyle = _Font.Style;
            }
        }

        /// <summary>
        /// Textová barva
        /// </summary>
        [Browsable(true)]
        [DisplayName("Barva textu")]
        [XmlIgnore]
        [DefaultValue(typeof(Color), "Black")]
        [Category(DESIGN_CAT)]
        public Color Color
        {
            get { return _TextColor; }
            // After the field is set, TextColor runs the colour through CSS text and back.
            // _TextColor ends as the colour parsed from that text, not necessarily the exact Color
            // that was given.
            set
            {
                _TextColor = value;
                TextColor = colorToStr(value);
            }
        }

        /// <summary>
        /// Color ukládané jako CSS hodnota, ve stejném formátu lze čekat od uživatele nastavenou barvu
        /// na vstupu.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        static string colorToStr(Color color)
        {
            // Colours are stored as CSS text through ColorCssValue, the format that TextColor and
            // BackColor serialise.
            ColorCssValue c = new ColorCssValue(color);
            return c.RawValue;
        }

        /// <summary>
        /// Inverse of colorToStr, used by the TextColor and BackColor setters when a colour is read
        /// from a settings string.
        /// </summary>
        static Color colorFromString(string cssColor)
        {
            ColorCssValue c = new ColorCssValue(cssColor);
            return c.Color;
        }

        /// <summary>
        /// Zda na pozadí podoblasti nakreslit i podklad pod text.
        /// </summary>
        [Browsable(true)]
        [DisplayName("\tPozadí")]
        [TypeConverter(typeof(MyBoolTypeConverter))]
        [Category(DESIGN_CAT)]
        [DefaultValue(false)]
        public bool UseBackground { get; set; } = false;

        /// <summary>
        /// Backing fields; their initial values match the DefaultValue attributes on Color,
        /// BackgroundColor and Font.
        /// </summary>
        Color _TextColor = Color.FromName("Black");
        Color _BackgroundColor = Color.FromName("White");
        Font _Font = new Font("Verdana", 15f);
        /// <summary>
        /// Barva pozadí
        /// </summary>
        [Browsable(true)]
        [DisplayName("Barva pozadí")]
        [XmlIgnore]
        [DefaultValue(typeof(Color), "White")]
        [Category(DESIGN_CAT)]
        public Color BackgroundColor
        {
            get { return _BackgroundColor; }
            set
            {
                _BackgroundColor = value;
            }
        }

        /// <summary>
        /// Pozice na stránce dané přednastavenými poměry
        /// </summary>
        [Browsable(true)]
        [DisplayName("\tPozice na stránce")]
        [DefaultValue(EnumAddTextPosition.CENTER)]
        [TypeConverter(typeof(MyEnumTypeConverter))]
        [Category(POSITION_CAT)]
        public EnumAddTextPosition Position { get; set; } = EnumAddTextPosition.CENTER;
        /// <summary>
        /// Posun o danou vzdálenost v mm
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [Category(POSITION_CAT)]
        public PointF Shift { get; set; } = new PointF(0f, 0f);
        /// <summary>
        /// Horizontální posun o danou vzdálenost v mm
        /// </summary>
        [Browsable(true)]
        [DisplayName("Posun horizontálně")]
        [DefaultValue(0)]
        [Category(POSITION_CAT)]
        public float ShiftX
        {
            // ShiftX and ShiftY are the editable parts of Shift, which is hidden from the grid and
            // marked XmlIgnore, so the two offsets are what gets shown and serialised.
            get { return Shift.X; }
            set
            {
                // A new PointF is built because Shift returns a copy of the struct; assigning to
                // Shift.X directly would not compile.
                Shift = new PointF(value, Shift.Y);
            }
        }
        /// <summary>
        /// Vertikální posun o danou vzdálenost v mm
        /// </summary>
        [Browsable(true)]
        [DisplayName("Posun vertikálně")]
        [DefaultValue(0)]
        [Category(POSITION_CAT)]
        public float ShiftY
        {
            get { return Shift.Y; }
            set
            {
                Shift = new PointF(Shift.X, value);
            }
        }
        /// <summary>
        /// Umístění na které stránky se má text danou metodou umisťovat
        /// </summary>
        [Browsable(true)]
        [DisplayName("\tUmístit na stránky")]
        [DefaultValue(EnumAddTextOnPages.FIRST)]
        [TypeConverter(typeof(MyEnumTypeConverter))]
        public EnumAddTextOnPages OnPages { get; set; } = EnumAddTextOnPages.FIRST;
        /// <summary>
        /// 1-based page number from which FIRST, EACH and EACHSECOND count.
        /// </summary>
        int _FirstPage = 1;
        /// <summary>
        /// Pokud se text umisťuje na každou stránku od čísla první stránky
        /// </summary>
        [Browsable(true)]
        [DisplayName("Počínaje stránkou")]
        [DefaultValue(1)]
        public int FirstPage
        {
            get { return _FirstPage; }
            set
            {
                // Values below 1 are clamped, e.g. 0 or -3 becomes 1, so CanAddOnPage never works
                // with a negative start index.
                _FirstPage = value;
                if (_FirstPage < 1)
                    _FirstPage = 1;
            }
        }


        /// <summary>
        /// Horní okraj v mm
        /// </summary>
        [Browsable(true)]
        [DisplayName("Okraj-horní")]
        [DefaultValue(5f)]
        [Category(POSITION_CAT)]
        public float MarginTop { get; set; } = 5f;

        /// <summary>
        /// Margins are in millimetres and are converted with XUnit.FromMillimeter; each one only
        /// affects the anchors on its own edge.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Okraj-levý")]
        [DefaultValue(5f)]
        [Category(POSITION_CAT)]
        public float MarginLeft { get; set; } = 5f;

        [Browsable(true)]
        [DisplayName("Okraj-pravý")]
        [DefaultValue(5f)]
        [Category(POSITION_CAT)]
        public float MarginRight { get; set; } = 5f;

        [Browsable(true)]
        [DisplayName("Okraj-spodní")]
        [DefaultValue(5f)]
        [Category(POSITION_CAT)]
        public float MarginBottom { get; set; } = 5f;

        public AddPdfTextSetting() { }

        /// <summary>
        /// Copy constructor that copies every public property with both a getter and a setter
        /// through reflection. Font and other reference values are assigned as references, so the
        /// copy shares the same Font object.
        /// </summary>
        public AddPdfTextSetting(AddPdfTextSetting source)
        {
            // Only public properties are taken; the protected colour and font shadows are covered
            // because Color, BackgroundColor and Font are copied.
            var PropertyInfos = GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var pInfo in PropertyInfos)
            {
                if (pInfo.CanWrite && pInfo.CanRead)
                {
                    pInfo.SetValue(this, pInfo.GetValue(source));
                }
            }
        }

        /// <summary>
        /// Pokus se vytvořit instanci této třídy jako nastavení přidávání textu z jednoho řádku.
        /// </summary>
        /// <param name="line"></param>
        public AddPdfTextSetting(string line)
        {
            // Initialises from a "Name=value;Name=value" line, the format that ToString produces.
            ReadFromString(line);
        }

        /// <summary>
        /// Načte ze stringu atributy
        /// </summary>
        /// <param name="line"></param>
        public void ReadFromString(string line)
        {
            // The line is split on ';' into names and values; a name that matches no property is
            // ignored.
            var attributes = StaticFunctions.SplitLineToDictionary(line, ';');
            foreach (var aItem in attributes.Keys)
            {
                // The lookup ignores case and includes non-public properties, so the protected
                // TextColor, BackColor, FontSize, FontFamily and FontStyle can be set from text.
                var PropInfo = GetType().GetProperty(aItem, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (PropInfo != null)
                {
                    var XmlIgnore = PropInfo.GetCustomAttribute<XmlIgnoreAttribute>();
                    // Properties marked XmlIgnore (Color, BackgroundColor, Shift) are skipped, so
                    // colours and offsets must come through TextColor, BackColor, ShiftX and
                    // ShiftY.
                    if (XmlIgnore == null)
                    {
                        // True only for structs that are neither primitive nor enum, such as
                        // PointF or Color. These are skipped, while float, int, bool, enums and
                        // reference types such as string are converted.
                        bool simpleType = PropInfo.PropertyType.IsValueType && !PropInfo.PropertyType.IsPrimitive && !PropInfo.PropertyType.IsEnum;
                        if (!simpleType)
                        {
                            var dataStr = attributes[aItem];
                            // Properties are assigned in dictionary order, and each font setter
                            // keeps the other font parts, so FontSize and FontFamily can appear in
                            // either order.
                            PropInfo.SetValue(this, StaticFunctions.ConvertToSystemType(dataStr, PropInfo.PropertyType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pro účely uživatelského nastavení readonly settings.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds the string that ReadFromString accepts, e.g.
            // "TextColor=...;FontSize=15;Position=CENTER;FirstPage=1", though the order of pairs
            // follows reflection order.
            string res = string.Empty;
            var PropertyInfos = GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            foreach (var pInfo in PropertyInfos)
            {
                // Keeps value types and strings, then drops Color. The Font object and the Color
                // properties are therefore left out, and their content is carried by FontSize,
                // FontFamily, FontStyle, TextColor and BackColor.
                if (pInfo.CanRead)
                    if (!pInfo.PropertyType.IsClass || pInfo.PropertyType == typeof(string))
                        if (pInfo.PropertyType != typeof(Color))
                        {
                            var XmlIgnore = pInfo.GetCustomAttribute<XmlIgnoreAttribute>();
                            if (XmlIgnore == null)
                            {
                                // Same struct filter as in ReadFromString, so Shift (a PointF) is
                                // left out and only ShiftX and ShiftY appear.
                                bool simpleType = pInfo.PropertyType.IsValueType && !pInfo.PropertyType.IsPrimitive && !pInfo.PropertyType.IsEnum;
                                if (!simpleType)
                                {
                                    var val = pInfo.GetValue(this);
                                    if (val != null)
                                    {
                                        // Values are written with the default ToString, so enums
                                        // appear by name and floats use the current culture's
                                        // number format.
                                        var asText = pInfo.Name + "=" + val.ToString();
                                        if (!string.IsNullOrEmpty(res))
                                            res += ";";
                                        res += asText;
                                    }
                                }
                            }
                        }
            }
            return res;
        }

        /// <summary>
        /// Metoda pro PDF přidání nastaveného textu na danou pozici, které máme odkaz na procentuální umístění.
        /// </summary>
        /// <param name="page"></param>
        internal Tuple<XPoint, XStringFormat> GetXTextPosition(PdfPage page)
        {
            // Returns the anchor point in points and the string format that tells DrawString how
            // the text is aligned around that point. Each margin only applies on its own edge,
            // while the shift is always added. On an A4 portrait page (about 595 x 842 pt) with
            // TOPRIGHT, a 5 mm margin (about 14.2 pt) and no shift, x is about 581 and y about
            // 14.2, and the text ends at x because the alignment is Far.
            XUnit pageW, pageH;
            pageW = page.Width;
            pageH = page.Height;
            XUnit x, y;
            x = y = 0;
            // The fallback covers a Position value outside the cases below, which leaves the
            // anchor at the page origin.
            XStringFormat sf = XStringFormats.Center;
            XUnit ML = XUnit.FromMillimeter(MarginLeft);
            XUnit MT = XUnit.FromMillimeter(MarginTop);
            XUnit MR = XUnit.FromMillimeter(MarginRight);
            XUnit MB = XUnit.FromMillimeter(MarginBottom);
            XUnit XS = XUnit.FromMillimeter(Shift.X);
            XUnit YS = XUnit.FromMillimeter(Shift.Y);
            switch (Position)
            {
                case EnumAddTextPosition.CENTER:
                    //center in object
                    x = (XUnit)((pageW / 2 + XS));
                    y = (XUnit)(pageH / 2 + YS);
                    sf = XStringFormats.Center;
                    break;
                case EnumAddTextPosition.TOPLEFT:
                    //Top left corner
                    x = (XUnit)(XS + ML);
                    y = (XUnit)(YS + MT);
                    sf = XStringFormats.TopLeft;
                    break;
                case EnumAddTextPosition.TOPMIDDLE:
                    //Middle upper edge
                    x = (XUnit)(pageW / 2 + XS);
                    y = (XUnit)(YS + MT);
                    // Horizontally centred on x and hanging down from y, so the first line's top
                    // sits at the top margin.
                    sf = new XStringFormat();
                    sf.Alignment = XStringAlignment.Center;
                    sf.LineAlignment = XLineAlignment.Near;
                    break;
                case EnumAddTextPosition.TOPRIGHT:
                    //Top right corner
                    x = (XUnit)(pageW + XS - MR);
                    y = (XUnit)(YS + MT);
                    // Only Alignment is set, so LineAlignment keeps its default and the text hangs
                    // below y like the other top anchors.
                    sf = new XStringFormat();
                    sf.Alignment = XStringAlignment.Far;
                    break;
                case EnumAddTextPosition.BOTTOMLEFT:
                    //Bottom left corner
                    x = (XUnit)(XS + ML);
                    y = (XUnit)(pageH + YS - MB);
                    // Line alignment Far puts the text's bottom on y. addTextOnPage then stacks
                    // further lines upward from this baseline.
                    sf = new XStringFormat();
                    sf.Alignment = XStringAlignment.Near;
                    sf.LineAlignment = XLineAlignment.Far;
                    break;
                case EnumAddTextPosition.BOTTOMMIDDLE:
                    //bottom middle edge
                    x = (XUnit)(pageW / 2 + XS);
                    y = (XUnit)(pageH + YS - MB);
                    // Horizontally centred and bottom-aligned, so the line ends at the bottom
                    // margin.
                    sf = XStringFormats.BottomCenter;
                    sf.LineAlignment = XLineAlignment.Far;
                    break;
                case EnumAddTextPosition.BOTTOMRIGHT:
                    //bottom right corner
                    x = (XUnit)(pageW + XS - MR);
                    y = (XUnit)(pageH + YS - MB);
                    sf = new XStringFormat();
                    sf.Alignment = XStringAlignment.Far;
                    sf.LineAlignment = XLineAlignment.Far;
                    break;
            }
            var pos = new XPoint(x, y);
            return new Tuple<XPoint, XStringFormat>(pos, sf);
        }


        /// <summary>
        /// Vrací správný obdélník v nastaveném místě na daném PDF v podobě textu.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="gfx"></param>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        internal XRect GetXTextRectangle(PdfPage page, XGraphics gfx, string text, XFont font)
        {
            //Side marigins
            XUnit ML = XUnit.FromMillimeter(MarginLeft);
            XUnit MT = XUnit.FromMillimeter(MarginTop);
            XUnit MR = XUnit.FromMillimeter(MarginRight);
            XUnit MB = XUnit.FromMillimeter(MarginBottom);
            XUnit XS = XUnit.FromMillimeter(Shift.X);
            XUnit YS = XUnit.FromMillimeter(Shift.Y);
            // Computes the top-left corner of the box a single measured string occupies at the
            // same anchor as GetXTextPosition. The measured width and height are subtracted
            // wherever the anchor is on a right, bottom or centre edge.
            XSize meas = gfx.MeasureString(text, font);
            XUnit x, y;
            x = y = 0;
            x = XS;
            XUnit itemW = (XUnit)meas.Width;
            y = (XUnit)Shift.Y;
            XUnit itemH = (XUnit)meas.Height;
            XUnit pageW;
            XUnit pageH;
            pageW = page.Width;
            pageH = page.Height;
            switch (Position)
            {
                case EnumAddTextPosition.CENTER:
                    // e.g. a 100 x 20 pt text on a 595 x 842 pt page with no shift gives x = 297.5
                    // - 50 = 247.5 and y = 421 - 10 = 411.
                    x = (XUnit)((pageW / 2 + XS - itemW / 2));
                    y = (XUnit)(pageH / 2 + YS - itemH / 2);
                    break;
                case EnumAddTextPosition.TOPLEFT:
                    x = (XUnit)(ML + XS);
                    y = (XUnit)(MT + YS);
                    break;
                case EnumAddTextPosition.TOPMIDDLE:
                    x = (XUnit)(pageW / 2 + XS - itemW / 2);
                    y = (XUnit)(MT + YS);
                    break;
                case EnumAddTextPosition.TOPRIGHT:
                    // The box ends at the right margin: x = page width + shift - text width -
                    // right margin.
                    x = (XUnit)(pageW + XS - itemW - MR);
                    y = (XUnit)(MT + YS);
                    break;
                case EnumAddTextPosition.BOTTOMLEFT:
                    x = (XUnit)(ML + XS);
                    // The box bottom sits on the bottom margin; addTextOnPage then offsets these
                    // boxes upward for earlier lines.
                    y = (XUnit)(pageH + YS - itemH - MB);
                    break;
                case EnumAddTextPosition.BOTTOMMIDDLE:
                    x = (XUnit)(pageW / 2 + XS - itemW / 2);
                    y = (XUnit)(pageH + YS - itemH - MB);
                    break;
                case EnumAddTextPosition.BOTTOMRIGHT:
                    x = (XUnit)(pageW + XS - itemW - MR);
                    y = (XUnit)(pageH + YS - itemH - MB);
                    break;
            }
            return new XRect(x, y, itemW, itemH);
        }

        /// <summary>
        /// Metoda vraci true, pokud dany text na danou stránku pdf dokumentu může přidat.
        /// </summary>
        /// <param name="pageIndex">Index stránky 0-based</param>
        /// <param name="pageCount">Počet stran dokumentu</param>
        internal bool CanAddOnPage(int pageIndex, int pageCount)
        {
            // Converts the 1-based FirstPage into the 0-based index used by pageIndex.
            int first = FirstPage - 1;
            switch (OnPages)
            {
                case EnumAddTextOnPages.FIRST:
                    // True only on that one page; if FirstPage is beyond the page count, nothing
                    // is added.
                    return (pageIndex == first);
                case EnumAddTextOnPages.LAST:
                    // Only the last page qualifies; FirstPage plays no part here.
                    return (pageIndex >= pageCount - 1);
                case EnumAddTextOnPages.EACH:
                    return (pageIndex >= first);
                case EnumAddTextOnPages.EACHSECOND:
                    // Counts from the first page, e.g. FirstPage 2 gives indices 1, 3, 5, that is
                    // pages 2, 4, 6. The >= check excludes earlier pages, where the remainder
                    // would be zero or negative.
                    bool canOddPage = ((pageIndex - first) % 2) == 0;
                    return (pageIndex >= first && canOddPage);
                default: return false;
            }
        }
    }

    /// <summary>
    /// Seznam textů s jejich nastavením pro přidání do PDF.
    /// </summary>
    public class AddPdfTextsWithSetting : List<Tuple<string[], AddPdfTextSetting>>
    {
        /// <summary>
        /// Each item is one block of lines together with the setting that places it; the blocks are
        /// drawn in list order, so later ones paint over earlier ones.
        /// </summary>
        public AddPdfTextsWithSetting() : base() { }
        public AddPdfTextsWithSetting(AddPdfTextsWithSetting source) : base()
        {
            // The copy gets its own setting objects through the copy constructor but shares the
            // same line arrays as the source.
            foreach (var item in source)
            {
                var textArray = item.Item1;
                var setting = new AddPdfTextSetting(item.Item2);
                this.Add(textArray, setting);
            }
        }

        public AddPdfTextsWithSetting(string[] textToAdd, AddPdfTextSetting setting) : base()
        {
            Add(textToAdd, setting);
        }

        public void Add(string[] textToAdd, AddPdfTextSetting setting)
        {
            this.Add(new Tuple<string[], AddPdfTextSetting>(textToAdd, setting));
        }

        /// <summary>
        /// Rozdělí na pole textu a nastaví ho.
        /// </summary>
        /// <param name="textToAdd"></param>
        /// <param name="setting"></param>
        public void Add(string textToAdd, AddPdfTextSetting setting)
        {
            // CRLF is first reduced to LF so it gives one break rather than an empty line. '|'
            // also separates lines here, e.g. "Paid|2024" becomes two lines, unlike
            // writeToPdf(string, ...), which splits only on line breaks.
            var items = textToAdd.Replace("\r\n", "\n").Split(new char[] { '\r', '\n', '|' });
            Add(items, setting);
        }
    }

    public static class PdfUtils
    {
        /// <summary>
        /// Runs once before PdfUtils is first used; a resolver already set elsewhere is left in
        /// place.
        /// </summary>
        static PdfUtils()
        {
            // PDFsharp 6 finds no system fonts outside Windows.
            if (Environment.OSVersion.Platform == PlatformID.Unix && GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
        }

        /// <summary>
        /// Renders the HTML with the HtmlRenderer PdfSharp generator at the page size from
        /// setupPageSize and returns the saved document as bytes.
        /// </summary>
        public static byte[] htmlToPdf(string htmlSource, string pageSize)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                PdfGenerateConfig pageConfig = setupPageSize(pageSize);
                using (PdfDocument pdf = PdfGenerator.GeneratePdf(htmlSource, pageConfig))
                {
                    pdf.Save(stream);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Accepts a PdfSharp.PageSize name such as "A4", a leading '-' for landscape (e.g. "-A5"),
        /// or a size in millimetres written as "WIDTHxHEIGHT", e.g. "148x210".
        /// </summary>
        private static PdfGenerateConfig setupPageSize(string pageSize)
        {
            PdfGenerateConfig pageConfig = new PdfGenerateConfig();
            // Null or empty input becomes A4 portrait.
            if (string.IsNullOrEmpty(pageSize))
                pageSize = "A4";
            bool landscape = false;
            if (pageSize.StartsWith("-"))
            {
                pageSize = pageSize.Substring(1);
                landscape = true;
            }
            // The leading '-' only takes effect when the rest is a named size; a manual size is
            // used as given.
            if (Enum.TryParse(pageSize, out PdfSharp.PageSize pSize))
            {
                pageConfig.PageSize = pSize;
                if (landscape)
                {
                    pageConfig.PageOrientation = PdfSharp.PageOrientation.Landscape;
                }
            }
            else
            {
                // A4 in millimetres; used when the string is neither a known name nor a usable
                // size. A width or height that is zero or negative falls back to these values, and
                // so does a lone "-", which is empty after the minus is removed.
                int wmm = 210, hmm = 297;
                if (!string.IsNullOrEmpty(pageSize))
                {
                    string[] widthHeight = StaticFunctions.SplitNameValue(pageSize, 'x');
                    wmm = StaticFunctions.ConvertToInt(widthHeight[0], 210);
                    if (wmm <= 0)
                        wmm = 210;
                    hmm = StaticFunctions.ConvertToInt(widthHeight[1], 297);
                    if (hmm <= 0)
                        hmm = 297;
                }
                // The millimetre size is converted to the generator's units and overrides the
                // named page size.
                var manualSize = PdfGenerateConfig.MilimitersToUnits(wmm, hmm);
                pageConfig.ManualPageSize = manualSize;
            }
            return pageConfig;
        }

        public static byte[] writeToPdf(string pdfFile, string textToAdd, AddPdfTextSetting setting)
        {
            // Splits only on line breaks, so a '|' in the text stays inside a line.
            var items = textToAdd.Replace("\r\n", "\n").Split(new char[] { '\r', '\n' });
            return writeToPdf(pdfFile, items, setting);
        }

        /// <summary>
        /// Slouží na volání stránek s jednotným nastavením textu, pokud máme rozdílné nastaveni, pak musíme použít AddPdfTextSetting setting
        /// </summary>
        /// <param name="pdfFile"></param>
        /// <param name="textToAdd"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static byte[] writeToPdf(string pdfFile, string[] textToAdd, AddPdfTextSetting setting)
        {
            // Wraps a single block and setting so all overloads share one drawing path.
            var textsWithSetting = new AddPdfTextsWithSetting(textToAdd, setting);
            return writeToPdf(pdfFile, textsWithSetting);
        }

        public static byte[] writeToPdf(string pdfFile, AddPdfTextsWithSetting textsWithSetting)
        {
            // The source is opened in Import mode, the mode PdfSharp requires for copying its
            // pages into another document; the result is a new document and the file on disk is
            // not changed.
            using (var document = PdfReader.Open(pdfFile, PdfDocumentOpenMode.Import))
            {
                using (PdfDocument pdf = new PdfDocument())
                {
                    int pageCount = document.Pages.Count;
                    for (int pi = 0; pi < pageCount; pi++)
                    {
                        // AddPage with a page of the other document imports a copy; drawing
                        // happens on this copy.
                        var page = pdf.AddPage(document.Pages[pi]);
                        //Configure support for Unicode fonts.
                        XPdfFontOptions xFontOptions = new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode, PdfSharp.Pdf.PdfFontEmbedding.Default);

                        // One graphics object per page; it is disposed before the next page is
                        // imported.
                        using (XGraphics gfx = XGraphics.FromPdfPage(page))
                        {
                            foreach (var pair in textsWithSetting)
                            {
                                var textToAdd = pair.Item1;
                                var setting = pair.Item2;

                                // Each block decides per page using the 0-based index and the
                                // total page count.
                                bool canAdd = setting.CanAddOnPage(pi, pageCount);
                                if (canAdd)
                                {
                                    addTextOnPage(page, xFontOptions, gfx, textToAdd, setting);
                                }
                            }
                        }
                    }

                    // Pages carry only what was drawn into them, so saving now produces the
                    // stamped document as a byte array.
                    using (MemoryStream stream = new MemoryStream())
                    {
                        pdf.Save(stream);
                        return stream.ToArray();
                    }
                }
            }
        }
        /// <summary>
        /// Draws one block of lines on a page. The longest line's measured height is taken as the
        /// line step, then the anchor is adjusted for vertical centring. An optional background
        /// covering all lines is painted first, and the lines are drawn down from a top anchor or
        /// upward from a bottom anchor.
        /// </summary>
        static void addTextOnPage(PdfPage pp, XPdfFontOptions xFontOptions, XGraphics gfx, string[] textToAdd, AddPdfTextSetting setting)
        {
            double fontSize = setting.Font.Size;
            // The font is rebuilt from family, size and style, so setting.Font.Size is taken as a size
            // in drawing units rather than converted from the original unit.
            XFont font = new XFont(setting.Font.FontFamily.Name, fontSize, (XFontStyleEx)setting.Font.Style, xFontOptions);


            var tPos = setting.GetXTextPosition(pp);
            var location = tPos.Item1;
            var sFormat = tPos.Item2;
            // The longest line is chosen by character count, and its height sets the spacing for
            // all lines; an empty array throws here.
            string longestText = textToAdd[0];
            foreach (var item in textToAdd)
            {
                if (item.Length > longestText.Length)
                    longestText = item;
            }

            double textHeight = 0;
            // Only the rectangle's height is used, as the vertical step between lines.
            var rect = setting.GetXTextRectangle(pp, gfx, longestText, font);
            textHeight = rect.Height;
            if (sFormat.LineAlignment == XLineAlignment.Center && textToAdd.Length > 1)
            {
                // For vertically centred text the start point moves up so the block sits around
                // the centre. For example, with 3 lines of height 20 the first line moves up by
                // 20 * (3 - 1) / 2 = 20.
                location = new XPoint(location.X, location.Y - (textHeight * (textToAdd.Length - 1) / 2.0));
            }

            //Using background
            if (setting.UseBackground)
            {
                // The background rectangle covers the rectangles of all lines stacked as drawn and
                // is then grown by 3 points on each side. It is drawn before the text so the text
                // stays on top.
                var allRext = XRect.Empty;
                // firstShift moves the single-line rectangles to where the first line is drawn.
                // Centred text starts half the block above the anchor, bottom anchors start (lines
                // - 1) steps above it, and top anchors start at the anchor itself.
                double firstShift = 0;
                if (sFormat.LineAlignment == XLineAlignment.Center)
                    firstShift = -textHeight * (textToAdd.Length - 1) / 2.0;
                else if (setting.Position == EnumAddTextPosition.BOTTOMLEFT || setting.Position == EnumAddTextPosition.BOTTOMMIDDLE || setting.Position == EnumAddTextPosition.BOTTOMRIGHT)
                    firstShift = -textHeight * (textToAdd.Length - 1);
                for (int li = 0; li < textToAdd.Length; li++)
                {
                    var lineRect = setting.GetXTextRectangle(pp, gfx, textToAdd[li], font);
                    // e.g. 3 lines with a step of 20 at a bottom anchor give firstShift -40, so
                    // the rectangles sit at -40, -20 and 0 relative to the bottom line.
                    lineRect.Offset(0, firstShift + li * textHeight);
                    allRext.Union(lineRect);
                }
                // Grows the union by 3 points on each side so the background extends past the text
                // edges.
                allRext.Inflate(3, 3);
                // The alpha value is passed as well, so a partly transparent background colour
                // stays translucent.
                var clr = XColor.FromArgb(setting.BackgroundColor.A, setting.BackgroundColor.R, setting.BackgroundColor.G, setting.BackgroundColor.B);
                var backBrush = new XSolidBrush(clr);
                gfx.DrawRectangle(backBrush, allRext);
            }

            var strColor = XColor.FromArgb(setting.Color.A, setting.Color.R, setting.Color.G, setting.Color.B);
            var brush = new XSolidBrush(strColor);
            var lines = new List<string>(textToAdd);
            int dir = 1;
            // Bottom anchors draw the last line first at the anchor and step upward, which keeps
            // reading order top to bottom. For example, lines A, B, C are drawn as C at y, B at y
            // - h and A at y - 2h.
            if (setting.Position == EnumAddTextPosition.BOTTOMLEFT || setting.Position == EnumAddTextPosition.BOTTOMMIDDLE || setting.Position == EnumAddTextPosition.BOTTOMRIGHT)
            {
                dir = -1;
                lines.Reverse();
            }
            foreach (var item in lines)
            {
                gfx.DrawString(item, font, brush, location, sFormat);
                // Each line moves one step of the longest line's height, downward for top and
                // centre anchors and upward for bottom anchors.
                location = new XPoint(location.X, location.Y + dir * textHeight);
            }
        }
    }
}
