using System.Threading.Tasks;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// The status of one feed for one domain: one ExportStatusForPhase per export phase.
    /// </summary>
    public class ExportStatusForDomain : ExportStatusNode
    {
        internal ExportStatusForDomain(ExportStatusNode parent, string name)
            : base(parent, name)
        {
        }

        protected override string ElementName
        {
            get { return "Domain"; }
        }

        protected override ExportStatusNode CreateChild(string name)
        {
            return new ExportStatusForPhase(this, name);
        }

        public ExportStatusForPhase StartPhase(ExportPhase phase)
        {
            ExportStatusForPhase status = (ExportStatusForPhase)StartChild(phase.ToString());
            Changed();
            return status;
        }

        public async Task<ExportStatusForPhase> StartPhaseAsync(ExportPhase phase)
        {
            ExportStatusForPhase status = (ExportStatusForPhase)StartChild(phase.ToString());
            await ChangedAsync();
            return status;
        }

        public ExportStatusForPhase FindStatusForPhase(ExportPhase phase)
        {
            return (ExportStatusForPhase)FindChild(phase.ToString());
        }

        /// <summary>
        /// A number the phase recorded (SetData), or defaultValue when the phase or the number is missing.
        /// </summary>
        public int GetIntDataForPhase(ExportPhase phase, string key, int defaultValue)
        {
            ExportStatusForPhase status = FindStatusForPhase(phase);
            return status == null ? defaultValue : status.GetIntData(key, defaultValue);
        }
    }
}
