/*
 * Configuration section for the data check action: a "checkers" collection using add, clear and
 * remove items, and an optional isEnable flag that defaults to true.
 */
using System.Configuration;

namespace Quaretix.InShop.DataExchange
{
  public class DataCheckActionSection : ConfigurationSection
  {
    [ConfigurationProperty("checkers", IsDefaultCollection = false)]
    [ConfigurationCollection(typeof(DataCheckerCollection),
    AddItemName = "add",
    ClearItemsName = "clear",
    RemoveItemName = "remove")]
    public DataCheckerCollection DataCheckers
    {
      get
      {
        return (DataCheckerCollection)this["checkers"];
      }
    }

    [ConfigurationProperty("isEnable", IsRequired=false, DefaultValue=true)]
    public bool IsEnable
    {
      get
      {
        return (bool)this["isEnable"];
      }
      set
      {
        this["isEnable"] = value;
      }
    }

  }
}
