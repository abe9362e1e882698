/*
 * Builds the XML import definition that the exchange importer runs, and reads the per-user
 * thumbnail resize setting. CreateXmlSchema creates an IMPORT root with one element for the object
 * type. For XML exchange files it copies child collections from the installed template file
 * through appendExchConfigSubNodes and cloneNode. When dataset settings are given, it then
 * rewrites the import mode and subcollection "keys" restrictions on each child through
 * applySettingsOnSchemaForDatasets. The result is saved under a fixed file name in the local user
 * folder, and that path is returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using System.Xml;
using System.IO;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    internal static class ImportHelper
    {
       /// <summary>
       /// Each setting lives in the ProductsCodebook section under a key suffixed with the machine
       /// and user name. For example, machine M and user U read "ThumbResizeMode.M.U".
       /// </summary>
       public static Size? getResizeBigProductThumbsSetting() {


			int exportMode = 2;
			int maxWidth = 800;
			int maxHeight = 800;

			string section = "Modules.GUI.Codebooks.ProductsCodebook";
			string key = string.Format("ThumbResizeMode.{0}.{1}", Environment.MachineName, Environment.UserName);
				
			// Any key that does not exist keeps its default: mode 2, 800 by 800.
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, key))
				exportMode = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, key);

			key = string.Format("MaxThumbWidth.{0}.{1}", Environment.MachineName, Environment.UserName);
				
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, key))
				maxWidth = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, key);

			key = string.Format("MaxThumbHeight.{0}.{1}", Environment.MachineName, Environment.UserName);
				
			if (InstanceInfo.Infrastructure.SQLConfig.ValueExists(section, key))
				maxHeight = InstanceInfo.Infrastructure.SQLConfig.ReadInteger(section, key);

            // Only mode 1 yields a size. For example, mode 1 with no width or height keys returns
            // 800x800. The default mode 2, or any other value, returns null.
            if (exportMode == 1)
            {
                return new Size(maxWidth, maxHeight);
            }

            return null;
        }

        /// <summary>
        /// Passes no dataset settings, so the schema gets only the template collections and no mode
        /// or keys rewriting.
        /// </summary>
        public static string CreateXmlSchema(IExchangeData Data, string name, string objecttype) {
            return CreateXmlSchema(Data, name, objecttype, null, null);
        }

        public static string CreateXmlSchema(IExchangeData Data, string name, string objecttype, List<DatasetImportSetting> settingsForDatasets, Dictionary<ISObjectTypeEnum, ISObjectMappingList> mappings)
        {
			XmlDocument retXmlDocument = new XmlDocument();
			
			// The object type element is the only child of IMPORT, which is why ChildNodes[0]
			// picks it up on the next line.
			retXmlDocument.AppendChild(retXmlDocument.CreateElement("IMPORT"));
	        retXmlDocument.DocumentElement.AppendChild(retXmlDocument.CreateElement(objecttype.ToUpper()));
			XmlNode mainNode = retXmlDocument.DocumentElement.ChildNodes[0];
			// Attributes are read back by index, so ISObjectType must stay the first attribute
			// appended and ImportFile the second.
			mainNode.Attributes.Append(retXmlDocument.CreateAttribute("ISObjectType"));
			mainNode.Attributes[0].Value = objecttype;

		    mainNode.Attributes.Append(retXmlDocument.CreateAttribute("ImportFile"));
		    mainNode.Attributes[1].Value = name;

	        // Templates are copied only for XML exchange files. Spaces in the name become dashes
	        // to form the template element name, so "My import" looks up "My-import". Template
	        // children are copied with their whole subtree only when dataset settings are present.
	        if (Data.ExchangeFileType == EnumExchangeFile.XML)
	        {
				appendExchConfigSubNodes(mainNode, name.Replace(' ', '-'), false, settingsForDatasets != null);
	        }
	        // This must run after the template copy: the settings act only on children of
	        // mainNode, and without templates there are none.
	        if (settingsForDatasets != null)
	        {
				applySettingsOnSchemaForDatasets(mainNode, settingsForDatasets, mappings);
	        }


			//save result xml-Import to local user directory
			string localUserFolder = InstanceInfo.Infrastructure.DesignerPaths.LocalUser;
			string resultFileName = Path.Combine(localUserFolder, "activeimport.xml");
			// The fixed file name means every call overwrites the previous result.
			retXmlDocument.Save(resultFileName);
			return resultFileName;

		}

        /// <summary>
        /// Only direct element children are examined. Each child's object type is resolved, and the
        /// first setting with that type is applied. Children with no resolvable type or no matching
        /// setting are left unchanged.
        /// </summary>
        private static void applySettingsOnSchemaForDatasets(XmlNode mainNode, List<DatasetImportSetting> settingsForDatasets, Dictionary<ISObjectTypeEnum, ISObjectMappingList> mappings) {

            foreach (XmlNode itemNode in mainNode.ChildNodes) {

                if (itemNode.NodeType != XmlNodeType.Element) continue;
                ISObjectTypeEnum? isObjectType = getISObjectType(itemNode);
                if (isObjectType.HasValue) {
                    // je tato objectType definovana v importu?
                    DatasetImportSetting setting = settingsForDatasets.Find(item => item.ISObjectType == isObjectType.Value);
                    if (setting != null)
                        applySettingsOnSchemaForDatasets(itemNode, setting, mappings);
                }
            }
        }

        /// <summary>
        /// Writes the dataset's import mode onto the node, then restricts each sub-collection whose
        /// mode is not REMOVEALL. Language attributes, product parameters, storerooms and prices
        /// are handled in turn.
        /// </summary>
        private static void applySettingsOnSchemaForDatasets(XmlNode node, DatasetImportSetting setting, Dictionary<ISObjectTypeEnum, ISObjectMappingList> mappings) {
            // import mode
            string resultImportMode = "normal";
            // Import types and flags map as follows. ADDONLY gives onlyadd, or updatedisabled when
            // RemoveOldEnabled is set. ADDORUPDATE gives insertandupdate or normal. UPDATEONLY
            // gives onlyupdate or update. Any other value keeps "normal".
            switch (setting.ImportType) {

                case ImportTypeEnum.ADDONLY:
                    if (!setting.RemoveOldEnabled)  resultImportMode = "onlyadd";
                    else                            resultImportMode = "updatedisabled";
                break;
                // create a new record or update the existing record
                case ImportTypeEnum.ADDORUPDATE:
                    if (!setting.RemoveOldEnabled)  resultImportMode = "insertandupdate";
                    else                            resultImportMode = "normal";
                break;
                // only the changes of the records already registered in InShop
                case ImportTypeEnum.UPDATEONLY:
                    if (!setting.RemoveOldEnabled)  resultImportMode = "onlyupdate";
                    else                            resultImportMode = "update";
                break;
                
                // data in this mode are not imported at all
                case ImportTypeEnum.NONE:
                    // A NONE dataset is marked disabled and returns early, so it gets no
                    // ImportType and none of its sub-collections are touched.
                    StaticFunctions.SetAttributeValue(node, "ItemImportMode", "NONE");
                    StaticFunctions.SetAttributeValue(node, "IsDisabled", "True");
					return;
            }
            // the import type the importer reads (ExchConfig.ImportType) when no type is forced
            StaticFunctions.SetAttributeValue(node, "ImportType", resultImportMode);

            // 3. spravovat sub-tabulky
            // nastaveni je "NE" -> odstranit nastaveni subnodu pomoci atributu "keys"
            if (setting.OldLangAttrsMode != OldSubitemsModeEnum.REMOVEALL)
            {
                // najdu node s langattrs
                XmlNode LangAttrsNode = StaticFunctions.GetNodeEx(node, "PRODUCTLANGATTRS|LEVELLANGATTRS|LANGUAGEATTRS");
                if (LangAttrsNode != null)
                {
                    // nastaveni je "NE" -> odstranit nastaveni subnodu pomoci atributu "keys"
                    if (setting.OldLangAttrsMode == OldSubitemsModeEnum.LEAVEALL)
                        StaticFunctions.SetAttributeValue(LangAttrsNode, "CollectionImportMode", ExchConfigItem.EnumCollImportMode.LEAVEALL.ToString());

                    // create "keys" attribute
                    else if (setting.OldLangAttrsMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS)
                    {
                        // LEAVEANOTHERKEYS restricts the collection to the mapped languages. For
                        // example, two mapped languages whose encoded UIDs are a and b give keys
                        // "Language:[{a}|{b}]".
                        if (mappings.ContainsKey(ISObjectTypeEnum.LANGUAGE))
                        {
                            // get mapped records
                            ISObjectMappingList mappingsLanguages = mappings[ISObjectTypeEnum.LANGUAGE];

                            // get mapping keys ("{UID}")
                            List<string> keysAddToXml = mappingsLanguages.ConvertAll<string>(item => "{" + BaseBusinessObject.EncodeKeyValue(item.InshopUID) + "}");
                            
                            // build xPath condition
                            string attrValue = "Language:[" + String.Join("|", keysAddToXml.ToArray()) + "]";
                            
                            StaticFunctions.SetAttributeValue(LangAttrsNode, "keys", attrValue);
                        }
                        else
                        {
                            // The exception propagates out of CreateXmlSchema before the document
                            // is saved, so no result file is written for this call.
                            throw new Exception("Languages mapping is missing! Restriction of language attrs cannot be set.");
                        }
                    }
                }


            }

            // ProductParameters
            if (setting.OldProductPropertiesMode != OldSubitemsModeEnum.REMOVEALL) {
                // najdu nody s ProductParameters
                // PRODUCTPARAMETERS
                XmlNode ppNode = StaticFunctions.GetNodeEx(node, "PRODUCTPARAMETERS|ProductPropertyRefinements");

                if (ppNode != null) {
                    // LEAVEALL only sets CollectionImportMode. LEAVEANOTHERKEYS builds
                    // "Property:[...]" from the PROPERTY mappings in the same way as for
                    // languages.
                    if (setting.OldProductPropertiesMode == OldSubitemsModeEnum.LEAVEALL)
                        StaticFunctions.SetAttributeValue(ppNode, "CollectionImportMode", ExchConfigItem.EnumCollImportMode.LEAVEALL.ToString());
                    else if (setting.OldProductPropertiesMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS) {
                        // create the "keys" attribute !
                        if (mappings.ContainsKey(ISObjectTypeEnum.PROPERTY)) {
                            // get mapped records
                            ISObjectMappingList mappingsParams = mappings[ISObjectTypeEnum.PROPERTY];

                            // get mapping keys ("{UID}")
                            List<string> keysAddToXml = mappingsParams.ConvertAll<string>(item => "{" + BaseBusinessObject.EncodeKeyValue(item.InshopUID) + "}");

                            // build xPath condition
                            string attrValue = "Property:[" + string.Join("|", keysAddToXml.ToArray()) + "]";

                            StaticFunctions.SetAttributeValue(ppNode, "keys", attrValue);
                        }
                        else {
                            throw new Exception("Properties mapping is missing! Restriction of product parameters cannot be set.");
                        }
                    }
                }
            }


            // Storerooms
            if (setting.OldStoreroomsMode != OldSubitemsModeEnum.REMOVEALL)
            {
                // najdu nody s ProductInStorerooms
                XmlNode ppNode = StaticFunctions.GetNodeEx(node, "ProductInStorerooms");

                // Storerooms follow the same pattern, with keys such as "Storeroom:[{s1}|{s2}]"
                // built from the STOREROOM mappings.
                if (ppNode != null)
                {
                    if (setting.OldStoreroomsMode == OldSubitemsModeEnum.LEAVEALL)
                        StaticFunctions.SetAttributeValue(ppNode, "CollectionImportMode", ExchConfigItem.EnumCollImportMode.LEAVEALL.ToString());
                    else if (setting.OldStoreroomsMode == OldSubitemsModeEnum.LEAVEANOTHERKEYS)
                    {
                        // create the "keys" attribute !
                        if (mappings.ContainsKey(ISObjectTypeEnum.STOREROOM))
                        {
                            // get mapped records
                            ISObjectMappingList mappingsStorerooms = mappings[ISObjectTypeEnum.STOREROOM];

                            // get mapping keys ("{UID}")
                            List<string> keysAddToXml = mappingsStorerooms.ConvertAll<string>(item => "{" + BaseBusinessObject.EncodeKeyValue(item.InshopUID) + "}");

                            // build xPath condition
                            string attrValue = "Storeroom:[" + string.Join("|", keysAddToXml.ToArray()) + "]";

                            StaticFunctions.SetAttributeValue(ppNode, "keys", attrValue);
                        }
                        else
                        {
                            throw new Exception("Storerooms mapping is missing! Restriction of product states in storerooms cannot be set.");
                        }
                    }
                }
            }

            // Prices
            if (setting.OldPricesMode != OldSubitemsModeEnum.REMOVEALL) {
                // najdu nody s Price
                List<XmlNode> nodes = StaticFunctions.GetNodes(node, "ALLPRICES", "PRICE", "AMOUNTPRICES", "AMOUNTENDPRICES");
                // Declared outside the loop and filled only in LEAVEANOTHERKEYS mode. In LEAVEALL
                // mode it stays empty, so no keys attribute is written.
                string childNodeKeys = string.Empty;

                foreach (XmlNode childNode in nodes) {
                    // Every price collection node found gets the same treatment, because the
                    // currency and price-list keys do not depend on the node.
                    switch (setting.OldPricesMode) {
                        case OldSubitemsModeEnum.LEAVEALL:
                            StaticFunctions.SetAttributeValue(childNode, "CollectionImportMode", ExchConfigItem.EnumCollImportMode.LEAVEALL.ToString());
                        break;
                        case OldSubitemsModeEnum.LEAVEANOTHERKEYS:
                            // create the "keys" attribute !

                            // Pozn: klice Currency a PriceList jsou stejne pro vsechny node-kolekce
                            if (!mappings.ContainsKey(ISObjectTypeEnum.CURRENCY)) {
                                // Both mappings are checked before any keys are built, and a
                                // missing one stops the whole schema creation.
                                throw new Exception("Currencies mapping is missing! Restriction of prices cannot be set.");
                            }
                            if (!mappings.ContainsKey(ISObjectTypeEnum.PRICELIST)) {
                                throw new Exception("Pricelists mapping is missing! Restriction of prices cannot be set.");
                            }
                            // ==================================
                            // start of keys creation
                            // get mapped records
                            // currencies:
                            ISObjectMappingList mappingsCurr = mappings[ISObjectTypeEnum.CURRENCY];

                            // get mapping keys ("{UID}")
                            List<string> keysAddToXmlCurr = mappingsCurr.ConvertAll<string>(item => "{" + BaseBusinessObject.EncodeKeyValue(item.InshopUID) + "}");
                            string attrValueCurr = "Currency:[" + string.Join("|", keysAddToXmlCurr.ToArray()) + "]";
                            childNodeKeys = attrValueCurr;

                            // pricelists:
                            ISObjectMappingList mappingsPricelists = mappings[ISObjectTypeEnum.PRICELIST];

                            // get mapping keys ("{UID}")
                            List<string> keysAddToXmlPricelist = mappingsPricelists.ConvertAll<string>(item => "{" + BaseBusinessObject.EncodeKeyValue(item.InshopUID) + "}");
                            string attrValuePricelists = "PriceList:[" + string.Join("|", keysAddToXmlPricelist.ToArray()) + "]";
                            // The two conditions are joined with a comma. For example, currency c1
                            // and price lists p1 and p2 give
                            // "Currency:[{c1}],PriceList:[{p1}|{p2}]".
                            childNodeKeys += "," + attrValuePricelists;

                        break;
                    }
                    
                    //jen pokud nekde mam children
                    if (!string.IsNullOrEmpty(childNodeKeys))
                        StaticFunctions.SetAttributeValue(childNode, "keys", childNodeKeys);
                }
            }
        }

        /// <summary>
        /// An explicit ISObjectType attribute wins. If it is missing or does not convert, the type
        /// is guessed from the element name, singular or plural and case-insensitive. For example,
        /// "Products" becomes PRODUCTS and resolves to PRODUCT. An unmatched name returns null, so
        /// that node gets no settings.
        /// </summary>
        private static ISObjectTypeEnum? getISObjectType(XmlNode node) {
            string attrValue = StaticFunctions.GetAttributeValue(node, "ISObjectType");
			if (!string.IsNullOrEmpty(attrValue))
			{
				try {
					// A conversion failure is swallowed on purpose so that the name-based guess
					// below still runs.
					return StaticFunctions.ConvertTo<ISObjectTypeEnum>(attrValue);
				} catch (Exception) { }
			}
			//u DRIVICH - budeme se snazit odhadnout podle nazvu nodu se kterym INShop stejnym nazvem pracuje

			switch (node.Name.ToUpper()) 
			{
                case "PRODUCT":
				case "PRODUCTS":
					return ISObjectTypeEnum.PRODUCT;
                    case "LEVEL":
				case "LEVELS":
					return ISObjectTypeEnum.LEVEL;
				case "MANUFACTURER":
				case "MANUFACTURERS":
					return ISObjectTypeEnum.MANUFACTURER;
				case "PROPERTY":
				case "PROPERTIES":
					return ISObjectTypeEnum.PROPERTY;
				case "COUNTRY":
				case "COUNTRIES":
					return ISObjectTypeEnum.COUNTRY;
				case "CURRENCY":
				case "CURRENCIES":
					return ISObjectTypeEnum.CURRENCY;
				case "LANGUAGE":
				case "LANGUAGES":
					return ISObjectTypeEnum.LANGUAGE;
				case "VATRATE":
				case "VATRATES":
					return ISObjectTypeEnum.VATRATE;
				case "PRICELIST":
				case "PRICELISTS":
					return ISObjectTypeEnum.PRICELIST;
				// Only the singular STOREROOM name is recognised for storerooms.
				case "STOREROOM":
					return ISObjectTypeEnum.STOREROOM;
				default:
					return null;
			}
        }

        //util funkce co doplni schema o elementy z satndardnich templates
        private static void appendExchConfigSubNodes(XmlNode node, string name, bool allEnabled, bool deep)
        {
			// When the template file does not exist under the installer root, nothing is appended
			// and the schema keeps only its attributes.
			string FileWithTemplate = System.IO.Path.Combine(InshopInstaller.GetRoot(), @"ExchangeClient\exchange_templates_xml.xml");
			
            //Pramen pro arbory prefixovanych klicu pro TEMPLATES
            if (File.Exists(FileWithTemplate))
			{
				XmlDocument Templatesxml = new XmlDocument();
				Templatesxml.Load(FileWithTemplate);

				string removeAttr = string.Empty;
				// The caller passes false, so removeAttr stays empty and IsDisabled attributes
				// from the template are kept.
				if (allEnabled)
					removeAttr = "IsDisabled";

				// Lookup order: first the dash-form import name, then the element name, which is
				// the upper-cased object type.
				XmlNode templateNode = Templatesxml.SelectSingleNode("/EXCHANGE/" + name);
				if (templateNode == null)
				{
					//no template with name=name is defined, try by name=objecttype
					templateNode = Templatesxml.SelectSingleNode("/EXCHANGE/" + node.Name);
				}


				if (templateNode != null)
				{
					// A missing or unconvertible attribute counts as false. In that case the node
					// is not marked and no template children are copied.
					bool moreCollectionsInOneFile = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(templateNode, "MoreCollectionsInOneFile"), false);
					if (moreCollectionsInOneFile)
					{
						StaticFunctions.SetAttributeValue(node, "MoreCollectionsInOneFile", "true");
					}

					if (moreCollectionsInOneFile)
					{
						foreach (XmlNode child in templateNode.ChildNodes)
						{
							XmlNode clonedNode = cloneNode(child, node.OwnerDocument, deep, removeAttr);
							node.AppendChild(clonedNode);
						}
					}
				}
			}
        }

        /// <summary>
        /// Copies a template node into the target document and strips removeAttribute at every
        /// level. Importing shallowly and recursing by hand is what lets the attribute be removed
        /// from each descendant too.
        /// </summary>
        private static XmlNode cloneNode(XmlNode sourceNode, XmlDocument targetDocument, bool deep, string removeAttribute)
        {

			// The shallow import keeps the element's own attributes but not its child nodes.
			// Children are added below only when deep is set, so with deep false each copied
			// template child arrives empty.
			XmlNode newNode = targetDocument.ImportNode(sourceNode, false);
			if (!string.IsNullOrEmpty(removeAttribute))
			{
				//remove unwanted attr
				XmlAttribute attr = newNode.Attributes[removeAttribute];
				if (attr != null) newNode.Attributes.Remove(attr);
			}

			if (deep)
			{
				foreach (XmlNode child in sourceNode.ChildNodes)
				{
					XmlNode newChildNode = cloneNode(child, newNode.OwnerDocument, deep, removeAttribute);
					newNode.AppendChild(newChildNode);
				}
			}
			return newNode;
        }
    }
}
