namespace Quaretix.InShop.BusinessLayer.BusinessConfig {
  using System;

  /// <summary>
  /// Predefined data protection levels.
  /// </summary>
  public enum EnumDataProtection { NONE, PERSONALDATA };

  /// <summary>
  /// Specifies what subset of data should be exported.
  /// </summary>
  public enum EnumExportMode { NONE, ALL, CHANGES, SELECTEDITEMS, Fast, Config, OnlyPublicProperties, NORAML = NONE, AllAvailable = ALL };

  /// <summary>
  /// Local/Server usage flag.
  /// </summary>
  public enum EnumServerLocalUsage { BOTH, SERVER, LOCAL };

  /// <summary>
  /// Node of a tree structure that's can be shown in the client.
  /// </summary>
  public interface ITreeNode {
    /// <summary>
    /// Gets node label.
    /// </summary>
    String GetLabel();

    /// <summary>
    /// Server command for copying the node into the database.
    /// </summary>
    String ToStoreProcSql();
  }
}
