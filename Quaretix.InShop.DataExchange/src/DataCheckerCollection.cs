/*
 * Collection of checker entries; each new entry is a DataCheckerElement, keyed by its GetHashCode
 * value.
 */
using System.Configuration;

namespace Quaretix.InShop.DataExchange
{
  public class DataCheckerCollection : ConfigurationElementCollection
  {
    protected override ConfigurationElement CreateNewElement()
    {
      return new DataCheckerElement();
    }

    protected override object GetElementKey(ConfigurationElement element)
    {
      return element.GetHashCode();
    }

  }

}
