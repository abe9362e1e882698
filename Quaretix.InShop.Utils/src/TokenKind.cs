namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// Unknown is 0, so a token with no kind set stays Unknown. Number covers both a dot and a
    /// comma as the decimal separator.
    /// </summary>
    public enum TokenKind
    {
        Unknown = 0,
        Word,           // slovo
        Number,         // cislo ve formatu 123, 123.789 nebo 123,789
        QuotedString,   // retezec v uvozovkach
        WhiteSpace,     // bily znak (mezera, tabulator)
        Symbol,         // symbol (znak nebo skupina znaku, ktera nemuze byt zaradena do jiej kategorie, napr. &, //)
        EOL,            // end of line, konec radku
        EOF,            // konec souboru, textu
        Identifier = Word
    }
}
