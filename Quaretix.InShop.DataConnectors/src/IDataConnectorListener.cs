namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Represents listener for data connector execution events.
    /// </summary>
    public interface IDataConnectorListener
    {
        /// <summary>
        /// Called when a connector starts executing.
        /// </summary>
        void ExecuteBeginHandler(object sender, ExecutedBeginEventArgs e);

        /// <summary>
        /// Called when execution finishes; failures go to ExecuteFailedHandler instead.
        /// </summary>
        void ExecuteCompletedHandler(object sender, ExecutedCompletedEventArgs e);

        void ExecuteFailedHandler(object sender, ExecutedFailEventArgs e);
    }
}
