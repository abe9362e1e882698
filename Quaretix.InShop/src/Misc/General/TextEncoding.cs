namespace Quaretix.InShop.Misc.General {
  /// <summary>
  /// The parts of string enclosed in brackets.
  /// </summary>
  public enum BracketsType { NoBrackets, Parenthesis, Brackets, Braces, Chevrons };

  /// <summary>
  /// Specifies up-to-down case conversion.
  /// </summary>
  public enum CharactersCase { Lowercase, Uppercase, None };

  /// <summary>
  /// Conversion action for non-matching characters.
  /// </summary>
  public enum ConversionAction { KeepUnchanged, Remove, Replace };
}
