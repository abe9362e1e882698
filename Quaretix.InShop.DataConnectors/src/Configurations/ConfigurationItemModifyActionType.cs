/*
 * Lists the ways a configuration item can be modified, with None as the zero default.
 */
namespace Quaretix.InShop.DataConnectors.Configurations
{
    public enum ConfigurationItemModifyActionType
    {
        None = 0,
        Add = 1,
        Delete = 2,
        Update = 3
    }
}
