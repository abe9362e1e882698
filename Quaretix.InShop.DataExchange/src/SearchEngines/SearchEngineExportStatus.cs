/*
 * Children of a feed's status are always created as ExportStatusForDomain, both when a domain
 * starts and when a saved file is read back.
 */
using System.Threading.Tasks;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// The status of one feed (SettingItem) in a feed export run: one ExportStatusForDomain per
    /// domain it was exported for.
    /// </summary>
    public class SearchEngineExportStatus : ExportStatusNode
    {
        internal SearchEngineExportStatus(ExportStatusNode parent, string name)
            : base(parent, name)
        {
        }

        protected override string ElementName
        {
            get { return "Feed"; }
        }

        protected override ExportStatusNode CreateChild(string name)
        {
            return new ExportStatusForDomain(this, name);
        }

        public ExportStatusForDomain StartForDomain(string domain)
        {
            // Replaces any earlier status for the same domain, then saves through the root before
            // the caller starts that domain.
            ExportStatusForDomain status = (ExportStatusForDomain)StartChild(domain);
            Changed();
            return status;
        }

        public async Task<ExportStatusForDomain> StartForDomainAsync(string domain)
        {
            ExportStatusForDomain status = (ExportStatusForDomain)StartChild(domain);
            await ChangedAsync();
            return status;
        }

        public ExportStatusForDomain FindDomainStatus(string domain)
        {
            // Null when that domain has neither been started nor loaded.
            return (ExportStatusForDomain)FindChild(domain);
        }
    }
}
