namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Represents listener for read or xml records progress.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
