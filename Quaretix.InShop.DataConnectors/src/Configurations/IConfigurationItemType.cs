/*
 * Internal contract that returns a configuration item as an untyped object looked up from the
 * given parameter, so callers must cast the result.
 */
using System.Xml.XPath;

namespace Quaretix.InShop.DataConnectors.Configurations
{
    internal interface IConfigurationItemType
    {
        object getItemByType(IConfigurationItemTypeParam param);
    } // interface IConfigurationItemType
}
