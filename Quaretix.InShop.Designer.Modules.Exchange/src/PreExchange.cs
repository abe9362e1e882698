/*
 * Builds an IMPORT and an EXPORT XML task document by merging per-area template files from
 * ExchangeDir, chosen by the bits of SyncAgend, and saves them under the user's local application
 * data folder. Each merge copies top-level elements the target lacks, then rewrites '##'
 * placeholder attribute values to True or False by transfer direction and exchange mode. Callers
 * set ExchangeDir, SyncAgend, ExchangeMethod, ExchangeMode and the RewriteAll flags, then call
 * PrepareExchange or PrepareExchangeForAutoSync; only after that do ImportTemplate and
 * ExportTemplate hold paths. ExchangeType collects the merged area names joined by underscores.
 */
using System;
using System.IO;
using System.Xml;
using static Quaretix.InShop.BusinessLayer.BusinessCore;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;

using LumenWorks.Framework.IO.Csv;

namespace Quaretix.InShop.Designer.Modules.Exchange {
  /// <summary>
  /// Opens the named file with a StreamReader and forwards the header, delimiter and quote choices
  /// to the base reader, fixing the remaining options.
  /// </summary>
  class CSVReaderClass : CsvReader {
    private CsvReader _Reader;
    public CSVReaderClass(string name, bool HasHeaders, char Delimiter, char Quote)
      : base(new StreamReader(name), HasHeaders, Delimiter, Quote, LumenWorks.Framework.IO.Csv.QuoteHandlingMethod.ForceToBeEscaped, ' ', ' ', true) { 
    }
  }

  public class PreExchange {
    /// <summary>
    /// Bit mask of areas to exchange, tested in GenerateXmlfiles: 8 settings, 1 catalogue, 32
    /// store, 2 customers, 16 orders, 4 layout, 64 web config, 128 delivering.
    /// </summary>
    public int SyncAgend;
    public bool WithFiles = true;
    public bool ContinueOnFilesUploadError = false;
    public bool UpdateStoreCount;
    /// <summary>
    /// When true, every ##REWRITEONSERVER RemoteImportMode on a top-level export element becomes
    /// 'all' rather than 'changes', and the orders export is built from the orders import template.
    /// </summary>
    public bool RewriteAllOnServer = false;
    /// <summary>
    /// Switches customers and orders so that both schemas are built from their import templates.
    /// </summary>
    public bool RewriteAllOnClient = false;

    private EnumExchangeMethod _ExchangeMethod;
    private bool _SendNewLetter;
    private bool _ShowPreview;
    private string _ImportTemplate, _ExportTemplate;

    public int CheckImportCustAndOrders;

    //todle pro multisite
    public bool MultiSiteSync;
    public int MultiSiteImportType;
    public int MultiSiteExportType;

    public EnumExchangeMethod ExchangeMethod {
      get { return _ExchangeMethod; }
      set { _ExchangeMethod = value; }
    }

    public bool SendNewsLetter {
      get { return _SendNewLetter; }
      set { _SendNewLetter = value; }
    }

    public bool ShowPreview {
      get { return _ShowPreview; }
      set { _ShowPreview = value; }
    }

    private XmlDocument _ExportXmlSchema;
    public string ExchangeDir;

    public string ImportTemplate {
      get { return _ImportTemplate; }
    }

    public string ExportTemplate {
      get { return _ExportTemplate; }
    }

    private XmlDocument _ImportXmlSchema;
    private int _ExchangeTypeNum;
    public int ExchangeTypeNum {
      get { return _ExchangeTypeNum; }
      set { _ExchangeTypeNum = value; }
    }
    /// <summary>
    /// Filled by GenerateXmlfiles with names such as SETTINGS_CATALOGUE; UPLOAD_STORE in
    /// PrepareExchange overwrites it with STORE.
    /// </summary>
    private string _ExchangeType;
    public string ExchangeType {
      get { return _ExchangeType; }
      set { _ExchangeType = value; }
    }
    private int _ExchangeMode;
    public int ExchangeMode {
      get { return _ExchangeMode; }
      set { _ExchangeMode = value; }
    }

    private EnumMasterMode _MasterMode;
    public EnumMasterMode MasterMode {
      get { return _MasterMode; }
      set { _MasterMode = value; }
    }

    private string _MasterParams;
    public string MasterParams {
      get { return _MasterParams; }
      set { _MasterParams = value; }
    }

    private string _OtherExchangeParams;
    public string OtherExchangeParams {
      get { return _OtherExchangeParams; }
      set { _OtherExchangeParams = value; }
    }

    private DateTime _DateFrom = DateTime.MinValue;
    public DateTime DateFrom {
      get { return _DateFrom; }
      set { _DateFrom = value; }
    }

    private bool _SelectDateFrom = false;
    public bool SelectDateFrom {
      get { return _SelectDateFrom; }
      set { _SelectDateFrom = value; }
    }

    private bool _IsEncryption = true;
    public bool IsEncryption {
      get { return _IsEncryption; }
      set { _IsEncryption = value; }
    }

    public string TimeStamp { get; set; }

    public string[] SelectedUIDs { get; internal set; }

    /// <summary>
    /// Merges without direction or mode, so ##ISUPLOAD and ##ISDOWNLOAD both resolve to False and
    /// mode-dependent placeholders keep their text.
    /// </summary>
    public void ReadFromTemplate(XmlDocument Source, XmlDocument Destination) {
      ReadFromTemplate(Source, Destination, null);
    }

    public void ReadFromTemplate(XmlDocument Source, XmlDocument Destination, string fileName) {
      ReadFromTemplate(Source, Destination, fileName, EnumExchangeDirect.UNDEFINED, null);
    }

    /// <summary>
    /// fileName goes into the destination root's filename attribute and replaces any earlier value,
    /// so after several merges the last call's name stays. A top-level source element is copied
    /// only when no destination child has the same name, so the first template to supply an element
    /// wins and a later file with that element adds nothing for it.
    /// </summary>
    public void ReadFromTemplate(XmlDocument Source, XmlDocument Destination, string fileName, EnumExchangeDirect direction, EnumExchangeMode? mode) {
      if (!string.IsNullOrEmpty(fileName)) Destination.DocumentElement.SetAttribute("filename", fileName);
      foreach (XmlNode E in Source.DocumentElement) {
        if (Destination.DocumentElement.SelectSingleNode(E.Name) == null) {
          XmlNode tmp = E.CloneNode(true);
          tmp = Destination.ImportNode(tmp, true);
          Destination.DocumentElement.AppendChild(tmp);
        }
      }

      // Resolution covers the whole destination, including elements merged earlier; their
      // placeholders are already True or False and no longer start with '##', so they stay as they
      // are.
      foreach (XmlNode E in Destination.DocumentElement.ChildNodes) {
        //nastavení importMode nebo exportMode pro upload nebo download file. Následuje další rekurzivní iterace pro subelementy
        //zajistí nastavení logických parametrů v xml, co podle toho, zda se jedná o upload nebo download nastavíme parametry upload a download
        supplyUploadDownloadModeAttrs(E, direction, mode);
      }
    }

    ///podle aktuálního nastavení direction a odpovídajících specifických xml parametrů z exchange-designerů zajištujeme nastavaní parametrů isUpload a isDownload v konfiguraci tasků
    private void supplyUploadDownloadModeAttrs(XmlNode node, EnumExchangeDirect direction, EnumExchangeMode? mode) {
      // Nodes without an attribute collection, such as text, end the walk on that branch.
      if (node.Attributes == null) return;
      foreach (XmlAttribute Attr in node.Attributes) {
        if (Attr != null) {
          if (Attr.Value.ToString().ToUpper() == "##ISUPLOAD") {
            if (direction == EnumExchangeDirect.UPLOAD) {
              Attr.Value = "True";
            }
            else Attr.Value = "False";
          }
          else if (Attr.Value.ToString().ToUpper() == "##ISDOWNLOAD") {
            if (direction == EnumExchangeDirect.DOWNLOAD) {
              Attr.Value = "True";
            }
            else Attr.Value = "False";
          }

          //Pokud jsme předali parametr mode, probíhá aplikace specifických parametrů v hodnotách v xml taskmanageru
          if (mode.HasValue) {
            //nalezení logických reglasí 
            string s = Attr.Value.ToString().ToUpper();
            // Mode placeholders are handled only when a mode is passed; without one,
            // ##CHANGESMODE, ##ALLMODE and expressions keep their text. Values are compared
            // upper-cased, so placeholder case does not matter.
            if (s == "##CHANGESMODE") {
              if (mode.Value == EnumExchangeMode.CHANGES) Attr.Value = "True";
              else Attr.Value = "False";
            }
            else if (s == "##ALLMODE") {
              if (mode.Value == EnumExchangeMode.ALL) {
                Attr.Value = "True";
              }
              else Attr.Value = "False";
            }
            else if (s.StartsWith("##")) {
              // "##ALLMODE|ISUPLOAD"
              // "##ALLMODE,ISUPLOAD"
              // "##ALLMODE|!CHANGESMODE|REWRITEONSERVER"
              s = s.Substring(2);
              // specialni podpora pro prepinani REWRITEONSERVER, ktery se nastaveni do RemoteImportMode="All"
              if (s.ToUpper() == "REWRITEONSERVER") {
                // continue ponechame puvodni hodnotu ze vstupu a nebudeme s tim pracovat ve vystupu
                continue;
              }

              // Any other '##' value is an expression. A '|' or ',' after its first character
              // makes it an OR over items split on both; otherwise items are split on '&' and
              // ANDed. REWRITEONSERVER is skipped above so that GenerateXmlfiles can map it later.
              char chOperator = '&';
              if (s.IndexOf('|') > 0 || s.IndexOf(',') > 0) {
                chOperator = '|';
              }

              string[] aItems = s.Split(chOperator == '|' ? new char[] { '|', ',' } : new char[] { chOperator });
              // OR starts from false and AND from true; an item matching no case counts as false,
              // so it fails an AND but is ignored in an OR.
              bool result = false;
              // pro operaci AND je vychozi pri nic TRUE
              if (chOperator == '&') result = true; 

              foreach (string ss in aItems) {
                bool itemValue = false;
                switch (ss.Trim().ToUpper()) {
                  case "ALLMODE": itemValue = mode.Value == EnumExchangeMode.ALL; break;
                  case "!ALLMODE": itemValue = mode.Value != EnumExchangeMode.ALL; break;
                  case "CHANGESMODE": itemValue = mode.Value == EnumExchangeMode.CHANGES; break;
                  case "!CHANGESMODE": itemValue = mode.Value != EnumExchangeMode.CHANGES; break;
                  case "ISUPLOAD": itemValue = direction == EnumExchangeDirect.UPLOAD; break;
                  case "!ISUPLOAD": itemValue = direction != EnumExchangeDirect.UPLOAD; break;
                  case "ISDOWNLOAD": itemValue = direction == EnumExchangeDirect.DOWNLOAD; break;
                  case "!ISDOWNLOAD": itemValue = direction != EnumExchangeDirect.DOWNLOAD; break;
                }

                // pokud jsou hodnety oddely ',' nebo '|' je to OR a tam jsou nejspis parametry kompatibility
                // kvuli verzim behem prevodu z Changes na All
                if (chOperator == '&') result &= itemValue; else result |= itemValue;
              }

              // Example: '##ALLMODE|!CHANGESMODE' with mode ALL gives true OR true, so True;
              // '##ISUPLOAD&ALLMODE' with direction DOWNLOAD starts with a false item, so False.
              if (result) {
                Attr.Value = "True";
              }
              else Attr.Value = "False";
            }
          }
        }
      }
      //iterace přes subprvky
      foreach (XmlNode crn in node) {
        // Children are walked depth first with the same direction and mode, so placeholders at any
        // depth are resolved.
        supplyUploadDownloadModeAttrs(crn, direction, mode);
      }
    }

    /// <summary>
    /// Store, web config and delivering use one file for both directions, so the same template
    /// feeds the export and the import schema.
    /// </summary>
    private const string XMLFILE_STORE_EXPORT = "uploadstore_cfg.xml";
    private const string XMLFILE_STORE_IMPORT = "uploadstore_cfg.xml";
    private const string XMLFILE_CATALOGUE_EXPORT = "catalogue_cfg.xml";
    private const string XMLFILE_CATALOGUE_IMPORT = "catalogue_import_cfg.xml";
    private const string XMLFILE_LAYOUT_EXPORT = "layout_cfg.xml";
    private const string XMLFILE_LAYOUT_IMPORT = "layout_import_cfg.xml";
    private const string XMLFILE_WEBCONFIG_EXPORT = "webconfig_cfg.xml";
    private const string XMLFILE_WEBCONFIG_IMPORT = "webconfig_cfg.xml";
    private const string XMLFILE_CUSTOMERS_EXPORT = "customers_cfg.xml";
    private const string XMLFILE_CUSTOMERS_IMPORT = "customers_import_cfg.xml";
    private const string XMLFILE_ORDERS_EXPORT = "orders_cfg.xml";
    private const string XMLFILE_ORDERS_IMPORT = "orders_import_cfg.xml";
    private const string XMLFILE_SETTINGS_EXPORT = "settings_cfg.xml";
    private const string XMLFILE_SETTINGS_IMPORT = "setting_import_cfg.xml";
    private const string XMLFILE_ACTIVE_EXPORT = "active_export_cfg.xml";
    private const string XMLFILE_ACTIVE_IMPORT = "active_import_cfg.xml";
    private const string XMLFILE_DELIVERING_EXPORT = "delivering.xml";
    private const string XMLFILE_DELIVERING_IMPORT = "delivering.xml";

    public void PrepareExchange() {
      PrepareExchange(null);
    }
    /// <summary>
    /// Regenerates both schemas, then saves them into the local app data folder or a subfolder of
    /// it, creating the folder if it is missing. ExchangeMethod decides which files are written; a
    /// method that matches no case writes nothing and leaves the template paths as they were.
    /// </summary>
    public void PrepareExchange(string SubDir) {
      GenerateXmlfiles();

      
      string s;
      if (!string.IsNullOrEmpty(SubDir)) s = Path.Combine(Application.LocalUserAppDataPath, SubDir); else s = Application.LocalUserAppDataPath;

      if (!Directory.Exists(s)) Directory.CreateDirectory(s);

      switch (_ExchangeMethod) {
        case EnumExchangeMethod.SYNCHRONISATION: {
          // Synchronisation needs both directions, so both schemas are saved.
          _ExportTemplate = Path.Combine(s, XMLFILE_ACTIVE_EXPORT);
          _ExportXmlSchema.Save(_ExportTemplate);
          _ImportTemplate = Path.Combine(s, XMLFILE_ACTIVE_IMPORT);
          _ImportXmlSchema.Save(_ImportTemplate);
          break;
        }
          
        case EnumExchangeMethod.UPLOADTOSERVERFROMDB: {
          _ExportTemplate = Path.Combine(s, XMLFILE_ACTIVE_EXPORT);
          _ExportXmlSchema.Save(_ExportTemplate);
          break;
        }
          // Download saves the export schema to the active export file and exposes it through
          // ImportTemplate, whatever RewriteAllOnClient is; ExportTemplate is not changed.
          case EnumExchangeMethod.DOWNLOADFROMSERVERTODB: {
          if (!RewriteAllOnClient) {
            _ImportTemplate = Path.Combine(s, XMLFILE_ACTIVE_EXPORT);
            _ExportXmlSchema.Save(_ImportTemplate);
          } else {
            _ImportTemplate = Path.Combine(s, XMLFILE_ACTIVE_EXPORT);
            _ExportXmlSchema.Save(_ImportTemplate);
          }
          break;
        }
          case EnumExchangeMethod.UPLOAD_STORE: {
          _ExportTemplate = Path.Combine(s, XMLFILE_STORE_EXPORT);
          // Replaces the area list that GenerateXmlfiles built.
          _ExchangeType = "STORE";
          _ExportXmlSchema.Save(_ExportTemplate);
          break;
        }
      }
    }

    public void PrepareExchangeForAutoSync() {
      PrepareExchangeForAutoSync(null);
    }
    /// <summary>
    /// Forces synchronisation in CHANGES mode for the areas in SyncAgend and clears ExchangeType,
    /// so GenerateXmlfiles rebuilds it from nothing. With MultiSiteSync set, no schema is built or
    /// saved and the template paths keep their earlier values.
    /// </summary>
    public void PrepareExchangeForAutoSync(string SubDir) {
      _ExchangeMethod = EnumExchangeMethod.SYNCHRONISATION;
      _ExchangeMode = (int)(EnumExchangeMode.CHANGES);
      _ExchangeTypeNum = SyncAgend;
      _ExchangeType = string.Empty;

      if (MultiSiteSync) {
      }
      else
      {
        GenerateXmlfiles();
        string s;
        if (!string.IsNullOrEmpty(SubDir)) s = Path.Combine(Application.LocalUserAppDataPath, SubDir); else s = Application.LocalUserAppDataPath;

        if (!Directory.Exists(s)) Directory.CreateDirectory(s);
        _ExportTemplate = Path.Combine(s, XMLFILE_ACTIVE_EXPORT);
        _ExportXmlSchema.Save(_ExportTemplate);
        _ImportTemplate = Path.Combine(s, XMLFILE_ACTIVE_IMPORT);
        _ImportXmlSchema.Save(_ImportTemplate);
      }
    }

    /// <summary>
    /// Starts from fresh IMPORT and EXPORT roots on each call, but ExchangeType is only appended
    /// to, so names from earlier calls remain unless the caller clears it. Areas run in a fixed
    /// order: settings, catalogue, store, customers, orders, layout, web config, delivering. That
    /// order sets the order of names in ExchangeType and decides which template wins when two
    /// supply an element of the same name. A missing template file makes Load throw and stops the
    /// build part way. With SyncAgend 0 both roots stay empty.
    /// </summary>
    private void GenerateXmlfiles() {
      //Code for exchange
      _ImportXmlSchema = new XmlDocument();
      _ImportXmlSchema.AppendChild(_ImportXmlSchema.CreateElement("IMPORT"));

      _ExportXmlSchema = new XmlDocument();
      _ExportXmlSchema.AppendChild(_ExportXmlSchema.CreateElement("EXPORT"));

      if (_ExchangeType == null) _ExchangeType = string.Empty;

      // Only DOWNLOADFROMSERVERTODB resolves the catalogue, customers and orders export templates
      // as DOWNLOAD; every other method resolves them as UPLOAD. Customers and orders import
      // templates always resolve as DOWNLOAD.
      bool AllModeDownload = (ExchangeMethod == EnumExchangeMethod.DOWNLOADFROMSERVERTODB);

      XmlDocument DocumentSource = new XmlDocument();

      string s2load;

      // Tests whether bit 8 is set, because OR-ing it in leaves the value unchanged only in that
      // case. For example, SyncAgend 9 passes here and at the catalogue test, giving ExchangeType
      // SETTINGS_CATALOGUE.
      if ((SyncAgend | 8) == SyncAgend) {


        if (!_ExchangeType.Contains("SETTINGS")) _ExchangeType += (_ExchangeType == string.Empty ? "SETTINGS" : "_SETTINGS");
        s2load = Path.Combine(ExchangeDir, XMLFILE_SETTINGS_EXPORT);
        DocumentSource.Load(s2load);
        s2load = Path.Combine(ExchangeDir, XMLFILE_SETTINGS_IMPORT);
        // The export file is still the loaded document here; the import path was only computed,
        // and it is loaded on the next line for the import schema.
        ReadFromTemplate(DocumentSource, _ExportXmlSchema);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ImportXmlSchema);
        
      }

      // Cast from the integer ExchangeMode; it drives ##ALLMODE, ##CHANGESMODE and the expression
      // placeholders in the direction-aware merges.
      EnumExchangeMode eExchangeMode = (EnumExchangeMode)ExchangeMode;
      if ((SyncAgend | 1) == SyncAgend) {
        if (!_ExchangeType.Contains("CATALOGUE")) _ExchangeType += (_ExchangeType == string.Empty ? "CATALOGUE" : "_CATALOGUE");
        s2load = Path.Combine(ExchangeDir, XMLFILE_CATALOGUE_EXPORT);
        DocumentSource.Load(s2load);
        if (AllModeDownload)
          ReadFromTemplate(DocumentSource, _ExportXmlSchema, XMLFILE_CATALOGUE_EXPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
        else 
          ReadFromTemplate(DocumentSource, _ExportXmlSchema, XMLFILE_CATALOGUE_EXPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);

        s2load = Path.Combine(ExchangeDir, XMLFILE_CATALOGUE_IMPORT);
        DocumentSource.Load(s2load);
        if (AllModeDownload)
          ReadFromTemplate(DocumentSource, _ImportXmlSchema, XMLFILE_CATALOGUE_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
        else 
          ReadFromTemplate(DocumentSource, _ImportXmlSchema, XMLFILE_CATALOGUE_IMPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);
      }

      if ((SyncAgend | 32) == SyncAgend) {
        if (!_ExchangeType.Contains("STORE")) _ExchangeType += (_ExchangeType == string.Empty ? "STORE" : "_STORE");
        s2load = Path.Combine(ExchangeDir, XMLFILE_STORE_EXPORT);
        DocumentSource.Load(s2load);
        // Merged without direction or mode, so direction placeholders in the store templates
        // become False.
        ReadFromTemplate(DocumentSource, _ExportXmlSchema);

        s2load = Path.Combine(ExchangeDir, XMLFILE_STORE_IMPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ImportXmlSchema);
      }

      if ((SyncAgend | 2) == SyncAgend) {
        // Without RewriteAllOnClient the export schema comes from customers_cfg.xml; with it, both
        // schemas are built from customers_import_cfg.xml.
        if (!RewriteAllOnClient) {
          if (!_ExchangeType.Contains("CUSTOMERS")) _ExchangeType += (_ExchangeType == string.Empty ? "CUSTOMERS" : "_CUSTOMERS");

          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_CUSTOMERS_EXPORT));
          if (AllModeDownload)
            ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema for download: " + XMLFILE_CUSTOMERS_EXPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
          else 
            ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema: " + XMLFILE_CUSTOMERS_EXPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);

          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_CUSTOMERS_IMPORT));
            ReadFromTemplate(DocumentSource, _ImportXmlSchema, "ImportXMLSchema:" + XMLFILE_CUSTOMERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
        } else {
          if (!_ExchangeType.Contains("CUSTOMERS")) _ExchangeType += (_ExchangeType == string.Empty ? "CUSTOMERS" : "_CUSTOMERS");

          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_CUSTOMERS_IMPORT));
          //Export delame podle proklamace exportu s rw all, nechavame s jeho nastavenimi na zadani z tasku
          if (AllModeDownload)
            ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema for download: " + XMLFILE_CUSTOMERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
          else 
            ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema: " + XMLFILE_CUSTOMERS_IMPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);
          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_CUSTOMERS_IMPORT));
          ReadFromTemplate(DocumentSource, _ImportXmlSchema, "ImportXMLSchema:" + XMLFILE_CUSTOMERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
        }
      }
      if ((SyncAgend | 16) == SyncAgend) {
        if (!RewriteAllOnClient) {
          if (!_ExchangeType.Contains("ORDERS")) _ExchangeType += (_ExchangeType == string.Empty ? "ORDERS" : "_ORDERS");

          // The orders import template is loaded first and always feeds the import schema as
          // DOWNLOAD.
          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_ORDERS_IMPORT));
          ReadFromTemplate(DocumentSource, _ImportXmlSchema, "ImportXMLSchema: " + XMLFILE_ORDERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);


          // With RewriteAllOnServer the export schema reuses the orders import template still
          // loaded in DocumentSource; otherwise orders_cfg.xml is loaded for it.
          if (RewriteAllOnServer) {
            if (AllModeDownload)
              ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema for download: " + XMLFILE_ORDERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
            else
              ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema: " + XMLFILE_ORDERS_IMPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);
          } else {
            DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_ORDERS_EXPORT));
            if (AllModeDownload)
              ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema for download: " + XMLFILE_ORDERS_EXPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
            else 
              ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema: " + XMLFILE_ORDERS_EXPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);
          }

        } else {

          if (!_ExchangeType.Contains("ORDERS")) _ExchangeType += (_ExchangeType == string.Empty ? "ORDERS" : "_ORDERS");

          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_ORDERS_IMPORT));
          //Export delame podle proklamace exportu s rw all, nechavame s jeho nastavenimi na zadani z tasku
          if (AllModeDownload)
            ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema for download: " + XMLFILE_ORDERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
          else 
            ReadFromTemplate(DocumentSource, _ExportXmlSchema, "ExportXMLSchema: " + XMLFILE_ORDERS_IMPORT, EnumExchangeDirect.UPLOAD, eExchangeMode);
          DocumentSource.Load(Path.Combine(ExchangeDir, XMLFILE_ORDERS_IMPORT));
          ReadFromTemplate(DocumentSource, _ImportXmlSchema, "ImportXMLSchema: " + XMLFILE_ORDERS_IMPORT, EnumExchangeDirect.DOWNLOAD, eExchangeMode);
        }
      }
      if ((SyncAgend | 4) == SyncAgend) {
        if (!_ExchangeType.Contains("LAYOUT")) _ExchangeType += (_ExchangeType == string.Empty ? "LAYOUT" : "_LAYOUT");

        s2load = Path.Combine(ExchangeDir, XMLFILE_LAYOUT_EXPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ExportXmlSchema);

        s2load = Path.Combine(ExchangeDir, XMLFILE_LAYOUT_IMPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ImportXmlSchema);
      }

      if ((SyncAgend | 64) == SyncAgend) {
        if (!_ExchangeType.Contains("WEBCONFIG")) _ExchangeType += (_ExchangeType == string.Empty ? "WEBCONFIG" : "_WEBCONFIG");
        s2load = Path.Combine(ExchangeDir, XMLFILE_WEBCONFIG_EXPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ExportXmlSchema);

        s2load = Path.Combine(ExchangeDir, XMLFILE_WEBCONFIG_IMPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ImportXmlSchema);
      }

      
      if ((SyncAgend | 128) == SyncAgend) {
        if (!_ExchangeType.Contains("DELIVERING")) _ExchangeType += (_ExchangeType == string.Empty ? "DELIVERING" : "_DELIVERING");
        s2load = Path.Combine(ExchangeDir, XMLFILE_DELIVERING_EXPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ExportXmlSchema);

        s2load = Path.Combine(ExchangeDir, XMLFILE_DELIVERING_IMPORT);
        DocumentSource.Load(s2load);
        ReadFromTemplate(DocumentSource, _ImportXmlSchema);
      }

      // Runs after every merge, so the RemoteImportMode value that placeholder resolution skipped
      // is mapped here. Only direct children of the EXPORT root are checked, and other values of
      // the attribute are left as they are.
      foreach (XmlNode E in _ExportXmlSchema.DocumentElement.ChildNodes) {
        XmlNode nodeMode = E.Attributes.GetNamedItem("RemoteImportMode");
        if(nodeMode != null) {
          if (nodeMode.Value.ToString().ToUpper() == "##REWRITEONSERVER") {
            if (RewriteAllOnServer) nodeMode.Value = "all";
            else nodeMode.Value = "changes";
          }
        }
      }
    }
  }
}
