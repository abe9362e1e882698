using System;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The end of a data transfer the Exchange module ran for another module (the handler a module
    /// hands to it, e.g. with "Orders.SynchronizeAndShow").
    /// </summary>
    public class TransferEventArgs : EventArgs
    {
    }
}
