using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.Compact;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

/// <summary>
/// Zaklad pro uzivatelske business objekty.
/// Majou zajisteny nasledujici funkcionalitu:
/// - mechanismus pro cachovani objektu
/// - mechanismus pro asynchronni dotazovani na data
///
/// Dasli funkcionality zajistaji jeste pomocne tridy BasicRow, BasicCollection a BaseBusinessCore
/// </summary>

namespace Quaretix.InShop.BusinessLayer {
	/// <summary>
	/// Predek vsech uzivatelskych objektu.
	/// </summary>
	public partial class BaseBusinessObject : IInShopItem // deklarace v BaseBusinessObject.cs; primarni metody mechanismu load objektu jsou v BaseBusinessObject.Data.cs
	{

		/// <summary>
		/// Vyplni compakt objekt temi daty, ktera se nachazi v uvedene sablone.
		/// </summary>
		/// <param name="compactObject">compakt objekt, ktery propaguje do xml modul objektu</param>
		/// <param name="Template">xml element kolekce</param>
		/// <param name="includeOriginal">plnit atribut PrevValue s puvodni hodnotou</param>
		/// <param name="cacheDisabled">pokud je nastaveno cacheDisabled=true, pri praci s kolekci objektu je cache implicitne vypnuta (to znamena, ze pouze sonduje, jestli je cache naplnena,
		/// ale necte data z cache ani nezaklada nova data do cache</param>
		protected virtual void FillCompactObject(BaseCompactObject compactObject, XmlNode Template, bool includeOriginal,
		                                         bool cacheDisabled)
		{
			ObjectAttribute attr;
			object val;
			string prevName = string.Empty;
			BaseCompactObject obj;
			List<BaseCompactObject> objList;
			List<BaseCompactObject> previousObjList = null;
			ObjectAttribute lastAttr = null;

			foreach (XmlNode node in Template.ChildNodes)
			{
				bool addAttribute = true;
				//get value
				if (node.NodeType == XmlNodeType.Comment)
					continue;
				PropertyInfo prop = GetPropertyInfo(node.Name);
				// Nodes that match neither a property nor a constraint still produce an attribute,
				// with a null Value and a null Type.
				if ((prop != null) || (HasConstraint(node.Name)))
				{
					//get value from the property
					try
					{
						val = GetValue(node.Name);
					}
					catch (Exception ex)
					{
					    // The exception chain is unwrapped by at most two levels. The message uses
					    // the innermost text, but the rethrown exception wraps only the first
					    // inner exception.
					    Exception exLast = ex;
                        _BusinessCore.LogToDB(ex.Message, ex.ToString());
                        string exLastMsg = (ex.Message);
                        if (ex.InnerException != null)
                        {
                            exLast = ex.InnerException;
                            exLastMsg = (ex.InnerException.Message) + ";\r\nStackTrace: "+exLast.StackTrace;
                            if (ex.InnerException.InnerException != null)
                                exLastMsg = ex.InnerException.InnerException.Message;
                        }
					    throw new Exception(
					        "Error reading value of property '" + node.Name + "' of object " + GetType().Name + " with PrimaryKey: " +
					        PrimaryKey + ": " + exLastMsg,
					        exLast);
					}

					//create entity objects
					if (node.Name == prevName)
						attr = lastAttr;
					else
						attr = new ObjectAttribute();

					if (prop != null)
						attr.Name = prop.Name;
					else
						attr.Name = node.Name;

					lastAttr = attr;

					// A null nested object falls through to the plain-value branch and is stored
					// with its declared property type name.
					if ((prop != null) && StaticFunctions.IsAncestorType(prop.PropertyType, typeof (BaseBusinessObject)) && (val != null))
					{
						//create object node
						BaseBusinessObject bo = (val as BaseBusinessObject);
						obj = bo.CreateCompactObject(node, includeOriginal, cacheDisabled);
						attr.Value = obj;
						if (val is ISObjectBase)
						{
							attr.Type = "ISObjectBaseCompactObject";
							attr.IDISObjectType = ((ISObjectBase) val).ISObject.IDISObjectType;
						}
						else
						{
							attr.Type = "BaseCompactObject";
							// A nested non-ISObjectBase object whose template yields no attributes
							// is left out entirely. An ISObjectBase is always kept.
							if (obj.Attributes.Count == 0)
								addAttribute = false;
						}
						attr.SourceType = val.GetType().AssemblyQualifiedName;

						object prevVal = null;
						if (SaveInfos != null)
							prevVal = SaveInfos.GetPrevValue(attr.Name);
						// The previous value is taken from SaveInfos first and from
						// _PropsSaveInfos only when the first gives null. A previous value that is
						// not a business object is ignored here.
						if (prevVal == null)
							if (_PropsSaveInfos != null)
								prevVal = _PropsSaveInfos.GetPrevValue(attr.Name);
						if (prevVal != null)
							if (prevVal is BaseBusinessObject)
							{
								BaseBusinessObject prevBoObject = (prevVal as BaseBusinessObject);
								// The previous nested object is serialized without its own
								// previous values, so the history goes only one level deep.
								BaseCompactObject objComp = prevBoObject.CreateCompactObject(node, false, cacheDisabled);
								attr.PrevValue = objComp;
							}
					}
					else
					{
						if ((prop != null) && StaticFunctions.IsAncestorType(prop.PropertyType, typeof (BasicCollection)))
						{
							// A repeated template element with the same name as the previous one,
							// such as a second copy with different keys, appends into the previous
							// list. Because of that, no second attribute is added for it.
							if ((node.Name == prevName) && (previousObjList != null))
							{
								objList = previousObjList;
								addAttribute = false;
							}
							else
								objList = new List<BaseCompactObject>();
							XmlNode deletedFullNode = null;
							BasicCollection basiccoll = (val as BasicCollection);
							BasicCollection basiccollOrigin = basiccoll;
							string keys = StaticFunctions.GetAttributeValue(node, "keys");
							JSKeys listKeys = null;
							if (!string.IsNullOrEmpty(keys))
							{
								listKeys = new JSKeys(keys);
								if (basiccoll != null)
									basiccoll = basiccoll.SelectForKeys(listKeys);
							}

							int cbcount = 0;
							if (basiccoll != null)
							{
								// With cacheDisabled set, the collection stops using its cache, so
								// exporting many records does not fill it.
								if (cacheDisabled)
									basiccoll.CacheEnabled = false; //it is useless to store cache of many vgroups especially for export
								cbcount = basiccoll.Count;
							}
							// When the collection value is null, cbcount stays 0 and the attribute
							// gets an empty array rather than null.
							for (int i = 0; i < cbcount; i++)
							{
								BaseBusinessObject o = basiccoll[i] as BaseBusinessObject;
								obj = o.CreateCompactObject(node, includeOriginal, cacheDisabled);
								// The _op marker is added only for keyed selections and is
								// inserted at index 0, so it is always the first attribute of each
								// item. Any state other than INSERTED is reported as UPDATED.
								if (!string.IsNullOrEmpty(keys))
								{
									ObjectAttribute partOpAttr = new ObjectAttribute();
									partOpAttr.Name = "_op";
									if (o.SaveState == EnumSaveState.INSERTED)
										partOpAttr.Value = "INSERTED";
									else
										partOpAttr.Value = "UPDATED";
									obj.Attributes.Insert(0, partOpAttr);
								}
								if (o is ISObjectBase)
								{
									attr.Type = "ISobjectBaseCompactObject";
									attr.IDISObjectType = ((ISObjectBase) o).ISObject.IDISObjectType;
								}
								else
									attr.Type = "BaseCompactObject";

								attr.SourceType = o.GetType().AssemblyQualifiedName;
								objList.Add(obj);
							}
							// A deleted item is looked up only when a keyed selection found no
							// live items. It is emitted with _op = DELETED and carries only the
							// key fields.
							if ((cbcount == 0) && (!string.IsNullOrEmpty(keys)) && (basiccollOrigin != null))
							{
								//find deleted
								BaseBusinessObject deletedobj = basiccollOrigin.FindDeletedByKeys(listKeys);
								if (deletedobj != null)
								{
									// The keys-only template is built once per node.
									// deletedFullNode is reset for each node, so it is never
									// reused across template elements.
									if (deletedFullNode == null)
										deletedFullNode = deletedobj.CreateKeysNode(node, listKeys);
									obj = deletedobj.CreateCompactObject(deletedFullNode, cacheDisabled);
									ObjectAttribute partOpAttr = new ObjectAttribute();
									partOpAttr.Name = "_op";
									partOpAttr.Value = "DELETED";
									obj.Attributes.Insert(0, partOpAttr);
									if (deletedobj is ISObjectBase)
									{
										attr.Type = "ISobjectBaseCompactObject";
										attr.IDISObjectType = ((ISObjectBase) deletedobj).ISObject.IDISObjectType;
									}
									else
										attr.Type = "BaseCompactObject";
									attr.SourceType = deletedobj.GetType().AssemblyQualifiedName;
									objList.Add(obj);
								}
							}
							previousObjList = objList;
							attr.Value = objList.ToArray();
						}
						else
						{
							attr.Value = val;
							if (prop != null)
								attr.Type = prop.PropertyType.Name;
							else if (val != null)
								attr.Type = val.GetType().Name;
							else
								attr.Type = null;
							if (includeOriginal)
							{
								object prevVal = null;
								if (SaveInfos != null)
									prevVal = SaveInfos.GetPrevValue(attr.Name);
								if (prevVal == null)
									if (_PropsSaveInfos != null)
										prevVal = _PropsSaveInfos.GetPrevValue(attr.Name);
								attr.PrevValue = prevVal;
							}
						}
					}
				}
				else
				{
					//here are only constraints
					attr = new ObjectAttribute();
					attr.Name = node.Name;
					attr.Value = null;
					attr.Type = null;
				}
				if (addAttribute)
					compactObject.Attributes.Add(attr);
				prevName = node.Name;
			}
		}


		/// <summary>
		/// Builds an empty element with the same name as fullNode that contains only the child
		/// elements whose names appear among the keys. Key names are compared case-insensitively,
		/// and a duplicate key name counts once. Values are not copied.
		/// </summary>
		private XmlNode CreateKeysNode(XmlNode fullNode, JSKeys keyList)
		{
			var dictKeys = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
			foreach (JSKey key in keyList)
			{
				string name = key.Name;
				string val = key.StrValues;
				if (!dictKeys.ContainsKey(name))
					dictKeys.Add(name, val);
			}

			XmlNode ret = fullNode.OwnerDocument.CreateElement(fullNode.Name);
			foreach (XmlNode node in fullNode)
			{
				if (dictKeys.ContainsKey(node.Name))
				{
					XmlNode newNode = ret.OwnerDocument.CreateElement(node.Name);
					ret.AppendChild(newNode);
				}
			}
			return ret;
		}


		/// <summary>
		/// Inicializuje compakt objekt - nastavi typ podle konfigurace objektu a ID podle primarniho klice.
		/// </summary>
		/// <returns>baze compakt objketu</returns>
		protected virtual BaseCompactObject InitBaseCompactObject()
		{
			// The compact object type comes from the configured object name, and its ID is the
			// primary key.
			BaseCompactObject ret = CompactLayer.CreateBaseCompactObject();
			ret.Type = GetConfig().Name;
			ret.ID = PrimaryKey;
			return ret;
		}

		/// <summary>
		/// Vytvori compakt objekt, ktery obsahuje data z kompletniho business objektu, bez puvodnich hodnot (PrevValue).
		/// </summary>
		/// <param name="Template">typ XmlNode viz.<see>System.Xml.XmlNode</see></param>
		/// <param name="cacheDisabled">pokud je nastaveno cacheDisabled=true, pri praci s kolekci objektu je cache implicitne vypnuta (to znamena, ze pouze sonduje, jestli je cache naplnena,
		/// ale necte data z cache ani nezaklada nova data do cache</param>
		/// <returns>typ <see>Quaretix.InShop.BusinessLayer.Compact.BaseCompactObject</see></returns>
		public virtual BaseCompactObject CreateCompactObject(XmlNode Template, bool cacheDisabled)
		{
			return CreateCompactObject(Template, false, cacheDisabled);
		}


		/// <summary>
		/// Vytvori compakt objekt, ktery obsahuje data z kompletniho business objektu podle uvedene sablony.
		/// </summary>
		/// <param name="Template">typ XmlNode viz.<see>System.Xml.XmlNode</see></param>
		/// <param name="includeOriginal">If set to <c>true</c> sada atributu bude obsahovat take atribut s PrevValue.</param>
		/// <param name="cacheDisabled">pokud je nastaveno cacheDisabled=true, pri praci s kolekci objektu je cache implicitne vypnuta (to znamena, ze pouze sonduje, jestli je cache naplnena,
		/// ale necte data z cache ani nezaklada nova data do cache</param>
		/// <returns>typ <see>Quaretix.InShop.BusinessLayer.Compact.BaseCompactObject</see></returns>
		public virtual BaseCompactObject CreateCompactObject(XmlNode Template, bool includeOriginal, bool cacheDisabled)
		{
			BaseCompactObject ret = InitBaseCompactObject();
			FillCompactObject(ret, Template, includeOriginal, cacheDisabled);
			return ret;
		}


		/// <summary>
		/// Zašifruje příchozí string (pokud to implementace umožňuje), a vybere pak Value/LongValue a na ně zapíše "zašifrovaný"/"originální" string
		/// </summary>
		/// <param name="Value">Value/LongValue, pokud lze, šifra se zapíše na Value/LongValue, jinak ''</param>
		/// <param name="newValue">Textová hodnota která se bude šifrovat</param>
		/// <param name="property">Název property</param>
		/// <returns></returns>
		protected string SetAttributeEncrypted(string Value, string newValue, string property)
		{
			IInShopCryptoProvider cryptoProvider = _BusinessCore.CryptoProvider;
			if (cryptoProvider == null)
				return SetAttrribute(ref Value, newValue);
			// A value that the provider already sees as encrypted is stored as it is, so calling
			// this again never encrypts twice.
			if ((!cryptoProvider.NeedEncryption(this,property)) || (cryptoProvider.getIsEncrypted(newValue)))
			{
				return SetAttrribute(ref Value, newValue);
			}
			string retVal = (string) cryptoProvider.EncryptProperty(this,property,newValue);
			return SetAttrribute (ref Value,retVal);
		}
		/// <summary>
		/// Dešifruje příchozí string (pokud to implementace umožňuje), 
		/// </summary>
		/// <param name="Value">Šifrovaná hodnota</param>
		/// <param name="property">Název property</param>
		/// <returns></returns>
		protected string GetAttributeDecrypted(string Value, string property)
		{
			IInShopCryptoProvider cryptoProvider = _BusinessCore.CryptoProvider;
			if (cryptoProvider == null)
				return Value;
			// A value that is not recognised as encrypted is returned unchanged, even for a
			// property that needs encryption.
			if ((!cryptoProvider.NeedEncryption(this, property)) || (!cryptoProvider.getIsEncrypted(Value)))
			{
				return Value;
			}
			return (string) cryptoProvider.DecryptProperty(this,property,Value);
		}

		/// <summary>
		/// Vraci atributy objektu (bez vnorenych objektu a kolekci)
		/// </summary>
		/// <returns></returns>
		internal virtual ObjectAttributes GetObjectAttributes()
		{
			return GetObjectAttributes(0);
		}

		/// <summary>
		/// Vraci atributy objektu; pro nenulovou uroven zanoreni pridava i atributy vnorenych objektu a kolekci
		/// </summary>
		/// <param name="deepLevel">uroven zanoreni</param>
		/// <returns></returns>
		internal ObjectAttributes GetObjectAttributes(int deepLevel)
		{

			if (Attributes == null)
				return null;

			ObjectAttributes ret = new ObjectAttributes(Attributes);

			// The ISObject child is attached only at level 0. Deeper levels go through the field
			// reflection below instead.
			if ((this is ISObjectBase) && (deepLevel == 0))
			{
				var isObjectBase = (this as ISObjectBase);
				if (isObjectBase.ISObject != null)
					ret.children.Add("ISObject", isObjectBase.ISObject.GetObjectAttributes(0));
			}

			if (deepLevel == 0)
				return ret;
			else
			{
				// For DTO attribute classes marked Serializable, the deep variant returns null, so
				// nothing is cached for them.
				if (HasSerializableAttributes())
					return null;

				// Private fields are scanned as well. Only fields whose declared type is a
				// subclass qualify, so fields typed exactly as BaseBusinessObject or
				// BasicCollection are skipped.
				FieldInfo[] fields = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				foreach (FieldInfo field in fields)
				{
					if (field.FieldType.IsSubclassOf(typeof(BaseBusinessObject)))
					{
						BaseBusinessObject enumValue = field.GetValue(this) as BaseBusinessObject;
						if (enumValue != null)
						{
							// Nested objects are included only when their attribute class is
							// Serializable. This is the opposite of the check on this object
							// itself.
							if (enumValue.HasSerializableAttributes())
							{
								ObjectAttributes oa = enumValue.GetObjectAttributes(deepLevel);
								ret.Add(field.Name, oa);
							}
						}
					}
					if (field.FieldType.IsSubclassOf(typeof(BasicCollection)))
					{
						BasicCollection enumValue = field.GetValue(this) as BasicCollection;
						if (enumValue != null)
						{
							// Collections are asked one level deeper than the current level.
							ObjectAttributesList oal = enumValue.getObjectAttributesList(deepLevel + 1);
							if (oal != null)
								ret.Add(field.Name, oal);
						}
					}
				}
				return ret;
			}

		}

		private bool HasSerializableAttributes()
		{
			//pouziti: pokud tato metoda vrati vysledek true, nebudou nastaveny atributy pro cachovani.
			//atributy maji Serializable (tzv. DTO objekty) - prilis slozity system na rozpoznani, takze pouze
			//zakazeme ulozeni atributu

			object[] attrs = Attributes.GetType().GetCustomAttributes(typeof(SerializableAttribute), false);
			if (attrs != null)
			{
				if (attrs.Length > 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Vraci true, pokud trida atributu nema zadne verejne polozky
		/// </summary>
		public bool IsAttributeLess
		{
			get
			{
				// GetFields without flags sees only public instance and static fields, so private
				// fields do not make an attribute class count as having attributes.
				FieldInfo[] fields = Attributes.GetType().GetFields();
				return (fields.Length == 0);
			}
		}

		/// <summary>
		/// Nastavuje uvedenym vlastnostem business objektu uvedene hodnoty
		/// </summary>
		/// <param name="defPropertyValues">seznam dvojic Jmeno-Vlastnosti/Hodnota</param>
		internal void SetDefaultValues(List<KeyValuePair<string, object>> defPropertyValues)
		{
			foreach (KeyValuePair<string, object> item in defPropertyValues)
			{
				SetValue(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Vraci, zda lze objekt smazat; implicitne vzdy true
		/// </summary>
		/// <returns></returns>
		internal virtual bool CanBeDeleted(bool import)
		{
			return true;
		}

		/// <summary>
		/// Pokud primarni klic objektu odkazuje (pres asociacni property) na uvedeny nadrazeny objekt a ma kladnou hodnotu,
		/// nastavi jej na Int32.MinValue, coz inshop interpretuje dale NULLem
		/// </summary>
		/// <param name="parentObject"></param>
		internal void ResetParentPrimaryKey(BaseBusinessObject parentObject)
		{
			// The config is fetched lazily and cached, because the primary-key mapping below
			// depends on it.
			if (_Config == null)
				_Config = GetConfig();

			int val;
			FieldInfo fi;

			//pri zmene objeku _Attributes je treba hlidat resetParrent(odkaz na parent)
			foreach (MappedColumn mc in _Config.MappedColumns)
			{
				if (!mc.IsPrimaryKey)
					continue;
				if (string.IsNullOrEmpty(mc.AssocPropertyByForeignKey))
					continue;
				PropertyInfo pi = GetType().GetProperty(mc.AssocPropertyByForeignKey,
				                                        BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic |
				                                        BindingFlags.Public);
				if (pi == null)
					continue;
				BaseBusinessObject parentProp = pi.GetValue(this, null) as BaseBusinessObject;
				if (parentProp == null)
					continue;
				// The comparison is by reference, so an equal but distinct parent instance does
				// not trigger a reset.
				if (parentProp != parentObject)
					continue;
				fi = Attributes.GetType().GetField(mc.Property,
				                                   BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
				// This assumes the primary-key attribute field is an int. Int32.MinValue is the
				// value this system reads as NULL. A key of 0 or below is left unchanged.
				val = (int) fi.GetValue(Attributes);
				if (val > 0)
					fi.SetValue(Attributes, Int32.MinValue);
				// Only the first primary-key column linked to this parent is handled.
				break;
			}
		}

		/// <summary>
		/// Vynuluje kolekce, u kterych si to nastavitli v exch_config
		/// </summary>
		/// <param name="exchConfig">vychozi polozka</param>
		/// <returns>true, pokud prisel s priznakem (exchConfig neni null) a alespon jedna z kolekci byla opravdu smazana</returns>
		public bool ClearCollections(ExchConfigItem exchConfig)
		{
			if (exchConfig == null)
				return false;

			bool retval = false;
			foreach (ExchConfigItem item in exchConfig.ChildItems)
			{
				if (item.ClearCollection)
				{
					PropertyInfo pi = GetPropertyInfo(item.Property);
					if (pi != null)
					{
						if ((pi.PropertyType.IsClass) && (pi.PropertyType.IsSubclassOf(typeof (BasicCollection))))
						{
							BasicCollection collection = GetValue(pi.Name) as BasicCollection;
							if (collection != null)
							{
								if (!string.IsNullOrEmpty(item.Keys)) //clear by keys
								{
									// With keys given, only the matching subset is cleared instead
									// of the whole collection.
									collection = collection.SelectForKeys(new JSKeys(item.Keys));
								}
								if (collection.Count > 0)
								{
									collection.ClearItems();
									retval = true;
								}
							}
						}
					}
				}
			}
			// Save runs only when at least one collection actually lost items.
			if (retval)
				Save();
			return retval;
		}

		/// <summary>
		/// vrati informaci, zda tento objekt odpovida parametrum
		/// </summary>
		/// <param name="keys">klice, ktere musi objekt splnit</param>
		/// <returns>informace, zda objekt odpovida parametrum</returns>
		internal bool MatchesKeys(JSKeys keys)
		{
			// A null key set matches every object.
			if (keys == null)
				return true;
			foreach (JSKey key in keys)
			{
				string name = key.Name;
				List<string> valvalues = key.Values;
				object val = GetValue(name);
				if (!key.MatchesValue(val))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Pokud objekt vyhovuje podmince definovane parametrem - vraci True
		/// </summary>
		/// <param name="condition">Instance RuleCondition obsahujici pozadavky na splneni</param>
		/// <returns></returns>
		internal virtual bool MatchesCondition(RuleCondition condition)
		{
			string propname = condition.Property;
			if (string.IsNullOrEmpty(propname))
				propname = condition.Constraint;
			PropertyInfo namedProperty = GetPropertyInfoEx(propname);
			if (namedProperty != null)
			{
				object val = GetValue(propname);
				if (val != null)
				{
					// The condition value is converted to the property type before comparing, so
					// EQ and NE compare values of the same type.
					object valofsameType = StaticFunctions.ConvertToSystemType(condition.Value, namedProperty.PropertyType);

					switch (condition.Operator)
					{
						case EnumCompareOperator.EQ:
							return (val.Equals(valofsameType));
						case EnumCompareOperator.NE:
							return (!(val.Equals(valofsameType)));
						// Ordering operators support only double, int, short, long, DateTime and
						// string. Any other type returns false.
						case EnumCompareOperator.LT:
							if (namedProperty.PropertyType == typeof (double))
							{
								double leftOfType1 = (double) val;
								return (leftOfType1.CompareTo((double) valofsameType) < 0);
							}
							if (namedProperty.PropertyType == typeof (int))
							{
								int leftOfType1 = (int) val;
								return (leftOfType1.CompareTo((int) valofsameType) < 0);
							}
							if (namedProperty.PropertyType == typeof (short))
							{
								short leftOfType1 = (short) val;
								return (leftOfType1.CompareTo((short) valofsameType) < 0);
							}
							if (namedProperty.PropertyType == typeof (long))
							{
								long leftOfType1 = (long) val;
								return (leftOfType1.CompareTo((long) valofsameType) < 0);
							}
							if (namedProperty.PropertyType == typeof (DateTime))
							{
								DateTime leftOfType1 = (DateTime) val;
								return (leftOfType1.CompareTo((DateTime) valofsameType) < 0);
							}
							// String ordering uses the culture-sensitive CompareTo.
							if (namedProperty.PropertyType == typeof (string))
								return (((string) val).CompareTo((string) valofsameType) < 0);
							return false;
						case EnumCompareOperator.LE:
							if (namedProperty.PropertyType == typeof (double))
							{
								double leftOfType1 = (double) val;
								return (leftOfType1.CompareTo((double) valofsameType) <= 0);
							}
							if (namedProperty.PropertyType == typeof (int))
							{
								int leftOfType1 = (int) val;
								return (leftOfType1.CompareTo((int) valofsameType) <= 0);
							}
							if (namedProperty.PropertyType == typeof (short))
							{
								short leftOfType1 = (short) val;
								return (leftOfType1.CompareTo((short) valofsameType) <= 0);
							}
							if (namedProperty.PropertyType == typeof (long))
							{
								long leftOfType1 = (long) val;
								return (leftOfType1.CompareTo((long) valofsameType) <= 0);
							}
							if (namedProperty.PropertyType == typeof (DateTime))
							{
								DateTime leftOfType1 = (DateTime) val;
								return (leftOfType1.CompareTo((DateTime) valofsameType) <= 0);
							}
							if (namedProperty.PropertyType == typeof (string))
								return (((string) val).CompareTo((string) valofsameType) <= 0);
							return false;
						case EnumCompareOperator.GT:
							if (namedProperty.PropertyType == typeof (double))
							{
								double leftOfType1 = (double) val;
								return (leftOfType1.CompareTo((double) valofsameType) > 0);
							}
							if (namedProperty.PropertyType == typeof (int))
							{
								int leftOfType1 = (int) val;
								return (leftOfType1.CompareTo((int) valofsameType) > 0);
							}
							if (namedProperty.PropertyType == typeof (short))
							{
								short leftOfType1 = (short) val;
								return (leftOfType1.CompareTo((short) valofsameType) > 0);
							}
							if (namedProperty.PropertyType == typeof (long))
							{
								long leftOfType1 = (long) val;
								return (leftOfType1.CompareTo((long) valofsameType) > 0);
							}
							if (namedProperty.PropertyType == typeof (DateTime))
							{
								DateTime leftOfType1 = (DateTime) val;
								return (leftOfType1.CompareTo((DateTime) valofsameType) > 0);
							}
							if (namedProperty.PropertyType == typeof (string))
								return (((string) val).CompareTo((string) valofsameType) > 0);
							return false;
						case EnumCompareOperator.GE:
							if (namedProperty.PropertyType == typeof (double))
							{
								double leftOfType1 = (double) val;
								return (leftOfType1.CompareTo((double) valofsameType) >= 0);
							}
							if (namedProperty.PropertyType == typeof (int))
							{
								int leftOfType1 = (int) val;
								return (leftOfType1.CompareTo((int) valofsameType) >= 0);
							}
							if (namedProperty.PropertyType == typeof (short))
							{
								short leftOfType1 = (short) val;
								return (leftOfType1.CompareTo((short) valofsameType) >= 0);
							}
							if (namedProperty.PropertyType == typeof (long))
							{
								long leftOfType1 = (long) val;
								return (leftOfType1.CompareTo((long) valofsameType) >= 0);
							}
							if (namedProperty.PropertyType == typeof (DateTime))
							{
								DateTime leftOfType1 = (DateTime) val;
								return (leftOfType1.CompareTo((DateTime) valofsameType) >= 0);
							}
							if (namedProperty.PropertyType == typeof (string))
								return (((string) val).CompareTo((string) valofsameType) >= 0);
							return false;
						// LK is a case-insensitive substring test for string properties. It always
						// returns false for other types or a null pattern.
						default:
							if ((namedProperty.PropertyType == typeof (string)) &&
							    (condition.Operator == EnumCompareOperator.LK))
							{
								if (valofsameType != null)
								{
									return (!(val.ToString().ToUpper().IndexOf(valofsameType.ToString().ToUpper()) < 0));
								}
							}

							return false;
					}
				}
				else
				{
					// When the property value is null, a string condition with EQ matches an empty
					// or null pattern. LK never matches.
					if (condition.Value is string)
					{
						if (condition.Operator == EnumCompareOperator.EQ)
							return string.IsNullOrEmpty((string) condition.Value);
						if (condition.Operator == EnumCompareOperator.NE)
							return !string.IsNullOrEmpty((string) condition.Value);
						if (condition.Operator == EnumCompareOperator.LK)
						{
							return false;
						}
					}
					else
					{
						if (condition.Operator == EnumCompareOperator.EQ)
							return condition.Value == null;
						if (condition.Operator == EnumCompareOperator.NE)
							return condition.Value != null;
					}
				}
			}
			// An unknown property, or an unhandled operator on a null value, gives false.
			return false;
		}

		/// <summary>
		/// rozsirena FieldInfo, obsahuje dalsi property
		/// </summary>
		protected class EnhFieldInfo : FieldInfo
		{
			string _lName = null;

			/// <summary>
			/// The lowercase name is computed once and then cached.
			/// </summary>
			public string LName
			{
				get
				{
					if (_lName == null)
						_lName = _source.Name.ToLower();
					return _lName;
				}
			}
			private FieldInfo _source;

			public FieldInfo Source
			{
				get { return _source; }
			}

			public EnhFieldInfo(FieldInfo source)
			{
				_source = source;
			}


			public override Type ReflectedType
			{
				get { return _source.ReflectedType; }
			}

			public override Type DeclaringType
			{
				get { return _source.DeclaringType; }
			}

			public override Type FieldType
			{
				get { return _source.FieldType; }
			}

			public override string Name
			{
				get { return _source.Name; }
			}

			public override bool IsDefined(Type attributeType, bool inherit)
			{
				return _source.IsDefined(attributeType, inherit);
			}

			public override object[] GetCustomAttributes(bool inherit)
			{
				return _source.GetCustomAttributes(inherit);
			}

			public override object[] GetCustomAttributes(Type attributeType, bool inherit)
			{
				return _source.GetCustomAttributes(attributeType, inherit);
			}

			public override FieldAttributes Attributes
			{
				get { return _source.Attributes; }
			}

			public override RuntimeFieldHandle FieldHandle
			{
				get { return _source.FieldHandle; }
			}


			/// <summary>
			/// Equality compares the wrapped FieldInfo with obj.
			/// </summary>
			public override bool Equals(object obj)
			{
				return _source.Equals(obj);
			}

			public override IList<CustomAttributeData> GetCustomAttributesData()
			{
				return _source.GetCustomAttributesData();
			}

			public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder,
			                              CultureInfo culture)
			{
				_source.SetValue(obj, value, invokeAttr, binder, culture);
			}

			public override object GetValue(object obj)
			{
				return _source.GetValue(obj);
			}
		}

		/// <summary>
		/// implementace indetity
		/// </summary>
		public class ISObjectIdentity : IIdentity
		{
			/// <summary>
			/// pole ExternalID
			/// </summary>
			public string ExternalID;

			/// <summary>
			/// implementace identity
			/// </summary>
			/// <param name="Identity">typ <see></see></param>
			/// <returns>typ <see></see></returns>
			public bool Compare(IIdentity Identity)
			{
				bool result = false;
				if (Identity is ISObjectIdentity)
					result = ExternalID.CompareTo(((ISObjectIdentity) Identity).ExternalID) == 0;
				return result;
			}
		}

		/// <summary>
		/// implementace indetittiy bindingshipu
		/// </summary>
		public class BindObjectIdentity : IIdentity
		{
			/// <summary>
			/// pole columns
			/// </summary>
			public string[] columns;

			/// <summary>
			/// pole values
			/// </summary>
			public string[] values;

			/// <summary>
			/// pole asocproperties
			/// </summary>
			public string[] asocproperties;

			/// <summary>
			/// pole properties
			/// </summary>
			public string[] properties;

			/// <summary>
			/// rodic binding shipu
			/// </summary>
			public int ParentIndex = -1;

			/// <summary>
			/// metoda FindProperty
			/// </summary>
			/// <param name="name">typ <see>string</see></param>
			/// <returns>typ <see>int</see></returns>
			public int FindProperty(string name)
			{
				// Column names are matched case-insensitively. The result is -1 when there is no
				// match.
				for (int i = 0; i < columns.Length; i++)
				{
					if (name.ToLower() == (columns[i].ToLower()))
						return i;
				}
				return -1;
			}

			/// <summary>
			/// find value
			/// </summary>
			/// <param name="property">typ <see>string</see></param>
			/// <returns>typ <see>string</see></returns>
			public string FindValue(string property)
			{
				// If the property is not found, the index is -1 and indexing the array throws.
				return (values[FindProperty(property)]);
			}

			/// <summary>
			///  implmentace identity; viz Quaretix.InShop.Modules.IInShopItem
			/// </summary>
			/// <param name="Identity"> typ <see>IIdentity</see></param>
			/// <returns>typ <see>bool</see></returns>
			public bool Compare(IIdentity Identity)
			{
				bool result = false;
				bool checkAllPropertiesResult = false;
				if (Identity is BindObjectIdentity)
				{
					if (values.Length == ((Identity as BindObjectIdentity).values.Length))
					{
						// The comparison is by column name rather than position, so the two
						// identities may list their columns in different orders. The value counts
						// must match.
						for (int i = 0; i < values.Length; i++)
						{
							checkAllPropertiesResult = true;
							if ((values[i] != (((Identity as BindObjectIdentity).FindValue(columns[i])))))
							{
								checkAllPropertiesResult = false;
								break;
							}
						}
						if (checkAllPropertiesResult)
							result = true;
					}
					else
						result = false;
				}
				else
					result = false;
				return result;
			}

			internal string[] GetAssocProps(string[] tableIDs, BusinessObjectConfig cfg)
			{
				// Each result entry is empty when no mapped column has that name, ignoring case.
				string[] result = new string[tableIDs.Length];
				for (int j = 0; j < tableIDs.Length; j++)
				{
					result[j] = string.Empty;
					for (int i = 0; i < cfg.MappedColumns.Count; i++)
					{
						if (cfg.MappedColumns[i].Name.ToLower() == tableIDs[j].ToLower())
						{
							result[j] = cfg.MappedColumns[i].AssocPropertyByForeignKey;
							break;
						}
					}
				}
				return result;
			}
		}
	}
}
