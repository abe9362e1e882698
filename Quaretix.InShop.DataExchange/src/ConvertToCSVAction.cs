/*
 * Turns exported XML files into CSV or text files using XSLT stylesheets generated from the
 * exchange configuration. WritePreXsl builds one stylesheet per configured object from the
 * PreCSV.xslt template by recursing through its properties. Nested collections get their own
 * stylesheet from PreCSVColl.xslt, and dicts maps every stylesheet to the object whose XML it
 * reads. SetTransformFile copies the general CSV stylesheets into the protocol directory with
 * their placeholders filled. ConvertFiles then runs each generated stylesheet followed by the
 * general one, and deletes the intermediate and source XML.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using System.Xml;
using System.IO;
using Quaretix.InShop.Misc;
using System.Reflection;
using Quaretix.InShop.Misc.General;
using System.Xml.Xsl;


using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Specialized;


namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// konvertuje exchangeProtocol do .CSV
    /// </summary>
    class ConvertToCSVAction : BaseExchangeAction
    {
        /// <summary>
        /// These are placeholder tokens that SetTransformFile replaces as plain text in the copied
        /// stylesheets: the column separator, the quote string, and 1 or 0 for column labels.
        /// </summary>
        const string XML_SEPARATOR_VALUE = "SEP_VALUE";
        const string XML_QUOTE_VALUE = "QUOTE_VALUE";
        const string XML_LABELSENABLED_VALUE = "LE_VALUE";
        /// <summary>
        /// Directory of the protocol file, set by WritePreXsl. Generated stylesheets are written
        /// here.
        /// </summary>
        private string tmpD;
        /// <summary>
        /// Path of PreCSV.xslt, set by ProcessAction before WritePreXsl runs.
        /// WriteCollectionProperty reads PreCSVColl.xslt from the same directory.
        /// </summary>
        private string prexlstfile;
        private UserData _UserData = null;
        private BusinessCore _Core = null;
        private ExchangeConfig _ExchCfg = null;
        /// <summary>
        /// The generated stylesheets' paths with their exported files' names. The paths keep their
        /// case (the stylesheets are read back by them, and the CSV files are named after them).
        /// </summary>
        private Dictionary<string, string> dicts = new Dictionary<string, string>();

        public ConvertToCSVAction(UserData UserData, ExchangeConfig ExchCfg, BusinessCore Core)
            : base()
        {
            _UserData = UserData;
            _Core = Core;
            _ExchCfg = ExchCfg;
        }

        protected override void Load()
        {
            _Count = 0;
            
            base.Load();
        }

        /// <summary>
        /// zapise tag podle/nebo bez parseru do proudu, pro xml kolekci do jinyho stringstreamu s tagem xslt variera a to bude stream nvene ze tagu=atttribut/nevar s dalsi trasnforamci
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="type"></param>
        /// <param name="prop"></param>
        private void WriteNodes(StringBuilder sb, XmlNode node, Type type, string prop, string ObjectName)
        {
            
                // Config node names are matched to public instance properties of the type,
                // ignoring case, and a node without a matching property writes nothing. The
                // property's type picks the writer: business objects nest as elements, collections
                // go to a separate stylesheet and add nothing to sb, and anything else becomes a
                // value.
                PropertyInfo prInfo = type.GetProperty(node.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (prInfo != null)
                {
                    if (StaticFunctions.IsAncestorType(prInfo.PropertyType, typeof(BaseBusinessObject)))
                    {
                        WriteISObjectProperty(sb, node, prop, prInfo.PropertyType, ObjectName);
                    }
                    else if (StaticFunctions.IsAncestorType(prInfo.PropertyType, typeof(BasicCollection)))
                    {
                        WriteCollectionProperty(node, prop, prInfo.PropertyType, ObjectName);
                    }
                    else
                    {
                        WriteSimpleProperty(sb, node, prop);
                    }
                }
       
        }

        /// <summary>
        /// Builds a standalone stylesheet that emits one element per collection item, holding
        /// columns for the owning objects' UniqueIDs followed by the item's properties. It is
        /// registered in dicts against the top-level object, so it reads that object's source XML.
        /// </summary>
        private void WriteCollectionProperty(XmlNode node, string prop, Type type, string nodeObject)
        {
            StringBuilder sb = new StringBuilder();
            Type subItem = GetCollSubType(type);
            // This is the uppercase path from the owner to one item. For example, a node Items
            // whose collection holds OrderItem gives ITEMS/ORDERITEM.
            string path = node.Name.ToUpper() + "/" + subItem.Name.ToUpper();

            // The template for any element applies templates to the items on that path beneath it,
            // and the second template below writes each item.
            sb.AppendLine("<xsl:template match='//*'>");
                    sb.AppendLine("<xsl:apply-templates select ='"+path+"'/>");
            sb.AppendLine("</xsl:template>");
            sb.AppendLine(string.Empty);

            sb.AppendLine("<xsl:template match='//"+path+"'>");
            sb.AppendLine("<"+node.Name.ToUpper()+">");
            string headers=WriteCollectionHeader(node);
            sb.Append(headers);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Item properties are written with an empty prefix, so their selects are relative
                // to the item element.
                WriteNodes(sb, childNode, subItem, string.Empty, nodeObject);
            }
            sb.AppendLine("</" + node.Name.ToUpper() + ">");
            sb.AppendLine("</xsl:template>");

            StringBuilder stylesheet = new StringBuilder();
            string preFile = Path.Combine(Path.GetDirectoryName(prexlstfile), "PreCSVColl.xslt");
            stylesheet.Append(File.ReadAllText(preFile));
            // The template's <innertext/> marker receives the generated templates, and its <path/>
            // marker receives the item path.
            stylesheet = stylesheet.Replace("<innertext/>", sb.ToString());
            stylesheet = stylesheet.Replace("<path/>", path);

            string fileName = node.Name;
            // The file is named after the parent and the collection, such as Order-Items.xslt, so
            // collections with the same name under different owners get separate files.
            if (node.ParentNode!=null && !string.IsNullOrEmpty(node.ParentNode.Name))
                fileName = node.ParentNode.Name + "-" + fileName;

            string preXSL = Path.Combine(tmpD, fileName + ".xslt");
            File.Delete(preXSL); //kvuli vznaeni odebirani accessories
            // AppendAllText would extend an existing file, so the Delete above makes each run
            // start from an empty stylesheet.
            File.AppendAllText(preXSL, stylesheet.ToString());
            // Add throws if this stylesheet path was already registered.
            dicts.Add(preXSL, nodeObject);
        }

        /// <summary>
        /// Resolves a collection type to its item type through the collection config registered
        /// under the uppercased type name, loading the assembly that config names. Every collection
        /// encountered must have such an entry.
        /// </summary>
        private Type GetCollSubType(Type type)
        {
            BusinessCollectionConfig bcc = (BusinessCollectionConfig)_Core.Config.Collections[type.Name.ToUpper()];
            Assembly ass = Assembly.Load(bcc.Assembly);
            return ass.GetType(bcc.SubItem);
        }

        /// <summary>
        /// zapise orobjektovej atribut u tagu, a vnoreny objekty davajo tagama, prop = string.empty
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <param name="type"></param>
        private void WriteISObjectProperty(StringBuilder sb, XmlNode node, string prop, Type type, string ObjectName)
        {
            sb.AppendLine("<" + node.Name.ToUpper() + ">");

            // The select path grows by the node name. With prop empty and node Customer, the
            // UniqueID select is CUSTOMER/@UniqueID; one level deeper, Address gives
            // CUSTOMER/ADDRESS/@UniqueID. Selects are uppercased, so source element names are read
            // in uppercase.
            prop = prop == string.Empty ? node.Name : prop + "/" + node.Name.ToUpper();
            sb.AppendLine("<xsl:attribute name='UniqueID'>");
            sb.AppendLine("<xsl:value-of select='" + prop.ToUpper() +"/@UniqueID'/>");
            sb.AppendLine("</xsl:attribute>");
            
            foreach (XmlNode subNode in node.ChildNodes)
            {
                WriteNodes(sb,subNode,type,prop,ObjectName);
                
            }
            sb.AppendLine("</" + node.Name.ToUpper() + ">");
            
        }

        /// <summary>
        /// default zapisovnej iso objektu, zde zapisuje prototyp a atributy dostava absolutnim selectem :/
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        /// <param name="type"></param>
        private void WriteISObject(StringBuilder sb, XmlNode node, string prop, Type type, string ObjectName)
        {
            sb.AppendLine("<" + node.Name.ToUpper() + ">");
            // At top level prop stays empty, so UniqueID and all child selects are relative to the
            // element that the stylesheet's template matches.
            prop = prop == string.Empty ? string.Empty : prop + "/" + node.Name.ToUpper();

            sb.AppendLine("<xsl:attribute name='UniqueID'>");
            if(prop==string.Empty)
                sb.AppendLine("<xsl:value-of select='@UniqueID'/>");
            else
                sb.AppendLine("<xsl:value-of select='" + prop + "/@UniqueID'/>");
            sb.AppendLine("</xsl:attribute>");
            
            foreach (XmlNode subNode in node.ChildNodes)
            {
                WriteNodes(sb, subNode, type, prop,ObjectName);
            }
            sb.AppendLine("</" + node.Name.ToUpper() + ">");
        }

        private void WriteHeader(StringBuilder sb, XmlNode node, string prop, Type type)
        {
            // Only types derived from ISObjectBase get a NAME_UniqueID column, read from the
            // ancestor that prop points at.
            if (StaticFunctions.IsAncestorType(type, typeof (ISObjectBase)))
            {
                sb.AppendLine("<"+node.Name.ToUpper()+"_UniqueID>");
                sb.AppendLine("<xsl:value-of select='"+prop+"/@UniqueID'/>");
                sb.AppendLine("</" + node.Name.ToUpper() + "_UniqueID>");
            }
        }

        /// <summary>
        /// Collects the ancestors of the collection node from the nearest upward, stopping below
        /// the document element. The last ancestor collected is the top-level configured object.
        /// </summary>
        private string WriteCollectionHeader(XmlNode node)
        {
            List<XmlNode>nodes=new List<XmlNode>();
            XmlNode curr=node.ParentNode;
            while(curr!=null)
            {
                if (curr.ParentNode != curr.OwnerDocument) nodes.Add(curr);
                curr = curr.ParentNode;
            }

            // Types are resolved top-down. The top object's type comes from its configuration, and
            // each lower node's type comes from the matching property, looked up on the item type
            // whenever the current type is a collection.
            Type type=GetExportObject(nodes[nodes.Count-1]);
            Type[]alltypes=new Type[nodes.Count];
            alltypes[nodes.Count-1]=type;

            for (int i = nodes.Count - 2; i >= 0; i--)
            {
                Type lookupType = StaticFunctions.IsAncestorType(type, typeof(BasicCollection)) ? GetCollSubType(type) : type;
                PropertyInfo pi = lookupType.GetProperty(nodes[i].Name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                // Each ancestor node must name a property of the type above it; otherwise pi is
                // null here.
                type = pi.PropertyType;
                alltypes[i] = type;
            }

            StringBuilder sb = new StringBuilder();
            string prop = string.Empty;
            // Going outward from the nearest ancestor, each level adds one parent::node() step,
            // and a collection level adds one more because both the item and the collection
            // element sit in between. For Items under Order, the header is ORDER_UniqueID read
            // from parent::node()/parent::node()/@UniqueID, stepping from the item to ITEMS and
            // then to ORDER.
            for (int i = 0; i < alltypes.Length; i++)
            {
                if (StaticFunctions.IsAncestorType(alltypes[i], typeof(BasicCollection)))
                {
                    type  = GetCollSubType(alltypes[i]);
                    prop=prop==string.Empty?"parent::node()/parent::node()":prop+"/parent::node()";
                }
                else
                    type = alltypes[i];

                    // This line runs for every level, not only in the else branch.
                    prop=prop==string.Empty?"parent::node()/parent::node()":prop+"/parent::node()";
                    WriteHeader(sb, nodes[i], prop, type);
            }
            return sb.ToString();
        }

        /// <summary>
        /// zapise prosty tag s hodnotou
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="node"></param>
        /// <param name="prop"></param>
        private static void WriteSimpleProperty(StringBuilder sb, XmlNode node, string prop)
        {
            // With prop empty and node Name, this writes <NAME> containing value-of NAME. With
            // prop Customer, the select becomes CUSTOMER/NAME.
            prop = prop == string.Empty ? node.Name : prop + "/" + node.Name.ToUpper();
            sb.AppendLine("<" + node.Name.ToUpper() + ">");
            sb.AppendLine("<xsl:value-of select='" + prop.ToUpper() + "'/>");
            sb.AppendLine("</" + node.Name.ToUpper() + ">");
        }

        ///// <summary>
        ///// konvertuje XmlProtocol do .csv
        ///// </summary>
        private void ConvertFiles()
        {
            XslCompiledTransform xslcCSVParser = new XslCompiledTransform();
            // The general CSV stylesheet is loaded from the protocol directory, so
            // SetTransformFile must already have written its filled copy there.
            string csvLstFileName = Path.Combine(Path.GetDirectoryName(_UserData.ProtocolPath), "ToCSV_General.xslt");
            xslcCSVParser.Load(csvLstFileName);

            foreach (string key in dicts.Keys)
            {
                XslCompiledTransform xslc = new XslCompiledTransform();
                xslc.Load(key);

                // Each stylesheet reads OutputDir/<object>.xml, and collection stylesheets share
                // their top-level object's file.
                string sourceFile = Path.Combine(_UserData.OutputDir, dicts[key] + ".xml");
                string name = Path.GetFileNameWithoutExtension(key);
                // The first pass writes a temporary XML named after the stylesheet with a ~
                // prefix, which the general stylesheet then turns into text.
                string tempOutput = Path.Combine(_UserData.OutputDir, "~" + name + ".xml");
                xslc.Transform(sourceFile, tempOutput);

                string ext = ".txt";
                // CSV gives .csv; every other file type gives .txt.
                if (_UserData.ExportFileType == (int)EnumExchangeFile.CSV) ext = ".csv";
                // Output uses Encoding.Default unless the text export attributes set an encoding.
                System.Text.Encoding outputEncoding = System.Text.Encoding.Default;
                if (_UserData != null && _UserData.TxtExportAttribs != null && _UserData.TxtExportAttribs.OutputEncoding != null) outputEncoding = _UserData.TxtExportAttribs.OutputEncoding;
                // The output file is named after the stylesheet file, such as Order-Items.csv for
                // a collection, and any existing file is overwritten.
                TextWriter output = new StreamWriter(Path.Combine(_UserData.DestDir, name + ext), false, outputEncoding);
                try
                {
                    xslcCSVParser.Transform(tempOutput, null, output);
                }
                finally
                {
                    output.Close();
                }
                File.Delete(tempOutput);
            }

            // Source XML is deleted only after all stylesheets have run, because several
            // stylesheets can read one file. File.Delete ignores a file that is already gone.
            foreach (string key in dicts.Keys)
            {
                string sourceFile = Path.Combine(_UserData.OutputDir, dicts[key]+".xml");
                File.Delete(sourceFile);
            }
        }

        private void WritePreXsl(string cfgdir)
        {
            string xslComplete=string.Empty;
            
            tmpD=Path.GetDirectoryName(_UserData.ProtocolPath);
            StringBuilder sb;

            // Each configuration node yields a stylesheet named after it. Collections found while
            // walking the node are written and registered before the node's own stylesheet.
            foreach (XmlNode node in _ExchCfg.Configuration)
            {
                Type exptype = GetExportObject(node);
                sb = new StringBuilder();
                string preXSL = Path.Combine(tmpD, node.Name + ".xslt");
                WriteISObject(sb, node, string.Empty, exptype, node.Name);
                File.Delete(preXSL); //kvuli vznaeni odebirani accessories

                StringBuilder stylesheet = new StringBuilder();
                // PreCSV.xslt is read again for each node, and only its <innertext/> marker is
                // replaced.
                stylesheet.Append(File.ReadAllText(prexlstfile));
                stylesheet = stylesheet.Replace("<innertext/>", sb.ToString());

                File.AppendAllText(preXSL, stylesheet.ToString());
                // Unlike collection stylesheets, a repeated top-level path overwrites its earlier
                // mapping.
                if (dicts.ContainsKey(preXSL)) dicts[preXSL] = node.Name; else dicts.Add(preXSL, node.Name);
            }
        }

        private Type GetExportObject(XmlNode node)
        {
            List<DefaultProps> dummy = null;
            // The ISOBJECTTYPE attribute, which defaults to the node name, selects an object type.
            // Failing that, the Collection attribute selects a collection whose item config is
            // used. If neither resolves, the method throws EExchangeTypeNotFound naming the config
            // it looked for.
            ISObjectType ist = StaticFuncs.GetIsObjectTypeOrNull(_Core, (string)StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name), out dummy);
            BusinessObjectConfig boc = null;
            string cfgName = string.Empty;
            
            if (ist!=null)
            {
                cfgName = ist.ConfigName.ToUpper();
                boc= (BusinessObjectConfig)_Core.Config.BusinessObjects[cfgName];
            }
            else
            {
                string name=(string)StaticFunctions.GetAttributeValue(node, "Collection", typeof(string),string.Empty);
                cfgName = name;
                if (!string.IsNullOrEmpty(name))
                {
                    name=name.ToUpper();
                    BusinessCollectionConfig bcc = _Core.Config.Collections[name] as BusinessCollectionConfig;
                    if (bcc != null)
                    {
                        boc = bcc.SubItemConfig;
                    }
                }
            }
            if (boc == null) throw new EExchangeTypeNotFound(string.Format("Nenalezen config objektu nebo kolekce: {0}", cfgName));
            Assembly assembly = Assembly.Load(boc.Assembly);
            return assembly.GetType(boc.ItemType);
        }

        /// <summary>
        /// Reads CSVDefinitions.xml from cfgDir and finds the entry for name. It returns
        /// name/config pairs from that entry's CSV children, and returns its DEPEND children's
        /// pairs through DependEntry. Without an entry, it returns one pair each, pointing at
        /// ToCSV_General.xslt and CSVrules.xslt.
        /// </summary>
        private DictionaryEntry[] GetConfigFiles(string cfgDir, string name, out DictionaryEntry[] DependEntry)
        {
            DictionaryEntry[] names = null;
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(Path.Combine(cfgDir, "CSVDefinitions.xml"));
            XmlNode gen = StaticFunctions.GetNode(xdoc.DocumentElement,name);

            if (gen == null)
            {
                names = new DictionaryEntry[1];
                names[0] = new DictionaryEntry(name, "ToCSV_General.xslt");
                DependEntry = new DictionaryEntry[1];
                DependEntry[0] = new DictionaryEntry(name, "CSVrules.xslt");
            }
            else
            {
                XmlNodeList nodes = gen.SelectNodes("CSV");
                names = new DictionaryEntry[nodes.Count];
                for (int i = 0; i < nodes.Count; i++)
                {
                    string nm = StaticFunctions.GetAttributeValue(nodes[i], "name");
                    string fl = StaticFunctions.GetAttributeValue(nodes[i], "config");
                    names[i] = new DictionaryEntry(nm, fl);
                }

                nodes = gen.SelectNodes("DEPEND");
                DependEntry = new DictionaryEntry[nodes.Count];
                for (int i = 0; i < nodes.Count; i++)
                {
                    string nm = StaticFunctions.GetAttributeValue(nodes[i], "name");
                    string fl = StaticFunctions.GetAttributeValue(nodes[i], "config");
                    DependEntry[i] = new DictionaryEntry(nm, fl);
                }
            }
            return names;
        }

        /// <summary>
        /// The steps must run in this order, because WritePreXsl needs prexlstfile and ConvertFiles
        /// loads the filled stylesheets that SetTransformFile writes. The method returns OK
        /// whenever it completes, and failures surface as exceptions.
        /// </summary>
        protected override EnumFinishState ProcessAction()
        {
            EnumFinishState state = EnumFinishState.OK;

            // Templates come from the ExchangeClient folder under the root returned by
            // InshopInstaller.GetRoot.
            string cfgDir = Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient");
            prexlstfile = Path.Combine(cfgDir, "PreCSV.xslt");
            WritePreXsl(cfgDir);
            
            SetTransformFile(cfgDir, "ToCSV_General.xslt");
            SetTransformFile(cfgDir, "CSVrules.xslt");

            ConvertFiles();

            return state;
        }

        /// <summary>
        /// Copies a stylesheet from cfgDir to the protocol directory under the same name, replacing
        /// every occurrence of the placeholders. For example, a ColumnSeparator of ; turns each
        /// SEP_VALUE into ;.
        /// </summary>
        private void SetTransformFile(string cfgDir, string file)
        {
            string tmpDir = Path.GetDirectoryName(_UserData.ProtocolPath);
            string XslTemplateFilePath = Path.Combine(cfgDir, file);
            StringBuilder sb = new StringBuilder(File.ReadAllText(XslTemplateFilePath));
            sb.Replace(XML_SEPARATOR_VALUE, _UserData.TxtExportAttribs.ColumnSeparator);
            sb.Replace(XML_QUOTE_VALUE, _UserData.TxtExportAttribs.IdiomSeparator);
            if (_UserData.TxtExportAttribs.ColumnLabelsEnabled)
                sb.Replace(XML_LABELSENABLED_VALUE, "1");
            else
                sb.Replace(XML_LABELSENABLED_VALUE, "0");
            string XslTemplateTmpFilePath = Path.Combine(tmpDir, file);
            //save
            StreamWriter writer = File.CreateText(XslTemplateTmpFilePath);
            try
            {
                writer.Write(sb.ToString());
            }
            finally
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Performs the same substitution as the overload above, but the file name comes from the
        /// entry's value and the filled text is returned to the caller through sb.
        /// </summary>
        private void SetTransformFile(string cfgDir, ref StringBuilder sb, string tmpDir, DictionaryEntry de)
        {
            string XslTemplateFilePath = Path.Combine(cfgDir, de.Value.ToString());
            sb = new StringBuilder(File.ReadAllText(XslTemplateFilePath));
            sb.Replace(XML_SEPARATOR_VALUE, _UserData.TxtExportAttribs.ColumnSeparator);
            sb.Replace(XML_QUOTE_VALUE, _UserData.TxtExportAttribs.IdiomSeparator);
            if (_UserData.TxtExportAttribs.ColumnLabelsEnabled)
                sb.Replace(XML_LABELSENABLED_VALUE, "1");
            else
                sb.Replace(XML_LABELSENABLED_VALUE, "0");
            string XslTemplateTmpFilePath = Path.Combine(tmpDir, de.Value.ToString());

            StreamWriter writer = File.CreateText(XslTemplateTmpFilePath);
            try
            {
                writer.Write(sb.ToString());
            }
            finally
            {
                writer.Close();
            }
        }
    }
}
