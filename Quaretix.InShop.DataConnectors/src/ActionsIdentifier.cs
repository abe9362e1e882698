/*
 * Numbers the connector actions as int values; the DC-prefixed members are aliases of earlier
 * members.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum ActionsIdentifier : int
    {
        InitConnector = 0x00,
        Convert = 0x01,
        Export = 0x02,
        Import = 0x03,
        TransformData = 0x04,
        DataProviderSelectData = 0x05,
        DataProviderUpdateData = 0x06,
        /// <summary>
        /// Aliases share numbers, so turning 0x02 back into a name may give either Export or
        /// DCExportDoOperationAction.
        /// </summary>
        DCExportDoOperationAction = Export,
        DCImportDoOperationAction = Import,
        DCImportPrepareAction = DataProviderSelectData,
        DCExportPrepareSameVersionAction = DataProviderUpdateData
    }
}
