/*
 * Declares the access-right names tied to this codebook module: three manager areas, each paired
 * with a .CHANGE variant, plus two user-rights names. CreateTreeItems checks these same names in
 * pairs.
 */
namespace Quaretix.InShop.Designer.Modules
{
  public partial class CodebookContainer 
  {
    /// <summary>
    /// The initializer runs for each new instance, so every CodebookContainer starts with its own
    /// eight-element array, and the public setter can replace it.
    /// </summary>
    public string [] FunctionClasses { get; set; } = new string[] { "MANAGER.SETTING"
                                                                  , "MANAGER.SETTING.CHANGE"
                                                                  , "MANAGER.CATALOGUE"
                                                                  , "MANAGER.CATALOGUE.CHANGE"
                                                                  , "MANAGER.CUSTOMERS"
                                                                  , "MANAGER.CUSTOMERS.CHANGE"
                                                                  , "SETUSERRIGHTS"
                                                                  , "READUSERRIGHTS"
                                                                  };
  }
}
