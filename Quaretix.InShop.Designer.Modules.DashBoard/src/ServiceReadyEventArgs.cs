using System;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The shop's web service is logged in (the sender is the service's proxy).
    /// </summary>
    public class ServiceReadyEventArgs : EventArgs
    {
    }
}
