/*
 * Copies the child elements of an XML element onto a business object's properties, treating each
 * child's name as a property name. An optional ExchConfigItem decides, node by node, whether a
 * value may be set. Each node is handled according to its property's type: indexed accessors, the
 * two collection kinds, ISObjectBase links, nested business objects, or simple values. Collections
 * go through a pair of helpers: the outer one fetches or creates the collection, the inner one
 * narrows it by keys and hands the node to the collection's own LoadFromXml. After the loop,
 * config children that carry defaults and had no node in the XML get their default values. The
 * async methods follow the same path, and errors are rewrapped with the node name at each level.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Quaretix.InShop.Modules;
    using Quaretix.InShop.Misc.General;
    using System.Xml;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Základní třída která všechny ostaní třídy přímo dědí v horní polovině objektování
    /// </summary>
    public partial class BaseBusinessObject : IInShopItem
    {
        #region IXmlSerializable Members

        /// <summary>
        /// Walks the element's child nodes once, in document order, and resolves each one to a
        /// property of this object, optionally with a config item for that property. IsBind is
        /// passed on to collection and ISObject loads; it also lets a BindCollection attribute mark
        /// a collection as manually filled. When the loop has finished, default values are applied
        /// to config children that no node matched. The first failing node stops the load, so
        /// properties set before it keep their new values.
        /// </summary>
        public virtual void LoadFromXml(System.Xml.XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
        {
            // Called once, before any property is read or written from the XML.
            this.PrepareForUpdate();

            PropertyInfo pInfo;

            ExchConfigItem childExchConfigItem = null;
            // Holds a private copy of the config's ChildsWithDefault list, so that removing
            // matched items below leaves the config itself unchanged. The items still in it after
            // the loop are the ones that receive defaults.
            List<ExchConfigItem> defaultExchItems = null;
            // When set, a node whose property has no config child is skipped. With no config item
            // at all this stays false, so every node is loaded.
            bool defaultIsDisabled = false;

            if (exchConfigItem != null)
                defaultIsDisabled = exchConfigItem.DefaultDisabled;

            // The copy is made only when a config item exists and it has at least one child with a
            // default; otherwise defaultExchItems stays null and the default pass at the end does
            // nothing.
            if (exchConfigItem != null)
                if (exchConfigItem.ChildsWithDefault != null)
                    if (exchConfigItem.ChildsWithDefault.Count > 0)
                    {
                        defaultExchItems = new List<ExchConfigItem>();

                        defaultExchItems.AddRange(exchConfigItem.ChildsWithDefault);
                    }

            // Only comment and whitespace nodes are skipped. Any other non-element child, such as
            // mixed text, is looked up as a property under its node name (for example #text).
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                //bypass xml whitespace and comment, for support of indentation on for xml
                if (element.ChildNodes[i].NodeType == XmlNodeType.Comment || element.ChildNodes[i].NodeType == XmlNodeType.Whitespace)
                    continue;


                XmlNode subNode = element.ChildNodes[i];

                // Everything inside this try, including the EPropertyNodDefined thrown below,
                // reaches the catch at the end and is rethrown as a plain Exception prefixed with
                // the node name. The original exception stays available as the InnerException.
                try
                {
                    //
                    // Umožňuje se zadat indexovanou property vícekrát za sebou (tzn. '..-0', '..-1', ...). V takovém případě to znamená,
                    // že se této prorperty nastaví více hodnot (pro různé indexy )
                    //
                    string propertyName = subNode.Name;
                    // Stays empty unless the node name carries a dash suffix. In that case the
                    // index can also come from an attribute further down.
                    string strIndex = string.Empty;

                    pInfo = GetPropertyInfo(propertyName);

                    // The full name is tried first, so a property whose real name contains a dash
                    // still matches directly. Otherwise the text is split at the first dash:
                    // "Price-2" becomes property "Price" with index "2", and "A-B-1" becomes
                    // property "A" with index "B-1".
                    if (pInfo == null && propertyName.Contains("-"))
                    {
                        int dashPos = propertyName.IndexOf('-');
                        strIndex = propertyName.Substring(dashPos + 1);
                        propertyName = propertyName.Substring(0, dashPos);

                        pInfo = GetPropertyInfo(propertyName);
                    }

                    // The exception records the node name as written, including any dash suffix,
                    // not the shortened property name.
                    if (pInfo == null)
                    {
                        EPropertyNodDefined ex = new EPropertyNodDefined();
                        ex.Data.Add("PropertyName", subNode.Name);
                        ex.Data.Add("ObjectName", this.GetType().ToString());

                        throw ex;
                    }

                    bool isValueEncrypted = false;
                    // A missing or unparsable encrypted attribute counts as false.
                    isValueEncrypted = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(subNode, "encrypted"), false);

                    // Only the check for availability happens here. Nothing in this method
                    // decrypts the value.
                    if (!_BusinessCore.IsExchangeEncryption && isValueEncrypted)
                        throw new EDataEncryptionError("Nelze importovat šifrovaná data, není k dispozici šifrovací klíč!");

                    // Whitespace-only text counts as empty. getXmlCanSetPropertyValue receives
                    // this flag, so the config can treat empty values differently from filled
                    // ones.
                    bool isValueEmpty = subNode.InnerText == null || string.IsNullOrEmpty(subNode.InnerText.Trim());

                    bool cont = false;
                    // Reset for each node so that a config match from the previous node cannot
                    // carry over.
                    childExchConfigItem = null;

                    if (exchConfigItem != null)
                        childExchConfigItem = exchConfigItem.FindSubItem(pInfo.Name);

                    // cont decides whether the value is applied. With no matching config child it
                    // follows DefaultDisabled; with a match it is the result of
                    // getXmlCanSetPropertyValue. The EnhInshopCollection and indexed
                    // simple-accessor branches below do not read cont.
                    if (childExchConfigItem == null)
                    {
                        if (!defaultIsDisabled)
                            cont = true;
                    }
                    else
                    {
                        // A matched config child leaves the default list, so an explicit node
                        // always takes precedence over a configured default, even when cont turns
                        // out false.
                        if (defaultExchItems != null)
                            defaultExchItems.Remove(childExchConfigItem);

                        cont = this.getXmlCanSetPropertyValue(childExchConfigItem, isValueEmpty);
                    }

                    // The branches below are tested in order, so a type that implements one of the
                    // accessor interfaces is handled as an accessor, even if it also derives from
                    // a collection class.
                    Type propertyType = pInfo.PropertyType;

                    // DataChange(112012): accessors for indexed properties
                    if (typeof(IIndexedCollectionPropertyAccessor).IsAssignableFrom(propertyType))
                    {
                        // If the property value is null or does not implement the interface, the
                        // node is ignored without any error.
                        IIndexedCollectionPropertyAccessor accessor = pInfo.GetValue(this) as IIndexedCollectionPropertyAccessor;
                        // The index comes from the name suffix if there is one; otherwise it is
                        // read from the lowercase "index" attribute.
                        if (accessor != null)
                        {
                            // read the index
                            if (string.IsNullOrEmpty(strIndex))
                                strIndex = StaticFunctions.GetAttributeValue(subNode, "index");


                            // The accessor returns the collection filtered for this index together
                            // with the default values for its items. These defaults take the place
                            // of the attribute-based defaults used by the other collection path.
                            Tuple<BasicCollection, List<KeyValuePair<string, object>>> filteredCollectionByIndexWithDefaults = accessor.GetPropertyValue(strIndex);

                            List<KeyValuePair<string, object>> defValues = null;
                            BasicCollection coll = null;

                            if (filteredCollectionByIndexWithDefaults != null)
                            {
                                defValues = filteredCollectionByIndexWithDefaults.Item2;
                                coll = filteredCollectionByIndexWithDefaults.Item1;
                            }

                            // A null tuple or a null collection in it means the node is skipped
                            // without any error.
                            if (coll != null)
                            {
                                if (cont)
                                {
                                    // NOTE: call manual filling only if current data are original (from RVC), not from Import
                                    if (IsBind)
                                    {
                                        // Only with IsBind and a non-empty BindCollection
                                        // attribute is the collection flagged as manually filled,
                                        // before its items are loaded.
                                        string BindCollection = StaticFunctions.GetAttributeValue(subNode, "BindCollection", string.Empty);
                                        if (BindCollection != string.Empty)
                                            coll.ManuallyFilled = true;
                                    }

                                    // Calls the overload that takes the collection directly, so no
                                    // creation method is looked up for indexed collections.
                                    this.LoadCollectionPropertyFromXml(subNode, pInfo, childExchConfigItem, coll, defValues);
                                }

                                defValues = null;
                                coll = null;
                            }
                        }
                    }

                    // DataChange(112012): accessors for indexed properties
                    else if (typeof(IIndexedPropertyAccessor).IsAssignableFrom(propertyType))
                    {
                        // Sets one indexed value through the accessor's "Item" indexer, found by
                        // reflection. A null accessor skips the node.
                        IIndexedPropertyAccessor accessor = pInfo.GetValue(this) as IIndexedPropertyAccessor;
                        if (accessor != null)
                        {
                            // The trace is opened here and closed in the finally block below, so
                            // it is closed even when the conversion throws.
                            _BusinessCore.WriteTracer("SetSimpleProperty", pInfo.Name, string.Empty);
                            try
                            {
                                // If the accessor type has no Item property, nothing is set and no
                                // error is raised. If it has more than one property named Item,
                                // GetProperty throws AmbiguousMatchException, and the outer catch
                                // wraps that.
                                PropertyInfo indexerInfo = pInfo.PropertyType.GetProperty("Item");
                                if (indexerInfo != null)
                                {
                                    try
                                    {
                                        // read the index
                                        if (string.IsNullOrEmpty(strIndex))
                                            strIndex = StaticFunctions.GetAttributeValue(subNode, "Index");

                                        // This branch reads the attribute spelled "Index" with a
                                        // capital letter, unlike the collection branch above. The
                                        // text is converted to the indexer's value type, and the
                                        // index is passed as the single indexer argument, as a
                                        // string.
                                        object convertedValue = StaticFunctions.ConvertToSystemType(subNode.InnerText, indexerInfo.PropertyType);
                                        indexerInfo.SetValue(accessor, convertedValue, new object[] { strIndex });
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed conversion is reported with the node name, the
                                        // raw text and the target type. The outer catch then puts
                                        // the node name in front once more, for example "Price-2:
                                        // Property 'Price-2': Cannot convert value abc to type
                                        // Decimal".
                                        throw new Exception(string.Format("Property '{0}': Cannot convert value {1} to type {2}", subNode.Name, subNode.InnerText, indexerInfo.PropertyType.Name), ex);
                                    }
                                }
                            }
                            finally
                            {
                                _BusinessCore.FinishTracer();
                            }
                        }
                    }

                    else if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(EnhInshopCollection)))
                    {
                        // The item element name comes from an ItemNodeAttribute on the property,
                        // or is an empty string when there is none.
                        string itemNode = getItemNode(pInfo);
                        object objColl = pInfo.GetValue(this);
                        EnhInshopCollection coll = objColl as EnhInshopCollection;
                        // The property must already hold a collection, because none is created
                        // here. A null value ends in an exception, which the catch below wraps
                        // with the node name. The node must also be an element, or the cast fails.
                        coll.LoadFromXml((XmlElement)subNode, itemNode, childExchConfigItem);
                    }
                    else if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BasicCollection)))
                    {
                        // A config child with KeySelection means the same property is configured
                        // several times. Each configuration gets its own pass over the same XML
                        // node.
                        if (childExchConfigItem != null)
                            if (!string.IsNullOrEmpty(childExchConfigItem.KeySelection))
                            {
                                // exchConfigItem cannot be null here, because childExchConfigItem
                                // is only ever obtained from it.
                                List<ExchConfigItem> childConfigItems = exchConfigItem.FindSubItems(pInfo.Name);

                                foreach (ExchConfigItem childCollConfigItem in childConfigItems)
                                {
                                    // Each configuration is checked on its own and always as
                                    // non-empty, so the cont value computed above is replaced for
                                    // this path.
                                    cont = getXmlCanSetPropertyValue(childCollConfigItem, false);

                                    if (cont)
                                        this.LoadCollectionPropertyFromXml(subNode, IsBind, pInfo, childCollConfigItem);
                                }

                                // Moves on to the next node once every keyed configuration has
                                // been processed; the single-config load below is not run.
                                continue;
                            }

                        // Calls the outer helper, which reads or creates the collection and then
                        // loads its items.
                        if (cont)
                            this.LoadCollectionPropertyFromXml(subNode, IsBind, pInfo, childExchConfigItem);
                    }
                    else
                    {
                        // Every remaining property kind is handled only when cont allows it.
                        if (cont)
                        {
                            if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(ISObjectBase)))
                            {
                                // Properties that are not primary keys of the association are set
                                // here. Properties that are keys go to the else branch, which only
                                // loads an inline object definition.
                                if (!this.GetConfig().AsspocPropertyIsPrimaryKey(pInfo.Name))
                                {
                                    _BusinessCore.WriteTracer("SetISObjectProperty", pInfo.Name, string.Empty);
                                    try
                                    {
                                        // A read-only ISObject property cannot be replaced, so the
                                        // object it already points to is loaded from the node's
                                        // children. An empty node changes nothing.
                                        if (!pInfo.CanWrite)
                                        {
                                            if (subNode.ChildNodes.Count > 0) //pokud je potomků, pak to má něco udělat
                                            {
                                                // element.ChildNodes[i] is the same node as subNode.
                                                // Its UniqueID is used only in the error message
                                                // below.
                                                var uid = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");
                                                ISObjectBase oBase = this.GetObject(this, pInfo) as ISObjectBase;

                                                if (oBase != null)
                                                {
                                                    // The object decides whether it may be saved during
                                                    // this load, based on this owner. That flag is
                                                    // passed to its own LoadFromXml.
                                                    bool canSave = oBase.CanSaveInLoadFromXml(this);

                                                    if (oBase != null)
                                                        oBase.LoadFromXml(subNode as XmlElement, IsBind, canSave, childExchConfigItem);
                                                }
                                                else
                                                {
                                                    // A read-only property with no existing object
                                                    // cannot receive imported values, so the import of
                                                    // this node fails.
                                                    throw new Exception(string.Format("Nelze importovat vlastnosti neexistujícího objektu {0} s uid='{1}'", pInfo.Name, uid));
                                                }
                                            }
                                        }
                                        else
                                            this.SetISObjectProperty(subNode, pInfo, childExchConfigItem);
                                    }
                                    finally
                                    {
                                        _BusinessCore.FinishTracer();
                                    }
                                }
                                else
                                {
                                    // zkopírování ID objektu z exportu do rámce pokud objekt (subNode) má potomky (subNode.ChildNodes.Count > 0)
                                    // a neníí REF objekt tzn. uid je NULL (pokud obsahuje UID je pouze reference na objekt (včetně ID)
                                    // a již u něj není třeba objekt s vazbou na existující objekt řešit.

                                    if (subNode.ChildNodes.Count > 0)
                                    {
                                        // A node that has a UniqueID is only a reference and is
                                        // left alone. An inline definition without one loads into
                                        // the object currently held by the property.
                                        var uid = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");

                                        if (string.IsNullOrEmpty(uid))
                                        {
                                            // A null object is skipped without any error here,
                                            // unlike the read-only path above.
                                            ISObjectBase oBase = this.GetObject(this, pInfo) as ISObjectBase;

                                            if (oBase != null)
                                            {
                                                bool canSave = oBase.CanSaveInLoadFromXml(this);

                                                if (oBase != null)
                                                    oBase.LoadFromXml(subNode as XmlElement, IsBind, canSave, childExchConfigItem);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //
                                // Načítání vlastností, které nebyly v exportu uvedeny => zde je situace rozlišována podle typu vlastnosti
                                //

                                if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BaseBusinessObject)))
                                {
                                    // Import vnořených objektů podobně jako pro ISObject
                                    //

                                    bool updateDisabled = false;
                                    // UpdateDisabled from config blocks reloading an object that
                                    // already exists, but not the filling of one created just now.
                                    if (childExchConfigItem != null)
                                        updateDisabled = childExchConfigItem.UpdateDisabled;

                                    // A node with no children leaves the current object as it is
                                    // and creates nothing.
                                    if (subNode.HasChildNodes)
                                    {
                                        //Don't always create object with CreateObjectMethod attribute
                                        //Try to load properties of existing objects.

                                        BaseBusinessObject bo = pInfo.GetValue(this, null) as BaseBusinessObject;

                                        // Stays true when the property already holds an object,
                                        // which means the existing object is updated rather than
                                        // replaced.
                                        bool isUpdate = true;

                                        if (bo == null)
                                        {
                                            isUpdate = false;

                                            // The creation method's name comes from the property's
                                            // exchange attribute. The method is looked up as a
                                            // public, parameterless instance method of this
                                            // object's runtime type.
                                            string createMethodName = getCreateObjectMethodForProperty(pInfo);

                                            if (!string.IsNullOrEmpty(createMethodName))
                                            {
                                                MethodInfo mInfo = this.GetType().GetMethod(createMethodName);
                                                if (mInfo != null)
                                                {
                                                    // The method is expected to create the object and
                                                    // store it in the property, so the property is read
                                                    // again afterwards. If it is still null, the node is
                                                    // skipped.
                                                    mInfo.Invoke(this, null);
                                                    bo = pInfo.GetValue(this, null) as BaseBusinessObject;
                                                }
                                                else
                                                    throw new MissingMethodException(string.Format("Class '{0}' does not contain method {1} specified in CreateObjectMethod in ExchangeAttr!'", this.GetType().Name, createMethodName));
                                            }
                                            else
                                                throw new MissingMethodException(string.Format("Object in property '{0}' of class '{1}' is null and CreateObjectMethod attribute isn't defined in its ExchangeAttr!'", pInfo.Name, this.GetType().Name));
                                        }

                                        // Example: with UpdateDisabled true, an existing object is
                                        // left untouched, but an object created just now is still
                                        // filled from the node.
                                        if (bo != null)
                                        {
                                            //pokud se jedná o vkládání nového vnořeného objektu, tak proběhne celý jeho import....
                                            if (!isUpdate || !updateDisabled)
                                                bo.LoadFromXml(subNode as XmlElement, childExchConfigItem);
                                        }
                                    }
                                }
                                else
                                {
                                    // Any property type not matched above is treated as a simple
                                    // value, converted from the node by SetSimpleProperty.
                                    _BusinessCore.WriteTracer("SetSimpleProperty", pInfo.Name, string.Empty);
                                    try
                                    {
                                        SetSimpleProperty(subNode, pInfo);
                                    }
                                    finally
                                    {
                                        _BusinessCore.FinishTracer();
                                    }
                                }
                            }


                            if (this.SaveState == EnumSaveState.UPDATED)
                            {
                                // Aktualizaci již neoznamovat - transakce musí být zaplé před objektem PuGr
                            }
                        }
                    }
                }
                // pokud chybi atribut, vyhodime exc a dame tam subNode.Name, at vime co chybi
                catch (Exception ex)
                {
                    // Exceptions thrown through reflection (method invoke, property get or set)
                    // arrive as TargetInvocationException. The loop digs down to the first
                    // exception that is not one, so its message is the one reported.
                    var msg = ex.Message;
                    var innerEx = ex;
                    while (innerEx is System.Reflection.TargetInvocationException && innerEx.InnerException != null)
                    {
                        innerEx = innerEx.InnerException;
                        msg = innerEx.Message;
                    }
                    // Nested loads wrap their own failures the same way, so a message builds up a
                    // path of node names, such as "Order: Item: Price: ...". The first exception
                    // caught is kept as the InnerException.
                    throw new Exception(subNode.Name + ": " + msg, ex);
                }
            }

            // Only config children that carry a default and had no node in this element are left
            // in the list at this point.
            if (defaultExchItems != null)
                if (defaultExchItems.Count > 0)
                {
                    foreach (ExchConfigItem defitem in defaultExchItems)
                    {
                        // These lookups happen outside the loop's try, so a failure here throws
                        // EPropertyNodDefined directly, without a node name in front.
                        pInfo = GetPropertyInfo(defitem.Property);

                        if(pInfo == null)
                        {
                            EPropertyNodDefined ex = new EPropertyNodDefined();
                            ex.Data.Add("PropertyName", defitem.Property);
                            ex.Data.Add("ObjectName", this.GetType().ToString());

                            throw ex;
                        }

                        // Only simple-typed properties can take a default; a default configured
                        // for a collection or object property stops the load.
                        if (!isSimplePropertyType(pInfo.PropertyType))
                            throw new Exception("Property with default value can be only simple type");

                        // The default comes from configuration rather than from an XML node, so it
                        // is set without opening a trace.
                        SetSimpleProperty(defitem.DefaultValue, pInfo);
                    }
                }
        }

        /// <summary>
        /// Follows the same steps as LoadFromXml. Indexed-collection lookups, collection loads, and
        /// the nested loads of key-association and business-object properties are awaited.
        /// Reflection exceptions are not unwrapped in this version's catch.
        /// </summary>
        public async virtual Task LoadFromXmlAsync(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
        {
            this.PrepareForUpdate();

            PropertyInfo pInfo;

            ExchConfigItem childExchConfigItem = null;
            List<ExchConfigItem> defaultExchItems = null;
            bool defaultIsDisabled = false;

            if (exchConfigItem != null)
                defaultIsDisabled = exchConfigItem.DefaultDisabled;

            if (exchConfigItem != null)
                if (exchConfigItem.ChildsWithDefault != null)
                    if (exchConfigItem.ChildsWithDefault.Count > 0)
                    {
                        defaultExchItems = new List<ExchConfigItem>();

                        defaultExchItems.AddRange(exchConfigItem.ChildsWithDefault);
                    }

            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                //bypass xml whitespace and comment, for support of indentation on for xml
                if (element.ChildNodes[i].NodeType == XmlNodeType.Comment || element.ChildNodes[i].NodeType == XmlNodeType.Whitespace)
                    continue;

                XmlNode subNode = element.ChildNodes[i];

                try
                {
                    //
                    // Umožňuje se zadat indexovanou property vícekrát za sebou (tzn. '..-0', '..-1', ...). V takovém případě to znamená,
                    // že se této prorperty nastaví více hodnot (pro různé indexy )
                    //
                    string propertyName = subNode.Name;
                    string strIndex = string.Empty;

                    pInfo = GetPropertyInfo(propertyName);

                    if (pInfo == null && propertyName.Contains("-"))
                    {
                        int dashPos = propertyName.IndexOf('-');
                        strIndex = propertyName.Substring(dashPos + 1);
                        propertyName = propertyName.Substring(0, dashPos);

                        pInfo = GetPropertyInfo(propertyName);
                    }

                    if (pInfo == null)
                    {
                        EPropertyNodDefined ex = new EPropertyNodDefined();
                        ex.Data.Add("PropertyName", subNode.Name);
                        ex.Data.Add("ObjectName", this.GetType().ToString());

                        throw ex;
                    }

                    bool isValueEncrypted = false;
                    isValueEncrypted = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(subNode, "encrypted"), false);

                    if (!_BusinessCore.IsExchangeEncryption && isValueEncrypted)
                        throw new EDataEncryptionError("Nelze importovat šifrovaná data, není k dispozici šifrovací klíč!");

                    bool isValueEmpty = subNode.InnerText == null || string.IsNullOrEmpty(subNode.InnerText.Trim());

                    bool cont = false;
                    childExchConfigItem = null;

                    if (exchConfigItem != null)
                        childExchConfigItem = exchConfigItem.FindSubItem(pInfo.Name);

                    if (childExchConfigItem == null)
                    {
                        if (!defaultIsDisabled)
                            cont = true;
                    }
                    else
                    {
                        if (defaultExchItems != null)
                            defaultExchItems.Remove(childExchConfigItem);

                        cont = this.getXmlCanSetPropertyValue(childExchConfigItem, isValueEmpty);
                    }

                    Type propertyType = pInfo.PropertyType;

                    // DataChange(112012): accessors for indexed properties
                    if (typeof(IIndexedCollectionPropertyAccessor).IsAssignableFrom(propertyType))
                    {
                        IIndexedCollectionPropertyAccessor accessor = pInfo.GetValue(this) as IIndexedCollectionPropertyAccessor;

                        if (accessor != null)
                        {
                            // read the index
                            if (string.IsNullOrEmpty(strIndex))
                                strIndex = StaticFunctions.GetAttributeValue(subNode, "index");


                            // Same index filtering as the synchronous path, but awaited through
                            // the accessor's async method.
                            Tuple<BasicCollection, List<KeyValuePair<string, object>>> filteredCollectionByIndexWithDefaults = await accessor.GetPropertyValueAsync(strIndex);

                            List<KeyValuePair<string, object>> defValues = null;
                            BasicCollection coll = null;

                            if (filteredCollectionByIndexWithDefaults != null)
                            {
                                defValues = filteredCollectionByIndexWithDefaults.Item2;
                                coll = filteredCollectionByIndexWithDefaults.Item1;
                            }

                            if (coll != null)
                            {
                                if (cont)
                                {
                                    // NOTE: call manual filling only if current data are original (from RVC), not from Import
                                    if (IsBind)
                                    {
                                        string BindCollection = StaticFunctions.GetAttributeValue(subNode, "BindCollection", string.Empty);
                                        if (BindCollection != string.Empty)
                                            coll.ManuallyFilled = true;
                                    }

                                    // Like the synchronous path, an indexed collection is loaded
                                    // with the accessor's own defaults, and no creation method is
                                    // looked up.
                                    await this.LoadCollectionPropertyFromXmlAsync(subNode, pInfo, childExchConfigItem, coll, defValues);
                                }

                                defValues = null;
                                coll = null;
                            }
                        }
                    }

                    // DataChange(112012): accessors for indexed properties
                    else if (typeof(IIndexedPropertyAccessor).IsAssignableFrom(propertyType))
                    {
                        IIndexedPropertyAccessor accessor = pInfo.GetValue(this) as IIndexedPropertyAccessor;
                        if (accessor != null)
                        {
                            _BusinessCore.WriteTracer("SetSimpleProperty", pInfo.Name, string.Empty);
                            try
                            {
                                PropertyInfo indexerInfo = pInfo.PropertyType.GetProperty("Item");
                                if (indexerInfo != null)
                                {
                                    try
                                    {
                                        // read the index
                                        if (string.IsNullOrEmpty(strIndex))
                                            strIndex = StaticFunctions.GetAttributeValue(subNode, "Index");

                                        object convertedValue = StaticFunctions.ConvertToSystemType(subNode.InnerText, indexerInfo.PropertyType);
                                        indexerInfo.SetValue(accessor, convertedValue, new object[] { strIndex });
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception(string.Format("Property '{0}': Cannot convert value {1} to type {2}", subNode.Name, subNode.InnerText, indexerInfo.PropertyType.Name), ex);
                                    }
                                }
                            }
                            finally
                            {
                                _BusinessCore.FinishTracer();
                            }
                        }
                    }

                    else if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(EnhInshopCollection)))
                    {
                        string itemNode = getItemNode(pInfo);
                        object objColl = pInfo.GetValue(this);
                        EnhInshopCollection coll = objColl as EnhInshopCollection;
                        // Called synchronously even here, because the EnhInshopCollection load is
                        // not awaited.
                        coll.LoadFromXml((XmlElement)subNode, itemNode, childExchConfigItem);
                    }
                    else if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BasicCollection)))
                    {
                        if (childExchConfigItem != null)
                            if (!string.IsNullOrEmpty(childExchConfigItem.KeySelection))
                            {
                                // exchConfigItem is not null here, because a non-null
                                // childExchConfigItem is only ever obtained from it.
                                List<ExchConfigItem> childConfigItems = exchConfigItem.FindSubItems(pInfo.Name);

                                foreach (ExchConfigItem childCollConfigItem in childConfigItems)
                                {
                                    cont = getXmlCanSetPropertyValue(childCollConfigItem, false);

                                    if (cont)
                                        await this.LoadCollectionPropertyFromXmlAsync(subNode, IsBind, pInfo, childCollConfigItem);
                                }

                                continue;
                            }

                        if (cont)
                            await this.LoadCollectionPropertyFromXmlAsync(subNode, IsBind, pInfo, childExchConfigItem);
                    }
                    else
                    {
                        if (cont)
                        {
                            if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(ISObjectBase)))
                            {
                                if (!this.GetConfig().AsspocPropertyIsPrimaryKey(pInfo.Name))
                                {
                                    _BusinessCore.WriteTracer("SetISObjectProperty", pInfo.Name, string.Empty);
                                    try
                                    {
                                        if (!pInfo.CanWrite)
                                        {
                                            if (subNode.ChildNodes.Count > 0) //pokud je potomků, pak to má něco udělat
                                            {
                                                var uid = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");
                                                ISObjectBase oBase = this.GetObject(this, pInfo) as ISObjectBase;

                                                if (oBase != null)
                                                {
                                                    bool canSave = oBase.CanSaveInLoadFromXml(this);

                                                    // The read-only path calls the synchronous
                                                    // LoadFromXml of the linked object, while the
                                                    // primary-key path below awaits LoadFromXmlAsync.
                                                    if (oBase != null)
                                                        oBase.LoadFromXml(subNode as XmlElement, IsBind, canSave, childExchConfigItem);
                                                }
                                                else
                                                {
                                                    throw new Exception(string.Format("Nelze importovat vlastnosti neexistujícího objektu {0} s uid='{1}'", pInfo.Name, uid));
                                                }
                                            }
                                        }
                                        else
                                            this.SetISObjectProperty(subNode, pInfo, childExchConfigItem);
                                    }
                                    finally
                                    {
                                        _BusinessCore.FinishTracer();
                                    }
                                }
                                else
                                {
                                    // zkopírování ID objektu z exportu do rámce pokud objekt (subNode) má potomky (subNode.ChildNodes.Count > 0)
                                    // a neníí REF objekt tzn. uid je NULL (pokud obsahuje UID je pouze reference na objekt (včetně ID)
                                    // a již u něj není třeba objekt s vazbou na existující objekt řešit.

                                    if (subNode.ChildNodes.Count > 0)
                                    {
                                        var uid = StaticFunctions.GetAttributeValue(element.ChildNodes[i], "UniqueID");

                                        if (string.IsNullOrEmpty(uid))
                                        {
                                            ISObjectBase oBase = this.GetObject(this, pInfo) as ISObjectBase;

                                            if (oBase != null)
                                            {
                                                bool canSave = oBase.CanSaveInLoadFromXml(this);

                                                if (oBase != null)
                                                    await oBase.LoadFromXmlAsync(subNode as XmlElement, IsBind, canSave, childExchConfigItem);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //
                                // Načítání vlastností, které nebyly v exportu uvedeny => zde je situace rozlišována podle typu vlastnosti
                                //

                                if (StaticFunctions.IsAncestorType(pInfo.PropertyType, typeof(BaseBusinessObject)))
                                {
                                    // Import vnořených objektů podobně jako pro ISObject
                                    //

                                    bool updateDisabled = false;
                                    if (childExchConfigItem != null)
                                        updateDisabled = childExchConfigItem.UpdateDisabled;

                                    if (subNode.HasChildNodes)
                                    {
                                        //Don't always create object with CreateObjectMethod attribute
                                        //Try to load properties of existing objects.

                                        BaseBusinessObject bo = pInfo.GetValue(this, null) as BaseBusinessObject;

                                        bool isUpdate = true;

                                        if (bo == null)
                                        {
                                            isUpdate = false;

                                            string createMethodName = getCreateObjectMethodForProperty(pInfo);

                                            if (!string.IsNullOrEmpty(createMethodName))
                                            {
                                                MethodInfo mInfo = this.GetType().GetMethod(createMethodName);
                                                if (mInfo != null)
                                                {
                                                    mInfo.Invoke(this, null);
                                                    bo = pInfo.GetValue(this, null) as BaseBusinessObject;
                                                }
                                                else
                                                    throw new MissingMethodException(string.Format("Class '{0}' does not contain method {1} specified in CreateObjectMethod in ExchangeAttr!'", this.GetType().Name, createMethodName));
                                            }
                                            else
                                                throw new MissingMethodException(string.Format("Object in property '{0}' of class '{1}' is null and CreateObjectMethod attribute isn't defined in its ExchangeAttr!'", pInfo.Name, this.GetType().Name));
                                        }

                                        if (bo != null)
                                        {
                                            //pokud se jedná o vkládání nového vnořeného objektu, tak proběhne celý jeho import....
                                            if (!isUpdate || !updateDisabled)
                                                await bo.LoadFromXmlAsync(subNode as XmlElement, childExchConfigItem);
                                        }
                                    }
                                }
                                else
                                {
                                    _BusinessCore.WriteTracer("SetSimpleProperty", pInfo.Name, string.Empty);
                                    try
                                    {
                                        SetSimpleProperty(subNode, pInfo);
                                    }
                                    finally
                                    {
                                        _BusinessCore.FinishTracer();
                                    }
                                }
                            }


                            if (this.SaveState == EnumSaveState.UPDATED)
                            {
                                // Aktualizaci již neoznamovat - transakce musí být zaplé před objektem PuGr
                            }
                        }
                    }
                }
                // pokud chybi atribut, vyhodime exc a dame tam subNode.Name, at vime co chybi
                catch (Exception ex)
                {
                    // The message is the top-level exception's own. Unlike the synchronous
                    // version, it does not take the innermost message out of a
                    // TargetInvocationException chain.
                    throw new Exception(subNode.Name + ": " + ex.Message, ex);
                }
            }

            // Defaults are applied synchronously after the loop, exactly as in LoadFromXml.
            if (defaultExchItems != null)
                if (defaultExchItems.Count > 0)
                {
                    foreach (ExchConfigItem defitem in defaultExchItems)
                    {
                        pInfo = GetPropertyInfo(defitem.Property);

                        if(pInfo == null)
                        {
                            EPropertyNodDefined ex = new EPropertyNodDefined();
                            ex.Data.Add("PropertyName", defitem.Property);
                            ex.Data.Add("ObjectName", this.GetType().ToString());

                            throw ex;
                        }

                        if (!isSimplePropertyType(pInfo.PropertyType))
                            throw new Exception("Property with default value can be only simple type");

                        SetSimpleProperty(defitem.DefaultValue, pInfo);
                    }
                }
        }


        #endregion

        /// <summary>
        /// Returns the element name that marks one item in an EnhInshopCollection node. It is read
        /// from the first ItemNodeAttribute declared directly on the property, or is an empty
        /// string when there is none.
        /// </summary>
        private string getItemNode(PropertyInfo pInfo)
        {
            // Passing false means only attributes declared on this property are considered, not
            // ones inherited from an overridden member.
            object[] attrs = pInfo.GetCustomAttributes(typeof(ItemNodeAttribute), false);

            if (attrs != null && attrs.Length > 0)
            {
                ItemNodeAttribute itemNodeAttribute = (ItemNodeAttribute)attrs[0];
                return itemNodeAttribute.ItemNode;
            }

            return string.Empty;
        }

        /// <summary>
        /// Metoda, která provádí načtení kontejnerové kolekce z xml: načte typ kontejneru do vytvoření kolekce všech položek
        /// z jeho vnitřků a propojí je s kontejnerem
        /// </summary>
        /// <param name="subNode">xml-kontejner</param>
        /// <param name="IsBind">zda se jedná o načtení položek při vazbě kolekce</param>
        /// <param name="pInfo"></param>
        /// <param name="childExchConfigItem"></param>
        private InShopCollection LoadCollectionPropertyFromXml(XmlNode subNode, bool IsBind, PropertyInfo pInfo, ExchConfigItem childExchConfigItem)
        {
            // The trace is closed in the finally block, whether the load succeeds, throws, or
            // returns early with a null collection.
            _BusinessCore.WriteTracer("LoadCollection", pInfo.Name, string.Empty);

            try
            {
                // A property value of any type other than BasicCollection also gives null here,
                // and then takes the creation path.
                BasicCollection coll = pInfo.GetValue(this, null) as BasicCollection;

                // Read up front, because it is needed both after creation and for a collection
                // that already exists.
                string BindCollection = StaticFunctions.GetAttributeValue(subNode, "BindCollection", string.Empty);

                // A null collection with an empty node is left null; the inner overload then skips
                // loading and returns null.
                if (coll == null)
                {
                    if (subNode.HasChildNodes)
                    {
                        // The creation method's name comes from the property's exchange attribute
                        // and is invoked as a public, parameterless instance method. It must store
                        // the new collection in the property, because the property is read again
                        // right after the call.
                        string createMethodName = getCreateCollectionMethodForProperty(pInfo);

                        if (!string.IsNullOrEmpty(createMethodName))
                        {
                            MethodInfo mInfo = this.GetType().GetMethod(createMethodName);
                            if (mInfo != null)
                            {
                                mInfo.Invoke(this, null);
                                coll = pInfo.GetValue(this, null) as BasicCollection;

                                if (coll != null && IsBind && BindCollection != string.Empty)
                                    coll.ManuallyFilled = true;
                            }
                            else
                                throw new MissingMethodException(string.Format("Class '{0} does not contain method {1} specified in CreateCollectionMethod in ExchangeAttr!'", this.GetType().Name, createMethodName));
                        }
                        else
                            throw new ECollectionPropertyIsNull(string.Format("Property '{0}' of class '{1} is NULL and no CreateCollectionMethod in ExchangeAttr specified!'", pInfo.Name, this.GetType().Name));
                    }
                }

                // Covers a collection that already existed. For one created just now the flag was
                // already set above, and setting it again changes nothing.
                if (coll != null && IsBind && BindCollection != string.Empty)
                    coll.ManuallyFilled = true;

                // The item defaults here come from attributes on the property itself, not from an
                // indexed accessor.
                List<KeyValuePair<string, object>> defValues = ReadDefValuesFromAttributes(pInfo);

                // The result can be a narrowed selection of the collection, or null, so the
                // returned value can differ from the property's value.
                coll = this.LoadCollectionPropertyFromXml(subNode, pInfo, childExchConfigItem, coll, defValues);

                return coll;
            }
            finally
            {
                _BusinessCore.FinishTracer();
            }
        }

        /// <summary>
        /// Narrows the collection in two stages, first by the config's Keys and then by the node's
        /// keys attribute, and lets the collection load the node's items. A null collection passes
        /// straight through and is returned as null.
        /// </summary>
        private BasicCollection LoadCollectionPropertyFromXml(XmlNode subNode, PropertyInfo pInfo, ExchConfigItem childExchConfigItem, BasicCollection coll, List<KeyValuePair<string, object>> defValues)
        {

            // Config keys are applied first. If the XML also has a keys attribute, that selection
            // is applied on top of the first one.
            if (childExchConfigItem != null)
                if (!string.IsNullOrEmpty(childExchConfigItem.Keys))
                    if (coll != null)
                    {
                        coll = coll.SelectForKeys(new JSKeys(childExchConfigItem.Keys));
                    }


            // vyber klice pro potomky, rekurzivni
            string itemsPropertyName = string.Empty;
            // Finds the property on each item that refers back to this owner. itemsPropertyName is
            // filled through ref and passed on to the collection load.
            string parentPropertyName = this.GetPropertyForParentInItem(pInfo, ref itemsPropertyName);

            // Příznak na kontrolu duplicity. (U sdruzeni object (pokud je coll == null) je vetsinou potreba provest kontrolu a tak predejit vytvareni duplicit, viz InsertUpdate ISObject)
            bool createIfNotFound = getCreateISObjectsEnabled(subNode.Name);
            // Without a collection, nothing below runs; only the two lookups above have been made.
            if (coll != null)
            {
                // A keys attribute on the node limits which existing items the node's children are
                // matched against.
                string xmlKeys = StaticFunctions.GetAttributeValue(subNode, "keys");
                if (!string.IsNullOrEmpty(xmlKeys))
                {
                    JSKeys jsKeys = new JSKeys(xmlKeys);
                    coll = coll.SelectForKeys(jsKeys);
                }

                // An ISObjectBase owner passes the ExternalID of its ISObject, and any other owner
                // passes an empty string. The collection receives the parent and items property
                // names, the config, the create flag and the item defaults.
                coll.LoadFromXml((XmlElement)subNode, parentPropertyName,
                                 //podle Help.LoadFromXml by mel byt prazdny string
                                 (this is ISObjectBase) ? (this as ISObjectBase).ISObject.ExternalID : string.Empty, itemsPropertyName, childExchConfigItem, createIfNotFound, defValues);
            }

            // The returned collection may be a narrowed selection rather than the collection
            // stored in the property.
            return coll;
        }

        /// <summary>
        /// Async counterpart of the outer collection helper. Here the config Keys are applied
        /// before a missing collection is created, so a collection created in this method is passed
        /// on without that narrowing.
        /// </summary>
        private async Task<BasicCollection> LoadCollectionPropertyFromXmlAsync(XmlNode subNode, bool IsBind, PropertyInfo pInfo, ExchConfigItem childExchConfigItem)
        {
            _BusinessCore.WriteTracer("LoadCollection", pInfo.Name, string.Empty);

            try
            {
                BasicCollection coll = pInfo.GetValue(this, null) as BasicCollection;

                string BindCollection = StaticFunctions.GetAttributeValue(subNode, "BindCollection", string.Empty);

                // Narrowing by config keys happens only for a collection that already exists when
                // this method starts.
                if (childExchConfigItem != null)
                    if (!string.IsNullOrEmpty(childExchConfigItem.Keys) && coll != null)
                    {
                        coll = await coll.SelectForKeysAsync(new JSKeys(childExchConfigItem.Keys));
                    }


                // Defaults are read from the property's attributes, just as in the synchronous
                // helper, even when the collection is created below.
                List<KeyValuePair<string, object>> defValues = ReadDefValuesFromAttributes(pInfo);

                // A null collection with an empty node is passed on as null. A missing collection
                // with child nodes needs a creation method from the exchange attribute.
                if (coll == null)
                {
                    if (subNode.HasChildNodes)
                    {
                        string createMethodName = getCreateCollectionMethodForProperty(pInfo);

                        if (!string.IsNullOrEmpty(createMethodName))
                        {
                            MethodInfo mInfo = this.GetType().GetMethod(createMethodName);
                            if (mInfo != null)
                            {
                                mInfo.Invoke(this, null);
                                coll = pInfo.GetValue(this, null) as BasicCollection;

                                if (coll != null && IsBind && BindCollection != string.Empty)
                                    coll.ManuallyFilled = true;
                            }
                            else
                                throw new MissingMethodException(string.Format("Class '{0} does not contain method {1} specified in CreateCollectionMethod in ExchangeAttr!'", this.GetType().Name, createMethodName));
                        }
                        else
                            throw new ECollectionPropertyIsNull(string.Format("Property '{0}' of class '{1} is NULL and no CreateCollectionMethod in ExchangeAttr specified!'", pInfo.Name, this.GetType().Name));
                    }
                }

                // Covers a collection that already existed. For one created above the flag was
                // already set, and setting it again changes nothing.
                if (coll != null && IsBind && BindCollection != string.Empty)
                    coll.ManuallyFilled = true;

                // The trace stays open until the awaited inner load has completed, because the
                // finally block runs only after the await.
                return await this.LoadCollectionPropertyFromXmlAsync(subNode, pInfo, childExchConfigItem, coll, defValues);

            }
            finally
            {
                // Closes the trace opened at the start, whether the load succeeds or throws.
                _BusinessCore.FinishTracer();
            }

        }

    }
}
