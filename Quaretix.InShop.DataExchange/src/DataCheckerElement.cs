/*
 * One checker entry, with a required type name, an optional display name and an isEnable flag that
 * defaults to true. DataCheckAction creates the named type and copies the name and flag onto the
 * new checker.
 */
using System;
using System.Configuration;

namespace Quaretix.InShop.DataExchange
{
  public class DataCheckerElement : ConfigurationElement
  {

    /// <summary>
    /// Resolved with Type.GetType, so it must be a type name that call can find.
    /// </summary>
    [ConfigurationProperty("type", IsRequired=true)]
    public string Type
    {
      get
      {
        return (string)this["type"];
      }
      set
      {
        this["type"] = value;
      }
    }

    [ConfigurationProperty("isEnable", IsRequired = false, DefaultValue=true)]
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

    [ConfigurationProperty("name", IsRequired = false)]
    public string Name
    {
      get
      {
        return (string)this["name"];
      }
      set
      {
        this["name"] = value;
      }
    }
  }
}
