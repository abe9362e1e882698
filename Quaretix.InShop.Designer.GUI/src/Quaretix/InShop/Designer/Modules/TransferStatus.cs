namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// State of a data transfer of the Exchange module, as it tells the modules that asked for it.
    /// </summary>
    public enum TransferStatus
    {
        Unknown,
        Inactive,
        Transfer_starting,
        Wait_for_data_transfer,
        Data_transfer,
        Data_transfer_block,
        Data_transfer_concluded_correctly,
        Data_transfer_concluded_with_exceptions,
        Potential_data_transfer_error__verify,
        Backup_server_connection_failed,
        Stopped,
        Success = Data_transfer_concluded_correctly,

        /// <summary>The transfer has ended (without errors).</summary>
        Finished = Data_transfer_concluded_correctly
    }
}
