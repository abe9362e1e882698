/*
 * Loads codebook data through the universal XML connector into a target folder, and hands out
 * delegates that read single codebooks from that folder. UniversalXMLCodebooksHelper.Load
 * regenerates and validates the connector setup, runs an import with only codebooks enabled, and
 * copies each route's output file into the target folder. It reports the outcome only through its
 * LoadCompleted event. UniversalXMLCodebooks wraps that load in a PrepareMappingExternalValues
 * delegate. It also builds one GetMappingExternalValues delegate per codebook kind, and each of
 * these reads through a new UniversalXMLAccess pointed at the folder it was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.UniversalXMLConnectors;


namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    /// <summary>
    /// Each instance runs one load, and callers subscribe to LoadCompleted before calling Load.
    /// Failures raised inside Load's try block go to that event instead of reaching the caller.
    /// </summary>
    public class UniversalXMLCodebooksHelper
    {
        public event EventHandler<ExecuteCompletedEventArgs> LoadCompleted;

        public void Load(UniversalXMLConnectorManager connectorManager, string targetPath)
        {
            try
            {
                ValidResult vr = connectorManager.GenerateConfig();
                // GenerateConfig saves the setup only when it is valid. When it is invalid, each
                // message in the ValidResult becomes one line of the exception text, and the outer
                // catch turns that exception into a failed LoadCompleted.
                if (!vr.IsValid)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (string s in vr)
                        sb.AppendLine(s);

                    throw new Exception(string.Format("Kofigurační soubor nemá validní nastavení : {0}", sb.ToString()));
                }

                // The configuration is read back from the file that GenerateConfig has just saved,
                // so it reflects the current settings.
                Configuration config = ConfigurationManager.Load(connectorManager.Setuper.ConfigurationPath);

                UniversalXMLConnector conn = new UniversalXMLConnector(config, new XmlRelationDatabase(), null);
                // Only codebook import is switched on for this run, whereas the convertor enables
                // Conversion instead.
                conn.ImportCodebooks = Mode.Enabled;
                conn.ExecuteFailed += (sender, e) =>
                {
                    OnLoadCompleted(new ExecuteCompletedEventArgs(e.Exception));
                };
                conn.ExecuteCompleted += (sender, e) =>
                {
                    // LoadCompleted is raised only when the import reports completion. A completed
                    // callback with IsExecuteCompleted false raises nothing here.
                    if (e.IsExecuteCompleted)
                    {
                        ExecuteCompletedEventArgs args = new ExecuteCompletedEventArgs();
                        try
                        {
                            foreach (ExchangeEntity exchangeEntity in e.ExchangeEntites)
                            {
                                // For every route not marked OutputToSourceData, its
                                // TargetDataFile is copied from the import target data location
                                // into targetPath under the same name, overwriting any earlier
                                // copy.
                                foreach (Transform mappingExternalTransfer in exchangeEntity.Transfers)
                                    foreach (Route transformationMappingExternalRoute in mappingExternalTransfer.Routes)
                                        if (!transformationMappingExternalRoute.OutputToSourceData)
                                            File.Copy(Path.Combine(config.Channels.Import.Locations.TargetDataLocation, transformationMappingExternalRoute.TargetDataFile),Path.Combine(targetPath, transformationMappingExternalRoute.TargetDataFile), true);

                                // IsSuccess is set once for each entity processed. With no
                                // exchange entities it is not assigned here and keeps whatever the
                                // args constructor gave it.
                                args.IsSuccess = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The first failed copy stops all remaining copies, and its exception
                            // becomes the reported result.
                            args.IsSuccess = false;
                            args.Exception = ex;
                        }
                        OnLoadCompleted(args);
                    }
                };
                conn.ExecuteImport();
            }
            catch (Exception ex)
            {
                OnLoadCompleted(new ExecuteCompletedEventArgs(ex));
            }
        }

        /// <summary>
        /// Raises LoadCompleted with this helper as the sender. With no subscriber, the result is
        /// dropped.
        /// </summary>
        protected void OnLoadCompleted(ExecuteCompletedEventArgs args)
        {
            if (LoadCompleted != null)
                LoadCompleted(this, args);
        }

    }

    public class UniversalXMLCodebooks
    {
        /// <summary>
        /// Signature of a reader that returns the rows of one codebook.
        /// </summary>
        public delegate List<DatabaseRow> GetMappingExternalValues();

        /// <summary>
        /// Signature of a preparer that takes the handler to be told when the codebook files are
        /// ready.
        /// </summary>
        public delegate void PrepareMappingExternalValues(EventHandler<ExecuteCompletedEventArgs> eh);

        public UniversalXMLCodebooks()
        {

        }

        public static PrepareMappingExternalValues PrepareMappingExternalValuesFunct(UniversalXMLConnectorManager connectorManager, string targetPath)
        {
            // Each call of the returned delegate uses a new helper, so handlers from earlier calls
            // are not raised again. eh is subscribed before Load because Load can report a failure
            // before it returns.
            return delegate (EventHandler<ExecuteCompletedEventArgs> eh)
            {
                UniversalXMLCodebooksHelper helper = new UniversalXMLCodebooksHelper();
                helper.LoadCompleted += new EventHandler<ExecuteCompletedEventArgs>(eh.Invoke);
                helper.Load(connectorManager, targetPath);
            };
        }

        public static GetMappingExternalValues GetPriceListsFunct(string targetPath)
        {
            // Each call reads the price lists from targetPath again. Given the same targetPath as
            // the prepare delegate, it reads the folder that Load copies the codebook files into.
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetPrices();
            };
        }

        public static GetMappingExternalValues GetLanguagesFunct(string targetPath)
        {
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetLanguages();
            };
        }

        public static GetMappingExternalValues GetCurrenciesFunct(string targetPath)
        {
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetCurrencies();
            };
        }

        public static GetMappingExternalValues GetCountriesFunct(string targetPath)
        {
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetCountries();
            };
        }

        /// <summary>
        /// The VAT-rate reader is paired with the RateTypes codebook and mapping in the manager's
        /// setup.
        /// </summary>
        public static GetMappingExternalValues GetVatRatesFunct(string targetPath)
        {
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetVatRates();
            };
        }

        /// <summary>
        /// Payments are read through GetPaymentTypes.
        /// </summary>
        public static GetMappingExternalValues GetPaymentsFunct(string targetPath)
        {
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetPaymentTypes();
            };
        }

        public static GetMappingExternalValues GetDeliveryMethodsFunct(string targetPath)
        {
            return delegate ()
            {
                UniversalXMLConnectors.Utils.UniversalXMLAccess conn =
                    new Quaretix.InShop.UniversalXMLConnectors.Utils.UniversalXMLAccess();
                conn.ExternalMappingFilesPath = targetPath;
                return conn.GetDeliveryMethods();
            };
        }
    }
}
