using System;
using System.Collections.Generic;
using System.Data;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The end of a data transfer the Exchange module ran for another module: its state, the
    /// error or errors, the phase it ended in and the unique ids the other side lacked.
    /// </summary>
    public class TransferEventArgs : EventArgs
    {
        public TransferStatus Status { get; set; }

        public Exception Error { get; set; }

        public DataTable Errors { get; set; }

        public string Phase { get; set; }

        public List<string> MissingUIDs { get; set; }
    }
}
