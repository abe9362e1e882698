/*
 * Numbers the three language versions CZ, SK and EN explicitly as 0, 1 and 2.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum ESLanguageVersion
    {
        CZ = 0,
        SK = 1,
        EN = 2
    }
}
