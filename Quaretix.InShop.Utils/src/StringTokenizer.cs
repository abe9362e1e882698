using System;

namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// Splits text into tokens: words (letters, digits, '_'), numbers (with a '.' decimal part, or a
    /// ',' one where ',' is no symbol), quoted strings, runs of spaces and tabs, line ends, symbols
    /// (one char of SymbolChars each) and any other char as Unknown. Next returns EOF at the end.
    /// </summary>
    public class StringTokenizer
    {
        readonly string _text;
        int _pos;
        int _line = 1;
        int _column = 1;

        public StringTokenizer(string text)
        {
            _text = text ?? string.Empty;
        }

        /// <summary>
        /// Text in double quotes is one QuotedString token, whose Value keeps the quotes.
        /// </summary>
        public bool QuoteString { get; set; } = true;

        /// <summary>
        /// The default set holds the JSON structure chars and the apostrophe.
        /// </summary>
        public char[] SymbolChars { get; set; } = new char[] { ',', '{', '}', '[', ']', ':', '\'' };

        /// <summary>
        /// Spaces and tabs are skipped instead of being returned as WhiteSpace tokens.
        /// </summary>
        public bool IgnoreWhiteSpace { get; set; }

        /// <summary>
        /// In a quoted string a backslash escapes the next char (so \" does not end the string);
        /// otherwise a doubled quote stands for one quote.
        /// </summary>
        public bool IgnoreEscapeQuotationInQuoteString { get; set; }

        char la(int n)
        {
            return _pos + n < _text.Length ? _text[_pos + n] : '\0';
        }

        bool isSymbol(char c)
        {
            return SymbolChars != null && Array.IndexOf(SymbolChars, c) >= 0;
        }

        public Token Next()
        {
            while (true)
            {
                int start = _pos, line = _line, column = _column;
                if (_pos >= _text.Length)
                    return new Token(TokenKind.EOF, string.Empty, line, column);
                char c = _text[_pos];
                TokenKind kind;
                if (c == '\r' || c == '\n')
                {
                    _pos += (c == '\r' && la(1) == '\n') ? 2 : 1;
                    _line++;
                    _column = 1;
                    return new Token(TokenKind.EOL, _text.Substring(start, _pos - start), line, column);
                }
                if (c == ' ' || c == '\t')
                {
                    while (la(0) == ' ' || la(0) == '\t')
                        _pos++;
                    kind = TokenKind.WhiteSpace;
                }
                else if (c == '"' && QuoteString)
                {
                    _pos++;
                    while (_pos < _text.Length)
                    {
                        char q = _text[_pos];
                        if (q == '\\' && IgnoreEscapeQuotationInQuoteString)
                            _pos++;
                        else if (q == '"' && !IgnoreEscapeQuotationInQuoteString && la(1) == '"')
                            _pos++;
                        else if (q == '"')
                        {
                            _pos++;
                            break;
                        }
                        else if (q == '\n')
                            _line++;
                        _pos++;
                    }
                    _pos = Math.Min(_pos, _text.Length);
                    kind = TokenKind.QuotedString;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (char.IsLetterOrDigit(la(0)) || la(0) == '_')
                        _pos++;
                    kind = TokenKind.Word;
                }
                else if (char.IsDigit(c))
                {
                    while (char.IsDigit(la(0)))
                        _pos++;
                    if ((la(0) == '.' || (la(0) == ',' && !isSymbol(','))) && char.IsDigit(la(1)))
                    {
                        _pos++;
                        while (char.IsDigit(la(0)))
                            _pos++;
                    }
                    kind = TokenKind.Number;
                }
                else
                {
                    _pos++;
                    kind = isSymbol(c) ? TokenKind.Symbol : TokenKind.Unknown;
                }
                string value = _text.Substring(start, _pos - start);
                int lastBreak = value.LastIndexOf('\n');
                _column = lastBreak >= 0 ? value.Length - lastBreak : _column + value.Length;
                if (kind == TokenKind.WhiteSpace && IgnoreWhiteSpace)
                    continue;
                return new Token(kind, value, line, column);
            }
        }
    }
}
