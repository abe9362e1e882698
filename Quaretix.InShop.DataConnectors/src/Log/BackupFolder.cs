/*
 * Four backup folder kinds numbered 0 to 3 in declaration order, so reordering them changes their
 * numbers.
 */
namespace Quaretix.InShop.DataConnectors.Log
{
    public enum BackupFolder
    {
        StyleSheet,
        SourceFiles,
        TargetFiles,
        Miscellaneously
    }
}
