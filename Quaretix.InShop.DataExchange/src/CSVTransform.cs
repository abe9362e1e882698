/*
 * Converts the CSV input files named by the import CSV schema into XML data files, one per root
 * node. ProcessAction builds a main transform object from a context of import settings and picks
 * the object that transforms each root node. It then makes sure the CSV file exists, lets
 * PrepareTransform open a CsvReader, and lets TransformCSVFile write each record through the
 * recursive WriteNode. The reader, transform object, collection index, current unique ID and
 * collection name list are shared fields, so PrepareTransform must run before TransformCSVFile for
 * each file. MergeXml then joins elements that share a UniqueID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;

using LumenWorks.Framework.IO.Csv;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Misc.General;
using System.Xml;

namespace Quaretix.InShop.DataExchange
{
  public class CSVTransform : BaseExchangeAction
	{
    private UserData _Data;
    private BusinessCore _Core;
    private ExchangeConfig _ExchCfg;
    /// <summary>
    /// Reader for the file being processed. PrepareTransform replaces it for each root node, and
    /// TransformCSVFile disposes it when that root node is bound. Every WriteNode call reads the
    /// current record from it.
    /// </summary>
    CsvReader csvReader;
    /// <summary>
    /// Names of the collection properties written for the current file, each listed once.
    /// TransformCSVFile clears it per file, and MergeXml uses it to decide which children of
    /// duplicate elements are merged.
    /// </summary>
    System.Collections.Specialized.StringCollection colls = new System.Collections.Specialized.StringCollection();

    /// <summary>
    /// One instance per sub-type for root nodes marked to share their transform object, so state
    /// kept by that object survives from one root node to the next.
    /// </summary>
    private Dictionary<Type, object> transformObjectsCache;

    /// <summary>
    /// Name and detected encoding of the current CSV file; they are used only to enrich exception
    /// data in WriteNode.
    /// </summary>
    private string _CurrentCsvFileName;
    private Encoding _CurrentCsvFileEncoding;

    /// <summary>
    /// The main object is built from the import context. The actual object is either the main one
    /// or a sub-type instance constructed with the main one as its only argument. Either may be
    /// null, in which case values pass through ConvertValue unchanged.
    /// </summary>
    object mainTransformObject = null;
    object actualTransformObject = null;

    private ImportErrorTable _ErrorTable;

    /// <summary>
    /// Unique ID of the last object element reached in the current record. It is reset per record
    /// and sent to the error table if that record fails.
    /// </summary>
    string _CurrentUniqueID;

    /// <summary>
    /// -1 outside a collection. Inside a BASICCOLLECTION it holds the item index that
    /// Bind.getListIndex uses to choose the column for that item.
    /// </summary>
    int _collectionIndex = -1;

		public CSVTransform (BusinessCore core, UserData data, ExchangeConfig exchangeConfig, ImportErrorTable ErrorTable)
		{
			_Core = core;
			_Data = data;
      _ExchCfg = exchangeConfig;
      transformObjectsCache = new Dictionary<Type, object>();
      _ErrorTable = ErrorTable;
		}

		protected override void Load ()
		{
			// nastaveni poctu zpracovavanych polozek dat
			_Count = _Data.ImportCSVSchema.DocumentElement.ChildNodes.Count;
      // The error table must exist before ProcessAction starts, because failing records are
      // written to it while reading.
      _ErrorTable.Create();
      base.Load();
		}

		protected override EnumFinishState ProcessAction()
		{
      // Default transform type. It is replaced only when both an assembly name and a type name are
      // configured.
      Type TransformType = typeof(ZI3DElib.CSVImportConversions);

      if (!string.IsNullOrEmpty(_Data.TxtTransformAssembly) && !string.IsNullOrEmpty(_Data.TxtTransformType))
      {
        Assembly asm = Assembly.Load(_Data.TxtTransformAssembly);
        if (asm == null) throw new ApplicationException(string.Format("Assembly '{0}' not found.", _Data.TxtTransformAssembly));
        // With throwOnError false a missing type gives null, so no main transform object is
        // created and nodes without their own transform type are processed without one.
        TransformType = asm.GetType(_Data.TxtTransformType, false);
      }

      ZI3DElib.ZI3Context context = new ZI3DElib.ZI3Context(_Data.LocalInDir, _Data.ImportFromInshop3, _Data.CSVImportPictureFile, _Core.DBEngineMod);

      // Price list and country IDs are passed as empty strings when they are not set, never as
      // null.
      context.DefaultCountry = _Core.PriceModule.DefaultCountry == null ? string.Empty : _Core.PriceModule.DefaultCountry.UniqueID;
      context.PriceCatA = _Core.ImportEndPriceListA == null ? string.Empty : _Core.ImportEndPriceListA.UniqueID;
      context.PriceCatB = _Core.ImportEndPriceListB == null ? string.Empty : _Core.ImportEndPriceListB.UniqueID;
      context.PriceCatC = _Core.ImportEndPriceListC == null ? string.Empty : _Core.ImportEndPriceListC.UniqueID;
      context.PriceCatD = _Core.ImportEndPriceListD == null ? string.Empty : _Core.ImportEndPriceListD.UniqueID;

      if (TransformType != null)
        mainTransformObject = Activator.CreateInstance(TransformType, context);

      // Prochazi rootNodes v schematu, a progresne pro kazdy nacita CSV soubor
      Type TransformSubType;
      EnumFinishState ret = EnumFinishState.NONE;

      foreach (System.Xml.XmlNode rootNode in _Data.ImportCSVSchema.DocumentElement.ChildNodes)
      {
        string TransformObjectType = CSVRootNode.GetAttributeTransformObjectType(rootNode);

        if (string.IsNullOrEmpty(TransformObjectType))
        {
          // A root node without its own transform type uses the main object.
          actualTransformObject = mainTransformObject;
        }
        else
        {
          TransformSubType = Type.GetType(TransformObjectType);
          // Shared sub-type objects are created once and reused from the cache. Otherwise every
          // root node gets a fresh instance.
          if (CSVRootNode.GetAttributeShareTransformObject(rootNode))
          {
            if (!transformObjectsCache.ContainsKey(TransformSubType))
              transformObjectsCache.Add(TransformSubType, Activator.CreateInstance(TransformSubType, mainTransformObject));
            actualTransformObject = transformObjectsCache[TransformSubType];
          }
          else
          {
            actualTransformObject = Activator.CreateInstance(TransformSubType, mainTransformObject);
          }
        }

        string filesToTransformFormat = CSVRootNode.GetAttributeInputFile(rootNode);
        // The InputFile attribute wins over ImportFile; either is taken relative to LocalInDir.
        string csvFileName = Path.Combine(_Data.LocalInDir, string.IsNullOrEmpty(filesToTransformFormat) ? CSVRootNode.GetAttributeImportFile(rootNode) : filesToTransformFormat);

        MethodInfo m = actualTransformObject == null ? null : actualTransformObject.GetType().GetMethod("GenerateFile");
        // GenerateFile is called before the existence check, so a transform object can produce the
        // CSV file itself.
        if (m != null) m.Invoke(actualTransformObject, new object[] { csvFileName });

        bool enableDefaultFileUsage = CSVRootNode.GetAttributeEnableDefaultFileUsage(rootNode);


        bool csvFileExists = File.Exists(csvFileName);

        // A missing file is created only when the root node allows a default. A named default file
        // is rejected, default content is written as UTF-8, and otherwise an empty file is
        // created. In each non-throwing case the file is processed afterwards.
        if (!csvFileExists && enableDefaultFileUsage)
        {
          string defaultFileName = CSVRootNode.GetAttributeDefaultFileName(rootNode);
          string defaultFileContent = CSVRootNode.GetAttributeDefaultFileContent(rootNode);

          if (!string.IsNullOrEmpty(defaultFileName))
          {
            throw new NotSupportedException("Default file name is not supported.");
          }
          else if (!string.IsNullOrEmpty(defaultFileContent))
          {
            using (FileStream stream = new FileStream(csvFileName, FileMode.Create))
            {
              byte[] b = System.Text.Encoding.UTF8.GetBytes(defaultFileContent);
              stream.Write(b, 0, b.Length);
            }
            csvFileExists = true;
          }
          else
          {
            (new FileStream(csvFileName, FileMode.Create)).Close();
            csvFileExists = true;
          }          
        }

        // Files that are still missing are skipped silently: no progress step, no XML output and
        // no change to ret.
        if (csvFileExists)
        {
          // Priprava CsvReader: prebere CSV file a udela Fields, GetFieldHeaders apod.
          string quote = _Data.TxtExportAttribs.IdiomSeparator;
          QuoteHandlingMethod quoteHandling = QuoteHandlingMethod.NoneOutsideQuotes;//default setting

          if (actualTransformObject != null)//transformace pro importovaneho potomka
          {
            MethodInfo methodInitImportTable = actualTransformObject.GetType().GetMethod("initImportTable");
            if (methodInitImportTable != null)
            {
              object[] paramx1 = new object[] { Path.GetFileNameWithoutExtension(csvFileName), quote, quoteHandling };
              methodInitImportTable.Invoke(actualTransformObject, paramx1);

              // initImportTable may change the quote and quote handling through its by-reference
              // parameters; reflection writes those back into the argument array, so they are read
              // from it after the call.
              quote = (string)paramx1[1];
              quoteHandling = (QuoteHandlingMethod)paramx1[2];
            }
          }

          // Priprave prochazeni CSV souboru a sparovani se xml
          CSVRootNode csvRootNode = PrepareTransform(rootNode, csvFileName, quote, quoteHandling);

          // Progress total is the physical line count of the file, header line included, while
          // TransformCSVFile later reports progress by record index.
          Next(Path.GetFileName(csvFileName), (long)(File.ReadAllLines(csvFileName).Length), EnumFinishState.SUCCESS, out _Cancel);
          if (_Cancel) return EnumFinishState.FAILINTERRUPT;

          // Nacti CSV soubor podle schematu
          EnumFinishState fileRet = TransformCSVFile(csvRootNode, csvFileName, Path.Combine(_Data.LocalInDir, Path.GetFileNameWithoutExtension(csvRootNode.ImportFile) + ".xml"));

          // The first result is kept, and any later non-success result replaces it. For example
          // SUCCESS then FailWarning gives FailWarning, but FailWarning then SUCCESS stays
          // FailWarning.
          if (fileRet != EnumFinishState.SUCCESS || ret == EnumFinishState.NONE) ret = fileRet;
          RunFinishSubAction(fileRet);
          if (_Cancel) return EnumFinishState.FAILINTERRUPT;

          // A failed or critical file stops the remaining root nodes from being processed.
          if (ret == EnumFinishState.FAIL || ret == EnumFinishState.FAILCRITICAL)
            break;
        }

      }
      // Stays NONE when no CSV file was processed.
      return ret;
		}

    // Priprava na transformaci: Xml informace -> metadata pro rad,sloupcu
    private CSVRootNode PrepareTransform(System.Xml.XmlNode rootNode, string csvFileName, string quote, QuoteHandlingMethod quoteHandling)
    {
      // Defaults: double quote, backslash escape, '#' comment and ';' delimiter. The configured
      // separator and quote replace them using only their first character, so a separator "\t"
      // gives a tab.
      char cq = Convert.ToChar("\"");
      char ce = Convert.ToChar("\\");
      char cc = Convert.ToChar("#");
      char cs = Convert.ToChar(";");

      if (_Data.TxtExportAttribs.ColumnSeparator.Length > 0) cs = _Data.TxtExportAttribs.ColumnSeparator[0];
      if (!string.IsNullOrEmpty(quote)) cq = quote[0];

      // The encoding is detected from the file itself and kept in a field so error data can report
      // it.
      csvReader = new CsvReader(new StreamReader(csvFileName, (_CurrentCsvFileEncoding = StaticFunctions.GetFileEncoding(csvFileName))), _Data.TxtExportAttribs.ColumnLabelsEnabled, cs, cq, quoteHandling, ce, cc, true);
      // Records with fewer fields than the header yield empty strings for the missing fields
      // instead of raising an error.
      csvReader.MissingFieldAction = MissingFieldAction.ReplaceByEmpty;
      _CurrentCsvFileName = csvFileName;

      string[] headers;
      if (_Data.TxtExportAttribs.ColumnLabelsEnabled)
      {
        headers = csvReader.GetFieldHeaders();
      }
      else
      {
        // Without a header row the columns are named Column0, Column1 and so on; for 3 fields that
        // is Column0 to Column2. The same naming is used when column names are passed to transform
        // methods.
        headers = new string[csvReader.FieldCount];
        for (int i = 0; i < csvReader.FieldCount; i++)
        {
          headers[i] = "Column" + i.ToString();
        }
      }

      return new CSVRootNode(rootNode, _Core, headers);
    }

    // transformace jednoho souboru
    private EnumFinishState TransformCSVFile(CSVRootNode csvRootNode, string inputFile, string outputFile)
    {
      EnumFinishState ret = EnumFinishState.NONE;

      bool error = false;

      // Old output is removed first, so an unbound root node leaves no XML file behind.
      if (File.Exists(outputFile)) File.Delete(outputFile);

      string nOrigLang = null;
      string nNewLang = null;

      // Picture column names are looked up only for Product nodes with a transform object;
      // otherwise both stay null when passed to initImportTable2.
      if (csvRootNode.SubType == typeof(Product))    
      {
        if (actualTransformObject != null)
        {
          csvRootNode.FindPictureColumnNames(ref nOrigLang, ref nNewLang);
        }
      }
            
      MethodInfo initImportTableMethod = actualTransformObject == null ? null : actualTransformObject.GetType().GetMethod("initImportTable2");
      if (initImportTableMethod != null) initImportTableMethod.Invoke(actualTransformObject, new object[] { nOrigLang, nNewLang });
            
      
      if (csvRootNode.BindEnabled)
      {
        // soubor, do ktereho se vytvari nova xml data
        System.Xml.XmlWriter xmlWriter = new XmlTextWriter(outputFile, System.Text.Encoding.UTF8);
        try
        {
          xmlWriter.WriteStartDocument();
          xmlWriter.WriteStartElement("DATA");

          // mod vytvoreni zaznamu
          string mode = null;

          EnumExchangeMode exchangeMode = _Data.ExchangeMode;
          // In InShop3 emulation a root node may override the global exchange mode.
          if (_Data.InShop3Emulation)
          {
            if (csvRootNode.ImportModeForInShop3Emulation.HasValue) exchangeMode = csvRootNode.ImportModeForInShop3Emulation.Value;
          }
          // Changes maps to "changes", or "bind_changes" when bind import mode is set. All maps to
          // "all", or "bind" when it is set. Any other mode aborts the file.
          switch (exchangeMode)
          {
            case EnumExchangeMode.Changes:
              {
                mode = csvRootNode.SetBindImportMode ? "bind_changes" : "changes";
                break;
              }
            case EnumExchangeMode.All:
              {
                mode = csvRootNode.SetBindImportMode ? "bind" : "all";
                break;
              }
            default:
              {
                throw new System.Exception("Unsupported exchange mode: " + _Data.ExchangeMode.ToString());
              }
          }
          xmlWriter.WriteAttributeString("Mode", mode);

          // Cleared so that MergeXml sees only collections written for this file.
          colls.Clear();
          // SetupActualRow is taken from the main object and called for every record before
          // CanReadRow, which is taken from the current object.
          MethodInfo SetupActualRow = mainTransformObject == null ? null : mainTransformObject.GetType().GetMethod("SetupActualRow");
          MethodInfo canReadRow = actualTransformObject == null ? null : actualTransformObject.GetType().GetMethod("CanReadRow");

          // cteni cvs radku
          while (csvReader.ReadNextRecord())
          {
            //Taky je lepsi to osetrit v tom kodu, ale zde koncova aplikace pozna jak se chyba odreportuje
            _CurrentUniqueID = string.Empty;

            // Each record is written into its own fragment and copied into the output only after
            // WriteNode finishes. A record that throws adds nothing, and no half-written element
            // reaches the file.
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings ws = new XmlWriterSettings();

            ws.CloseOutput = true;
            ws.OmitXmlDeclaration = true;
            ws.ConformanceLevel = ConformanceLevel.Document;
            ws.NewLineHandling = NewLineHandling.Entitize;

            XmlWriter xWriter = XmlWriter.Create(sb, ws);

            if (SetupActualRow != null) SetupActualRow.Invoke(mainTransformObject, new object[] { csvReader });

            try
            {
              // When CanReadRow returns false, WriteNode is not called and the record adds an
              // empty fragment.
              if (canReadRow == null || ((bool)canReadRow.Invoke(actualTransformObject, new object[] { csvReader })))
                WriteNode(csvRootNode, xWriter);
              xWriter.Close();
              xmlWriter.WriteRaw(sb.ToString());
            }
            catch (Exception ex)
            {
              error = true;
              _ErrorTable.WriteError(ex, _CurrentUniqueID, 0, "CSV transformace", "CSV=" + Path.GetFileName(inputFile) + ":" + (csvReader.CurrentRecordIndex + (csvReader.HasHeaders ? 2 : 1)));
            }

            Progress(csvReader.CurrentRecordIndex, string.Empty, out _Cancel);
            if (_Cancel)
            {
              // Cancelling stops the reading, but the DATA element is still closed and the file
              // finishes as FAILINTERRUPT.
              break;
            }
          }

          xmlWriter.WriteEndElement();
          xmlWriter.Flush();
          xmlWriter.WriteEndDocument();
          if (_Cancel)
            ret = EnumFinishState.FAILINTERRUPT;
          else if (error)
            ret = EnumFinishState.FailWarning;
          else
            ret = EnumFinishState.SUCCESS;
        }
        finally
        {
          xmlWriter.Close();
          csvReader.Dispose();
        }
      }
      else
      {
        ret = EnumFinishState.NOACTION;
        colls.Clear();
      }


      // Merging runs only when collections were written and the run was not cancelled.
      if (colls.Count > 0 && !_Cancel)
        MergeXml(outputFile, colls);

      return ret;
    }

    /// <summary>
    /// Turns a referenced column value into an internal unique ID. A TransformOperation method may
    /// rewrite the value and, through its fifth argument, ask to skip it, which yields an empty
    /// result. A value without a known external ID gets a new 32-digit hex GUID that is registered
    /// at once, so later rows with the same value get the same ID.
    /// </summary>
    private String GetUniqueID(int listindex, string referproperty, string typeName, CSVNode referNode)
    {
      object id1 = csvReader[listindex];
      bool skipEmpty = false;

      if (!string.IsNullOrEmpty(referNode.TransformOperation) && actualTransformObject != null)
      {
        MethodInfo m = actualTransformObject.GetType().GetMethod(referNode.TransformOperation);
        if (m == null) throw new Exception(string.Format("TransformOperation method {0}.{1}.{2} not exists.", actualTransformObject.GetType().AssemblyQualifiedName, actualTransformObject.GetType().FullName, referNode.TransformOperation));
        string name = csvReader.HasHeaders ? csvReader.GetFieldHeaders()[listindex] : "Column" + referNode.Bind.ListIndex.ToString();

        object[] paramo = new object[] { name, referproperty, id1, referNode.SubType, skipEmpty };

        id1 = m.Invoke(actualTransformObject, paramo);
        id1 = (bool)paramo[4] ? string.Empty : XmlFormatter.Format(id1);
      }
      else
      {
        id1 = ConvertValue(referNode, id1.ToString());
      }

      // An empty or non-string value produces no ID and no lookup.
      if (string.IsNullOrEmpty(id1 as string)) return string.Empty;

      string uniqueid = _Core.GetExternalIDByProperty(typeName, referproperty, id1);

      if (string.IsNullOrEmpty(uniqueid))
      {
        uniqueid = Guid.NewGuid().ToString("N");
        _Core.AddExternaIDByProperty(typeName, referproperty, id1, uniqueid);
      }

      return uniqueid;
    }

    /// <summary>
    /// Returns the value unchanged; this is the path used when there is no transform object.
    /// </summary>
    private String ConvertValue(CSVNode node, String value)
    {
      
      return value;
    }

    /// <summary>
    /// Writes one schema node for the current record and recurses into its children. A null writer
    /// evaluates the node without output, which collections use to test an item before starting its
    /// element. Unbound nodes produce nothing.
    /// </summary>
    private void WriteNode(CSVNode node, XmlWriter writer)
    {
      if (!node.BindEnabled)
        return;

      switch (node.ItemTypeEnum)
      {
        case CSVNode.EnumObjectType.NORMAL:
          // The element is written only if skipEmpty ends false. A constant value sets it false,
          // and a transform method decides through its fifth argument, where null counts as false.
          bool skipEmpty = true;
          string name = null;
          object value = null;
          try
          {
            if (!string.IsNullOrEmpty(node.ConstantValue))
            {
              value = node.ConstantValue;
              skipEmpty = false;
            }
            else if (node.Bind != null)
            {
              int listindex = node.Bind.getListIndex(_collectionIndex);
              name = csvReader.HasHeaders ? csvReader.GetFieldHeaders()[listindex] : "Column" + listindex.ToString();
              if (!node.FieldNameIsValue) 
                value = csvReader[listindex];
              else value = name;
              // An empty operation is replaced by "getField" on the node itself, so later records
              // call getField directly.
              if (node.TransformOperation == string.Empty) node.TransformOperation = "getField";

              if (actualTransformObject != null)
              {
                MethodInfo m = actualTransformObject.GetType().GetMethod(node.TransformOperation);
                if (m == null) throw new Exception(string.Format("TransformOperation method {0}.{1}.{2} not exists.", actualTransformObject.GetType().AssemblyQualifiedName, actualTransformObject.GetType().FullName, node.TransformOperation));

                // Transform methods take the column name, the element name, the raw value, the
                // node sub-type and skipEmpty by reference. Their result is formatted with
                // XmlFormatter.
                object[] paramo = new object[] { name, node.XmlNode.Name, value, node.SubType, skipEmpty };

                value = m.Invoke(actualTransformObject, paramo);
                value = XmlFormatter.Format(value);
                skipEmpty = paramo[4] == null ? false : (bool)paramo[4];
              }
              else
              {
                value = ConvertValue(node, value.ToString());
              }
              // ESkipEmptyValue is caught by an enclosing collection loop, which drops the item.
              // Outside a collection it reaches the per-record handler in TransformCSVFile and is
              // logged as an error.
              if ((node.SkipEmpty) && (value == null || ((value is string) && (string.IsNullOrEmpty((string)value))))) throw new ESkipEmptyValue();
            }
            else 
            {
              if (!string.IsNullOrEmpty(node.DefaultValue))
              {
                string s = node.DefaultValue;
                bool transformapplied = false;
                // A default value ending in "()" names a method on the transform object, so
                // "Compute()" calls Compute with a null column name and null value. A bare "()" or
                // a missing transform object leaves the text as a literal value.
                if (actualTransformObject != null && s.EndsWith("()") && s.Length > 2)
                {
                  string m2 = s.Substring(0, s.Length - 2).Trim();
                  if (!string.IsNullOrEmpty(m2))
                  {
                    MethodInfo m = actualTransformObject.GetType().GetMethod(m2);
                    if (m == null) throw new Exception(string.Format("TransformOperation method {0}.{1}.{2} not exists.", actualTransformObject.GetType().AssemblyQualifiedName, actualTransformObject.GetType().FullName, node.TransformOperation));
                    object[] paramo = new object[] { name, node.XmlNode.Name, value, node.SubType, skipEmpty };
                    value = m.Invoke(actualTransformObject, paramo);
                    value = XmlFormatter.Format(value);
                    skipEmpty = paramo[4] == null ? false : (bool)paramo[4];
                    transformapplied = true;
                  }
                }
                if (!transformapplied)
                {
                  value = s;
                }
              }
            }
            if (!skipEmpty && writer != null)
              writer.WriteElementString(node.XmlNode.Name.ToUpper(), value != null ? value.ToString() : string.Empty);
          }
          catch (Exception ex)
          {
            // Skip signals pass through unchanged. Other exceptions get reader, file and node
            // details in their Data before being rethrown, and a failure while adding those
            // details is swallowed so the original exception still propagates.
            if (ex is ESkipEmptyValue) throw;

            try
            {
              ex.Data.Add("CsvReader.CurrentRecordIndex", csvReader.CurrentRecordIndex);
              ex.Data.Add("CsvReader.FieldCount", csvReader.FieldCount);
              ex.Data.Add("CsvReader.HasHeaders", csvReader.HasHeaders);
              ex.Data.Add("CsvReader.QuoteHandling", csvReader.QuoteHandling);
              ex.Data.Add("CsvReader-FileName", _CurrentCsvFileName);
              if (_CurrentCsvFileEncoding != null) ex.Data.Add("CsvReader-FileEncoding", _CurrentCsvFileEncoding.EncodingName + " (CodePage=" + _CurrentCsvFileEncoding.CodePage + ")");
              ex.Data.Add("CSVName", name);
              if (value != null) ex.Data.Add("Value", value.ToString());
              ex.Data.Add("Node.XmlNode.Name", node.XmlNode.Name);
              ex.Data.Add("Node.TransformOperation", node.TransformOperation);
              if (node.SubType != null) ex.Data.Add("Node.SubType", node.SubType.ToString());
              ex.Data.Add("Node.BindColumn", node.BindColumn);
              ex.Data.Add("Node.BindEnabled", node.BindEnabled);
              try
              {
                string[] row = new string[csvReader.FieldCount];
                csvReader.CopyCurrentRecordTo(row);
                for (int i = 0; i < row.GetLength(0); i++)
                {
                  if (row[i] != null)
                  {
                    // Each field is quoted, with inner quotes escaped by a backslash, and fields
                    // are joined with ';'. For example the field a"b becomes "a\"b". Rows of
                    // 100000 characters or more are stored as their first 10000 characters.
                    row[i] = "\"" + row[i].Replace("\"", "\\\"") + "\"";
                  }
                }
                string rowAsString = string.Join(";", row);
                if (rowAsString.Length < 100000)
                  ex.Data.Add("CsvReader-CurrentRow", rowAsString);
                else
                  ex.Data.Add("CsvReader-CurrentRow", "Size of current row exceeded 10000:" + rowAsString.Substring(0, 10000));
              }
              catch { }



            }
            catch
            { }
            throw;
          }
          break;
        case CSVNode.EnumObjectType.BASEBUSINESSOBJECT:
          // Nodes of this type write nothing.
          break;
        case CSVNode.EnumObjectType.ISOBJECTBASE:
          //teoreticky nikdy nemuze jit o import zarazeni (nema to smysl), leda irelevantni data
          // uniqueid poslouzi pri merge vystupnich xml, pokud se v nich vyskytne 
          // stejne UniqueID, budou sloucena
          string uniqueID = string.Empty;
          // Only object nodes that refer to an ID column are written.
          if (node.ReferNode != null)
          {
            bool skip = false;
            int colIndex = node.ReferNode.Bind.getListIndex(_collectionIndex);
            if (node.ReferNode is CSVUniqueIDNode)
            {
              // The ID comes from the column value, or from the column name when FieldNameIsValue
              // is set. A transform operation can then rewrite it; skip starts true there, so the
              // object is dropped unless the method clears the fifth argument.
              if (!node.FieldNameIsValue)
                uniqueID = csvReader[colIndex];
              else
              {
                string columnName = csvReader.HasHeaders ? csvReader.GetFieldHeaders()[colIndex] : "Column" + colIndex.ToString();
                uniqueID = columnName;
              }
              if (actualTransformObject != null && node.TransformOperation != string.Empty)
              {
                bool nullSkip = true;
                string columnName = csvReader.HasHeaders ? csvReader.GetFieldHeaders()[colIndex] : "Column" + colIndex.ToString();

                MethodInfo mm = actualTransformObject.GetType().GetMethod(node.TransformOperation);
                if (mm == null) throw new Exception("TransformOperation method \"" + actualTransformObject.GetType().AssemblyQualifiedName + "." + actualTransformObject.GetType().FullName + "." + node.TransformOperation + "\" not exists.");
                object[] paramo = new object[] { columnName, node.XmlNode.Name, uniqueID, node.ReferNode.SubType, nullSkip };

                uniqueID = (string)mm.Invoke(actualTransformObject, paramo);
                skip = (bool)paramo[4];
              }
            }
            else
            {
              //Podle realneho idenfikatoru ci jineho smluveneho se vyhledava odkazovany objekt ve sdileni a nalezne se jeho uniqueid
              uniqueID = GetUniqueID(colIndex, node.ReferField, node.ItemType.Name, node.ReferNode);
            }

            // A missing ID is fatal for a collection item and is caught by the collection loop,
            // which drops the item. Outside a collection the element is still written, without a
            // UniqueID attribute and without children.
            if (string.IsNullOrEmpty(uniqueID) && _collectionIndex >= 0 && !skip && !node.SkipEmpty)
            {
              throw new EUniqueIDMissing();
            }

            _CurrentUniqueID = uniqueID;

            // podrizene uzly
            if (!skip)
            {
              if (writer != null)
              {
                writer.WriteStartElement(node.XmlNode.Name.ToUpper());
                if (!string.IsNullOrEmpty(uniqueID)) writer.WriteAttributeString("UniqueID", uniqueID);
              }

              if (!string.IsNullOrEmpty(node.BindDeletedColumn))
              {
                if (csvReader.HasHeaders)
                {
                  // The deleted flag is read only from files with a header row, and the column
                  // value counts as deleted when it is "1" or "true", ignoring case and
                  // surrounding spaces.
                  int colindex = node.GetBindDeletedColumnIndex(csvReader.GetFieldHeaders());
                  if (colindex > -1)
                  {
                    string deletedValue = csvReader[colindex].Trim().ToLower();
                    if (deletedValue == "1" || deletedValue == "true")
                    {
                      if (writer != null) writer.WriteAttributeString("Deleted", "true");
                    }
                  }
                }
              }

              if (uniqueID != string.Empty)
              {
                foreach (CSVNode childNode in node.ChildNodes)
                {
                  //uniqueID ma cenu jen v pripade, ze dalsi uzly nejsou fields
                  if (!(childNode is CSVUniqueIDNode) && !(childNode is CSVDeletedRecordNode))
                    WriteNode(childNode, writer);
                }
              }

              if (writer != null) writer.WriteEndElement();
            }
          }
          break;
        // nevaliduje pocty
        case CSVNode.EnumObjectType.BASICCOLLECTION:
          if (node.Bind != null || node.HasChildBind)
          {
            // The collection element keeps the schema name as written, unlike the uppercased field
            // and object elements.
            if (writer != null) writer.WriteStartElement(node.XmlNode.Name);
            int maxCount = node.MaxCount;
            try
            {
              // Each index up to MaxCount becomes one item element named after the node sub-type.
              // An item dropped by a missing ID or skipped empty value is not written, while the
              // following items are still tried.
              for (int i = 0; i < maxCount; i++)
              {
                _collectionIndex = i;

                try
                {
                  // When writing, children are first evaluated without a writer so a skip or
                  // missing identifier drops the item before its element starts.
                  if (writer != null)
                  {
                    foreach (CSVNode childNode in node.ChildNodes)
                    {
                      WriteNode(childNode, null);
                    }
                  }
                  if (writer != null) writer.WriteStartElement(node.SubType.Name);
                  try
                  {
                    foreach (CSVNode childNode in node.ChildNodes)
                    {
                      if (!(childNode is CSVUniqueIDNode))
                        WriteNode(childNode, writer);
                    }
                  }
                  finally
                  { if (writer != null) writer.WriteEndElement(); }
                }
                catch (EUniqueIDMissing)
                {
                }
                catch (ESkipEmptyValue)
                { }
              }
            }
            finally
            {
              // The index is reset even when an exception escapes, so nodes outside the collection
              // use their base column again.
              _collectionIndex = -1;
              if (writer != null) writer.WriteEndElement();
            }
            // Recorded once per property name for MergeXml.
            if (colls.IndexOf(node.PropertyName) < 0) colls.Add(node.PropertyName);
          }
          break;
      }
    }

    /// <summary>
    /// Rewrites the output file so that top-level elements with the same UniqueID, compared
    /// ignoring case, become one. The first element is kept whole, and later duplicates add only
    /// the children of collections listed in colls. For example "a1" and "A1", each holding one
    /// item in a listed collection, end as one element whose collection holds both items.
    /// </summary>
    private void MergeXml(string document, StringCollection colls)
    {
      XmlDocument merged = new XmlDocument();

      XmlDocument doc = new XmlDocument();

      doc.Load(document);

      // The root element is copied without its children, keeping attributes such as Mode.
      merged.AppendChild(merged.ImportNode(doc.DocumentElement, false));

      Hashtable keptElements = new Hashtable();

      object eUID;
      XmlNode keptElement;
      XmlNode duplicateCollection;
      XmlNode keptCollection;
      XmlNode nn;

      foreach (XmlNode nod in doc.DocumentElement.ChildNodes)
      {
        eUID = StaticFunctions.GetAttributeValue(nod, "UniqueID");

        // Top-level elements with no or empty UniqueID are not carried into the merged file.
        if (eUID != null && eUID.ToString() != string.Empty)
        {

          if (keptElements.ContainsKey(eUID.ToString().ToLower()))
          {
            keptElement = (XmlNode)keptElements[eUID.ToString().ToLower()];

            foreach (string e in colls)
            {
              duplicateCollection = nod.SelectSingleNode(e);

              keptCollection = keptElement.SelectSingleNode(e);

              if (duplicateCollection != null)
              {
                if (keptCollection == null)
                {
                  // A collection the kept element lacks is copied whole. Otherwise the duplicate's
                  // items are appended to the existing collection.
                  keptCollection = merged.ImportNode(duplicateCollection, true);

                  keptElement.AppendChild(keptCollection);
                }
                else
                {
                  foreach (XmlNode n in duplicateCollection.ChildNodes)
                  {
                    nn = merged.ImportNode(n, true);
                    keptCollection.AppendChild(nn);
                  }
                }
              }

            }
          }
          else
          {
            keptElement = merged.ImportNode(nod, true);

            keptElements.Add(eUID.ToString().ToLower(), keptElement);

            merged.DocumentElement.AppendChild(keptElement);
          }

        }

      }

      // The merged document overwrites the file it was loaded from.
      merged.Save(document);
    }
  }
}
