/*
 * Export is 0 and Import is 1 here, unlike ActionsIdentifier, where they are 2 and 3.
 */
namespace Quaretix.InShop.DataConnectors.Log
{
    public enum Action
    {
        Export,
        Import
    }
}
