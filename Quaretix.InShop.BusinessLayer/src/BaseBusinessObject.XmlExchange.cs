/*
 * Converts a business object to indented XML text following an ExchConfigItem tree, and writes XML
 * values back into its properties through reflection. On export, ToXmlStrAsync writes the outer
 * element and calls ToStrInnerXmlAsync, which takes each configured child item, finds its value
 * and renders it as a collection, a nested business object or escaped or encrypted text, indenting
 * each line by two spaces per level. On import, SetSimpleProperty converts text to a property's
 * type, and SetISObjectProperty resolves a referenced object from its UniqueID attribute. Both
 * directions read shared settings from _BusinessCore: the encryption switch and key, the caching
 * switch and the object container used as a cache.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.BusinessLayer.Encryption;
using Quaretix.InShop.Modules;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Abstraktní rodič pro obchodní objekty.
    /// </summary>
    public partial class BaseBusinessObject : IInShopItem
    {
        #region Metody pro IExchItem

        /// <summary>
        /// Builds the complete element. The inner XML is produced first because it decides whether
        /// the element is self-closing and what the attributes call receives. Example with
        /// elementName ORDER, level 2 and non-empty inner text: "&lt;ORDER", the attributes,
        /// "&gt;", the inner lines, then two spaces and "&lt;/ORDER&gt;". With empty inner text the
        /// result is "&lt;ORDER" plus attributes plus " /&gt;". When inner text exists, level must
        /// be at least 1, because new string with a negative count throws.
        /// </summary>
        public virtual async Task<String> ToXmlStrAsync(string elementName, ExchConfigItem cfgItem, int level, bool allDetails)
        {
            StringBuilder sb = new StringBuilder();
            //Jméno elementu.
            sb.Append("<");
            sb.Append(elementName);
            // Nested objects reach this method again through ToStrInnerXmlAsync with level + 1, so
            // the recursion goes as deep as the config tree.
            string innerXml = await ToStrInnerXmlAsync(elementName, cfgItem, level, allDetails);
            // includeISObjectType is always true here. allDetails is passed on only when the
            // element will have content, so an empty element never gets the detailed attribute
            // set.
            sb.Append(getXmlElementAttributes(elementName, true, allDetails && !String.IsNullOrEmpty(innerXml)));

            if (!String.IsNullOrEmpty(innerXml))
            {
                sb.Append(">");
                // Child lines must start on a new line. The inner builder opens with CRLF unless
                // its first item was external XML, and this check adds the break in that case.
                if (!innerXml.StartsWith("\r")) sb.Append("\r\n");
                sb.Append(innerXml);
                // Without a final line break the closing tag would share the last child's line.
                // The two checks together guarantee exactly one CRLF on each side of the content.
                if (!innerXml.EndsWith("\n")) sb.Append("\r\n");
                //odsazeni pri uzavirani elementu
                sb.Append(new string(' ', 2 * (level - 1)));
                sb.Append("</");
                sb.Append(elementName);
                sb.Append(">");
            }
            else
            {
                //empty element
                sb.Append(" />");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns no attributes in the base class. The result is appended straight after the
        /// element name with no separator, so an override's text must begin with a space for the
        /// tag to stay well formed.
        /// </summary>
        internal virtual string getXmlElementAttributes(string elementName, bool includeISObjectType, bool allDetails)
        {
            return String.Empty;
        }
        /// <summary>
        /// Vraci XML reprezentaci sebe sama podle cfgItem obsahujiciho ExchConfigItem se seznamem Property a subItems.
        /// </summary>
        protected virtual string ToStrInnerXml(string elementName, ExchConfigItem cfgItem, int level, bool allDetails)
        {
            // Reused for each child item. valueObject and ObjectIsNull are reset at the top of
            // every iteration, so nothing leaks from one item to the next.
            object valueObject;
            bool ObjectIsNull;
            StringBuilder xmlResult = new StringBuilder();

            // Each configured child produces one indented element line, or several lines for
            // nested content. An EPropertyNotFound for one item is logged and only that item is
            // skipped. Any other exception leaves the method.
            for (int iCurrentExchObjectItem = 0; iCurrentExchObjectItem < cfgItem.ChildItems.Length; iCurrentExchObjectItem++)
            {
                try
                {
                    valueObject = null;
                    bool cont = true;
                    ObjectIsNull = false;
                    // The child config supplies the property name, its own child items for nested
                    // output, and the Protection level used for encryption below.
                    ExchConfigItem cfgChildItem = cfgItem.ChildItems[iCurrentExchObjectItem];
                    //pokud je to definice jednoduchého elementu vlastnosti bez potomku (rekurze pri vice vnorenych properties)
                    if (cfgChildItem.ChildItems.Length == 0 && PropertyISObjectBase(cfgChildItem.Property))
                    {
                        bool isobjectloaded = false;
                        //.uid property, no need to load child object from DB
                        valueObject = CreateISObject(cfgItem.ChildItems[iCurrentExchObjectItem].Property, out ObjectIsNull);
                        // The item counts as handled when an object came back, or when the flag
                        // reports a null reference. External XML is tried only when both are
                        // false.
                        isobjectloaded = valueObject != null || (valueObject == null & ObjectIsNull);
                        if (!isobjectloaded)
                        {
                            // Non-empty external text is inserted verbatim at this level's
                            // indentation and replaces the normal element, because cont becomes
                            // false. Empty text falls through to GetValue.
                            string externalXml = getExternalXmlStr(cfgItem.ChildItems[iCurrentExchObjectItem].Property);
                            if (!String.IsNullOrEmpty(externalXml))
                            {
                                xmlResult.Append(new string(' ', 2 * level));
                                xmlResult.Append(externalXml);
                                if (!externalXml.EndsWith("\n")) xmlResult.Append("\r\n");
                                cont = false;
                            }
                        }
                    }
                    // cont is false only when external XML has already been written for this item.
                    if (cont)
                    {
                        // Three states: null means not known yet, and the line-break check is done
                        // on the text at the end; true or false means an earlier branch has
                        // decided whether a CRLF is still needed.
                        bool? endsWithEOL = null;
                        // When the flag marked a null reference, valueObject stays null, and the
                        // item is written as an empty element such as "<CURRENCY />".
                        if (valueObject == null && !ObjectIsNull)
                        { //nastavíme jako hodnotu Value, následující kód metody provede diferenciaci a reprezentaci podle typu
                            valueObject = GetValue(cfgChildItem.Property);
                        }

                        string childNodeXml = String.Empty;
                        // The property name is upper-cased to form the tag, so "Name" becomes
                        // "NAME".
                        string childNodeName = cfgChildItem.Property.ToUpper();
                        bool closedInElement = false;
                        bool isEncrypted = false;
                        // A value that IsNull rejects leaves childNodeXml empty, which later gives
                        // a self-closing tag.
                        if (!IsNull(valueObject))
                        {
                            //pokud je to kolekce
                            if (valueObject is BasicCollection)
                            {
                                // Collection output is not closed in an element, so it is wrapped
                                // in the property tag below.
                                childNodeXml = (valueObject as BasicCollection).ToXmlStr(cfgChildItem, level + 1);
                            }
                            //handling pro ColumnCorrespond, XSLTTransformation nebo EnhColumnCorrespond
                            else if (valueObject is EnhInshopCollection)
                            {
                                // The collection writes into a real XmlElement named after the
                                // property. Its OuterXml already contains both tags, so
                                // closedInElement stops a second wrapping. Its content is not
                                // indented like the rest of the text.
                                EnhInshopCollection col = valueObject as EnhInshopCollection;
                                XmlDocument doc = new XmlDocument();
                                XmlElement childnode = doc.CreateElement(childNodeName);
                                col.ToXml(childnode, cfgChildItem);
                                childNodeXml = childnode.OuterXml;
                                closedInElement = true;
                            }
                            else if (valueObject is BaseBusinessObject)
                            {
                                // The nested object writes its own element named after the
                                // property, one level deeper, so no outer wrapping is added. The
                                // trailing CRLF is guaranteed here, and endsWithEOL = true stops
                                // another one being added below.
                                closedInElement = true;
                                childNodeXml += (valueObject as BaseBusinessObject).ToXmlStr(childNodeName, cfgChildItem, level + 1, false);
                                if (!childNodeXml.EndsWith("\n")) childNodeXml = $"{childNodeXml}\r\n";
                                endsWithEOL = true;
                            }
                            else
                            {
                                // A protected value is encrypted from its ToString text whenever
                                // exchange encryption is on, and the escaping branch is then
                                // skipped for it. Any Protection other than None counts as
                                // protected.
                                if (valueObject != null && _BusinessCore.IsExchangeEncryption && cfgChildItem.Protection != ProtectionLevel.None)
                                {
                                    string openText = valueObject.ToString();
                                    // The ciphertext replaces the value and is then formatted like
                                    // any other scalar.
                                    string closedText = AesEncryption.Encrypt(openText, _BusinessCore.ExchangeEncryptionKey);
                                    valueObject = closedText;
                                    isEncrypted = true;
                                }
                                else if (valueObject != null && valueObject is String)
                                {
                                    string originalString = valueObject.ToString();
                                    // Invalid XML characters are removed first. The ampersand is
                                    // then replaced before the angle brackets so that the entities
                                    // just produced are not escaped twice. For example, a<b&c
                                    // becomes a&lt;b&amp;c.
                                    string fixedStr = StringUtils.RemoveInvalidXmlChars(originalString).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                                    valueObject = fixedStr;
                                }
                                //funkcí Format odstraníme prázdná místa na záčátku a konci a zabráníme styku Property.Open tag se znakem '<'
                                childNodeXml += Quaretix.InShop.Misc.Xml.XmlFormatter.Format(valueObject);
                            }                            
                        }
                        //vytvoření uzavřené Property
                        if (!closedInElement)
                        {
                            // Wraps scalar values and collection output in the property tag.
                            string childNodeXmlTmp = "<" + childNodeName;
                            if (isEncrypted)
                            { //pokud je to šifrovaný node, přidáme pro užavřený element indikátor se šiforvaným obsahem
                                // SetSimpleProperty reads this attribute on import to decide
                                // whether to decrypt.
                                childNodeXmlTmp += " encrypted=\"true\"";
                            }
                            if (!String.IsNullOrEmpty(childNodeXml))
                            {
                                childNodeXml = $"{childNodeXmlTmp}>{childNodeXml}";

                                // Collection output usually ends with a line break, while scalar
                                // text does not, so the text is checked only when no branch has
                                // decided.
                                if (!endsWithEOL.HasValue)
                                    endsWithEOL = childNodeXml.EndsWith("\n");

                                // Multi-line content gets its closing tag indented to line up with
                                // the opening tag. For a scalar at level 1 the result is
                                // "<NAME>abc</NAME>" on one line.
                                if (endsWithEOL.Value)
                                    childNodeXml += new String(' ', 2 * level);

                                childNodeXml = childNodeXml + $"</{childNodeName}>";
                            }
                            else childNodeXml = childNodeXmlTmp + " />";

                            // A wrapped element never ends with a line break, so false makes the
                            // code below append a CRLF after it.
                            endsWithEOL = false;
                        }

                        // Example at level 2: "    <NAME>abc</NAME>".
                        string valueStr = new String(' ', 2 * level) + childNodeXml;
                        // The first child starts on its own line after the parent's ">";
                        // ToXmlStrAsync relies on this leading CRLF.
                        if (xmlResult.Length == 0 && !String.IsNullOrEmpty(valueStr)) xmlResult.Append("\r\n");
                        xmlResult.Append(valueStr);
                        // Still null only for the EnhInshopCollection case, where the text is
                        // checked directly.
                        if (!endsWithEOL.HasValue)
                            endsWithEOL = valueStr.EndsWith("\n");

                        if (!endsWithEOL.Value)
                            xmlResult.Append("\r\n");

                        endsWithEOL = null;
                    }
                }
                catch (Quaretix.InShop.Misc.Exceptions.EPropertyNotFound pnf)
                {
                    // A missing property is logged with 5 as the second argument, and the loop
                    // goes on with the next item, so the output simply lacks that element.
                    _BusinessCore.MicroCore.WriteError(pnf, 5);
                }
            }//for

            return xmlResult.ToString();
        }

        /// <summary>
        /// Same steps as ToStrInnerXml. The difference is that external XML lookup, collection and
        /// nested-object serialization, and error logging are awaited.
        /// </summary>
        protected virtual async Task<string> ToStrInnerXmlAsync(string elementName, ExchConfigItem cfgItem, int level, bool allDetails)
        {
            bool ObjectIsNull;
            StringBuilder innerXmlBuilder = new StringBuilder();

            for (int iCurrentExchObjectItem = 0; iCurrentExchObjectItem < cfgItem.ChildItems.Length; iCurrentExchObjectItem++)
            {
                try
                {
                    object valueObject = null;
                    bool cont = true;
                    ObjectIsNull = false;
                    // Protection, Property and ChildItems from this config item drive every branch
                    // below.
                    ExchConfigItem cfgChildItem = cfgItem.ChildItems[iCurrentExchObjectItem];
                    //pokud je to definice jednoduchého elementu vlastnosti bez potomku (rekurze pri vice vnorenych properties)
                    if (cfgChildItem.ChildItems.Length == 0 && PropertyISObjectBase(cfgChildItem.Property))
                    {
                        bool isobjectloaded = false;
                        //.uid property, no need to load child object from DB
                        valueObject = CreateISObject(cfgItem.ChildItems[iCurrentExchObjectItem].Property, out ObjectIsNull);
                        // A null result together with a set out flag means the reference is
                        // settled as null, and no external lookup is needed.
                        isobjectloaded = valueObject != null || (valueObject == null & ObjectIsNull);
                        if (!isobjectloaded)
                        {
                            // Non-empty external text replaces the normal element for this item,
                            // and cont becomes false.
                            string externalXml = await getExternalXmlStrAsync(cfgItem.ChildItems[iCurrentExchObjectItem].Property);
                            if (!String.IsNullOrEmpty(externalXml))
                            {
                                innerXmlBuilder.Append(new string(' ', 2 * level));
                                innerXmlBuilder.Append(externalXml);
                                if (!externalXml.EndsWith("\n")) innerXmlBuilder.Append("\r\n");
                                cont = false;
                            }
                        }
                    }
                    if (cont)
                    {
                        bool? endsWithEOL = null;
                        // When the flag marked a null reference, the value stays null and a
                        // self-closing element follows.
                        if (valueObject == null && !ObjectIsNull)
                        { //nastavíme jako hodnotu Value, následující kód metody provede diferenciaci a reprezentaci podle typu
                            valueObject = GetValue(cfgChildItem.Property);
                        }

                        string childNodeXml = String.Empty;
                        string childNodeName = cfgChildItem.Property.ToUpper();
                        bool closedInElement = false;
                        bool isEncrypted = false;
                        if (!IsNull(valueObject))
                        {
                            //pokud je to kolekce
                            if (valueObject is BasicCollection)
                            {
                                // The collection renders its items one level deeper. The result is
                                // wrapped in the property tag further down.
                                childNodeXml = await (valueObject as BasicCollection).ToXmlStrAsync(cfgChildItem, level + 1);
                            }
                            //handling pro ColumnCorrespond, XSLTTransformation nebo EnhColumnCorrespond
                            else if (valueObject is EnhInshopCollection)
                            {
                                EnhInshopCollection col = valueObject as EnhInshopCollection;
                                XmlDocument doc = new XmlDocument();
                                XmlElement childnode = doc.CreateElement(childNodeName);
                                // The element's OuterXml already holds the open and close tags, so
                                // closedInElement skips the wrapping.
                                col.ToXml(childnode, cfgChildItem);
                                childNodeXml = childnode.OuterXml;
                                closedInElement = true;
                            }
                            else if (valueObject is BaseBusinessObject)
                            {
                                closedInElement = true;
                                // Recursive call: the nested object writes its own tag named after
                                // the property, and its children are written at level + 2.
                                childNodeXml += await (valueObject as BaseBusinessObject).ToXmlStrAsync(childNodeName, cfgChildItem, level + 1, false);
                                if (!childNodeXml.EndsWith("\n")) childNodeXml = $"{childNodeXml}\r\n";
                                endsWithEOL = true;
                            }
                            else
                            {
                                // Encrypted text skips the escaping below and is marked with the
                                // encrypted attribute.
                                if (valueObject != null && _BusinessCore.IsExchangeEncryption && cfgChildItem.Protection != ProtectionLevel.None)
                                {
                                    string openText = valueObject.ToString();
                                    string closedText = AesEncryption.Encrypt(openText, _BusinessCore.ExchangeEncryptionKey);
                                    valueObject = closedText;
                                    isEncrypted = true;
                                }
                                else if (valueObject != null && valueObject is String)
                                {
                                    string originalString = valueObject.ToString();
                                    // Only &, < and > are replaced, with & first. Quotes are left
                                    // as they are, because the text becomes element content.
                                    string fixedStr = StringUtils.RemoveInvalidXmlChars(originalString).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                                    valueObject = fixedStr;
                                }
                                //funkcí Format odstraníme prázdná místa na záčátku a konci a zabráníme styku Property.Open tag se znakem '<'
                                childNodeXml += Quaretix.InShop.Misc.Xml.XmlFormatter.Format(valueObject);
                            }
                        }
                        //vytvoření uzavřené Property
                        if (!closedInElement)
                        {
                            string childNodeXmlTmp = "<" + childNodeName;
                            if (isEncrypted)
                            { //pokud je to šifrovaný node, přidáme pro užavřený element indikátor se šiforvaným obsahem
                                childNodeXmlTmp += " encrypted=\"true\"";
                            }
                            if (!String.IsNullOrEmpty(childNodeXml))
                            {
                                // For example, "<NAME" and "abc" give "<NAME>abc", and the closing
                                // tag is added next.
                                childNodeXml = $"{childNodeXmlTmp}>{childNodeXml}";

                                if (!endsWithEOL.HasValue)
                                    endsWithEOL = childNodeXml.EndsWith("\n");

                                // Only multi-line content gets an indented closing tag.
                                if (endsWithEOL.Value)
                                    childNodeXml += new String(' ', 2 * level);

                                childNodeXml = childNodeXml + $"</{childNodeName}>";
                            }
                            else childNodeXml = childNodeXmlTmp + " />";

                            // Forces a CRLF after the wrapped element.
                            endsWithEOL = false;
                        }

                        // Every child element line is indented by 2 * level spaces.
                        string childXml = new string(' ', 2 * level) + childNodeXml;
                        // The first non-empty child is preceded by CRLF, so it begins on a new
                        // line after the parent's opening tag.
                        if (innerXmlBuilder.Length == 0 && !String.IsNullOrEmpty(childXml))
                            innerXmlBuilder.Append("\r\n");
                        innerXmlBuilder.Append(childXml);

                        if (!endsWithEOL.HasValue)
                            endsWithEOL = childXml.EndsWith("\n");

                        // Exactly one line break ends each child. Nested objects already carry
                        // their own, and endsWithEOL is true for them.
                        if (!endsWithEOL.Value)
                            innerXmlBuilder.Append("\r\n");

                        endsWithEOL = null;
                    }
                }
                catch (Quaretix.InShop.Misc.Exceptions.EPropertyNotFound pnf)
                {
                    // The error is logged and only this item is skipped.
                    await _BusinessCore.MicroCore.WriteErrorAsync(pnf, 5);
                }
            }//for

            return innerXmlBuilder.ToString();
        }

        #endregion Metody pro IExchItem

        #region Metody pro BaseBusinessObject
        /// <summary>
        /// Imports one scalar property from a node's inner text. The steps run in order: trim,
        /// decrypt, validate, convert, assign. Decryption comes before the validation method, so
        /// that method sees plain text. Nothing happens when pInfo is null or CanWriteInProperty
        /// refuses it.
        /// </summary>
        private void SetSimpleProperty(XmlNode node, PropertyInfo pInfo)
        {
            if (pInfo != null && CanWriteInProperty(pInfo))
            {
                object propertyValue = null;
                try
                {
                    // This is the text of the node and all its descendants.
                    string value = node.InnerText;

                    // Only non-string targets are trimmed: " 12 " becomes "12" for an int, but a
                    // string property keeps " 12 ".
                    if (pInfo.PropertyType != typeof(String) && value != null)
                        value = value.Trim();

                    // The encrypted attribute is read only while exchange encryption is enabled.
                    // Otherwise the text is converted as it arrives.
                    if (_BusinessCore.IsExchangeEncryption)
                    {
                        // A missing attribute converts to the default false.
                        bool encrypted = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(node, "encrypted"), false);
                        if (encrypted)
                        {//node je šifrovaný
                            // The missing key is reported before any decryption is attempted. This
                            // exception is not a FormatException, so it is not rewrapped below.
                            if (_BusinessCore.ExchangeEncryptionKey == null) throw new EDataEncryptionError("Nelze importovat šifrovaná data, není k dispozici šifrovací klíč!");
                            string plainTxt = AesEncryption.Decrypt(value, _BusinessCore.ExchangeEncryptionKey);
                            value = plainTxt;
                        }
                    }

                    bool isValueInMethod = false;
                    // An ExchangeAttrs attribute can name a validation method on the concrete
                    // type. The method is looked up by name only, and it is invoked with a single
                    // string argument.
                    ExchangeAttrs pInfoAttributes = pInfo.GetCustomAttribute<ExchangeAttrs>();
                    if (pInfoAttributes != null && !string.IsNullOrEmpty(pInfoAttributes.ValidationMethod))
                    { // pokud má atribut metodu použije ji
                        try
                        {
                            // GetMethod(string) finds only public methods, and it throws when the
                            // name is overloaded. That exception is swallowed by the catch below,
                            // and plain conversion is used.
                            MethodInfo validateMethod = GetType().GetMethod(pInfoAttributes.ValidationMethod);
                            if (validateMethod != null)
                            { //pokud metoda neexistuje, necháme default
                                // When the method returns the property's exact type, its result is
                                // the final value. Any other return type is treated as corrected
                                // text: a null result becomes an empty string, which then goes
                                // through normal conversion.
                                if (validateMethod.ReturnType == pInfo.PropertyType)
                                { //metoda vrací hodnotu odpovídající property
                                    propertyValue = validateMethod.Invoke(this, new object[] { value });
                                    isValueInMethod = true;
                                }
                                else
                                { //metoda vrací jen korigovanou string hodnotu, projde regulérní konverzí
                                    object validatedStringValue = validateMethod.Invoke(this, new object[] { value });
                                    if (validatedStringValue != null)
                                        value = validatedStringValue.ToString();
                                    else value = string.Empty;
                                }
                            }
                        }
                        catch (Exception) { } //pokud nelze nastavit hodnotu v provalidační metodě, necháme default metodu v plnou sílu
                    }
                    // Also reached when the validation method threw, because isValueInMethod is
                    // set only after a successful call.
                    if (!isValueInMethod)
                        propertyValue = StaticFunctions.ConvertValueFromString(value, pInfo.PropertyType);
                    // All imported values are assigned through SetPInfoValue.
                    SetPInfoValue(pInfo, this, propertyValue, null);
                }
                catch (FormatException fex)
                {
                    // The message quotes the raw node text, before trimming and decryption,
                    // together with the property and type names. The original FormatException is
                    // kept as the inner exception.
                    string msg = string.Format("Chyba při konverzi hodnoty '{0}' vlastnosti '{1}' objektu '{2}'", node.InnerText, pInfo.Name, GetType().Name);
                    throw new FormatException(msg, fex);
                }
            }
        } // SetSimpleProperty


        /// <summary>
        /// Same conversion path for a value that is already a string. This overload has no
        /// encrypted-attribute check and no decryption step.
        /// </summary>
        private void SetSimpleProperty(string value, PropertyInfo pInfo)
        {
            if (pInfo != null && CanWriteInProperty(pInfo))
            {
                object propertyValue = null;
                try
                {
                    // Whitespace is kept for string properties; other types are trimmed before
                    // conversion.
                    if (pInfo.PropertyType != typeof(String) && value != null)
                        value = value.Trim();

                    bool isValueInMethod = false;
                    ExchangeAttrs pInfoAttributes = pInfo.GetCustomAttribute<ExchangeAttrs>();
                    // Validation works as in the node overload: either a typed result is returned,
                    // or corrected text is converted normally.
                    if (pInfoAttributes != null && !string.IsNullOrEmpty(pInfoAttributes.ValidationMethod))
                    { // pokud má atribut metodu použije ji
                        try
                        {
                            MethodInfo validateMethod = GetType().GetMethod(pInfoAttributes.ValidationMethod);
                            if (validateMethod != null)
                            { //pokud metoda neexistuje, necháme default
                                if (validateMethod.ReturnType == pInfo.PropertyType)
                                { //metoda vrací hodnotu odpovídající property
                                    propertyValue = validateMethod.Invoke(this, new object[] { value });
                                    isValueInMethod = true;
                                }
                                else
                                { //metoda vrací jen korigovanou string hodnotu, projde regulérní konverzí
                                    object validatedStringValue = validateMethod.Invoke(this, new object[] { value });
                                    if (validatedStringValue != null)
                                        value = validatedStringValue.ToString();
                                    else value = string.Empty;
                                }
                            }
                        }
                        catch (Exception) { } //pokud nelze nastavit hodnotu v provalidační metodě, necháme default metodu v plnou sílu
                    }
                    // Also the fallback when the validation method failed or was not found.
                    if (!isValueInMethod)
                        propertyValue = StaticFunctions.ConvertValueFromString(value, pInfo.PropertyType);
                    SetPInfoValue(pInfo, this, propertyValue, null);
                }
                catch (FormatException fex)
                {
                    // Unlike the node overload, the message shows the value after trimming and
                    // after any validation-method rewrite.
                    string msg = string.Format("Chyba při konverzi hodnoty '{0}' vlastnosti '{1}' objektu '{2}'", value, pInfo.Name, GetType().Name);
                    throw new FormatException(msg, fex);
                }
            }
        } // SetSimpleProperty

        /// <summary>
        /// Získá UID ze zadaného uzlu, pokud není najde vrací prádný řetězec
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static string GetIdentity(XmlNode node)
        {
            // node must be an element, because XmlNode.Attributes is null for other node kinds. A
            // node that has attributes but no UniqueID also yields String.Empty.
            if (node.Attributes.Count > 0)
            {
                XmlNode uid = node.Attributes.GetNamedItem("UniqueID");
                return uid != null ? uid.Value : String.Empty;
            }
            else return String.Empty;
        }

        /// <summary>
        /// Resolves a reference property from a node identified by its UniqueID attribute. A node
        /// without children is a bare reference; a node with children carries the object's values
        /// inline. When the current value already has that ExternalID (compared without case), it
        /// is kept: a bare reference needs no reload, and inline values are loaded into the
        /// existing object. Otherwise a new object is taken from the container cache or
        /// constructed, filled from the node, and assigned.
        /// </summary>
        private void SetISObjectProperty(XmlNode node, PropertyInfo pInfo, ExchConfigItem exchConfigItem)
        {
            ISObjectBase propertyValue = null;
            ISObjectBase cachedobject = null;
            // A missing UniqueID attribute means a null reference.
            string uid = GetIdentity(node);
            if (uid == string.Empty || uid == null)
            {
                // The empty-id path checks only pInfo.CanWrite, not CanWriteInProperty.
                if (pInfo.CanWrite)
                    pInfo.SetValue(this, null);
                return;
            }

            bool uidChanged = false;
            //detekce jestli se zmenilo uid properti objektu, pokud se nezmenilo nebude se znovu donacitat

            if (node.ChildNodes.Count == 0)
            {
                bool isobjectloaded = false;
                // The out flag set with a null result means the reference is settled as null. That
                // case falls to the else branch, where uidChanged becomes true.
                ISObject objloaded = CreateISObject(pInfo.Name, out isobjectloaded);
                // Nothing was produced here, so the current property value is used for the
                // comparison instead.
                if (objloaded == null && !isobjectloaded)
                {
                    //pokud je uid obsaženo a je nastaveno na nové hodnoty, ale uzel nemá podřízené hodnoty může se jednat o objekt (property)
                    //které mohou připadat z containeru tím pádem je implicitně vyplněn jeho .isobject atribut uid tudíž nesedí, ale nemusí se donačítat z Databáze,
                    //protože nabývá již defaultní hodnoty
                    propertyValue = (ISObjectBase)(pInfo.GetValue(this));
                    if (propertyValue != null)
                    {
                        bool storeToCache = false;
                        // An unassigned value can still have a cached counterpart under its
                        // primary key, stored with the "id" kind. An assigned cached instance
                        // replaces the local value for the comparison only; the property is not
                        // reassigned in this branch.
                        if (!propertyValue.ISObjectAssigned //pokud je to null Property == výchozí primární klíč nula, je možné, že je objekt uložen v cache a podle ID jej lze zpřístupnit
                        && _BusinessCore.ISObjectCachingEnabled
                        && pInfo != null && IsCacheableISObject(pInfo.PropertyType))
                        {
                            ISObjectBase cachedPropertyValue = (ISObjectBase)_BusinessCore.GetObjectFromContainer(propertyValue.PrimaryKey.ToString(), "id", pInfo.PropertyType);
                            // The local value is stored when the cache has no assigned entry, so
                            // later lookups under the same primary key find it.
                            storeToCache = cachedPropertyValue == null || !cachedPropertyValue.ISObjectAssigned;
                            if (cachedPropertyValue != null && cachedPropertyValue.ISObjectAssigned)
                                propertyValue = cachedPropertyValue;
                        }
                        // Case-insensitive comparison: an ExternalID "abc" and a node uid "ABC"
                        // count as unchanged, so nothing is reloaded.
                        uidChanged = String.Compare(propertyValue.ISObject.ExternalID, uid, true) != 0;

                        if (storeToCache && _BusinessCore.ISObjectCachingEnabled)
                        {
                            // The key is the primary key text with the "id" kind, separate from
                            // the "uid" entries used further down.
                            _BusinessCore.AddObjectToContainer(propertyValue.PrimaryKey.ToString(), "id", propertyValue.GetType(), propertyValue);
                        }
                    }
                    else uidChanged = true;
                }
                else
                {
                    // A different ExternalID, or no object at all, means the reference must be
                    // rebuilt.
                    uidChanged = (objloaded != null && String.Compare(objloaded.ExternalID, uid, true) != 0) || objloaded == null;
                }
            }
            else
            {
                //pokud se jedna o vlastní objekt, nepotřebuje pro naplnění dohledávat v databázi jej apod. stačí jej pouze aktualizovat z xml node.
                propertyValue = (ISObjectBase)(pInfo.GetValue(this));
                // An inline object with the same id is updated in place, so the existing instance
                // and any references to it are kept.
                if (propertyValue != null && string.Compare(propertyValue.ISObject.ExternalID, uid, true) == 0)
                {
                    propertyValue.LoadFromXml((XmlElement)node, exchConfigItem);
                }
                else uidChanged = true;
            }
            if (uidChanged)
            {//uzel jej nějakým způsobem specifikuje, nebo je node prázdný element (def reprezentace NULL)                        
                // When the property cannot be written, a changed reference is ignored.
                if (CanWriteInProperty(pInfo))
                {
                    bool storeToCache = false;
                    // Only bare references use the cache, keyed by uid with the "uid" kind. Inline
                    // nodes always get a freshly constructed object.
                    if (_BusinessCore.ISObjectCachingEnabled && IsCacheableISObject(pInfo.PropertyType))
                    {
                        if (node.ChildNodes.Count == 0)
                        {
                            storeToCache = true;
                            cachedobject = (ISObjectBase)_BusinessCore.GetObjectFromContainer(uid, "uid", pInfo.PropertyType);
                        }
                    }

                    object[] parameters;
                    // The property type needs a public constructor taking the core, the uid, the
                    // nest id and a bool. The bool is true for a bare reference and false for an
                    // inline node.
                    if (node.ChildNodes.Count == 0)
                        parameters = new object[] { _BusinessCore, uid, _BusinessCore.UserSession.UserNest.IDNest, true };
                    else
                        parameters = new object[] { _BusinessCore, uid, _BusinessCore.UserSession.UserNest.IDNest, false };

                    try
                    {
                        //pokud je uzel prazdný pokusíme se donačíst objekt z databáze jinak vytvoříme v collection dummyISObject
                        if (cachedobject == null)
                        {
                            // Constructor exceptions arrive wrapped in TargetInvocationException,
                            // which is why the inner exception is checked below.
                            cachedobject = (ISObjectBase)Activator.CreateInstance(pInfo.PropertyType, parameters);
                            // Only a successfully constructed object is added to the cache.
                            if (storeToCache)
                                _BusinessCore.AddObjectToContainer(uid, "uid", pInfo.PropertyType, cachedobject);
                        }
                    }
                    catch (Exception ex)
                    {
                        Exception baseException = ex;
                        if (ex.InnerException != null)
                            baseException = ex.InnerException;

                        // A missing database item turns into a null reference rather than an
                        // error. Any other failure is rethrown.
                        if (baseException is EdbItmNotExists)
                        {
                            cachedobject = null;
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                    // An inline node's values are loaded only when an object exists. A null object
                    // is assigned as is.
                    if (node.ChildNodes.Count > 0 && cachedobject != null)
                    {
                        if (cachedobject.GetTotalSaveState() == EnumSaveState.INSERTED)
                            cachedobject.PrefillValues(); //předvyplnění property, které jsou null vyplněny defaultní hodnotou. Nastavíme až zde aby se nám to nedonačítalo v contruktoru a ukládal rovnou na server při působení

                        //pokud se nacházíme v načtené aktualizační kolekci není uložení objektu adekvátní, stav objektu může být INSERTED a objekt v objektu kolekce bude v inneru volat aktualizaci
                        //po donačtení všech vlastností objektu
                        bool canSaveFromParent = cachedobject.CanSaveInLoadFromXml(this);
                        //musíme předat informaci uložení do parametru LoadFromXml - přesun továrních čísel na doklad IsNotInTransaction
                        cachedobject.LoadFromXml((XmlElement)node, false, canSaveFromParent, exchConfigItem);
                    }

                    try
                    {
                        // A setter exception arrives wrapped in TargetInvocationException,
                        // possibly nested twice.
                        SetPInfoValue(pInfo, this, cachedobject, null);
                    }
                    catch (System.Reflection.TargetInvocationException tia)
                    {
                        // Adds the unresolved uid to the exception's Data under "<TypeName>.uid",
                        // for example "Currency.uid", and then rethrows with the original stack.
                        if (tia.InnerException is ArgumentNullException || (tia.InnerException is TargetInvocationException && tia.InnerException.InnerException is ArgumentNullException))
                        {
                            if (!string.IsNullOrEmpty(uid) && cachedobject == null)
                                tia.Data[pInfo.PropertyType.Name + ".uid"] = uid;
                        }
                        throw;
                    }
                    catch (ArgumentNullException ane)
                    {
                        // Same tagging for an ArgumentNullException that arrives unwrapped. The
                        // Data entry is added only when no object was resolved.
                        if (!string.IsNullOrEmpty(uid) && cachedobject == null)
                            ane.Data[pInfo.PropertyType.Name + ".uid"] = uid;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A configured CacheableISObjects array decides on its own, by exact type match, so
        /// subclasses are not matched. For example, an array holding only Currency makes Country
        /// non-cacheable, although Country is in the fixed list. Without the array, only subclasses
        /// of ISObjectBase that appear in the nine-type list below are cacheable.
        /// </summary>
        public bool IsCacheableISObject(Type type)
        {
            if (_BusinessCore.CacheableISObjects != null)
            {
                // Array.IndexOf compares Type objects by equality, so derived types do not match
                // an entry.
                int ci = Array.IndexOf(_BusinessCore.CacheableISObjects, type);
                return ci != -1;
            }
            else
                if (type.IsSubclassOf(typeof(ISObjectBase)))
            {
                bool autoCacheISObject;
                autoCacheISObject = type == typeof(Level);
                autoCacheISObject = autoCacheISObject || type == typeof(Manufacturer);
                autoCacheISObject = autoCacheISObject || type == typeof(PriceList);
                autoCacheISObject = autoCacheISObject || type == typeof(Currency);
                autoCacheISObject = autoCacheISObject || type == typeof(Language);
                autoCacheISObject = autoCacheISObject || type == typeof(VATRate);
                autoCacheISObject = autoCacheISObject || type == typeof(Property);
                autoCacheISObject = autoCacheISObject || type == typeof(Supplier);
                autoCacheISObject = autoCacheISObject || type == typeof(Country);
                return autoCacheISObject;
            }
            else return false;
        }

        /// <summary>
        /// The index argument is null for ordinary, non-indexed properties.
        /// </summary>
        private void SetPInfoValue(PropertyInfo pInfo, object target, object value, object[] index)
        {
            pInfo.SetValue(target, value, index);
        }

        /// <summary>
        /// Reads the first ExchangeAttrs on the property, including inherited ones. It returns
        /// ParentPropInItem and passes OwnerPropertyInOwner back through the ref argument. With no
        /// attribute, it returns an empty string and leaves the ref value unchanged.
        /// </summary>
        private string GetPropertyForParentInItem(PropertyInfo pInfo, ref string ownerPropertyInOwner)
        {
            string parentProperty = string.Empty;
            object[] attributes = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), true);
            if (attributes.Length > 0)
            {
                parentProperty = (attributes[0] as ExchangeAttrs).ParentPropInItem;
                ownerPropertyInOwner = (attributes[0] as ExchangeAttrs).OwnerPropertyInOwner;
            }
            return parentProperty;
        }

        /// <summary>
        /// Převádí reprezentaci objektu zadanou v XML a podle ExchConfigItem instance jí importuje do sebe.
        /// </summary>
        /// <param name="element">
        /// XmlElement reprezentující objekt ISObjectBase.
        /// </param>
        public void LoadFromXml(XmlElement element, ExchConfigItem exchConfigItem)
        {
            // A null element leaves the object unchanged. Otherwise the call goes to the
            // three-argument overload with false as the extra flag.
            if (element == null) return;
            LoadFromXml(element, false, exchConfigItem);
        }

        /// <summary>
        /// Async counterpart: a null element is ignored, and the overload is awaited with false as
        /// the extra flag.
        /// </summary>
        public async Task LoadFromXmlAsync(XmlElement element, ExchConfigItem exchConfigItem)
        {
            if (element == null) return;
            await LoadFromXmlAsync(element, false, exchConfigItem);
        }
        #endregion Metody pro BaseBusinessObject
    }//ze třídy BaseBusinessObject
}//jmeSpace
