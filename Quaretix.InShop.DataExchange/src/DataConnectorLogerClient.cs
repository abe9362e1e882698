/*
 * Sends a summary of a finished data exchange to a remote control service as one log record:
 * connector runtime type name, exchange type, source address, and a transferred-record total per
 * exchanged entity. Any failure is caught and dropped, so logging never interrupts the caller, and
 * the service client is disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataExchange.InShopServices;

namespace Quaretix.InShop.DataExchange
{
    public class DataConnectorLogerClient
    {
        public static void LogRecord(DataConnector dataConnector, string wwwAddress, string exchangeType, ExecutedCompletedEventArgs executedCompleted)
        {
            InShopControlService service = null;
            try
            {
				try
				{
                    // Addresses without a dot end the call with nothing logged and no service
                    // created.
                    if (!wwwAddress.Contains(".")) return;
                    var record = new LogRecord();
                    record.ConnectorName = dataConnector.GetType().Name;
                    record.ExchangeType = exchangeType;
                    record.Source = wwwAddress;
                    var entityTransferLogRecords = new List<EntityTransferLogRecord>();
                    foreach (var transfer in executedCompleted.ExchangeEntites)
                    {
                        var entityTransferLogRecord = new EntityTransferLogRecord();

                        entityTransferLogRecord.EntityName = transfer.Name;
                        foreach (var transferInfo in transfer.Transfers)
                        {
                            // Sums the sizes of every record collection across all of the entity's
                            // transfers; two transfers holding collections of 3, 2 and 4 records
                            // give 9.
                            foreach (var records in transferInfo.TransferRecords.Values)
                            {
                                entityTransferLogRecord.Count += records.Count;
                            }
                        }
                        entityTransferLogRecords.Add(entityTransferLogRecord);

                    }
                    record.EntityTransfers = entityTransferLogRecords.ToArray();

                    // Created only after the record is built, so an earlier exception leaves
                    // service null and the finally block skips disposal.
                    service = new InShopControlService();
                    service.LogRecord(record);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (service != null) service.Dispose();
            }
        }
    }
}
