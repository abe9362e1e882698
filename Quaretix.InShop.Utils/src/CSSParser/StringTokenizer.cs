/*
 * Next reads one token at _pos and moves _pos past it, so tokens come back in text order and each
 * call starts where the last one ended. It picks the case in a fixed order: a remark (when remarks
 * are enabled and RemarkStart is set), a line break, a run of spaces and tabs, a quoted string, a
 * run of word characters, and otherwise a single symbol character. Make cuts each token's value
 * straight from the text between the start and the new _pos.
 */
using System.Text;

namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// Splits a CSS text into tokens (words, quoted strings, symbols, whitespace, line breaks and,
    /// when enabled, remarks), so that the tokens' values written one after another give the text.
    /// After the last token Next gives EOF tokens.
    /// </summary>
    public class StringTokenizer
    {
        private readonly string _text;
        private int _pos;

        public StringTokenizer(string text)
        {
            _text = text ?? string.Empty;
        }

        public StringTokenizerOptions Options { get; } = new StringTokenizerOptions();

        public Token Next()
        {
            if (_pos >= _text.Length)
                return new Token(TokenKind.EOF, string.Empty);
            int start = _pos;
            char c = _text[_pos];
            if (Options.RemarksEnabled && !string.IsNullOrEmpty(Options.RemarkStart) && string.CompareOrdinal(_text, _pos, Options.RemarkStart, 0, Options.RemarkStart.Length) == 0)
            {
                int end = _text.IndexOf(Options.RemarkEnd, _pos + Options.RemarkStart.Length, System.StringComparison.Ordinal);
                _pos = end < 0 ? _text.Length : end + Options.RemarkEnd.Length;
                return Make(TokenKind.COMMENT, start);
            }
            if (c == '\r' || c == '\n')
            {
                _pos++;
                // \r\n together makes one EMPTY token; a lone \r or \n makes one too.
                if (c == '\r' && _pos < _text.Length && _text[_pos] == '\n') _pos++;
                return Make(TokenKind.EMPTY, start);
            }
            if (c == ' ' || c == '\t')
            {
                while (_pos < _text.Length && (_text[_pos] == ' ' || _text[_pos] == '\t')) _pos++;
                return Make(TokenKind.WHITESPACE, start);
            }
            if (c == '"' || c == '\'')
            {
                _pos++;
                while (_pos < _text.Length && _text[_pos] != c)
                {
                    // A backslash skips the character after it, so an escaped quote does not end
                    // the string.
                    if (_text[_pos] == '\\') _pos++;
                    _pos++;
                }
                // Clamped so that an unclosed string, or one ending in a backslash, ends at the
                // end of the text.
                _pos = System.Math.Min(_pos + 1, _text.Length);
                return Make(TokenKind.QUOTEDSTRING, start);
            }
            if (IsWordChar(c))
            {
                while (_pos < _text.Length && IsWordChar(_text[_pos])) _pos++;
                return Make(TokenKind.WORD, start);
            }
            _pos++;
            return Make(TokenKind.SYMBOL, start);
        }

        private static bool IsWordChar(char c)
        {
            // Dots, # and % count as word characters, so .item, #main and 50% each come out as a
            // single word.
            return char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.' || c == '#' || c == '%';
        }

        private Token Make(TokenKind kind, int start)
        {
            return new Token(kind, _text.Substring(start, _pos - start));
        }
    }
}
