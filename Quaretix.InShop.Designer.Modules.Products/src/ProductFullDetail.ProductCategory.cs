/*
 * Models a category tree node whose names are joined into " / "-separated breadcrumb text, with
 * options to shorten it so it fits a pixel width. Hidden and sale-forbidden flags are inherited
 * down the Parent chain. GetPath measures the full ancestor path with the given Graphics and Font
 * and returns it unchanged if it fits. Otherwise it falls back to getShortenedPath, which trims
 * ancestor names from both ends and inserts "..." markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules
{
    public partial class ProductFullDetail : UserControl
    {
        /// <summary>
        /// Nodes link upward only through Parent, so every path is built by walking from this node
        /// toward the root.
        /// </summary>
        private class ProductCategory
        {
            public string Name;
            public ProductCategory Parent;
            public bool State;
            public bool IsMain;
            private bool _IsHidden = false;
            private bool _IsSaleForbidden = false;
            /// <summary>
            /// True when this node's own flag or any ancestor's flag is set; clearing it here
            /// cannot unhide a node under a hidden parent.
            /// </summary>
            public bool IsHidden
            {
                get
                {
                    return _IsHidden || (Parent != null && Parent.IsHidden);
                }
                set
                {
                    _IsHidden = value;
                }
            }

            /// <summary>
            /// Inherited the same way as IsHidden: any ancestor with the flag set makes this node
            /// report true.
            /// </summary>
            public bool IsSaleForbidden
            {
                get
                {
                    return _IsSaleForbidden || (Parent != null && Parent.IsSaleForbidden);
                }
                set
                {
                    _IsSaleForbidden = value;
                }
            }

            public string FullPath
            {
                get
                {
                    return getFullPath(true);
                }
            }

            /// <summary>
            /// With no parent this returns Name even when withLast is false. The fit test always
            /// measures the text including Name, so a path without Name is returned only when the
            /// version with Name would also fit.
            /// </summary>
            internal string GetPath(Graphics graphics, Font font, int maxWidth, bool withLast)
            {
                if (this.Parent == null) return Name;
                string fullText = getFullPath(false);
                string wholeText = fullText;
                wholeText += Name;
                if (Math.Round((graphics.MeasureString(wholeText, font).Width)) <= maxWidth)
                {
                    if (withLast)
                    {
                        return wholeText;
                    }
                    else
                    {
                        return fullText;
                    }
                }
                else
                {
                    // An empty shortened result only occurs when withLast is false and every part
                    // was trimmed away, so "../" is returned instead of nothing.
                    string partial = getShortenedPath(graphics, font, maxWidth, withLast);
                    if (string.IsNullOrEmpty(partial))
                    {
                        if (withLast)
                        {
                            return "../" + Name;
                        }
                        else
                        {
                            return "../";
                        }
                    }
                    else
                    {
                        return partial;
                    }
                }
            }


            /// <summary>
            /// Builds the path root-first by prepending each parent's name. For root A, child B,
            /// this C: withLast gives "A / B / C", otherwise "A / B / " with a trailing separator
            /// ready for a name.
            /// </summary>
            private string getFullPath(bool withLast)
            {
                string result = string.Empty;
                ProductCategory actualCategory = this;
                if (withLast) result = actualCategory.Name;
                while (actualCategory != null)
                {
                    actualCategory = actualCategory.Parent;
                    if (actualCategory != null)
                    {
                        if (!string.IsNullOrEmpty(result)) result = " / " + result;
                        result = actualCategory.Name + result;
                    }
                }
                // The trailing separator is what lets GetPath append Name directly.
                if (!withLast) result += " / ";
                return result;
            }
            /// <summary>
            /// Ordered nearest parent first; callers reverse it to get root-first order.
            /// </summary>
            private List<ProductCategory> getParents()
            {
                List<ProductCategory> parents = new List<ProductCategory>();
                for (ProductCategory act = Parent; act != null; act = act.Parent)
                {
                    parents.Add(act);
                }
                return parents;
            }
            /// <summary>
            /// Takes names from the start of the list, which after reversal means the topmost
            /// ancestors.
            /// </summary>
            private string getTopParentsPartialPath(List<ProductCategory> parents, int maxCount)
            {
                string text = string.Empty;
                for (int i = 0; i < Math.Min(parents.Count, maxCount); i++)
                {
                    if (!string.IsNullOrEmpty(text)) text += " / ";
                    ProductCategory c = parents[i];
                    text += c.Name;
                }
                return text;
            }
            /// <summary>
            /// Takes the last maxCount names, which means the ancestors closest to this node.
            /// </summary>
            private string getBottomParentsPartialPath(List<ProductCategory> parents, int maxCount)
            {
                string text = string.Empty;
                for (int i = parents.Count - maxCount; i < parents.Count; i++)
                {
                    // If maxCount exceeds the list size, the first index is negative and the loop
                    // stops at once, returning an empty string rather than a shorter list.
                    if (i < 0) break;
                    if (!string.IsNullOrEmpty(text)) text += " / ";
                    ProductCategory c = parents[i];
                    text += c.Name;
                }
                return text;
            }
            private float getWidth(Graphics g, Font f, string text)
            {
                if (string.IsNullOrEmpty(text)) return 0;
                return g.MeasureString(text, f).Width;
            }
            /// <summary>
            /// If Name alone is wider than maxWidth, "../" plus Name is returned regardless of
            /// withLast.
            /// </summary>
            private string getShortenedPath(Graphics graphics, Font font, int maxWidth, bool withLast)
            {
                float myWidth = getWidth(graphics, font, this.Name);
                if (myWidth > maxWidth) return "../" + Name;
                List<ProductCategory> parents = getParents();
                parents.Reverse();
                // The top ancestors go into the prefix and the two nearest into the suffix. With
                // parents [A, B, C, D], this starts as "A / B / ... / " plus "C / D / ".
                int prefixCount = parents.Count - 2;
                string prefix = string.Empty;
                if (prefixCount > 0) prefix = getTopParentsPartialPath(parents, prefixCount) + " / ... / ";
                int suffixCount = 2;
                string suffix = string.Empty;
                suffix = getBottomParentsPartialPath(parents, suffixCount) + " / ";
                float prefixWidth = getWidth(graphics, font, prefix);
                float suffixWidth = getWidth(graphics, font, suffix);
                // Starts positive so the first trim removes a top ancestor. Later trims alternate
                // with the bottom side.
                int side = 1;
                while (prefixWidth + suffixWidth + myWidth > maxWidth)
                {
                    // Once the suffix is exhausted, every remaining step trims the prefix.
                    if (side > 0 || suffixCount == 0)
                    {
                        prefixCount--;
                        if (prefixCount > 0)
                        {
                            prefix = getTopParentsPartialPath(parents, prefixCount) + " / ... / ";
                        }
                        else
                        {
                            if (suffix == "... /") prefix = string.Empty;
                            else prefix = "... /";
                        }
                        prefixWidth = getWidth(graphics, font, prefix);
                    }
                    else
                    {
                        suffixCount--;
                        if (suffixCount > 0) suffix = getBottomParentsPartialPath(parents, suffixCount) + " / ";
                        else
                        {
                            suffix = "... / ";
                            // This avoids a second "..." marker when the prefix already ends with
                            // one.
                            if (prefix == "... / " || prefix.EndsWith("... / ")) suffix = "";
                        }
                        suffixWidth = getWidth(graphics, font, suffix);
                    }
                    side = -side;
                    // Each pass lowers prefixCount or suffixCount by one, and their sum starts at
                    // the parent count, so this ends the loop after at most that many passes, even
                    // if the text still does not fit.
                    if (prefixCount + suffixCount == 0) break;
                }
                // The result can still be wider than maxWidth when the loop stopped by count
                // rather than by fitting.
                string result = prefix + suffix;
                if (withLast) result += Name;
                return result;
            }
        }
    }
}
