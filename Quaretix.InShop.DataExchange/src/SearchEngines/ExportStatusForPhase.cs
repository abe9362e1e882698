namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// The status of one phase (export, transform, domain replacement, splitting) of one feed for
    /// one domain, with the numbers it recorded (e.g. ExportedCount).
    /// </summary>
    public class ExportStatusForPhase : ExportStatusNode
    {
        internal ExportStatusForPhase(ExportStatusNode parent, string name)
            : base(parent, name)
        {
        }

        protected override string ElementName
        {
            get { return "Phase"; }
        }

        protected override ExportStatusNode CreateChild(string name)
        {
            return new ExportStatusForPhase(this, name);
        }
    }
}
