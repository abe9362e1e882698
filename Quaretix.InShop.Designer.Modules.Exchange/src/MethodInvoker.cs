/*
 * Public entry points the designer calls on the exchange module, mostly thin wrappers around the
 * ModuleControl held in InstanceInfo.Instance. The connection test, FTP test, store upload and
 * import methods show an already running local or remote exchange in a message box; the test
 * methods rethrow the error instead when silent. Export and import calls configure a WizzForm with
 * a direction and data settings, initialize it and show it modally. The RunExchangeFromAgend
 * overloads and the Upload/DownloadSelectedData shortcuts all funnel into RunExchangeFromAgendEx3,
 * which maps an agenda type name to exchange settings and starts the exchange;
 * RunExchangeFromAgendEx builds its own settings with different type numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Misc.General;


namespace Quaretix.InShop.Designer.Modules.Exchange
{
    public class MethodInvoker : ModuleMethodInvoker
    {
        #region Connections & co.

        /// <summary>
        /// These overloads default to no completion handler and non-silent mode.
        /// </summary>
        public void TestConnectionToServer()
        {
            TestConnectionToServer(null);
        }

        public void TestConnectionToServer(EventHandler<TransferEventArgs> handler)
        {
            TestConnectionToServer(false, handler);
        }

        /// <summary>
        /// Uses nested try blocks. A remote-running error is handled by the inner catch. When
        /// silent, it is rethrown, and because the outer catch handles only the local-running
        /// error, it reaches the caller. A local-running error is shown, or rethrown when silent.
        /// Other exceptions are not caught here.
        /// </summary>
        public void TestConnectionToServer(bool silent, EventHandler<TransferEventArgs> handler)
        {
            try
            {
                try
                {
                    InstanceInfo.Instance.TestConnectionToServer(silent, handler);
                }

                catch (ERemoteExchangeRunning uEx)
                {
                    if (!silent)
                        MessageBox.Show(uEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        throw;
                }
            }

            catch (ELocalExchangeRunning lEx)
            {
                if (!silent)
                    MessageBox.Show(lEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    throw;
            }
        }

        /// <summary>
        /// The non-silent variant.
        /// </summary>
        public void TestFTP(EventHandler<TransferEventArgs> handler)
        {
            TestFTP(false, handler);
        }

        /// <summary>
        /// Handles errors the same way as TestConnectionToServer, applied to the FTP test.
        /// </summary>
        public void TestFTP(bool silent, EventHandler<TransferEventArgs> handler)
        {
            try
            {
                try
                {
                    InstanceInfo.Instance.TestFTP(silent, handler);
                }

                catch (ERemoteExchangeRunning uEx)
                {
                    if (!silent)
                        MessageBox.Show(uEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        throw;
                }
            }

            catch (ELocalExchangeRunning lEx)
            {
                if (!silent)
                    MessageBox.Show(lEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    throw;
            }

        }

        /// <summary>
        /// Any exception is treated as invalid settings and yields false instead of propagating.
        /// </summary>
        public bool CheckCommunicationSettings()
        {
            try
            {
                return InstanceInfo.Instance.CheckCommunicationSettings();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        public void ShowProtocol()
        {
            InstanceInfo.Instance.ShowProtocol();
        }

        /// <summary>
        /// Empty: this module takes no action on a language change.
        /// </summary>
        public void ActiveLanguageChanged(Language language)
        {
        }

        public void OnSettingsChanged()
        {
            InstanceInfo.Instance.OnSettingsChanged();
        }

        #region exports & imports

        /// <summary>
        /// Zavola wizarda pro export.
        /// </summary>
        /// <param name="ExportName">Unikatni jmeno exportu, pouzivane pro nacteni konfigurace.</param>
        public void ExportData(string ExportName, string Guid)
        {
            ExportData(ExportName, Guid, null);
        }

        public void ExportData(string ExportName, string Guid, List<int> selectedIDs)
        {
            ExportData(ExportName, Guid, selectedIDs, null);
        }

        /// <summary>
        /// asFormat is optional. Null or empty leaves ForcedFormat null; otherwise the text is
        /// converted to an EnumExchangeFile through StaticFunctions.ConvertTo.
        /// </summary>
        public void ExportData(string ExportName, string Guid, List<int> selectedIDs, string asFormat)
        {
            EnumExchangeFile? forcedFormat = null;
            if (!string.IsNullOrEmpty(asFormat))
            {
                forcedFormat = StaticFunctions.ConvertTo<EnumExchangeFile>(asFormat);
            }
            WizzForm wizard = new WizzForm();
            wizard.ExchangeDirect = EnumExchangeDirect.UPLOAD;
            // A fresh schema document gets an EXPORT root element before Initialize is called.
            wizard.ExportData.ExportXmlSchema = new XmlDocument();
            wizard.ExportData.ExportName = ExportName;
            wizard.ExportData.ModuleGuid = Guid;
            wizard.ExportData.SelectedIDs = selectedIDs;
            wizard.ExportData.ForcedFormat = forcedFormat;
            wizard.ExportData.ExportXmlSchema.AppendChild(
                wizard.ExportData.ExportXmlSchema.CreateElement("EXPORT"));
            wizard.Initialize();
            // ShowDialog blocks until the wizard is closed.
            wizard.ShowDialog();
        }

        /// <summary>
        /// Zavola wizarda pro export.
        /// </summary>
        /// <param name="ExportName">Unikatni jmeno exportu, pouzivane pro nacteni konfigurace.</param>
        public void ExportData(string ExportName)
        {
            // Unlike the overloads above, this one sets no module GUID, selected IDs or forced
            // format.
            WizzForm wizard = new WizzForm();
            wizard.ExchangeDirect = EnumExchangeDirect.UPLOAD;
            wizard.ExportData.ExportXmlSchema = new XmlDocument();
            wizard.ExportData.ExportName = ExportName;
            wizard.ExportData.ExportXmlSchema.AppendChild(
                wizard.ExportData.ExportXmlSchema.CreateElement("EXPORT"));
            wizard.Initialize();
            wizard.ShowDialog();
        }

        /// <summary>
        /// Zavola wizarda pro import noveho typu dat.
        /// </summary>
        /// <param name="ImportName">Unikatni jmeno importu, pouzivane pro nacteni konfigurace.</param>
        public void ImportXmlData(string ImportName)
        {
            // The XML and CSV shortcuts differ only in the file type passed to ImportData.
            ImportData(ImportName, EnumExchangeFile.XML);
        }

        /// <summary>
        /// Zavola wizarda pro import noveho typu dat.
        /// </summary>
        /// <param name="ImportName">Unikatni jmeno importu, pouzivane pro nacteni konfigurace.</param>
        public void ImportCSVData(string ImportName)
        {
            ImportData(ImportName, EnumExchangeFile.CSV);
        }

        /// <summary>
        /// Defaults to master mode NONE and empty master parameters.
        /// </summary>
        public void RunExchangeFromAgend(string Type, bool AllItems, int method)
        {
            RunExchangeFromAgend(Type, AllItems, method, BusinessCore.EnumMasterMode.NONE, string.Empty);
        }

        /// <summary>
        /// Provede upload/cast dat označených podle uid.
        /// Měla by se používat i v případech, kdy uživatel vybere jen jeden záznam.
        /// </summary>
        public void UploadSelectedData(string Type, string[] uids, bool silent)
        {
            // Passes method 1 with AllItems true. Unless the method is synchronisation, Ex3
            // switches the mode to SELECTED when uids is non-empty and otherwise uses ALL. The
            // exchange runs immediately, with no handler.
            RunExchangeFromAgendEx3(
                        Type: Type,
                        AllItems: true,
                        method: 1,
                        selectedUIDs: uids,
                        handler: null,
                        immediatelly: true,
                        silent: silent,
                        masterMode: BusinessCore.EnumMasterMode.NONE,
                        masterParams: string.Empty,
                        otherParams: string.Empty);
        }

        /// <summary>
        /// Stáhne data odmereně podle požadavků uid. 
        /// </summary>
        public void DownloadSelectedData(string Type, string[] uids, bool silent, EventHandler<TransferEventArgs> handler)
        {
            // Same as UploadSelectedData, but with method 2 and the caller's completion handler.
            RunExchangeFromAgendEx3(
                        Type: Type,
                        AllItems: true,
                        method: 2,
                        selectedUIDs: uids,
                        handler: handler,
                        immediatelly: true,
                        silent: silent,
                        masterMode: BusinessCore.EnumMasterMode.NONE,
                        masterParams: string.Empty,
                        otherParams: string.Empty);
        }

        /// <summary>
        /// Not immediate, not silent, with no handler and no other parameters.
        /// </summary>
        public void RunExchangeFromAgend(string Type, bool AllItems, int method, BusinessCore.EnumMasterMode masterMode, string masterParams)
        {
            RunExchangeFromAgendEx2(Type, AllItems, method, null, false, false, masterMode, masterParams, string.Empty);
        }

        public void RunExchangeFromAgend(string Type, bool AllItems, int method, EventHandler<TransferEventArgs> handler, bool immediatelly, bool silent)
        {
            RunExchangeFromAgendEx2(Type, AllItems, method, handler, immediatelly, silent, BusinessCore.EnumMasterMode.NONE, string.Empty, string.Empty);
        }

        /// <summary>
        /// Passes no selected UIDs, so the mode can only be ALL or CHANGES.
        /// </summary>
        public void RunExchangeFromAgendEx2(string Type, bool AllItems, int method, EventHandler<TransferEventArgs> handler, bool immediatelly, bool silent, BusinessCore.EnumMasterMode masterMode, string masterParams, string otherParams)
        {
            RunExchangeFromAgendEx3(Type, AllItems, method, null, handler, immediatelly, silent, masterMode, masterParams, otherParams);
        }

        /// <summary>
        /// Exchange z agendy se specifickymi existujicimi uid
        /// </summary>
        public void RunExchangeFromAgendEx3(string Type, bool AllItems, int method, string[] selectedUIDs, EventHandler<TransferEventArgs> handler, bool immediatelly, bool silent, BusinessCore.EnumMasterMode masterMode, string masterParams, string otherParams)
        {
            // method is cast straight to EnumExchangeMethod without any range check.
            PreExchange exchange = new PreExchange();
            exchange.ExchangeMethod = (EnumExchangeMethod)method;
            exchange.MasterMode = masterMode;
            exchange.MasterParams = masterParams;
            exchange.OtherExchangeParams = otherParams;

            // Synchronisation leaves ExchangeMode unset. Otherwise AllItems picks ALL or CHANGES,
            // and a non-empty selectedUIDs overrides both: AllItems false with uids {"a"} gives
            // SELECTED.
            if (exchange.ExchangeMethod != EnumExchangeMethod.SYNCHRONISATION)
            {
                exchange.ExchangeMode = (AllItems ? (int)EnumExchangeMode.ALL : (int)EnumExchangeMode.CHANGES);
                if (selectedUIDs != null && selectedUIDs.Length != 0)
                    exchange.ExchangeMode = (int)EnumExchangeMode.SELECTED;
            }
            // Type stays the exchange type unless a case below replaces it. Matching ignores case
            // through ToUpper, so Type must not be null. SETTINGS keeps the caller's spelling, and
            // an unknown name leaves ExchangeTypeNum unassigned.
            exchange.ExchangeType = Type;
            switch (Type.ToUpper())
            {
                case "CATALOGUE":
                    exchange.ExchangeTypeNum = 9;
                    exchange.ExchangeType = "_SETTINGS_CATALOGUE";
                    break;
                case "CATALOGUE;WEBCONFIG":
                    exchange.ExchangeTypeNum = 73;
                    exchange.ExchangeType = "_SETTINGS_CATALOGUE_WEBCONFIG";
                    break;
                case "ORDERS":
                    exchange.ExchangeTypeNum = 26;
                    exchange.ExchangeType = "_SETTINGS_CUSTOMERS_ORDERS";
                    break;
                case "CUSTOMERS":
                    exchange.ExchangeTypeNum = 10;
                    exchange.ExchangeType = "_SETTINGS_CUSTOMERS";
                    break;
                case "LAYOUT":
                    exchange.ExchangeTypeNum = 12;
                    exchange.ExchangeType = "_SETTINGS_LAYOUT";
                    break;
                case "WEBCONFIG":
                    exchange.ExchangeTypeNum = 72;
                    exchange.ExchangeType = "_SETTINGS_WEBCONFIG";
                    break;
                case "SETTINGS":
                    exchange.ExchangeTypeNum = 8;
                    break;
                case "DELIVERING":
                    exchange.ExchangeTypeNum = 128;
                    exchange.ExchangeType = "DELIVERING";
                    // DELIVERING runs immediately whatever the caller passed.
                    immediatelly = true;
                    break;
            }

            // SyncAgend copies the type number chosen above.
            exchange.SyncAgend = exchange.ExchangeTypeNum;
            exchange.SelectedUIDs = selectedUIDs;
            InstanceInfo.Instance.StartExchangeFromAgend(exchange, handler, immediatelly, silent);
        }

        /// <summary>
        /// Takes a separate path from Ex3, with its own type numbers. It sets ExchangeType only for
        /// CATALOGUE;WEBCONFIG and DELIVERING, sets no UIDs, passes no handler and is never silent;
        /// only DELIVERING runs immediately.
        /// </summary>
        public void RunExchangeFromAgendEx(string Type, bool AllItems, int method, bool SelectDateFrom)
        {
            bool immediatelly = false;
            bool silent = false;
            PreExchange exchange = new PreExchange();
            exchange.ExchangeMethod = (EnumExchangeMethod)method;
            if (exchange.ExchangeMethod != EnumExchangeMethod.SYNCHRONISATION)
            {
                // As in Ex3, synchronisation leaves the mode unset.
                exchange.ExchangeMode = (AllItems ? (int)EnumExchangeMode.ALL : (int)EnumExchangeMode.CHANGES);
            }

            switch (Type.ToUpper())
            {
                case "CATALOGUE":
                    exchange.ExchangeTypeNum = 1;
                    break;
                case "CATALOGUE;WEBCONFIG":
                    exchange.ExchangeTypeNum = 73;
                    exchange.ExchangeType = "_SETTINGS_CATALOGUE_WEBCONFIG";
                    break;
                case "ORDERS":
                    exchange.ExchangeTypeNum = 16;
                    break;
                case "CUSTOMERS":
                    exchange.ExchangeTypeNum = 2;
                    break;
                case "LAYOUT":
                    exchange.ExchangeTypeNum = 4;
                    break;
                case "WEBCONFIG":
                    exchange.ExchangeTypeNum = 64;
                    break;
                case "SETTINGS":
                    exchange.ExchangeTypeNum = 8;
                    break;
                case "DELIVERING":
                    exchange.ExchangeTypeNum = 128;
                    exchange.ExchangeType = "DELIVERING";
                    immediatelly = true;
                    break;
            }


            // SelectDateFrom is passed through to the exchange settings unchanged.
            exchange.SelectDateFrom = SelectDateFrom;
            InstanceInfo.Instance.StartExchangeFromAgend(exchange, null, immediatelly, silent);
        }
        public void UploadStore()
        {
            // silent is fixed to false, so both running-exchange errors are shown in a message box
            // and never rethrown.
            bool silent = false;
            try
            {
                InstanceInfo.Instance.UploadStoreToServer();
            }

            catch (ERemoteExchangeRunning uEx)
            {
                if (!silent)
                    MessageBox.Show(uEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    throw;
            }

            catch (ELocalExchangeRunning lEx)
            {
                MessageBox.Show(lEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Stahne z webu hashe hesel uzivatelu
        /// </summary>
        /// <param name="handler">co se ma vykonat po dokonceni prenosu</param>
        public void DownloadPasswordHashes(EventHandler<TransferEventArgs> handler)
        {
            InstanceInfo.Instance.DownloadPasswordHashes(handler);
        }

        /// <summary>
        /// Stahne ze serveru vybrane objednavky
        /// </summary>
        /// <param name="orderUIDs">pole UID vybranych objednavek</param>
        public void DownloadSelectedOrders(string[] orderUIDs, EventHandler<TransferEventArgs> handler)
        {
            // The two order-download variants differ only in the silent flag passed on.
            InstanceInfo.Instance.DownloadSelectedOrders(orderUIDs, false, handler);
        }

        /// <summary>
        /// Stahne zadane UID
        /// </summary>
        /// <param name="orderUIDs">pole UID</param>
        public void DownloadSelectedOrdersSilent(string[] orderUIDs, EventHandler<TransferEventArgs> handler)
        {
            InstanceInfo.Instance.DownloadSelectedOrders(orderUIDs, true, handler);
        }

        /// <summary>
        /// Zavola wizarda pro import noveho typu dat.
        /// </summary>
        /// <param name="ImportName">Unikatni jmeno importu, pouzivane pro nacteni konfigurace.</param>
        public void ImportData(string ImportName, EnumExchangeFile ImportFileType)
        {
            // CheckExchange runs before the wizard is created. A local-running error from the
            // check or the wizard, and a remote-running error from the wizard, end in a message
            // box instead of reaching the caller.
            try
            {
                InstanceInfo.Instance.CheckExchange();
                try
                {
                    WizzForm wizard = new WizzForm();
                    wizard.ExchangeDirect = EnumExchangeDirect.DOWNLOAD;
                    wizard.ImportData.ExchangeName = ImportName;
                    wizard.ImportData.ImportFileType = ImportFileType;
                    wizard.Initialize();
                    wizard.ShowDialog();
                }
                catch (ERemoteExchangeRunning uEx)
                {
                    MessageBox.Show(uEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (ELocalExchangeRunning lEx)
            {
                MessageBox.Show(lEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void ImportCatalog()
        {
            try
            {
                InstanceInfo.Instance.CheckExchange();
                try
                {
                    WizzForm wizard = new WizzForm();
                    wizard.ExchangeDirect = EnumExchangeDirect.DOWNLOAD;
                    // Imports the full catalog rather than a named import, so no ImportName or
                    // file type is set.
                    wizard.FullCatalog = true;
                    wizard.Initialize();
                    wizard.ShowDialog();
                }
                catch (ERemoteExchangeRunning uEx)
                {
                    MessageBox.Show(uEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (ELocalExchangeRunning lEx)
            {
                MessageBox.Show(lEx.Message, InstanceInfo.Infrastructure.LanguageManager.GetString(2137),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion //exports & imports

        #region VisualSchema
        public void SetupCatalogueUploadScheme()
        {
            // Opens the schema setup editor modally.
            var setuper = new ExchangeSchemaSetuperForm();
            setuper.ShowDialog();
        }
        #endregion
    }
}
