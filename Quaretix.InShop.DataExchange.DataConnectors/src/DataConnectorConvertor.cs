/*
 * Converts imported connector data into the shop by passing each record, chosen by its type, to
 * the abstract product, order and customer converters. It also records a finished run under a
 * per-convertor key in SVR_GARBAGE. Convert picks one of two paths. If the connector is an
 * IContinuousDataAccessProvider with XML element operations and the subclass is an
 * IXmlNodeConnectorConvertor, a background thread reads the CONVERT_CUSTOMER, CONVERT_PRODUCT and
 * CONVERT_ORDER files node by node. Otherwise the connector's import runs, and on completion every
 * route's target file is scanned with an XmlReader. Both paths report success, or the caught
 * exception, through ConvertCompleted, and the node path also reports progress through
 * ConvertCountItems.
 */
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using System.Xml;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
    public abstract class DataConnectorConvertor
    {
        private BusinessCore businessCore = null;
        /// <summary>
        /// Built in the constructor on the core's DBEngineMod under the name the subclass passes
        /// in; in this class only RelationDatabaseUpdate uses it.
        /// </summary>
        private DataConnectorRelationDatabase relationDatabase = null;
        protected BusinessCore BusinessCore
        {
            get { return businessCore; }
            private set { businessCore = value; }
        }

        #region DataEncryptions

        //For open / close key
        private bool _keyOpened = false;
        /// <summary>
        /// OpenKey receives both the key and certificate names, while CloseKey needs only the key
        /// name.
        /// </summary>
        private string _keyName = "PersonalDataKey";
        private string _certName = "PersonalDataCert";
        /// <summary>
        /// Opens the key only when the core reports the data as encrypted, and sets the flag so
        /// CloseKeyDataEncrypted can tell whether there is anything to close.
        /// </summary>
        public void OpenKeyDataEncrypted()
        {
            if (businessCore.IsDataEncrypted)
            {
                businessCore.OpenKey(_keyName, _certName, businessCore.PersonalDataKeyPassword);
                _keyOpened = true;
            }
        }
        /// <summary>
        /// On an unencrypted database OpenKeyDataEncrypted never sets the flag, so this call does
        /// nothing there.
        /// </summary>
        public void CloseKeyDataEncrypted()
        {
            if (_keyOpened)
                businessCore.CloseKey(_keyName);
        }

        #endregion

        /// <summary>
        /// Convert calls this once per run to obtain the connector whose import data is converted.
        /// </summary>
        protected abstract DataConnector GetDataConnector();
        /// <summary>
        /// The key under which IsConvertRequire and MarkAsConvert look up and store the completion
        /// row, so it must stay the same between runs of one convertor.
        /// </summary>
        protected abstract string GetConvertorKey();

        protected DataConnectorConvertor(BusinessCore businessCore, string relationDatabaseName)
        {
            BusinessCore = businessCore;
            relationDatabase = new DataConnectorRelationDatabase(businessCore.DBEngineMod, relationDatabaseName);
        }

        /// <summary>
        /// Raised from inside connector event handlers or from the background thread, so
        /// subscribers may run on a thread other than the one that called Convert.
        /// </summary>
        public event EventHandler<ExecuteCompletedEventArgs> ConvertCompleted;

        /// <summary>
        /// Both handlers are attached before ExecuteImport so that an import finishing or failing
        /// at once is still reported; each call adds another pair of handlers to the given
        /// connector.
        /// </summary>
        public void ConvertAsXml(DataConnector connector)
        {
            connector.ExecuteFailed += delegate(object sender, ExecutedFailEventArgs e)
            {
                OnConvertCompleted(new ExecuteCompletedEventArgs(e.Exception));
            };
            connector.ExecuteCompleted += delegate(object sender, ExecutedCompletedEventArgs e)
            {
                // When the import reports it did not complete, nothing is converted and no
                // ConvertCompleted event is raised from this handler.
                if (e.IsExecuteCompleted)
                {
                    ExecuteCompletedEventArgs eventArgs = new ExecuteCompletedEventArgs();

                    try
                    {
                        foreach (ExchangeEntity entity in e.ExchangeEntites)
                        {
                            foreach (Transfer transfer in entity.Transfers)
                            {
                                // Each transfer is cast to Transform to reach its routes; any
                                // other Transfer type would throw and be reported as a failed
                                // conversion.
                                Transform trans = (Transform)transfer;

                                foreach (Route route in trans.Routes)
                                {
                                    // Each route's output file is resolved relative to the import
                                    // channel's target data location.
                                    string file = System.IO.Path.Combine(connector.Configuration.Channels.Import.Locations.TargetDataLocation, route.TargetDataFile);

                                    using (XmlReader reader = XmlReader.Create(file))
                                    {
                                        while (reader.Read())
                                        {
                                            // End tags named record carry no attributes, so the
                                            // type lookup gives null and they fall through; a
                                            // converter receives the reader positioned on the
                                            // start tag, and whatever it reads moves this loop
                                            // forward.
                                            if (reader.Name == "record")
                                            {
                                                if (reader["type"] == "product")
                                                    ConvertProduct(reader);
                                                else if (reader["type"] == "order")
                                                    ConvertOrder(reader);
                                                else if (reader["type"] == "customer")
                                                    ConvertCustomer(reader);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The run is marked as converted only after every file has been read; an
                        // exception from any converter skips the mark and is returned in the event
                        // args.
                        MarkAsConvert();
                        eventArgs.IsSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        eventArgs.IsSuccess = false;
                        eventArgs.Exception = ex;
                    }
                    
                    OnConvertCompleted(eventArgs);
                }
            };

            connector.ExecuteImport();
        }


        /// <summary>
        /// Returns the first import entity whose name matches exactly under a case-sensitive
        /// comparison; returns null for an empty name or when no entity matches.
        /// </summary>
        private ExchangeEntity findEntity(string EntitesName, DataConnector connector)
        {
            if (!string.IsNullOrEmpty(EntitesName))
            {
                foreach (ExchangeEntity entity in connector.Configuration.Channels.Import.Entites)
                {
                    if (string.Compare(entity.Name, EntitesName) == 0)
                    {
                        return entity;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Tells whether the entity configures a transform element whose SourceDataFile equals the
        /// given name, such as CONVERT_ORDER; a null entity or transfer list gives false.
        /// </summary>
        private bool existTranform(ExchangeEntity entity, string fileName)
        {
            if (entity != null && entity.TransferElements != null)
            {
                foreach (Transfer transfer in entity.TransferElements)
                {
                    TransformElement trans = (TransformElement)transfer;

                    if (!string.IsNullOrEmpty(trans.SourceDataFile) &&
                        string.Compare(trans.SourceDataFile, fileName) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for the worker thread started by ConvertAsIContinuousDataAccessProvider, so
        /// every failure inside is caught and reported through ConvertCompleted instead of escaping
        /// the thread.
        /// </summary>
        public void AsynchConvertAsIContinuousDataAccessProvider(object data)
        {
            ExecuteCompletedEventArgs eventArgs = new ExecuteCompletedEventArgs();
            try
            {

                DataConnector datacon = data as DataConnector;
                EventArgsSetCountConvert evnt;

                // The import channel is made current before the provider is asked for an XML
                // reader.
                datacon.CurrentChannel = datacon.Configuration.Channels.Import;
                
                IContinuousDataAccessProvider prov = datacon as IContinuousDataAccessProvider;
                IXmlNodeConnectorConvertor convertor = this as IXmlNodeConnectorConvertor;
                // Conversion is configured only by the import entity named Convert; without it, or
                // without either interface, nothing is read but the run is still marked and
                // reported as successful below.
                ExchangeEntity entity = findEntity("Convert", datacon);
               
                if ((entity != null) && (prov != null) && (convertor != null))
                {
                    IXmlInshopDocumentReader reader;

                    string[] filenames = new string[] { 
                        "CONVERT_CUSTOMER",
                        "CONVERT_PRODUCT",
                        "CONVERT_ORDER"
                    };

                    //konverze musi probehnout 
                    //1. nejdrive pro zakaznika
                    //2. pro produkty
                    //3. pro objednavky
                    string[] convertnames = new string[] { "Customers", "Products", "Orders" };
                    // For example, i = 0 loads CONVERT_CUSTOMER.xml and reports progress as
                    // Customers; the zero-count event is sent even for a file that is then
                    // skipped.
                    for (int i = 0; i < filenames.Length; i++)
                    {
                        evnt = new EventArgsSetCountConvert(0, convertnames[i]);
                        OnChangedCountItems(evnt);

                        // A fresh reader is taken for each file and released in the finally block,
                        // even when a converter throws.
                        reader = prov.GetXmlReader();
                        if ((reader != null) && existTranform(entity, filenames[i]))
                        {
                            try
                            {
                                reader.Load(filenames[i] + ".xml");                                

                                XmlNodeList nodelist = reader.RecordNodes;
                                // The same args object is reused: it is sent once with the total,
                                // then UseOnlyActual is set so later events carry only the current
                                // position.
                                evnt.CountItems = nodelist.Count;                                
                                OnChangedCountItems(evnt);
                                evnt.UseOnlyActual = true;
                                for (int j = 0; j < nodelist.Count; j++)
                                {
                                    // Each node is fetched by index and released by the same index
                                    // after conversion.
                                    XmlNode node = reader.getNode(j);
                                    evnt.ActualItem = j;
                                    OnChangedCountItems(evnt);
                                    // Node names are matched exactly; any other element name is
                                    // skipped without error.
                                    switch (node.Name)
                                    {
                                        case "CUSTOMER":
                                            convertor.ConvertCustomer(node);
                                            break;
                                        case "PRODUCT":
                                            convertor.ConvertProduct(node);
                                            break;
                                        case "ORDER":
                                            convertor.ConvertOrder(node);
                                            break;
                                        default:
                                            break;
                                    }
                                    reader.releaseNode(j);
                                }
                            }
                            finally
                            {
                                reader.Release();
                            }
                        }
                    }
                }
                MarkAsConvert();
                eventArgs.IsSuccess = true;
            }
            catch (Exception ex)
            {
                eventArgs.IsSuccess = false;
                eventArgs.Exception = ex;

            }
            OnConvertCompleted(eventArgs);       
        }
        /// <summary>
        /// Returns as soon as the thread starts; the outcome arrives only through ConvertCompleted.
        /// </summary>
        public void ConvertAsIContinuousDataAccessProvider(DataConnector connector)
        {
            System.Threading.Thread threadConvert = new System.Threading.Thread(this.AsynchConvertAsIContinuousDataAccessProvider);
            threadConvert.Start(connector);       
        }

        /// <summary>
        /// Konvertuje adresare pro importu.
        /// </summary>
        public void Convert()
        {
            // The node-by-node path is chosen only when the connector and this convertor implement
            // both interfaces and the provider also reports XML reader element operations; all
            // other cases use ConvertAsXml.
            DataConnector connector = GetDataConnector();

            bool bOldConvert = true;
            //in case that the connector use IContinuousDataAccessProvider, all like in Convert 
            //method with XmlDocument, but don't safe all connections to t.
            if (connector is IContinuousDataAccessProvider &&
                this is IXmlNodeConnectorConvertor)
            {
                IContinuousDataAccessProvider prov = connector as IContinuousDataAccessProvider;
                if (prov.ImplementXmlReaderElementOperations)
                {
                    bOldConvert = false;
                    ConvertAsIContinuousDataAccessProvider(connector);
                }
            }
            if (bOldConvert)
            {
                ConvertAsXml(connector);
            }
        }
        

        /// <summary>
        /// Zjistuje jestli se nejiž stejný konvertror nespustil.
        /// </summary>
        /// <returns></returns>
        public bool IsConvertRequire()
        {
            // COUNT(*) returns an int, which makes the cast valid; the result is true only when no
            // row exists for this convertor's key.
            return ((int)BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text,
                "SELECT count(*) FROM SVR_GARBAGE WHERE strKey = @key",
                new SqlParameter("@key", GetConvertorKey()))) == 0;
        }

        /// <summary>
        /// Označí aktuální konvertor jako prevedný.
        /// </summary>
        public void MarkAsConvert()
        {
            // Deletes any existing row and then inserts, so the key keeps exactly one row whose
            // strValue is the time of the latest run.
            BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                                                     "IF EXISTS (SELECT * FROM SVR_GARBAGE WHERE strKey = @key) DELETE FROM SVR_GARBAGE WHERE strKey = @key; INSERT INTO SVR_GARBAGE (strKey, strValue) VALUES (@key, GETDATE())",
                                                     new SqlParameter("@key", GetConvertorKey()));
        }

        /// <summary>
        /// An empty inShopID makes this a no-op. Mappings on either side are removed before the
        /// insert, so each ID appears once per table; for example, with (A,X) and (B,Y) stored,
        /// updating (A,Y) deletes both and leaves only (A,Y).
        /// </summary>
        protected void RelationDatabaseUpdate(string inShopID, string externalID, string table)
        {
            if (String.IsNullOrEmpty(inShopID)) return;

            relationDatabase.DeleteByInShopID(inShopID, table);
            relationDatabase.DeleteByExternalID(externalID, table);

            relationDatabase.Insert(inShopID, externalID, table);
        }


        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnConvertCompleted(ExecuteCompletedEventArgs args)
        {
            if (ConvertCompleted != null)
                ConvertCompleted(this, args);
        }

        #region Async
        public event EventHandler<EventArgsSetCountConvert> ConvertCountItems;
        /// <summary>
        /// Progress payload: CountItems is the total for the current object type named by
        /// ConvertName, and ActualItem is the zero-based index being converted.
        /// </summary>
        public class EventArgsSetCountConvert : System.EventArgs
        {
            private int _actualItem;
            private int _countItems;
            private string _convertObjName;
            private bool _bUseOnlyActualProperty;
            
            public EventArgsSetCountConvert(int countItems, string convertObjName)
            {
                 _actualItem = 0;
                _countItems = countItems;
                _convertObjName = convertObjName;
                _bUseOnlyActualProperty = false;
            }
            public string ConvertName {get {return _convertObjName;}set {_convertObjName=value;}}
            public int ActualItem {get {return _actualItem;}set {_actualItem=value;}}
            public int CountItems {get {return _countItems;}set {_countItems=value;}}
            public bool UseOnlyActual { get { return _bUseOnlyActualProperty; } set { _bUseOnlyActualProperty = value; } }

        }
        protected void OnChangedCountItems(EventArgsSetCountConvert args)
        {
            if (ConvertCountItems != null)
                ConvertCountItems(this, args);
        }
        #endregion

        /// <summary>
        /// Deterministic string hash with two accumulators, one for characters at even indexes and
        /// one for odd; for "abc", hash1 mixes 'a' and 'c' and hash2 mixes 'b'. Arithmetic wraps on
        /// overflow in an unchecked context, and an empty string returns the combination of the two
        /// seed values.
        /// </summary>
        public int GetKeyStableHashCode(string str)
        {
            int hash1 = 352654597;
            int hash2 = hash1;

            for(int i=0; i < str.Length; i+=2)
            {
                hash1 = ((hash1 << 5) + hash1) ^ str[i];
                // For an odd-length string the last character has no partner, so the loop stops
                // before reading past the end.
                if (i == str.Length-1)
                    break;
                hash2 = ((hash2 << 5) + hash2) ^ str[i+1];
            }
            return (hash1 + (hash2*1566083941));
        }

        #region abstract members
        /// <summary>
        /// The reader passed in is positioned on a record element whose type attribute chose the
        /// method.
        /// </summary>
        abstract protected void ConvertProduct(XmlReader reader);
        abstract protected void ConvertOrder(XmlReader reader);
        abstract protected void ConvertCustomer(XmlReader reader);
        #endregion
    }
}
