/*
 * Holds text-value refinements and lets callers look them up by text value ID, by value text or by
 * text value object, trim them down to one kept value, and sort them. GetValueListItemType reads
 * the value of each refinement and classifies the whole list as numeric, literal sizes, numbers
 * followed by text, or plain text. The sort methods reorder the inner list in place, each with one
 * of the nested comparers. The static _literalSizes table is shared by isLiteralSize and
 * LiteralSizesComparer, and its order is the size order.
 */
using System;
using System.Collections;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of text values refinements. In this collection is IDPropertyTextValue unique
    /// </summary>
    public class ProductPropertyTextValueRefinementCollection : BasicCollection
    {
        public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        
        }

        public ProductPropertyTextValueRefinementCollection(BasicCollection parentCollection):
          base(parentCollection)
        {
        }

        #region publicMethods
        /// <summary>
        /// Returns the first refinement whose IDPropertyTextValue matches, or null when there is
        /// none. Nothing here enforces that the ID is unique.
        /// </summary>
        public ProductPropertyTextValueRefinement FindByTextValueID(int IDTextValue)
        {
            // linear search
            for (int i = 0; i < this.Count; i++)
                if (this[i].IDPropertyTextValue == IDTextValue) return this[i];
            return null;
        }
        /// <summary>
        /// find text value refinement by text value
        /// </summary>
        /// <param name="Value"></param>
        /// <returns>index of PropertyTextValueCollection or -1 if value wasn't found</returns>
        public int FindByValue(string Value)
        {
            for (int i = 0; i < Count; i++)
            {
                // The comparison ignores case under the current culture, so "xl" finds "XL". The
                // result is an index, not the refinement.
                if (string.Compare((this[i]).PropertyTextValue.Value, Value, true) == 0) return i;
            }
            return -1;
        }

        /// <summary>
        /// removes all text value refinements exceptdefault
        /// </summary>
        public void RemoveAllExceptDefault(ProductPropertyTextValueRefinement textRefinement)
        {
            // Iterating from the end keeps the indexes of items not yet visited valid while items
            // are removed. When textRefinement is null, every item is removed. Otherwise, every
            // item sharing its IDPropertyTextValue is kept, including duplicates.
            for (int i = (this.Count - 1); i >= 0; i--)
            {
                if (textRefinement == null || textRefinement.IDPropertyTextValue != this[i].IDPropertyTextValue) Remove(i);
            }
        }
        #endregion

        #region properties
        public ProductPropertyTextValueRefinement this[int index]
        {
            get
            {
                // The cast throws if the base collection holds an object of another type at this
                // index.
                return (ProductPropertyTextValueRefinement)GetObject(index);
            }
        }
        #endregion

        public ProductPropertyTextValueRefinement FindByPropertyTextValue(PropertyTextValue ptv)
        {
            for (int i = 0; i < Count; i++)
            {
                // A null ptv throws NullReferenceException here, unless the collection is empty.
                if (this[i].IDPropertyTextValue == ptv.IDPropertyTextValue) return this[i];
            }
            return null;
        }


        /// <summary>
        /// The array order is the sort order used by LiteralSizesComparer, so inserting a size
        /// changes how existing values sort. Matching is exact and case-sensitive.
        /// </summary>
        static string[] _literalSizes = new string[] { "XXS", "XS", "XS/S", "S", "S/M", "M", "M/L", "L", "L/XL", "XL", "XL/XXL", "XXL", "2XL", "XXXL", "3XL", "XXXXL", "4XL", "XXXXXL", "5XL" };
        static bool isLiteralSize(string value)
        {
            int index = Array.IndexOf(_literalSizes, value);
            return index != -1;
        }

        /// <summary>
        /// Checks only the first one or two characters. "10 cm" and "-5" pass, while "-", "cm" and
        /// "" fail.
        /// </summary>
        static bool isNumericAndText(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;
            char c = value[0];
            if (!char.IsDigit(c))
            {
                if ((c == '-' || c == '+') && value.Length > 1)
                {
                    char c2 = value[1];
                    if (char.IsDigit(c2)) return true;
                }
                return false;
            }
            return true;
        }

        public EnumValueListItemType GetValueListItemType()
        {
            // Empty lists and lists of more than 50 values are classified as TEXT without reading
            // any value.
            if (this.Count == 0 || this.Count > 50) return EnumValueListItemType.TEXT;//return EnumValueListItemType.TEXT pri vetsim mnozstvim duvod zpomalovani filtru
            // Each flag starts true and is cleared by the first value that breaks its rule. The
            // checks are then applied in priority order, so {"10","20"} gives NUMERIC even though
            // it also passes the numeric-and-text test.
            bool isNumber = true, isLiteral = true, isNumAndText = true;
            double value = 0;
            for (int i = 0; i < this.Count; i++)
            {
                ProductPropertyTextValueRefinement refinement = this[i];
                string val = refinement.PropertyTextValue.Value;
                if (isNumber)
                {
                    // Parsing uses the current culture. Once a value fails, later values are not
                    // parsed at all.
                    if (!double.TryParse(val, out value)) isNumber = false;
                }
                if (isLiteral && !isLiteralSize(val)) isLiteral = false;
                if (isNumAndText && !isNumericAndText(val)) isNumAndText = false;
            }
            if (isNumber) return EnumValueListItemType.NUMERIC;
            if (isLiteral) return EnumValueListItemType.LITERALSIZES;
            // For example, {"10 cm","20 cm"} fails both the number and literal checks, passes this
            // one, and gives NUMERICANDTEXT.
            if (isNumAndText) return EnumValueListItemType.NUMERICANDTEXT;
            return EnumValueListItemType.TEXT;
        }

        class NumericComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                if (x is ProductPropertyTextValueRefinement && y is ProductPropertyTextValueRefinement)
                {
                    ProductPropertyTextValueRefinement ref1 = x as ProductPropertyTextValueRefinement;
                    ProductPropertyTextValueRefinement ref2 = y as ProductPropertyTextValueRefinement;
                    string val1 = ref1.PropertyTextValue.Value;
                    string val2 = ref2.PropertyTextValue.Value;
                    // Both values go through the same conversion, and the results are compared as
                    // doubles.
                    double dVal1 = Misc.General.StaticFunctions.ConvertToDouble(val1);
                    double dVal2 = Misc.General.StaticFunctions.ConvertToDouble(val2);
                    return dVal1.CompareTo(dVal2);
                }
                // Objects that are not refinements compare as equal to anything.
                return 0;
            }
        }

        class NumericAndTextComparer : IComparer
        {
            /// <summary>
            /// Collects an optional leading sign followed by digits and commas up to the first
            /// other character. For "10 cm" it returns "10". For "cm" or "+" the collected text
            /// does not parse, so it returns empty.
            /// </summary>
            static string getFirstNumericPart(string value)
            {
                string result = string.Empty;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (i == 0)
                    {
                        if (c == '+' || c == '-')
                        {
                            result += c;
                            continue;
                        }
                    }
                    if (char.IsDigit(c) || c == ',') result += c;
                    else break;
                }
                double d;
                if (double.TryParse(result, out d)) return result;
                return string.Empty;
            }

            /// <summary>
            /// Skips the first run of digits and commas and returns the next one. For "10x20", '1'
            /// and '0' are skipped, 'x' ends the first part, and "20" is returned.
            /// </summary>
            static string getSecondNumericPart(string value)
            {
                string result = string.Empty;
                bool isFirstDone = false;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (i == 0)
                    {
                        if (c == '+' || c == '-')
                        {
                            result += c;
                            continue;
                        }
                    }
                    if (char.IsDigit(c) || c == ',')
                    {
                        if (isFirstDone) result += c;
                    }
                    else
                        if (!isFirstDone) isFirstDone = true;
                        else break;
                }
                if (string.IsNullOrEmpty(result)) return string.Empty;
                double d;
                if (double.TryParse(result, out d))
                    return result;
                return string.Empty;
            }

            public int Compare(object x, object y)
            {
                if (x is ProductPropertyTextValueRefinement && y is ProductPropertyTextValueRefinement)
                {
                    ProductPropertyTextValueRefinement ref1 = x as ProductPropertyTextValueRefinement;
                    ProductPropertyTextValueRefinement ref2 = y as ProductPropertyTextValueRefinement;
                    string val1 = ref1.PropertyTextValue.Value;
                    string val2 = ref2.PropertyTextValue.Value;

                    string num1 = getFirstNumericPart(val1);
                    string num2 = getFirstNumericPart(val2);
                    // A value with no leading number gets double.MinValue, so it sorts before
                    // every value that has one.
                    double d1 = double.MinValue;
                    if (!string.IsNullOrEmpty(num1)) d1 = Misc.General.StaticFunctions.ConvertToDouble(num1);
                    double d2 = double.MinValue;
                    if (!string.IsNullOrEmpty(num2)) d2 = Misc.General.StaticFunctions.ConvertToDouble(num2);

                    // Only when the first numbers tie does the second number decide. "10x20" sorts
                    // before "10x30" because 20 is less than 30.
                    if (d1 == d2)
                    {
                        num1 = getSecondNumericPart(val1);
                        num2 = getSecondNumericPart(val2);

                        if (!string.IsNullOrEmpty(num1)) d1 = Misc.General.StaticFunctions.ConvertToDouble(num1);
                        else d1 = double.MinValue;
                        if (!string.IsNullOrEmpty(num2)) d2 = Misc.General.StaticFunctions.ConvertToDouble(num2);
                        else d2 = double.MinValue;

                        if (d1 > double.MinValue || d2 > double.MinValue)
                        {
                            // If both second numbers are equal, or neither value has one, the
                            // culture-sensitive string comparison of the whole values breaks the
                            // tie.
                            if (d1 != d2) return d1.CompareTo(d2);
                            else return val1.CompareTo(val2);
                        }
                        else return val1.CompareTo(val2);
                    }
                    else
                        return d1.CompareTo(d2);
                }
                return 0;
            }
        }

        class AlfaNumericComparer : IComparer
        {
            /// <summary>
            /// Accepts a comma or dot only right after a digit, because wasFirstErr holds whether
            /// the previous character was a digit. "2.5 kg" collects "2.5". Dots become commas
            /// before parsing with the current culture, so the decimal reading holds where the
            /// comma is the decimal separator. It returns double.MinValue when nothing parses.
            /// </summary>
            static double getFirstNumber(string value)
            {
                string result = string.Empty;
                bool wasFirstErr = false;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (i == 0)
                    {
                        if (c == '+' || c == '-')
                        {
                            result += c;
                            continue;
                        }
                    }
                    if (char.IsDigit(c) || (wasFirstErr && (c == ',' || c == '.')))
                    {
                        result += c;
                        wasFirstErr = char.IsDigit(c);
                    }
                    else break;
                }
                double d;
                if (double.TryParse(result.Replace('.', ','), out d)) return d;
                return double.MinValue;
            }

            /// <summary>
            /// The result includes the leading number (without its sign) as well as the text after
            /// it. When the first numbers tie, the text parts decide the order.
            /// </summary>
            static string getTextAfterNumber(string value)
            {
                string result = string.Empty;
                // Starts as false and turns true at the first character that is not part of the
                // leading number.
                bool wasText = false;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (i == 0)
                    {
                        if (c == '+' || c == '-') continue;
                    }
                    if (wasText)
                    {
                        // Stops at the first digit after the text, so for "10 cm 5" the result is
                        // "10 cm ".
                        if (char.IsDigit(c)) break;
                    }
                    else if (!char.IsDigit(c) && c != ',' && c != '.') wasText = true;
                    result += c;
                }
                return result;
            }

            /// <summary>
            /// Skips the first number and any text after it, then collects the next digit run using
            /// the same separator rule as getFirstNumber. In "10x2.5", 'x' ends the first number,
            /// and "2.5" is collected and parsed as 2.5.
            /// </summary>
            static double getSecondNumber(string value)
            {
                string result = string.Empty;
                bool isFirstNumberEnd = false;
                bool wasFirstErr = false;
                bool wasSecondNumber = false;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (i == 0)
                    {
                        if (c == '+' || c == '-') continue;
                    }
                    if (char.IsDigit(c) || (wasFirstErr && (c == ',' || c == '.')))
                    {
                        if (isFirstNumberEnd)
                        {
                            result += c;
                            wasSecondNumber = true;
                        }
                        wasFirstErr = char.IsDigit(c);
                    }
                    else if (!isFirstNumberEnd) isFirstNumberEnd = true;
                    else if (wasSecondNumber) break;
                }
                // double.MinValue marks a missing second number. Compare treats it as absent.
                if (string.IsNullOrEmpty(result)) return double.MinValue;
                double d;
                if (double.TryParse(result.Replace('.', ','), out d)) return d;
                return double.MinValue;
            }

            static string getTextAfterSecondNumber(string value)
            {
                string result = string.Empty;
                bool isFirstNumberEnd = false;
                bool wasFirstErr = false;
                bool wasSecondNumber = false;
                for (int i = 0; i < value.Length; i++)
                {
                    char c = value[i];
                    if (i == 0)
                    {
                        if (c == '+' || c == '-') continue;
                    }
                    if (char.IsDigit(c) || c == ',')
                    {
                        if (isFirstNumberEnd)
                        {
                            wasSecondNumber = true;
                        }
                        wasFirstErr = char.IsDigit(c);
                    }
                    else
                    {
                        if (!isFirstNumberEnd) isFirstNumberEnd = true;
                        else if (!wasSecondNumber)
                        {
                            wasSecondNumber = true;
                            result += c;
                        }
                        break;
                    }
                }
                return result;
            }

            public int Compare(object x, object y)
            {
                if (x is ProductPropertyTextValueRefinement && y is ProductPropertyTextValueRefinement)
                {
                    ProductPropertyTextValueRefinement ref1 = x as ProductPropertyTextValueRefinement;
                    ProductPropertyTextValueRefinement ref2 = y as ProductPropertyTextValueRefinement;
                    string val1 = ref1.PropertyTextValue.Value;
                    string val2 = ref2.PropertyTextValue.Value;

                    // The order is: first number, then the text up to the next digit ignoring
                    // case, then the second number, then the whole strings. Values with no leading
                    // number tie at double.MinValue and are ordered by text.
                    double d1 = getFirstNumber(val1);
                    double d2 = getFirstNumber(val2);
                    if (d1 == d2)
                    {
                        string text1 = getTextAfterNumber(val1);
                        string text2 = getTextAfterNumber(val2);
                        // For equal first numbers, "10 CM" and "10 cm" compare equal here, while
                        // "10 cm" sorts before "10 mm".
                        int cmp = string.Compare(text1, text2, true);
                        if (cmp != 0) return cmp;

                        d1 = getSecondNumber(val1);
                        d2 = getSecondNumber(val2);
                        if (d1 > double.MinValue || d2 > double.MinValue)
                        {
                            if (d1 != d2) return d1.CompareTo(d2);
                            else return val1.CompareTo(val2);
                        }
                        else return val1.CompareTo(val2);
                    }
                    else
                        return d1.CompareTo(d2);
                }
                return 0;
            }
        }

        class LiteralSizesComparer : IComparer
        {
            static int GetLiteralSizeIndex(string value)
            {
                return Array.IndexOf(_literalSizes, value);
            }
            public int Compare(object x, object y)
            {
                if (x is ProductPropertyTextValueRefinement && y is ProductPropertyTextValueRefinement)
                {
                    ProductPropertyTextValueRefinement ref1 = x as ProductPropertyTextValueRefinement;
                    ProductPropertyTextValueRefinement ref2 = y as ProductPropertyTextValueRefinement;
                    string val1 = ref1.PropertyTextValue.Value;
                    string val2 = ref2.PropertyTextValue.Value;
                    // Values not in _literalSizes get -1, so they sort before "XXS" and tie with
                    // each other.
                    int d1 = GetLiteralSizeIndex(val1);
                    int d2 = GetLiteralSizeIndex(val2);
                    return d1.CompareTo(d2);
                }
                return 0;
            }
        }
     
        public void SortAsNumbers()
        {
            // ArrayList.Sort is not stable, so refinements that compare equal may swap places. The
            // same holds for the other sort methods.
            this.InnerList.Sort(new NumericComparer());
        }

        public void SortAsLiteralSizes()
        {
            this.InnerList.Sort(new LiteralSizesComparer());
        }

        public void SortAsNumericAndText()
        {
            this.InnerList.Sort(new NumericAndTextComparer());
        }

        public void SortAlfanumeric()
        {
            // Works on any values. Text without a leading number is ordered by its text, after all
            // values that start with a number.
            this.InnerList.Sort(new AlfaNumericComparer());
        }

        public enum EnumValueListItemType
        {
            NUMERIC,
            LITERALSIZES,
            NUMERICANDTEXT,
            TEXT
        }

    }
}
