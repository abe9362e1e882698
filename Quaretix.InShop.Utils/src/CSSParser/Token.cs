namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// One token of a CSS text: its kind and its text as written.
    /// </summary>
    public class Token
    {
        public Token(TokenKind kind, string value)
        {
            Kind = kind;
            Value = value;
        }

        public TokenKind Kind { get; private set; }

        public string Value { get; private set; }
    }
}
