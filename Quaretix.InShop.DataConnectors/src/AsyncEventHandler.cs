using System.Threading.Tasks;


namespace Quaretix.InShop.DataConnectors
{

    /// <summary>
    /// Represents async version of EventHandler.
    /// </summary>
    /// <typeparam name="TEventArgs"> Event arguments. </typeparam>
    /// <param name="sender"> Sender. </param>
    /// <param name="e"> Event arguments. </param>
    /// <returns> Task rpresenting the operation. </returns>
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e) ;
}
