/*
 * Fetches Pohoda codebooks into a folder and reads them back. PohodaCodebooksHelper.Load
 * regenerates the connector configuration, builds a PohodaConnector with codebook import enabled
 * and starts the import. On completion, every route's target data file under the import target
 * location is copied, keeping its file name, into targetPath. The outcome goes out through
 * LoadCompleted, carrying either the exception or a success flag, and Deserialize reads one such
 * file back as a list of DatabaseRow items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using System.IO;
using System.Xml.Serialization;
using Configurations = Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
    public class PohodaCodebooksHelper
    {
        public event EventHandler<ExecuteCompletedEventArgs> LoadCompleted;

        /// <summary>
        /// Unlike the accounting-unit helper, this leaves Settings.Level and the database metadata
        /// untouched, and targetPath is a directory that receives one file per route.
        /// </summary>
        public void Load(PohodaConnectorManager connectorManager, string targetPath)
        {
            try
            {
                // An invalid configuration throws with all validation messages joined line by
                // line, and the outer catch reports that through LoadCompleted.
                Configurations.Designer.ValidResult result = connectorManager.GenerateConfig();
                if (result.IsValid == false)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in result)
                    {
                        sb.AppendLine(s);
                    }
                    throw new Exception(
                        string.Format("Kofigurační soubor nemá validní nastavení : {0}", sb.ToString()));
                }

                Configurations.Configuration configuration =
                        Configurations.ConfigurationManager.Load(connectorManager.Setuper.ConfigurationPath);

                PohodaConnectors.PohodaConnector connector =
                    new PohodaConnectors.PohodaConnector(configuration,
                        new Quaretix.InShop.DataConnectors.Relations.XmlRelationDatabase(), null);

                connector.ImportCodebooks = Mode.Enabled;

                // Connector failures are forwarded as a LoadCompleted carrying the connector's
                // exception.
                connector.ExecuteFailed += delegate(object sender, ExecutedFailEventArgs e) {
                    OnLoadCompleted(new ExecuteCompletedEventArgs(e.Exception)); 
                };

            connector.ExecuteCompleted += delegate(object sender, ExecutedCompletedEventArgs e)
                {
                    // Nothing is raised when the connector completes with IsExecuteCompleted
                    // false.
                    if (e.IsExecuteCompleted)
                    {
                        ExecuteCompletedEventArgs args = new ExecuteCompletedEventArgs();
                        try
                        {
                            foreach (ExchangeEntity entity in e.ExchangeEntites)
                            {
                                foreach (Transfer transfer in entity.Transfers)
                                {
                                    // A transfer that is not a Transform throws
                                    // InvalidCastException here, which the catch below reports as
                                    // a failure.
                                    Transform transform = (Transform)transfer;
                                    foreach (Route route in transform.Routes)
                                    {                                    
                                        // Files in targetPath with the same name are overwritten.
                                        File.Copy(Path.Combine(configuration.Channels.Import.Locations.TargetDataLocation,
                                            route.TargetDataFile), Path.Combine(targetPath, route.TargetDataFile), true);
                                    }
                                }
                                // IsSuccess is set per entity, so with no entities it keeps the
                                // value given by the constructor.
                                args.IsSuccess = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            args.IsSuccess = false;
                            args.Exception = ex;                           
                        }

                        OnLoadCompleted(args);
                    }
                };

                connector.ExecuteImport();
            }
            catch (Exception ex)
            {
                // Setup exceptions are reported through the event instead of being rethrown.
                OnLoadCompleted(new ExecuteCompletedEventArgs(ex));
            }
        }

        /// <summary>
        /// Returns null both for a missing file and for content that cannot be deserialized.
        /// </summary>
        public static List<DatabaseRow> Deserialize(string path)
        {
            if (!File.Exists(path))
                return null;

            try
            {
                XmlSerializer serializer =
                new XmlSerializer(typeof(List<DatabaseRow>));
                using (FileStream stream = File.OpenRead(path))
                {
                    return (List<DatabaseRow>)serializer.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected void OnLoadCompleted(ExecuteCompletedEventArgs args)
        {
            // The local copy guards against a handler being removed between the check and the
            // call.
            EventHandler<ExecuteCompletedEventArgs> loadCompleted = LoadCompleted;
            if (loadCompleted != null)
                loadCompleted(this, args);
        }
    }
}
