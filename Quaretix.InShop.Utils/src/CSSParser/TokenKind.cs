namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// The kinds of the CSS tokenizer's tokens.
    /// </summary>
    public enum TokenKind
    {
        /// <summary>letters, digits and the characters of names, numbers, units, colours: "url", "#fff", "12px"</summary>
        WORD,
        /// <summary>a quoted string with its quotes</summary>
        QUOTEDSTRING,
        /// <summary>one other character: "{", ":", "("</summary>
        SYMBOL,
        /// <summary>spaces and tabs</summary>
        WHITESPACE,
        /// <summary>a line break ("\n", "\r\n" or "\r")</summary>
        EMPTY,
        /// <summary>a remark with its marks</summary>
        COMMENT,
        /// <summary>the end of the text</summary>
        EOF
    }
}
