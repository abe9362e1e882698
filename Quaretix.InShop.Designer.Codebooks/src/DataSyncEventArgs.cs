using System;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// An edit form asks its list to exchange the data of an agenda with the shop (SyncType, e.g.
    /// "SETTINGS"; empty: the list's own), all of it or the changes, by the Exchange module's
    /// method.
    /// </summary>
    public class DataSyncEventArgs : EventArgs
    {
        public DataSyncEventArgs()
        {
        }

        public DataSyncEventArgs(string syncType, bool all, int exchangeMethod)
        {
            SyncType = syncType;
            All = all;
            ExchangeMethod = exchangeMethod;
        }

        public string SyncType { get; set; }

        public bool All { get; set; }

        public int ExchangeMethod { get; set; }
    }
}
