namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// One piece of text read by StringTokenizer; Line and Column (1-based) tell where it starts.
    /// </summary>
    public class Token
    {
        public Token(TokenKind kind, string value, int line, int column)
        {
            Kind = kind;
            Value = value;
            Line = line;
            Column = column;
        }

        public TokenKind Kind { get; }
        public string Value { get; }
        public int Line { get; }
        public int Column { get; }
    }
}
