namespace Quaretix.InShop.Utils
{
    /// <summary>
    /// Only NoBrackets has a fixed value; the others count up from it, so inserting a member
    /// renumbers every one after it.
    /// </summary>
    public enum BracketsType
    {
        NoBrackets = 0,
        Parenthesis,     // anglické: Paretheses       ()
        Brackets,        // anglické: Square brackets  []
        Braces,          // anglické: Curly brackets   {}
        Chevrons         // anglické: Angle brackets   <>
    }

    /// <summary>
    /// Lowercase is 0, so a default or uninitialized value lowercases the text, and None means
    /// leave the case as it is.
    /// </summary>
    public enum CharactersCase
    {
        Lowercase = 0,    // text rovnat na malá písmena
        Uppercase,        // text rovnat na VELKÁ PÍSMENA
        None              // nemenit velikost písmen
    }

    /// <summary>
    /// KeepUnchanged is 0, so the default keeps the text; Replace puts a space in place of the
    /// character.
    /// </summary>
    public enum ConversionAction
    {
        KeepUnchanged = 0,   // ponechat beze zmeny
        Remove,              // odstranit
        Replace              // nahradit mezerou
    }
}
