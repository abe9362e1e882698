/*
 * Lists the accounting units known to Pohoda and reads them back from XML.
 * PohodaAccountingUnitHelper.Load regenerates the connector configuration through the given
 * PohodaConnectorManager, builds a PohodaConnector with only the accounting-unit listing enabled,
 * and starts an import. When the connector reports completion, each produced entity's XML file is
 * copied to the caller's target file, and the outcome is reported through the LoadCompleted event
 * instead of a return value or a thrown exception. Deserialize then turns that file into a list of
 * PohodaAccountingUnit objects whose attribute-mapped properties match the file's layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using System.IO;
using System.Xml.Serialization;
using Configurations = Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
    /// <summary>
    /// One accounting unit; every property is serialized as an XML attribute, so Deserialize
    /// expects attributes named Name, IC, Year and DataFile on each element.
    /// </summary>
    public class PohodaAccountingUnit 
    {
        private string _name;
        private string _ic;
        private int _year;
        private string _dataFile;

        [XmlAttribute]
	    public string Name
	    {
		    get { return _name;}
		    set { _name = value;}
	    }

        [XmlAttribute]
        public string IC
	    {
		    get { return _ic;}
		    set { _ic = value;}
	    }
        
        [XmlAttribute]
        public int Year
	    {
		    get { return _year;}
		    set { _year = value;}
	    }

        [XmlAttribute]
        public string DataFile
	    {
		    get { return _dataFile;}
		    set { _dataFile = value;}
	    }

        /// <summary>
        /// Falls back to IC when Name is null or empty; for example, an empty Name with IC "123"
        /// gives "123 - " followed by Year.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", 
                string.IsNullOrEmpty(Name) ? IC : Name,
                Year);
        }
    }

    public class PohodaAccountingUnitHelper
    {
        /// <summary>
        /// Raised with the exception when setup or the connector fails, or with the copy result
        /// when the connector completes.
        /// </summary>
        public event EventHandler<ExecuteCompletedEventArgs> LoadCompleted;

        public void Load(PohodaConnectorManager connectorManager, string targetFile)
        {
            try
            {
                // The previous copy is removed first, so an old list is not left behind if this
                // run fails before copying.
                if (File.Exists(targetFile))
                    File.Delete(targetFile);

                // This writes into the manager's Settings, so the default stays in place for later
                // users of the same manager.
                if (string.IsNullOrEmpty(connectorManager.Settings.Level))
                    connectorManager.Settings.Level = "BLIND_LEVEL";

                // The config is regenerated from the current settings; when it is invalid, every
                // validation message is joined line by line into the exception text, and the outer
                // catch turns that into a failed LoadCompleted.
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
                // Only the loaded configuration object is changed here, not the file at
                // ConfigurationPath, so only the connector built below sees the empty database
                // value.
                configuration.Channels.Import.Binding.GetMetadata("database")
                        .Value = string.Empty;

                PohodaConnectors.PohodaConnector connector =
                    new PohodaConnectors.PohodaConnector(configuration,
                        new Quaretix.InShop.DataConnectors.Relations.XmlRelationDatabase(), null);

                connector.ListAccountingUnit = Mode.Enabled;

                // Connector failures are forwarded as a LoadCompleted carrying the connector's
                // exception.
                connector.ExecuteFailed += delegate(object sender, ExecutedFailEventArgs e)
                {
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
                                // Each entity's output is expected as the entity name plus ".xml"
                                // in the import target location; every copy overwrites targetFile,
                                // so with several entities the last one copied remains.
                                string sourceFile = Path.Combine(configuration.Channels.Import.Locations.TargetDataLocation,
                                       string.Format("{0}.xml", entity.Name));

                                File.Copy(sourceFile, targetFile, true);
                                args.IsSuccess = true;                
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed copy ends the loop, and the exception is passed on in the
                            // event arguments.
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
                // Exceptions from validation, configuration loading or connector setup end up here
                // instead of reaching the caller.
                OnLoadCompleted(new ExecuteCompletedEventArgs(ex));
            }
        }

        /// <summary>
        /// Returns null both when the file is missing and when it cannot be parsed, so callers
        /// cannot tell these cases apart.
        /// </summary>
        public static List<PohodaAccountingUnit> Deserialize(string path)
        {
            if (!File.Exists(path))
                return null;

            try
            {
                XmlSerializer serializer =
                new XmlSerializer(typeof(List<PohodaAccountingUnit>));
                using (FileStream stream = File.OpenRead(path))
                {
                    return (List<PohodaAccountingUnit>)serializer.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected void OnLoadCompleted(ExecuteCompletedEventArgs args)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<ExecuteCompletedEventArgs> loadCompleted = LoadCompleted;
            if (loadCompleted != null)
                loadCompleted(this, args);
        }
    }
}
