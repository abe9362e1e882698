namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// A timed action: LogObject.StartAction notes its start, FinishAction writes it with its duration.
    /// </summary>
    public class ActionLogRequest : MessageLogRequest
    {
        public ActionLogRequest(int priority, string message)
            : base(priority, message)
        {
        }

        public string Description
        {
            get { return Details; }
            set { Details = value; }
        }
    }
}
