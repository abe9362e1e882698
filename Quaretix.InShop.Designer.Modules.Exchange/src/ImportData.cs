/*
 * Holds the settings for one import from a file into the database: file location and type, import
 * mode, separators, language choice and special product conditions. It does nothing beyond getting
 * and setting properties, and ExchangeFileType reads the same field as ImportFileType.
 */
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// informations for importing data from file do DB
    /// </summary>
    public class ImportData : IExchangeData
    {
        /// <summary>
        /// This stays null until a caller assigns it, because nothing in this class creates it.
        /// </summary>
        private SpecialImportProduct _SpecialConds;
        /// <summary>
        /// Conditions for Special import products
        /// </summary>
        public SpecialImportProduct SpecialConds
        {
            get { return _SpecialConds; }
            set { _SpecialConds = value; }
        }

        /// <summary>
        /// no Insert for any reason
        /// </summary>
        public bool InsertDisabled { get; set; }

        private string _ExchangeName;
        /// <summary>
        /// Unlike in ExportData, the exchange name here is stored in its own field and set
        /// directly.
        /// </summary>
        public string ExchangeName
        {
            get { return _ExchangeName; }
            set { _ExchangeName = value; }
        }

        private XmlDocument _ImportCSVSchema;
        public XmlDocument ImportCSVSchema
        {
            get { return _ImportCSVSchema; }
            set { _ImportCSVSchema = value; }
        }

        /// <summary>
        /// return type of import
        /// </summary>
        public EnumExchangeFile ExchangeFileType
        {
            // This mirrors ImportFileType, so the type can be changed only through that setter.
            get { return _ImportFileType; }
        }

        private EnumExchangeFile _ImportFileType;
        public EnumExchangeFile ImportFileType
        {
            get { return _ImportFileType; }
            set { _ImportFileType = value; }
        }
        private bool _WithFiles = false;
        public bool WithFiles
        {
            get { return _WithFiles; }
            set { _WithFiles = value; }
        }
        /// <summary>
        /// FileDir, ImportFile and both separators start as empty strings, not null.
        /// </summary>
        private string _FileDir = string.Empty;
        public string FileDir
        {
            get { return _FileDir; }
            set { _FileDir = value; }
        }
        private string _ImportFile = string.Empty;
        public string ImportFile
        {
            get { return _ImportFile; }
            set { _ImportFile = value; }
        }

        private EnumImportMode _ImportMode;
        public EnumImportMode ImportMode
        {
            get { return _ImportMode; }
            set { _ImportMode = value; }
        }

        private string _ColumnSeparator = string.Empty;
        public string ColumnSeparator
        {
            get { return _ColumnSeparator; }
            set { _ColumnSeparator = value; }
        }

        private string _IdiomSeparator = string.Empty;
        public string IdiomSeparator
        {
            get { return _IdiomSeparator; }
            set { _IdiomSeparator = value; }
        }

        /// <summary>
        /// This starts as true, while the matching field in ExportData starts as false.
        /// </summary>
        private bool _ColumnLabelsEnabled = true;
        public bool ColumnLabelsEnabled
        {
            get { return _ColumnLabelsEnabled; }
            set { _ColumnLabelsEnabled = value; }
        }

        private bool _OnlySelectedLang;
        /// <summary>
        /// SelectedLang reads and writes this flag. The flag starts as false and SelectedLangID
        /// starts at zero.
        /// </summary>
        public bool SelectedLang
        {
            get { return _OnlySelectedLang; }
            set { _OnlySelectedLang = value; }
        }

        private int _SelectedLangID;
        public int SelectedLangID
        {
            get { return _SelectedLangID; }
            set { _SelectedLangID = value; }
        }
    }
}
