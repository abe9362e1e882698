/*
 * The root of the status tree and the only node that writes. Its Changed and ChangedAsync
 * overrides save the whole tree, so a change anywhere below ends in a full rewrite of the file. It
 * also carries the export mode, which it stores as an attribute of the top element.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// The status of one feed export run, kept in its status file (_currentStatus.xml while the
    /// run goes, _lastStatus.xml after it): one SearchEngineExportStatus per feed.
    /// </summary>
    public class SearchEnginesExportStatus : ExportStatusNode
    {
        private readonly string _fileName;
        private EnumFeedExportMode _mode = EnumFeedExportMode.NORMAL;

        /// <param name="fileName">the status file</param>
        /// <param name="load">read the file (IsLoaded tells whether it was there); otherwise a new
        /// status that will be saved under that name</param>
        public SearchEnginesExportStatus(string fileName, bool load)
            : base(null, "All")
        {
            _fileName = fileName;
            // When load is false or the file does not exist, IsLoaded stays false and the run
            // starts empty, with DateStarted set to now.
            if (load && File.Exists(fileName))
            {
                XmlDocument document = new XmlDocument();
                document.Load(fileName);
                Read(document.DocumentElement);
                // Files without a mode attribute keep the NORMAL mode.
                if (document.DocumentElement.HasAttribute("mode"))
                    _mode = (EnumFeedExportMode)System.Enum.Parse(typeof(EnumFeedExportMode), document.DocumentElement.GetAttribute("mode"));
                IsLoaded = true;
            }
        }

        public bool IsLoaded { get; private set; }

        public EnumFeedExportMode Mode
        {
            get { return _mode; }
            set { _mode = value; Changed(); }
        }

        protected override string ElementName
        {
            get { return "FeedExportStatus"; }
        }

        protected override ExportStatusNode CreateChild(string name)
        {
            return new SearchEngineExportStatus(this, name);
        }

        public SearchEngineExportStatus StartNew(string itemName)
        {
            // An earlier status for the same feed is replaced, and the file is saved before the
            // feed starts.
            SearchEngineExportStatus status = (SearchEngineExportStatus)StartChild(itemName);
            Save();
            return status;
        }

        public async Task<SearchEngineExportStatus> StartNewAsync(string itemName)
        {
            SearchEngineExportStatus status = (SearchEngineExportStatus)StartChild(itemName);
            await SaveAsync();
            return status;
        }

        public SearchEngineExportStatus FindItemStatus(string itemName)
        {
            return (SearchEngineExportStatus)FindChild(itemName);
        }

        public void Save()
        {
            // Each save writes the whole tree, replacing the file's previous content.
            File.WriteAllText(_fileName, ToXml(), Encoding.UTF8);
        }

        public async Task SaveAsync()
        {
            string xml = ToXml();
            // append is false, so the file is overwritten rather than extended.
            using (StreamWriter writer = new StreamWriter(_fileName, false, Encoding.UTF8))
                await writer.WriteAsync(xml);
        }

        protected override void Changed()
        {
            // The root has no parent, so it saves instead of forwarding.
            Save();
        }

        protected override Task ChangedAsync()
        {
            return SaveAsync();
        }

        private string ToXml()
        {
            StringBuilder xml = new StringBuilder();
            // Write knows nothing of the mode, so the tree is first written to a string and then
            // parsed again to add the mode attribute to its top element. Without the declaration,
            // the returned text starts with that element.
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                Write(writer);
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml.ToString());
            document.DocumentElement.SetAttribute("mode", _mode.ToString());
            return document.OuterXml;
        }
    }
}
