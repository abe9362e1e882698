/*
 * Two link modes, Direct and Server, numbered implicitly as 0 and 1.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum EnumEsLinkMode
    {
        Direct,
        Server
    }
}
