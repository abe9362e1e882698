/*
 * Runs a one-time conversion of a Money agenda as an exchange action. After checking both locally
 * and on the server that the agenda still needs it, the action imports through a MoneyConnector
 * and merges the imported route files into one XML file. It uploads that file by FTP, asks the web
 * service to convert it on the server, and then rewrites local external IDs from the same file.
 * ProcessAction starts the work and polls a completed flag, because the later steps run from
 * connector and FTP callbacks that set state and completed when they finish. Completion is
 * recorded per agenda in SVR_GARBAGE, and the static helpers check, set and list those rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.MoneyConnectors;
using DataTransfer.DataConnectorConvertors;

namespace Quaretix.InShop.DataExchange
{
    public class MoneyConnectorConvertorAction : BaseExchangeAction
    {
        /// <summary>
        /// ActionParams entry whose value names the agenda; without it Agenda stays null and
        /// ProcessAction throws.
        /// </summary>
        public const string MoneyAgendaKey = "MoneyAgenda";
        /// <summary>
        /// For agenda A1 the SVR_GARBAGE key is MONEYCONNECTORCONVERTOR_A1; GetMoneySvrGarbage
        /// lists keys by this prefix.
        /// </summary>
        public const string KeyPattern = "MONEYCONNECTORCONVERTOR_{0}";

        /// <summary>
        /// File name and full local path of the merged conversion file; AsynWork sets them and the
        /// callbacks read them later.
        /// </summary>
        private string convertData;
        private string convertDataPath;
        private Configuration config;
        private BusinessCore core;
        private UserData userData;
        private string agenda;
        /// <summary>
        /// Kept in a field so the upload callback can still call ServerConvert and LogOut on the
        /// same logged-in session.
        /// </summary>
        private MoneyConnectorConvertor service;
        public string Agenda
        {
            get
            {
                return agenda;
            }
            set
            {
                agenda = value;
            }
        }

        /// <summary>
        /// Set only by the step that ends the run; ProcessAction returns state once completed turns
        /// true, and state stays Finish when no conversion was needed locally.
        /// </summary>
        private bool completed = false;
        private EnumFinishState state = EnumFinishState.Finish;

        public MoneyConnectorConvertorAction(BusinessCore core, UserData userData)
        {
            this.core = core;
            this.userData = userData;

            if (userData.ActionParams.ContainsKey(MoneyAgendaKey))
                Agenda = userData.ActionParams[MoneyAgendaKey].ToString();
        }

        protected override void Load()
        {
            // The Next calls use the step numbers 1, 3, 4 and 5 out of this total.
            base._Count = 5;
            base.Load();
        }

        protected override EnumFinishState ProcessAction()
        {
            if (String.IsNullOrEmpty(Agenda))
                throw new Exception("Nebyla určena Money agenda.");
 
            if (IsConvertRequire())
            {
                // AsynWork runs on this thread up to starting the import, so its login and
                // server-check exceptions leave ProcessAction directly instead of being polled
                // for.
                AsynWork();
                // Polls once a second because the work finishes on connector and upload callbacks;
                // a failure there sets completed too.
                while (!completed)
                {                
                    System.Threading.Thread.Sleep(1000);
                }
            }

            base.RunFinishSubAction(state);
            return state;
        }

        private void AsynWork()
        {            
            // For agenda A1 the file is MoneyConnectorConvertor.A1.xml in the MoneyConnector
            // document root folder.
            convertData = String.Format("MoneyConnectorConvertor.{0}.xml", agenda);
            convertDataPath = Path.Combine(DataConnectorDeployer.GetDocumentRootFolder(typeof(MoneyConnector), null),
                                           convertData);

            service = new MoneyConnectorConvertor();
            service.Timeout = 7200000; //2 hours (7200000 ms)
            service.CookieContainer = new System.Net.CookieContainer();
            service.Proxy = userData.ConfigTable.ProxySettings.WWWProxy;
            service.Url = userData.ConfigTable.getWebServiceUrl("MoneyConnectorConvertor.asmx");

            RequestResult result = new RequestResult();
            Next("Kontaktování obchodu", 1, EnumFinishState.Normal, out _Cancel);
            result = service.Login(userData.ServerUser, userData.ServerPassword);
            if (!String.IsNullOrEmpty(result.Error))
                throw new Exception(String.Format("{0} : {1}", "Přihlášení do obchodu selhalo.", result.Error));

            result = service.IsServerConvertRequire(agenda);
            if (!String.IsNullOrEmpty(result.Error))
                throw new Exception(String.Format("{0} : {1}", "Při zjištování stavu konverze na serveru nastala chyba.", result.Error));

            RunFinishSubAction(EnumFinishState.Normal);

            // The server needs no conversion, so the action logs out and finishes as Normal
            // without touching local data or marking the agenda locally.
            if (!result.Result)
            {
                service.LogOut();
                RunFinishSubAction(EnumFinishState.Normal);
                state = EnumFinishState.Normal;
                completed = true;
                return;
            }

            // A file left by an earlier run is decrypted with the Windows file-system encryption
            // API before connector_ExecuteCompleted overwrites it.
            if (File.Exists(convertDataPath))
                File.Decrypt(convertDataPath);

            config = ConfigurationManager.Load(DataConnectorDeployer.GetConfigPath(typeof(MoneyConnector), null, null));
            MoneyConnector connector = new MoneyConnector(config, new DataConnectorRelationDatabase(core.DBEngineMod, "MoneyConnector"));
            connector.Conversion = Mode.Active;
            connector.ExecuteFailed += delegate(object sender, ExecutedFailEventArgs e)
            {
                // Runs inside the connector's event, not on this thread; it finishes the action as
                // failed so ProcessAction stops waiting.
                Error = new Exception(String.Format("Selhal export dat z Money - {0} : {1}", e.Message, (e.Exception != null ? e.Exception.ToString() : String.Empty)));
                RunFinishSubAction(EnumFinishState.Fail);
                state = EnumFinishState.Fail;
                completed = true;
            };            
            // The completion handler continues the chain: merge, then upload, then server and
            // local conversion.
            connector.ExecuteCompleted += new EventHandler<ExecutedCompletedEventArgs>(connector_ExecuteCompleted);
            Next("Spouštění Money.", 3, EnumFinishState.Normal, out _Cancel);
            connector.ExecuteImport();
        }

        /// <summary>
        /// Writes one data element holding the inner XML of every route file's root, so records
        /// from all files become siblings. For example, two files whose roots hold 3 and 5 records
        /// give one data element with 8. Nothing happens when the import did not complete.
        /// </summary>
        private void connector_ExecuteCompleted(object sender, ExecutedCompletedEventArgs e)
        {
            if (e.IsExecuteCompleted)
            {
                RunFinishSubAction(EnumFinishState.Normal);         
                
                using (StreamWriter writer = File.CreateText(convertDataPath))
                {
                    writer.WriteLine("<data>");
                    foreach (ExchangeEntity entity in e.ExchangeEntites)
                    {
                        foreach (Transfer transfer in entity.Transfers)
                        {
                            Transform trans = (Transform)transfer;

                            foreach (Route route in trans.Routes)
                            {
                                // config is the connector configuration loaded in AsynWork.
                                string file = System.IO.Path.Combine(config.Channels.Import.Locations.TargetDataLocation, route.TargetDataFile);
                                XmlDocument doc = new XmlDocument();
                                doc.Load(file);

                                writer.WriteLine(doc.DocumentElement.InnerXml);
                            }
                        }
                    }
                    writer.WriteLine("</data>");
                }

                // The upload starts after the writer is disposed, so the file on disk is complete.
                FtpUpload();
            }    
        }

        /// <summary>
        /// Nahraje na server.
        /// </summary>
        private void FtpUpload()
        {
            FtpClient client = new FtpClient(userData);
            // The upload-finished callback drives the rest of the run; nothing past this method
            // runs until it fires.
            client.OnFinishUploadFile += new FtpClient.FinishUploadFile(ftpClient_OnFinishUploadFile);

            Next("Náhrávání konverzních dat na server", 4, EnumFinishState.Normal, out _Cancel);
            string path = "../inshop_data/in/MoneyConnectorConvertorAction/";
            try
            {
                // Any exception from creating the directory is swallowed, so the upload is still
                // attempted.
                client.MakeDirectory(path);
            }
            catch
            {
            }
            
            client.UploadFile(convertDataPath, System.IO.Path.Combine(path, convertData));
        }

        private void ftpClient_OnFinishUploadFile()
        {
            RunFinishSubAction(EnumFinishState.Normal);
            Next("Konvertování serverových dat.", 5, EnumFinishState.Normal, out _Cancel);
            // The server converts the uploaded file by its name; an error here ends the run as
            // failed before any local data is changed.
            RequestResult result = service.ServerConvert(agenda, convertData);
            if (!String.IsNullOrEmpty(result.Error))
            {
                Error = new Exception(String.Format("{0} : {1}", "Konvertování serverových dat selhalo.", result.Error));
                RunFinishSubAction(EnumFinishState.Fail);
                state = EnumFinishState.Fail;
                completed = true;
                return;
            }

            RunFinishSubAction(EnumFinishState.Normal); 
            service.LogOut();

            RunFinishSubAction(EnumFinishState.Normal);            
            Next("Konvertování lokálních dat.", 5, EnumFinishState.Normal, out _Cancel);
            this.ConvertData();
        }

        /// <summary>
        /// The caught exception is not stored in Error; the run is only marked as failed.
        /// </summary>
        private void ConvertData()
        {
            try
            {
                ConvertData(convertDataPath, agenda, core);
                RunFinishSubAction(EnumFinishState.Normal);
                state = EnumFinishState.Normal;
                completed = true;
            }
            catch (Exception)
            {
                RunFinishSubAction(EnumFinishState.Fail);
                state = EnumFinishState.Fail;
                completed = true;
            }
        }

        public bool IsConvertRequire()
        {
            return IsConvertRequire(Agenda, core);
        }

        public void MarkAgendaAsConvert(string agenda)
        {
            MarkAgendaAsConvert(agenda, core);
        }

        /// <summary>
        /// Uses the same count-equals-zero check as the base convertor, but keyed by agenda through
        /// KeyPattern.
        /// </summary>
        public static bool IsConvertRequire(string agenda, BusinessCore businessCore)
        {
            if (String.IsNullOrEmpty(agenda))
                throw new Exception("Nebyla určena Money agenda.");

            return (int)businessCore.DBEngineMod.ExecuteScalar(CommandType.Text,
                                                               "SELECT count(*) FROM SVR_GARBAGE WHERE strKey = @key",
                                                               new SqlParameter("@key", String.Format(KeyPattern, agenda))) == 0;
        }

        /// <summary>
        /// Applies the whole file in one transaction. Each record with a key maps a Money uid onto
        /// ISObject.strExternalID: catalogue records by existing external ID or by product
        /// catalogue number (key2), and the other matched type by account username. Records of
        /// other types are read but change nothing.
        /// </summary>
        public static void ConvertData(string convertFile, string agenda, BusinessCore businessCore)
        {
            if (!File.Exists(convertFile))
                throw new Exception(String.Format("Nebyl nalezen konverzní soubor {0}.", convertFile));
            
            businessCore.DBEngineMod.BeginTransaction(); 
            try
            {
                using (XmlReader reader = XmlReader.Create(convertFile))
                {
                    while (reader.Read())
                    {
                        // End tags named record have no attributes, so key is null and they are
                        // skipped.
                        if (reader.Name == "record")
                        {
                            string key = reader["key"];
                            string key2 = reader["key2"];
                            string uid = reader["uid"];
                            string type = reader["type"];

                            if (String.IsNullOrEmpty(key))
                            {
                                continue;
                            }

                            string sql = null;
                            // The type is compared in lower case, so any casing of these values
                            // matches.
                            if (type.ToLower() == "catalogue")
                            {
                                sql = "IF exists (SELECT * from ISObject WHERE strExternalID = @key)\r\n    UPDATE ISObject SET strExternalID = @uid WHERE strExternalID = @key\r\nELSE\r\nbegin  \r\n    UPDATE ISObject SET strExternalID = @uid WHERE intIDISObject in\r\n    (select p.intIDISObject from ProductBase as pb join Product as p on p.intIDProductBase = pb.intIDProductBase and pb.strCatalogueNumber = @key2)\r\nend";
                            }
                            else if (type.ToLower() == "cutomers")
                                sql = "UPDATE ISObject SET strExternalID = @uid WHERE intIDISObject = (select intIDISObject from Account WHERE strUsername = @key)";

                            if (!String.IsNullOrEmpty(sql))
                                businessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@uid", uid), new SqlParameter("@key", key), new SqlParameter("@key2", key2));
                        }
                    }
                }

                // The agenda is marked inside the same transaction, so the mark and the ID updates
                // commit or roll back together.
                MarkAgendaAsConvert(agenda, businessCore);

                businessCore.DBEngineMod.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The transaction is rolled back before the wrapped exception is thrown, so a
                // failed file leaves no partial updates and no mark.
                businessCore.DBEngineMod.RollbackTransaction();
                throw new Exception("Konverze dat pro nové propojení Money selhala.", ex);
            }            
        }

        /// <summary>
        /// Inserts only when the key is missing, so the first conversion time is kept; the base
        /// convertor's MarkAsConvert replaces its row instead.
        /// </summary>
        public static void MarkAgendaAsConvert(string agenda, BusinessCore businessCore)
        {
            businessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                                                     "IF NOT EXISTS (SELECT * FROM SVR_GARBAGE WHERE strKey = @key) INSERT INTO SVR_GARBAGE (strKey, strValue) VALUES (@key, GETDATE())",
                                                     new SqlParameter("@key", String.Format(KeyPattern, agenda)));
        }

        /// <summary>
        /// Returns the stored keys as they are, such as MONEYCONNECTORCONVERTOR_A1, so callers must
        /// strip the prefix to get agenda names.
        /// </summary>
        public static List<string> GetMoneySvrGarbage(BusinessCore businessCore)
        {
            List<string> result = new List<string>();
            using (System.Data.Common.DbDataReader reader = businessCore.DBEngineMod.ExecuteReader(CommandType.Text,
                                                               "SELECT strKey FROM SVR_GARBAGE WHERE strKey Like 'MONEYCONNECTORCONVERTOR_%'"))
            {
                while (reader.Read())
                {
                    result.Add(reader.GetString(0));
                }                
            }

            return result;
        }
    }
}
