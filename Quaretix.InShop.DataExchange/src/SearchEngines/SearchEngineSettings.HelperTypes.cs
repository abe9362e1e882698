using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using System.Xml.XPath;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// Třída nastavovací XML feed export
    /// </summary>
    public partial class SearchEngineSettings
    {
        /// <summary>
        /// Rozhraní budoucího rozšíření XmlFeedExport, tím je pole Core
        /// </summary>
        public interface IXmlFeedExtension
        {
            /// <summary>
            /// Extensions receive the business core by property assignment rather than through a
            /// constructor.
            /// </summary>
            BusinessCore Core { get; set; }
        }

        /// <summary>
        /// Fáze generování feedu
        /// </summary>
        public enum FeedExportPhaseEnum
        {
            /// <summary>
            /// XML export (produkce dat na výstupu)
            /// </summary>
            XML_EXPORT,
            /// <summary>
            /// Fáze aktualizace (aktualizace již exportovaného XML souboru z jiného)
            /// </summary>
            XML_UPDATE,
            /// <summary>
            /// XSLT transformace
            /// </summary>
            TRANSFORMATION,
            /// <summary>
            /// XPath filtrace
            /// </summary>
            FILTERING,
            /// <summary>
            /// Nahrazení domény
            /// </summary>
            DOMAIN_REPLACING,
            /// <summary>
            /// Rozdělení na více souborů
            /// </summary>
            SPLITTING_OUTPUT
        }

        /// <summary>
        /// Seznam souborů, které byly vygenerovány pro danou doménu
        /// </summary>
        class FileListForDomain : List<String>
        {
            /// <summary>
            /// The domain is fixed at construction; the list contents remain freely mutable.
            /// </summary>
            public string Domain { get; private set; }

            public FileListForDomain(string domain)
            {
                this.Domain = domain;
            }

            public FileListForDomain(string domain, List<string> files)
            {
                this.Domain = domain;
                this.AddRange(files);
            }
            public FileListForDomain(string domain, string file)
            {
                this.Domain = domain;
                this.Add(file);
            }
        }

        /// <summary>
        /// Wrapper třída pro UpdateXmlFile
        /// </summary>
        class UpdateXmlFileResult
        {
            /// <summary>
            /// Counters reported after updating an existing XML file from another one.
            /// </summary>
            public int OutputRecordsCount;
            public int UpdatedCount;
            public int DeletedCount;
            public int AddedCount;
        }

        /// <summary>
        /// Seznam
        /// </summary>
        public class UniqueList : List<string>
        {
            /// <summary>
            /// Duplicates are detected case-insensitively under the current culture, so "Abc" and
            /// "abc" count as one entry; the first spelling added is the one kept.
            /// </summary>
            Dictionary<string, bool> _uniqTable = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
            /// <summary>
            /// Hides List.Add rather than overriding it, so calls through a List&lt;string&gt; or
            /// IList reference bypass the uniqueness check.
            /// </summary>
            public new void Add(string item)
            {
                if (!_uniqTable.ContainsKey(item))
                {
                    _uniqTable.Add(item, true);
                    base.Add(item);
                }
            }

            /// <summary>
            /// Routes every item through the uniqueness check; duplicates within the batch itself
            /// are also dropped.
            /// </summary>
            public new void AddRange(IEnumerable<string> items)
            {
                foreach (var item in items)
                    this.Add(item);
            }
        }
    }
}
