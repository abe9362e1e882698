/*
 * Extends the business object with routines that bring in values from outside and copy values
 * between objects. UpdateObjectByCompact walks a compact object's attribute list and converts each
 * value to the target property's type. It then assigns simple values, referenced IS objects and
 * child collections, and saves once at the end. Write permission for simple properties comes from
 * WriteLimitation attributes, and a subclass can supply a table that memoises it per property and
 * core mode. Cloning copies mapped attribute fields into a target and reports, and may log, which
 * fields changed, while CopyTo copies every mapped field and the save state without tracking. The
 * other members build identity descriptions from the mapping config and react to an associated
 * record being deleted.
 */
using System;
using System.Collections;
using System.Data;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.Compact;
using System.Threading.Tasks;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using System.Collections.Concurrent;

namespace Quaretix.InShop.BusinessLayer 
{
    public partial class BaseBusinessObject : Modules.IInShopItem
    {
        #region private//
        //================//

        private async Task<BasicCollection> LoadCollectionPropertyFromXmlAsync(XmlNode subNode, PropertyInfo pInfo, DataExchangeConfig.ExchConfigItem childExchConfigItem, BasicCollection coll, List<KeyValuePair<string, object>> defValues)
        {
            // The collection can be narrowed twice: first by the keys in the exchange config item,
            // then by a "keys" attribute on the XML node. The second filter runs on the result of
            // the first. When coll is null nothing is loaded and null is returned.
            if (childExchConfigItem != null && !string.IsNullOrEmpty(childExchConfigItem.Keys) && coll != null)
            {
                coll = coll.SelectForKeys(new JSKeys(childExchConfigItem.Keys));
            }
            string ownersPropertyInParent = string.Empty;
            // Reads which property of each child item points back to this parent, and fills
            // ownersPropertyInParent through the ref argument. Both values are passed on to the
            // collection loader.
            string parentPropertyInItem = GetPropertyForParentInItem(pInfo, ref ownersPropertyInParent);
            // The node name is used as the property name, so whether new IS objects may be created
            // depends on the ExchangeAttrs of the property with that name.
            bool createISObjectsEnabled = getCreateISObjectsEnabled(subNode.Name);
            if (coll != null)
            {
                string skeys = StaticFunctions.GetAttributeValue(subNode, "keys");
                if (!string.IsNullOrEmpty(skeys))
                {
                    JSKeys keys = new JSKeys(skeys);
                    coll = coll.SelectForKeys(keys);
                }
                // Children of an IS object receive the owner's ExternalID as their parent
                // reference. Any other owner passes an empty string.
                await coll.LoadFromXmlAsync((XmlElement)subNode, parentPropertyInItem, this is ISObjectBase ? ((ISObjectBase)this).ISObject.ExternalID : string.Empty, ownersPropertyInParent, childExchConfigItem, createISObjectsEnabled, defValues);
                
            }
            return coll;
        }

        private static List<KeyValuePair<string, object>> ReadDefValuesFromAttributes(PropertyInfo pInfo)
        {
            DefaultPropertyValueAttribute[] attrs = null;  
            List<KeyValuePair<string, object>> defValues = null; //musi byt null, maji preceden p5ed defaultnimi hodnotami v DefaultPropertyValueAttribute

            // Inherited attributes are included. Each attribute becomes one name/value pair, in
            // the order the attributes are returned, so two attributes for the same property name
            // give two pairs.
            object[] definedAttrs = pInfo.GetCustomAttributes(typeof(DefaultPropertyValueAttribute), true);
            if (definedAttrs.Length != 0)
            {
                attrs = definedAttrs.Cast<DefaultPropertyValueAttribute>().ToArray();
                defValues = new List<KeyValuePair<string, object>>();
                foreach (DefaultPropertyValueAttribute attr in attrs)
                {
                    KeyValuePair<string, object> defValue = new KeyValuePair<string, object>(attr.PropertyName, attr.Value);
                    defValues.Add(defValue);
                }
            }
            return defValues;
        }

		#endregion private

		#region public//
		/// <summary>
		/// Applies every attribute of a compact object to the matching property and then saves with
		/// Save(true). Errors never escape: any exception is caught, handed back through the out
		/// parameter, and the method returns false. Values assigned before the failing attribute
		/// stay set on the object, and Save is not reached in that case.
		/// </summary>
		public bool UpdateObjectByCompact(BaseCompactObject compObject,out Exception exception)
		{
           
            PropertyInfo pInfo;
			bool result = false;
			exception = null;
			try 
			{
				for (int i = 0; i < compObject.Attributes.Count; i++)
				{
					string propName = compObject.Attributes[i].Name;
					object propValue = compObject.Attributes[i].Value;

					// These four entries carry bookkeeping state of the compact object, not
					// properties of this class, so they are skipped.
					if (propName  == "_originalData" || propName == "_modifiedProperties" ||
						propName == "_protection" || propName == "_builtIn")
						continue;

					pInfo = GetPropertyInfo(propName);

					// A name with no matching property throws here. The outer catch turns this
					// into a false result.
					if (pInfo == null)
						throw new EPropertyNotFound(string.Format("Invalid property '{0}' for class {1}", propName, GetType().FullName));

					if ((pInfo.PropertyType.IsPrimitive || 
						pInfo.PropertyType == typeof(DateTime) ||
						pInfo.PropertyType == typeof(string)) ||
						pInfo.PropertyType.IsEnum)
					{
                        // A simple property that may not be written under the current mode is
                        // skipped without any error.
                        bool canWrite = CanWriteInProperty(pInfo);
                        if (canWrite)
                        {
                            // A null for Int32, double or float becomes int.MinValue, which is the
                            // same null marker IsNull checks. For a double or float the boxed int
                            // then has a different type, so it passes through the conversion
                            // branch below. A null for a string, bool or enum stays null.
                            if (propValue == null)
                            {
                                if (pInfo.PropertyType == typeof(Int32) || pInfo.PropertyType == typeof(double) || pInfo.PropertyType == typeof(float))
                                {
                                    propValue = int.MinValue;
                                }
                                else if (pInfo.PropertyType == typeof(DateTime))
                                    propValue = DateTime.MinValue;
                            }

                            // Dates can arrive as strings and are parsed with the same helper as
                            // other types. They get their own branch so no re-wrapped exception is
                            // raised for them.
                            if (pInfo.PropertyType == typeof(DateTime) && propValue is string)
                            {
                                string s_date = propValue.ToString();
                                propValue = StaticFunctions.ConvertToSystemType(s_date, pInfo.PropertyType);
                            }
                            else if (pInfo.PropertyType != typeof(String) && propValue is string)
                            {
                                //hodnota v compact objektu je ulozena jako retezec s udajem typu napr Int => novy pokus downcast via ConvertToSystemType
                                try
                                {
                                    propValue = StaticFunctions.ConvertToSystemType(propValue, pInfo.PropertyType);

                                }
                                catch (System.InvalidCastException e)
                                {

                                    throw new System.InvalidCastException("Hodnotu '" + propValue + "' nelze převést na typ " + pInfo.PropertyType.Name + ". Objekt: " + this.GetType().Name + ", vlastnost: " + pInfo.Name, e);
                                }
                            }
                            else if(!pInfo.PropertyType.IsClass && propValue != null && pInfo.PropertyType != propValue.GetType())
                            {
                                try
                                {
                                    propValue = StaticFunctions.ConvertToSystemType(propValue, pInfo.PropertyType);

                                }
                                catch (System.InvalidCastException e)
                                {

                                    throw new System.InvalidCastException("Hodnotu '" + propValue + "' nelze převést na typ " + pInfo.PropertyType.Name + ". Objekt: " + this.GetType().Name + ", vlastnost: " + pInfo.Name, e);

                                }
                            }
                            try
                            {
                                // SetValue failures are re-thrown with the property, the class and
                                // the value (or "null") in the message.
                                SetValue(propName, propValue);
                            }
                            catch(System.ArgumentException x)
                            {
                                string s = "null";
                                if(propValue != null) s = propValue.ToString();
                                throw new System.ArgumentException(string.Format("Chyba při přiřazení vlastnosti '{0}' třídy '{1}', hodnota '{2}'", propName, this.GetType().Name, s), x);
                            }

                        }
						
					}
					else if (pInfo.PropertyType.IsClass && pInfo.PropertyType.IsSubclassOf(typeof(ISObjectBase)))
					{
						ISObjectBaseCompactObject isObjectBaseProp;
                        ISObjectType objPropSubType;
                        // A reference to an IS object arrives as a compact object holding its
                        // UniqueID. That ID is looked up in the business core, within the IS
                        // object type derived from the property's type. Any other value, including
                        // null, clears the property.
                        isObjectBaseProp = propValue as ISObjectBaseCompactObject;
						if(isObjectBaseProp != null)
						{
                            string objISType = ISObjectBase.GetISObjectTypeNameByType(pInfo.PropertyType);
                            objPropSubType = new ISObjectType(_BusinessCore, objISType);
                            if (pInfo.CanWrite)
							{
								ISObjectBase prop = _BusinessCore.GetISObjectByExternalID(objPropSubType, isObjectBaseProp.UniqueID, true);
								SetValue(propName, prop);
							}
						}
						else
							SetValue(propName, null);
					}
					else if (pInfo.PropertyType.IsClass && pInfo.PropertyType.IsSubclassOf(typeof(BasicCollection)))
					{
						BaseCompactObject[] basicObjectCollComp;
                        BasicCollection basicObjectColl;

						string propNameInItem;

						// A null value also fails this test, so a collection property never
						// accepts null.
						if(!(propValue is BaseCompactObject[]))
							throw new System.InvalidCastException("Property " + pInfo.Name + " requires array of BaseCompactObjects");

						basicObjectCollComp = (BaseCompactObject[])propValue;
                        basicObjectColl = pInfo.GetValue(this, null) as BasicCollection;
					    string ownersPropertyInParent = string.Empty;
                        propNameInItem = GetPropertyForParentInItem(pInfo, ref ownersPropertyInParent);
                        bool createISObjectsEnabled = getCreateISObjectsEnabled(propName);

                        List<KeyValuePair<string, object>> defValues = ReadDefValuesFromAttributes(pInfo);

                        // A missing collection is only created when there are items to load. An
                        // empty array leaves the property null. The creating method is the public
                        // parameterless method named in ExchangeAttrs.CreateCollectionMethod, and
                        // the property is read again after it runs.
                        if (basicObjectColl == null)
                        {
                            if (basicObjectCollComp.Length != 0)
                            {
                                string createCollMethName = getCreateCollectionMethodForProperty(pInfo);
                                if (!string.IsNullOrEmpty(createCollMethName))
                                {
                                    MethodInfo methInfo = GetType().GetMethod(createCollMethName);
                                    if (methInfo != null)
                                    {
                                        methInfo.Invoke(this, null);
                                        basicObjectColl = pInfo.GetValue(this, null) as BasicCollection;

                                    }
                                    else
                                        throw new MissingMethodException(string.Format("Class '{0} does not contain method {1} specified in CreateCollectionMethod in ExchangeAttr!'", this.GetType().Name, createCollMethName));

                                }
                                else
                                    throw new ECollectionPropertyIsNull(string.Format("Property '{0}' of class '{1} is NULL and no CreateCollectionMethod in ExchangeAttr specified!'", pInfo.Name, this.GetType().Name)); ;

                            }
                        }

                        if (basicObjectColl != null)
                        {
                            XmlElement collComp = null;
                            try
                            {
                                // The compact items are turned into an XML element named after the
                                // property and loaded with the XML loader. No exchange config item
                                // is passed. Any error is re-thrown with the generated XML in its
                                // message.
                                collComp = BaseCompactObject.ArrayToXML(pInfo.Name, pInfo.Name, basicObjectCollComp);
                                basicObjectColl.LoadFromXml(collComp, propNameInItem, this is ISObjectBase ? ((ISObjectBase)this).ISObject.ExternalID : string.Empty, ownersPropertyInParent, null, createISObjectsEnabled, defValues);
                            }
                            catch (Exception ex)
                            {
                                string outerXml = string.Empty;
                                if (collComp != null)
                                    outerXml = collComp.OuterXml;
                                throw new Exception(string.Format("Error loading collection from XML into property '{0}' of class '{1}'. Message: {2}. XML: {3}", pInfo.Name, this.GetType().Name , ex.Message, outerXml), ex);
                            }
                        }
					}
				}

                // A draft IS object that is changed this way is flagged as having user
                // modifications before it is saved.
                if (this is ISObjectBase)
                {
                    if (((ISObjectBase)this).ISObject.IsDraft)
                        ((ISObjectBase)this).ISObject.HasUserModifications = true;
                }

                Save(true);
				result = true;
			}
			catch(Exception e) 
			{
				exception = e;
				result = false;
			}
			
			return result;
		}


        /// <summary>
        /// Without a write accessor the answer is always false. Otherwise the result of
        /// getCanWriteInProperty is cached when a subclass provides a table. The key joins the
        /// property name, the three core flags and the save state, for example
        /// "Price|False|True|False|INSERTED". Without a table the answer is worked out on every
        /// call.
        /// </summary>
        protected bool CanWriteInProperty(PropertyInfo info)
        {
            //defaultni stav = propertu lze setovat
            if (!info.CanWrite)
                return false;

            bool value = true;
            string key = string.Empty;

            ConcurrentDictionary<string, bool> cache = getWriteInPropertyTable();

            if (cache != null)
            { 
                key = string.Format("{0}|{1}|{2}|{3}|{4}", info.Name, _BusinessCore.BuiltImportMode, _BusinessCore.ForExchange, _BusinessCore.ServerMode, SaveState);
                if (cache.TryGetValue(key, out value))
                    return value;
            }

            value = getCanWriteInProperty(info);

            cache?.TryAdd(key, value);
            

            return value;
        }

        /// <summary>
        /// Returns no cache by default. A subclass can return a shared dictionary to memoise write
        /// permissions.
        /// </summary>
        protected virtual ConcurrentDictionary<string,bool> getWriteInPropertyTable()
        {
            return null;
        }

        /// <summary>
        /// Only the first WriteLimitation attribute counts. No attribute means writable, and
        /// exactly ALWAYS means writable. Each flag that is set makes the property read-only unless
        /// its own condition holds, and the first condition that holds returns true. Example:
        /// BUILTINMODE|ONOBJECTCREATION on an INSERTED object outside built-in import mode fails
        /// the first check and passes the second, so the property is writable. If neither condition
        /// holds it is read-only.
        /// </summary>
        protected bool getCanWriteInProperty(PropertyInfo info)
        {
            bool returnValue = true;

            WriteLimitationAttribute[] attrs = null;
            object[] definedAttrs = info.GetCustomAttributes(typeof(WriteLimitationAttribute), true);
            if (definedAttrs.Length != 0)
            {
                attrs = definedAttrs.Cast<WriteLimitationAttribute>().ToArray();
                if (attrs.Length != 0)
                {
                    EnumPropertyWriteLimitation limtation = attrs[0].Limitation;
                    if (limtation == EnumPropertyWriteLimitation.ALWAYS)
                        return true;

                    if ((limtation & EnumPropertyWriteLimitation.BUILTINMODE) == EnumPropertyWriteLimitation.BUILTINMODE)
                    {
                        returnValue = false;
                        if (_BusinessCore.BuiltImportMode)
                            return true;
                    }
                    if ((limtation & EnumPropertyWriteLimitation.EXCHANGETOSERVER) == EnumPropertyWriteLimitation.EXCHANGETOSERVER)
                    {
                        returnValue = false;
                        if (_BusinessCore.ForExchange && _BusinessCore.ServerMode)
                        { 
                            return true;
                        }
                    }
                    if ((limtation & EnumPropertyWriteLimitation.ONOBJECTCREATION) == EnumPropertyWriteLimitation.ONOBJECTCREATION)
                    {
                        returnValue = false;
                        if (SaveState == EnumSaveState.INSERTED)
                        {
                            return true;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Business objects and collections count as complex. Every other type counts as simple.
        /// </summary>
        private bool isSimplePropertyType(Type type)
        {
            if (StaticFunctions.IsAncestorType(type, typeof(BaseBusinessObject))) return false;
            if (StaticFunctions.IsAncestorType(type, typeof(BasicCollection))) return false;
            return true;
        }

       
		/// <summary>
		/// NEVER blocks the import. INSERTONLY allows it only for an object added in this import.
		/// BYNOTNULLVALUE allows it only for a non-empty value. ALWAYS and any other mode allow it.
		/// </summary>
		private bool getXmlCanSetPropertyValue(DataExchangeConfig.ExchConfigItem childExchConfigItem, bool isValueEmpty)
		{
            bool returnValue = false;

            switch (childExchConfigItem.ImportMode)
            {
                case DataExchangeConfig.ExchConfigItem.EnumItemImportMode.NEVER:
                    break;
                case DataExchangeConfig.ExchConfigItem.EnumItemImportMode.INSERTONLY:
                    if (IsAddedInThisImport()) returnValue = true;
                    break;
                case DataExchangeConfig.ExchConfigItem.EnumItemImportMode.BYNOTNULLVALUE:
                    if (!isValueEmpty) returnValue = true;
                    break;
                case DataExchangeConfig.ExchConfigItem.EnumItemImportMode.ALWAYS:
                    goto default;
                default:
                    returnValue = true;
                    break;
            }
			return returnValue;
		}


        /// <summary>
        /// By default an object counts as added in this import when its save state is INSERTED. A
        /// subclass can redefine this.
        /// </summary>
        protected virtual bool IsAddedInThisImport()
        {
            return (_SaveState == EnumSaveState.INSERTED);
        }

		//needed if new ISObject is created (for example job in collection F7Plotters)
        private bool getCreateISObjectsEnabled(string propertyName)
        {
            // The lookup is case-insensitive and covers public instance properties. Only
            // ExchangeAttrs declared on the property itself count, and one of them with
            // CreateNewISObjectEnabled is enough. An unknown name gives false.
            PropertyInfo pInfo = GetType().GetProperty(propertyName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            bool returnValue = false;
            if (pInfo != null)
            {
                object[] formerAttrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), false);

                foreach (object pInfoAttr in formerAttrs)
                {
                    if (pInfoAttr is ExchangeAttrs)
                    {
                        ExchangeAttrs attr = pInfoAttr as ExchangeAttrs;
                        if (attr.CreateNewISObjectEnabled)
                            returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        private string getCreateCollectionMethodForProperty(PropertyInfo pInfo)
        {
            // Returns the first non-empty CreateCollectionMethod among the property's own
            // ExchangeAttrs, or null if there is none.
            object[] formerAttrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), false);

            foreach (object pInfoAttr in formerAttrs)
            {
                if (pInfoAttr is ExchangeAttrs)
                {
                    ExchangeAttrs attr = pInfoAttr as ExchangeAttrs;
                    if (!string.IsNullOrEmpty(attr.CreateCollectionMethod))
                        return attr.CreateCollectionMethod;
                }
            }
            return null;
        }

        private string getCreateObjectMethodForProperty(PropertyInfo pInfo)
        {
            // Works like the collection lookup but reads CreateObjectMethod.
            object[] formerAttrs = pInfo.GetCustomAttributes(typeof(ExchangeAttrs), false);

            foreach (object pInfoAttr in formerAttrs)
            {
                if (pInfoAttr is ExchangeAttrs)
                {
                    ExchangeAttrs attr = pInfoAttr as ExchangeAttrs;
                    if (!string.IsNullOrEmpty(attr.CreateObjectMethod))
                        return attr.CreateObjectMethod;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies into a bare attribute set with nothing omitted.
        /// </summary>
        private void CloneAttributes(BaseAttributes targetAttrs)
		{
            CloneAttributes(targetAttrs, null);
		}

        private bool CloneAttributes(BaseAttributes targetAttrs, string [] omitFields)
        {
            // Because no target object is passed, changes are detected but never logged and
            // nothing is marked as updated.
            return CloneAttributes(null, targetAttrs, omitFields);
        }


		// target povinne nesmi byt null jinak se pri kopii hodnot objektu insertovanemu do databaze neposouva moification do modifikovaneho objektu
		// takze je teba pri zavolani target doplnit
        private bool CloneAttributes(BaseBusinessObject target, BaseAttributes targetAttrs, string [] omitFields)
        {
            // Copies each public field of the attribute class that maps to an updatable column
            // which is neither primary key nor identity. Fields listed in omitFields are skipped,
            // matched by exact, case-sensitive name. Every eligible value is written even when it
            // is equal. The result is true if at least one value differed. Example: target Price
            // 10 and source Price 12 gives Price 12 and true.
            bool returnValue = false;

			CheckAttributes();

			FieldInfo[] beaFields = Attributes.GetType().GetFields();

			BusinessObjectConfig cfg = this.GetConfig();

			foreach (FieldInfo info in beaFields)
			{
				MappedColumn col = cfg.FindColumn(info.Name);

				if(col != null && !col.IsPrimaryKey && !col.IsIdentity && col.UpdateEnabled)
				{
                    bool cloneIt = true;

                    if (omitFields != null)
                    {
                        int index = Array.IndexOf(omitFields, info.Name);

                        if (index != -1)
                            cloneIt = false;
                    }

                    if (cloneIt)
                    {
                        object value = info.GetValue(targetAttrs);
                        object thisAttrsValue = info.GetValue(Attributes);

                        info.SetValue(targetAttrs, thisAttrsValue);
                        if ((value == null && thisAttrsValue != null) || (value != null  && !value.Equals(thisAttrsValue)))
                        {
                            
                            returnValue = true;
                            // With a target object, each changed field whose change logging is
                            // enabled is recorded in the target's PropsSaveInfos, and the target
                            // is marked as updated.
                            if (target != null)
                            {
                                //limitace kvuli konsolidaci default hodnot u API
                                if (target.GetLogChangesEnabled(info.Name, true))
                                {
                                    string propName = GetPropertyForAttribute(info.Name);
                                    target.PropsSaveInfos.Add(info.Name);
                                    target.MarkAsUpdated();
                                }
                            }
                        }
                    }
				}
			}
            return returnValue;
        }

        /// <summary>
        /// Maps an attribute field name to its property name. The default is the same name.
        /// </summary>
        protected virtual string GetPropertyForAttribute(string attrName)
        {
            return attrName;
        }


        /// <summary>
        /// Unlike cloning, this copies every mapped field, including primary key and identity
        /// columns, and records no changes.
        /// </summary>
        private void CopyAttributes(BaseAttributes attrs)
        {
            CheckAttributes();
			FieldInfo[] beaFields = Attributes.GetType().GetFields();
			BusinessObjectConfig cfg = this.GetConfig();

			foreach (FieldInfo info in beaFields)
			{
				MappedColumn col = cfg.FindColumn(info.Name);
				if(col != null)
				{
					info.SetValue(attrs, info.GetValue(Attributes));
				}
			}
        }

        public virtual BaseBusinessObject CloneItem(BaseBusinessObject target)
        {
            return CloneItem(target, null);
        }

        public virtual async Task<BaseBusinessObject> CloneItemAsync(BaseBusinessObject target)
        {
            return await CloneItemAsync(target, null);
        }

        /// <summary>
        /// PrepareForUpdate runs on the source before its attributes are read. The target is marked
        /// as updated whenever any value differed, even when change logging did not mark it.
        /// </summary>
        public virtual BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            PrepareForUpdate();

            if (CloneAttributes(target, omitFields))
            {
                target.MarkAsUpdated();
            }

            return target;
		}

        /// <summary>
        /// Runs the same steps as CloneItem and contains no awaited work.
        /// </summary>
        public virtual async Task<BaseBusinessObject> CloneItemAsync(BaseBusinessObject target, string[] omitFields)
        {
            PrepareForUpdate();

            if (CloneAttributes(target, omitFields))
            {
                target.MarkAsUpdated();
            }

            return target;
        }

        /// <summary>
        /// Passes the target's own attribute set, so changes can be logged on the target.
        /// </summary>
        private bool CloneAttributes(BaseBusinessObject target, string[] omitFields)
        {
            return CloneAttributes(target, target.Attributes, omitFields);
		}
		

		/// <summary>
		/// Copying the save state along with all mapped fields makes the target share this object's
		/// persistence state, for example INSERTED.
		/// </summary>
		public virtual void CopyTo(BaseBusinessObject target)
		{
			CopyAttributes(target.Attributes);
			target._SaveState = _SaveState;
		}

		/// <summary>
		/// A bool? that holds a value is boxed as a plain bool, so any boxed bool reaches this
		/// branch and counts as not null. A null bool? was already caught by the first test.
		/// </summary>
		protected bool IsNull(object Value)
		{
		    if (Value == null) return true;

		    string type = Value.GetType().ToString();

		    if (Value is bool?)
		    {
		        bool? boolValue = (bool?)Value;
		        return !boolValue.HasValue;
		    }

            // Each type has its own "null" marker. Int32 and double use int.MinValue, Int16 uses 0,
            // string uses the empty string, and DateTime uses DBEngine.DATETIME_NULL_VALUE. Any
            // other non-null value counts as not null.
            switch (type)
		    {
		        // The switch matches the full type name. Types not listed, such as long or enums,
		        // reach the final test, which is false for any non-null value.
		        case "System.Int32":

		            return (Int32)Value == int.MinValue;


		        case "System.DateTime":
		            return (DateTime)Value == DBEngine.DATETIME_NULL_VALUE;

		        case "System.Double":
		            return (double)Value == int.MinValue;

		        case "System.Int16":
		            return (Int16)Value == 0;
		                    
		        case "System.String":
		            return (string)Value == string.Empty;

		    }
		    return Value == null;
		}


        /// <summary>
        /// Builds the identity of a related object. The primary-key values are read through the
        /// module's GET_EXT_IDENTITY procedure and matched to this object's key columns. The method
        /// throws when the configured identity column is also a primary key.
        /// </summary>
        public virtual IIdentity GetIdentity(string Parent, string Property, string ExternalID)
        {
			BusinessObjectConfig cfg = this.GetConfig();
			MappedColumn mpC = cfg.GetIdentity();

            //odchozi uzel
            BindObjectIdentity idnt = new BindObjectIdentity();

            if(mpC.IsPrimaryKey)
                throw new Exception("Identity not defined");;
			    
			BaseData data = AssignDataToMicroCore();

			BaseModule module = Get_Module();

            string spName = this.GetProcedureName(EnumProcedureTypes.GET_EXT_IDENTITY.ToString());

            Quaretix.InShop.MicroCore.RESULT_STATE result = module.GetExternalIDs(ref data, spName, this.PrimaryKey);
				
			// A failed procedure call is re-thrown with the procedure name, the result and the
			// three arguments stored in the exception's Data.
			if(result != RESULT_STATE.OK)
			{
				Exception ex = _BusinessCore.GetExceptionByResult(result, module.LastException);
                ex.Data.Add("procedure", spName);
                ex.Data.Add("sqlresult", result.ToString());
                ex.Data.Add("Parent", Parent);
                ex.Data.Add("Property", Property);
                ex.Data.Add("ExternalID", ExternalID);
                throw ex;
			}

			List<MappedColumn> mpColKeysChild = new List<MappedColumn>();

            // An empty Property or "this" means the parent itself is meant. Example: Parent
            // "Category" with Property "" makes the key column whose foreign-key property is
            // "category" take ExternalID, and that column's position becomes ParentIndex.
            string helpProperty = (Property == string.Empty || Property == "this") ? Parent : Property;

            foreach (MappedColumn c in cfg.MappedColumns)
            {
                if (c.IsPrimaryKey)
                    mpColKeysChild.Add(c);
            }

			string[] columnValues = new string[mpColKeysChild.Count];
			string[] columns = new string[mpColKeysChild.Count];
			string[] properties = new string[mpColKeysChild.Count];			
			string[] assocProperties = new string[mpColKeysChild.Count];

			for (int i = 0; i < mpColKeysChild.Count; i++)
			{				
				columns[i]= mpColKeysChild[i].Name;
				properties[i] = mpColKeysChild[i].Property;
				assocProperties[i] = mpColKeysChild[i].AssocPropertyByForeignKey;
				if(mpColKeysChild[i].AssocPropertyByForeignKey.ToLower() == helpProperty.ToLower())
				{
                    idnt.ParentIndex = i;
					columnValues[i] = ExternalID;
				}

				// Values from the procedure's result row come after the ExternalID. A column whose
				// name matches the foreign-key property, or the property name when there is none,
				// overwrites the ExternalID set above. All name comparisons ignore case.
				foreach (string column in data.Data.ColumnMapping.Keys)
				{
                    if(assocProperties[i] != null && assocProperties[i] != string.Empty)
                    {
                        if (column.ToLower() == assocProperties[i].ToLower())
                            columnValues[i] = (string)((System.Collections.ArrayList)data.Data)[data.Data.ColumnMapping[column]];

                    }
					else if (column.ToLower() == properties[i].ToLower())
					    columnValues[i] = (string)((System.Collections.ArrayList)data.Data)[data.Data.ColumnMapping[column]];
				}
			}

			idnt.columns = columns;
			idnt.values = columnValues;
			idnt.asocproperties = assocProperties;
				
			return idnt;
		}


		/// <summary>
		/// No pictures by default.
		/// </summary>
		public virtual PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source = null)
		{
			return null;
		}
		/// <summary>
		/// Does nothing by default.
		/// </summary>
		public virtual void ReUpdateFilePaths(string AbsolutePath)
		{
			return ;
		}
		/// <summary>
		/// Thumbnails are enabled by default.
		/// </summary>
		public virtual bool ThumbIsDisabled(string property)
		{
			return false;
		}
		/// <summary>
		/// Builds the identity description from this type's mapping config, with no property
		/// prefix.
		/// </summary>
		private void CreateIdentity()
		{
            _Identity = GetObjectIdentity(GetConfig(), GetType(), _BusinessCore.Config, string.Empty);
        }

		//nastavuje hodnotu defaultní klíče - užitečné u uživatelsky definovaných objektů, kde to systém již standardně nenastavuje
		private void SetIdentity()
		{
			
			// The identity is created on first use. An ISIdentityValue is tested first, so it
			// takes the object's ExternalID even if it would also match IdentityValue.
			if(_Identity == null)
				CreateIdentity();

            //je to primarni klic objektu
            if (_Identity is ISIdentityValue)
                (_Identity as ISIdentityValue).Value = ((ISObjectBase)this).ISObject.ExternalID;

			else if(_Identity is IdentityValue)
				(_Identity as IdentityValue).Value = PrimaryKey;

            //je to hodnota v rekordsetu
			else if( _Identity is IdentityNode)
			{
				foreach (BaseIdentity identity in (_Identity as IdentityNode).Values)
				{
				}

			}
			
		}


        private object GetValueFromRecordSet(BaseIdentity identity, string ParentProperty)
        {
			object val = null;

			if (identity is ISIdentityValue)
			{
                string prop = ParentProperty + "." + identity.Property;
				if(_namePrefix != string.Empty)
					prop = _namePrefix + "." + prop;
			}
	        return val;
        }

        private object ReadValueFromRec(string Property, string ParentProperty)
        {
            object value = null;
            if (_ObjectData != null)
            {
                string prefix;
				MappedTable table = _ObjectData.FindTable(ParentProperty);
				if (table != null)
				{
					prefix = Property;
				}
            }
            return value;
        }

		/// <summary>
		/// IS object types are always identified by their ExternalID. A single primary key that is
		/// also the identity column gives one value. Any other key set gives a node with one entry
		/// per key column. A key column with a foreign-key property is resolved recursively through
		/// that property's type and its config, found under the upper-cased type name.
		/// </summary>
		public static BaseIdentity GetObjectIdentity(BusinessObjectConfig config, Type type, BusinessLayerConfig boCfg, string Property)
		{
            BaseIdentity ident = null;

            if (StaticFunctions.IsAncestorType(type,typeof(ISObjectBase)))
                ident = new IdentityValue("ISObject.ExternalID", "strExternalID", false);
			else
			{
                PropertyInfo pI;
				BusinessObjectConfig tmpBOC;

                MappedColumn identityColumn = config.GetIdentity();
                MappedColumn[] keyColumns = config.GetPrimaryKeys();

				if(keyColumns.Length == 1 && identityColumn.IsPrimaryKey)
				    ident = new IdentityValue(identityColumn.Property, identityColumn.Name, true);
				    
				else
				{
					// Example: keys OrderID (foreign-key property "Order") and LineNo give a node
					// holding the Order type's identity plus a plain value for LineNo.
					ident = new IdentityNode(Property, false);
					foreach(MappedColumn keyColumn in keyColumns)
					{
						if(keyColumn.AssocPropertyByForeignKey != string.Empty)
						{
							pI = type.GetProperty(keyColumn.AssocPropertyByForeignKey, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
							tmpBOC = (BusinessObjectConfig) boCfg.BusinessObjects[pI.PropertyType.Name.ToUpper()];
							(ident as IdentityNode).Values.Add(GetObjectIdentity(tmpBOC, pI.PropertyType, boCfg, keyColumn.AssocPropertyByForeignKey));
						}
						else
						{
							(ident as IdentityNode).Values.Add(new IdentityValue(keyColumn.Property, keyColumn.Name, true));
						}
					}
				}
			}
			return ident;
		}

        /// <summary>
        /// No ordering property by default.
        /// </summary>
        public virtual string GetOrderingProperty()
        {
           return string.Empty;
        }

        /// <summary>
        /// Language texts are assumed to exist unless a subclass checks.
        /// </summary>
        public virtual bool ExistLangTexts(Language lang)
        {
            return true;
        }

        public virtual void CopyLangTexts(Language lang)
        {
        }

        /// <summary>
        /// Set by OnDeleteObject when a deleted record was this object's own key.
        /// </summary>
        public bool ObjectNotValid { get { return _ObjectNotValid; } }

        

		/// <summary>
		/// Returns the mapped columns whose associated table matches, ignoring case. The array is
		/// empty when none match.
		/// </summary>
		internal static MappedColumn[] IsAssociateObject(BusinessObjectConfig cfg, string AssocTable)
		{
			List<MappedColumn> list = new List<MappedColumn>();

            foreach (MappedColumn c in cfg.MappedColumns)
            {
                if (c.AssociateTable.ToLower() == AssocTable.ToLower())
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

		/// <summary>
		/// For each column whose int or long value equals the deleted key: a primary-key column
		/// flags this object as invalid, and any other column clears its association property.
		/// Example: deleting customer 42 with CustomerID 42 sets the foreign-key property to null.
		/// Values of other types are ignored.
		/// </summary>
		internal void OnDeleteObject(MappedColumn[] mpCs, long PrimaryKey)
		{
			foreach (MappedColumn c in mpCs)
			{
				object value = this.GetValue(c.Property);
				if (value != null && value is int)
				{
					int intValue = (int) value;
					if (PrimaryKey == intValue)
					{
						if (c.IsPrimaryKey)
							_ObjectNotValid = true;
						else
						{
							this.SetValue(c.AssocPropertyByForeignKey, null);
						}
					}
				}
				else if (value != null && value is long)
				{
					long longValue = (long)value;
					if (PrimaryKey == longValue)
					{
						if (c.IsPrimaryKey)
							_ObjectNotValid = true;
						else
						{
							this.SetValue(c.AssocPropertyByForeignKey, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same handling as the column-list overload, but it picks the columns itself by comparing
		/// AssociateTable with the given table name, ignoring case.
		/// </summary>
		internal void OnDeleteObject(string AssocTable, long PrimaryKey)
		{
			BusinessObjectConfig cfg = this.GetConfig();
            object value;
            int intValue;
            long longValue;
			foreach (MappedColumn c in cfg.MappedColumns)
			{
				if (c.AssociateTable.ToLower() == AssocTable.ToLower())
				{
                      
					value = this.GetValue(c.Property);
					if (value != null && value is int)
					{
						intValue = (int)(value);
						if (PrimaryKey == intValue)
						{
							if (c.IsPrimaryKey)
								_ObjectNotValid = true;
							else
							{
								this.SetValue(c.AssocPropertyByForeignKey, null);
							}
						}
					}
                    else if (value != null && value is long)
                    {
                        longValue = (long)(value);
                        if (PrimaryKey == longValue)
                        {
                            if (c.IsPrimaryKey)
                                _ObjectNotValid = true;
                            else
                            {
                                this.SetValue(c.AssocPropertyByForeignKey, null);
                            }
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Forwards with false for the extra flag.
		/// </summary>
		protected virtual void FillCompactObject(BaseCompactObject compactObject, XmlNode Template, bool cacheDisabled)
		{
			FillCompactObject(compactObject, Template, false, cacheDisabled);
		}
		#endregion
	}
}
