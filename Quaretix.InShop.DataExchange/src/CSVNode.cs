/*
 * Builds a tree of CSV import mapping nodes from an XML configuration and links each node to a
 * column of a CSV file. Each constructor resolves the node's .NET property type through reflection
 * from its parent's type. It then creates child nodes through CSVNodeFactory and binds the node to
 * a CSV column by matching labels. For object-typed nodes it chooses a "refer" node whose column
 * identifies existing records. Most settings are read lazily from XML attributes and cached.
 * WriteXml writes the tree back out as XML with the current column bindings, and CheckNode checks
 * that all required columns are bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Modules;
using System.Windows.Forms;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// One node of the mapping tree; ChildNodes and ParentNode form the tree, and Bind holds the
	/// CSV column index once a label has matched.
	/// </summary>
	public class CSVNode
	{
		public const string TREENAME_ATTR = "TreeName";
		public const string DESCRIPTION_ATTR = "Description";
		public const string DISABLED_ATTR = "TreeDisabled";
		public const string TREELANGSELECT_ATTR = "TreeLangSelect";
		public const string TREEQUICKNAME_ATTR = "TreeQuickName";
		public const string DEFAULTVALUE_ATTR = "DefaultValue";
		public const string FORMATDATA_ATTR = "FormatData";
		public const string IMPORTREFERFIELDS_ATTR = "ImportReferFields";
		public const string IMPORTFIELDFORDELETED_ATTR = "ImportFieldForDeleted";
		public const string IMPORTFIELD_ATTR = "ImportField";
		public const string IMPORTENABLED_ATTR = "ImportEnabled";
		public const string LISTVALUESFIELD_ATTR = "csv:ListValuesField";
		public const string JOINCOLUMNS_ATTR = "csv:JoinColumns";
		public const string LISTSEPARATOR_ATTR = "csv:ListSeparator";
		public const string BUILDTREE_ATTR = "csv:BuildTree";
		public const string TREE_CATEGORYNAME_ATTR = "csv:TreeCategoryName";
		public const string TREE_CATEGORYCODE_ATTR = "csv:TreeCategoryCode";
		public const string TREE_DEPTH_ATTR = "csv:TreeCategoryDepth";
		public const string CONVERSIONTABLE_ATTR = "csv:ConversionTable";
		public const string CONVERSION_ATTR = "csv:Conversion";
		public const string CONVERSIONTYPE_ATTR = "csv:ConversionType";
		public const string MEASUREMENT_ATTR = "csv:Measurement";
		public const string ISMULTICOLUMN_ATTR = "csv:IsMultiColumn";
		public const string COLLIMPORTMODE_ATTR = "CollectionImportMode";
		public const string INDEX_ATTR = "Index";
		public const string MULTIPLEENABLED_ATTR = "MultipleEnabled";
		public const string FORLANGS_ATTR = "ForLangs";
		public const string DATATYPE_ATTR = "Type";
		public const string LANGUAGEREQUIRED_ATTR = "LanguageRequired";
		public const string CURRENCYREQUIRED_ATTR = "CurrencyRequired";
		public const string PRICELISTREQUIRED_ATTR = "PricelistRequired";
		public const string PROPERTYREQUIRED_ATTR = "PropertyRequired";
		public const string STOREROOMREQUIRED_ATTR = "StoreroomRequired";
		public const string COUNTRYREQUIRED_ATTR = "CountryRequired";
		public const string VATRATEREQUIRED_ATTR = "VatrateRequired";
		public const string SELECTEDREFERFIELD_ATTR = "SelectedReferField";
		public const string ISOBJECTTYPE_ATTR = "IsObjectType";
		public const string TRANSFORMOPERATION_ATTR = "TransformOperation";
		public const string OBLIGATORY_ATTR= "Obligatory";
		public const string ALREADYIMPORT_ATTR = "AlreadyImport";
		public const string CONSTANTVALUE_ATTR = "csv:ConstantValue";
		public const string MAXLENGTH_ATTR= "MaxLength";
		public enum EnumObjectType { NORMAL, BASEBUSINESSOBJECT, ISOBJECTBASE, BASICCOLLECTION }
		public enum MeasurementEnum { NONE,LENGTH,WEIGHT }
		public List<CSVNode> ChildNodes = new List<CSVNode>();
		public CSVNode ReferNode;
		public CSVNode ParentNode;
		public Type ItemType = null;
		public Type SubType = null;
		public Bind Bind = null;
		public string _referField = null;
		public string _bindDeletedColumn = null;
		public List<CSVNode> ReferableNodes = new List<CSVNode>();
		protected string _displayName = string.Empty;
		protected string _CSVName = String.Empty;
		private string _bindColumn = null;
		private string _quickDisplayName = String.Empty;
		private bool? _bindEnabled = default(bool?);
		private bool? _treeDisabled = default(bool?);
		private string _transformOperation = String.Empty;
		private string _description = String.Empty;
		private string _formatData = String.Empty;
		private bool? _isObligatory = default(bool?);
		private bool? _alreadyImport;
		private string _constantValue;
		/// <summary>
		/// True while building a tree in configuration mode: unnamed columns then fall back to the
		/// generated CSVName, and a missing refer node does not throw.
		/// </summary>
		private bool configure = false;
        private int? _MaxLength;
        private string _defaultValue = null;
		private bool _maxLengthLoaded = false;

        protected BusinessCore _Core;

		/// <summary>
		/// The whole tree is built inside the constructor, because ReadXml recursively creates
		/// every child node.
		/// </summary>
		public CSVNode(XmlNode node, CSVNode parent, BusinessCore core, string[] csvLabels, bool configure)
		{
			this.configure = configure;
			XmlNode = node;
			ParentNode = parent;
			_Core = core;
			ReadXml(csvLabels);
		}
		/// <summary>
		/// Same as the other constructor but leaves configure false, so BindColumn has no CSVName
		/// fallback and a missing refer node throws.
		/// </summary>
		public CSVNode(XmlNode node, CSVNode parent,BusinessCore core, string[] csvLabels)
		{
			XmlNode = node;
			ParentNode = parent;
			_Core = core;
			ReadXml(csvLabels);
		}
		protected virtual bool ReadChilds { get { return true; } }
		private XmlNode _xmlNode;
		private string _importReferFields;
		private bool? _FieldNameIsValue;
        private bool? _FieldNameAsIndex;
		private string _ListValuesField;
		private MeasurementEnum? _measurement;
		private string _ListSeparator;
		private bool? _SkipEmpty;

		/// <summary>
		/// Computed on first use, because the name depends on the parent chain.
		/// </summary>
		public string CSVName
		{
			get
			{
				if (_CSVName == String.Empty)
					GetCSVName(this);
				return _CSVName;
			}
		}
		public virtual string PropertyName { get { return XmlNode.Name; } }
		/// <summary>
		/// Missing or unparsable MaxCount attributes give 1; for example "abc" fails TryParse and
		/// the final return 1 is used.
		/// </summary>
		public virtual int MaxCount
		{
			get
			{
				int result = 1;
				XmlNode node = XmlNode.SelectSingleNode("@MaxCount");
				if (node != null)
				{
					if (int.TryParse(node.InnerText.Trim(), out result))
						return result;
				}
				return 1;
			}
		}
		public virtual bool FieldNameIsValue
		{
			get
			{
				if (_FieldNameIsValue == null)
				{
					bool value = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(XmlNode, "FieldNameIsValue"), false);
					_FieldNameIsValue = value;
				}
				return _FieldNameIsValue.Value;
			}
		}
		public bool FieldNameAsIndex
		{
			get
			{
				if (_FieldNameAsIndex == null)
					_FieldNameAsIndex = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(XmlNode, "FieldNameAsIndex"), false);
				return _FieldNameAsIndex.Value;
			}
		}
		public string ListValuesField
		{
			get
			{
				if (_ListValuesField == null)
					_ListValuesField = StaticFunctions.GetAttributeValue(XmlNode, LISTVALUESFIELD_ATTR);
				return _ListValuesField;
			}
		}
		public MeasurementEnum Measurement
		{
			get
			{
				if (_measurement == null)
					_measurement = StaticFunctions.ConvertTo<MeasurementEnum>(StaticFunctions.GetAttributeValue(XmlNode, MEASUREMENT_ATTR, "NONE"));
				return _measurement.Value;
			}
		}
		/// <summary>
		/// Empty or missing attribute values fall back to ";", so the result is never empty.
		/// </summary>
		public string ListSeparator
		{
			get
			{
				if (String.IsNullOrEmpty(_ListSeparator))
				{
					string value = StaticFunctions.GetAttributeValue(XmlNode, LISTSEPARATOR_ATTR);
					if (String.IsNullOrEmpty(value))
						value = ";";
					_ListSeparator = value;
				}
				return _ListSeparator;
			}
		}
		public virtual bool SkipEmpty
		{
			get {
				if (_SkipEmpty == null)
				{
					_SkipEmpty = StaticFunctions.ConvertToBool(StaticFunctions.GetAttributeValue(XmlNode, "SkipEmpty"), false);
				}
				return _SkipEmpty.Value;
			}
		}
		public string[] Values { get; set; }
		/// <summary>
		/// Collections derived from EnhInshopCollection are also reported as BASICCOLLECTION; this
		/// property never returns BASEBUSINESSOBJECT, unlike SubTypeEnum.
		/// </summary>
		public EnumObjectType ItemTypeEnum
		{
			get
			{
				if (StaticFunctions.IsAncestorType(ItemType, typeof(ISObjectBase)))
					return EnumObjectType.ISOBJECTBASE;
				else if (StaticFunctions.IsAncestorType(ItemType, typeof(BasicCollection)))
					return EnumObjectType.BASICCOLLECTION;
				else if (StaticFunctions.IsAncestorType(ItemType, typeof(EnhInshopCollection)))
					return EnumObjectType.BASICCOLLECTION;
				else
					return EnumObjectType.NORMAL;
			}
		}
		public EnumObjectType SubTypeEnum
		{
			get
			{
				if (StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase)))
					return EnumObjectType.ISOBJECTBASE;
				else if (StaticFunctions.IsAncestorType(SubType, typeof(BasicCollection)))
					return EnumObjectType.BASICCOLLECTION;
				else if (StaticFunctions.IsAncestorType(SubType, typeof(BaseBusinessObject)))
					return EnumObjectType.BASEBUSINESSOBJECT;
				else
					return EnumObjectType.NORMAL;
			}
		}
		public bool IsISObjectBaseType
		{
			get { return StaticFunctions.IsAncestorType(ItemType, typeof(ISObjectBase)); }
		}
		public bool SubItemIsISObjectBaseType { get { return StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase)); } }
		public bool IsCollectionType
		{
			get { return StaticFunctions.IsAncestorType(SubType, typeof(BasicCollection)); }
		}

		public XmlNode XmlNode
		{
			get
			{
				return _xmlNode;
			}
			private set
			{
				_xmlNode = value;
			}
		}
		/// <summary>
		/// Read only once thanks to _maxLengthLoaded, so a null result (no limit) is also cached
		/// and not re-read.
		/// </summary>
		public int? MaxLength
		{
			get { if (!_maxLengthLoaded)
				_MaxLength = readMaxLength();
			return _MaxLength;
			}
		}

		/// <summary>
		/// The flag is set before parsing, so a bad value is not parsed again. Empty, zero or
		/// unparsable values (ConvertToInt falls back to 0) all mean no limit: "0" gives null, "50"
		/// gives 50.
		/// </summary>
		private int? readMaxLength()	
		{
			_maxLengthLoaded = true;
			string value = StaticFunctions.GetAttributeValue(XmlNode, MAXLENGTH_ATTR);
			if (string.IsNullOrEmpty(value))
				return null;
			else
			{
				int result = StaticFunctions.ConvertToInt(value, 0);
				if (result == 0)
					return null;
				else
					return result;
			}
		}
		public ValueConversion ValueConversion
		{
			get;
			private set;
		}
		public bool AlreadyImport
		{
			get
			{
				if (_alreadyImport == null)
					_alreadyImport = (bool)StaticFunctions.GetAttributeValue(XmlNode, ALREADYIMPORT_ATTR, typeof(bool),false);
				return _alreadyImport.Value;
			}
			set
			{
				_alreadyImport = value;
			}
		}
		/// <summary>
		/// Defaults to true when the ImportEnabled attribute is absent, so nodes take part in
		/// binding unless it is turned off explicitly.
		/// </summary>
		public bool BindEnabled
		{
			get
			{
				if (_bindEnabled == null)
					_bindEnabled = (bool)StaticFunctions.GetAttributeValue(XmlNode, IMPORTENABLED_ATTR, typeof(bool), true);
				return _bindEnabled.Value;
			}
			set
			{
				_bindEnabled = value;
			}
		}
		public bool TreeDisabled
		{
			get
			{
				if (_treeDisabled == null)
					_treeDisabled = (bool)StaticFunctions.GetAttributeValue(XmlNode, DISABLED_ATTR, typeof(bool), false);
				return _treeDisabled.Value;
			}
			set
			{
				_treeDisabled = value;
			}
		}
		public string ReferField
		{
			get
			{
				if (_referField == null)
					_referField = StaticFunctions.GetAttributeValue(XmlNode, SELECTEDREFERFIELD_ATTR, string.Empty);
				return _referField;
			}
			set
			{
				_referField = value;
			}
		}
		/// <summary>
		/// String.Empty is the marker for "not loaded", so an absent attribute is looked up again
		/// on every access.
		/// </summary>
		public string TransformOperation
		{
			get
			{
				if (_transformOperation == String.Empty)
				{
					_transformOperation = (string)StaticFunctions.GetAttributeValue(XmlNode, TRANSFORMOPERATION_ATTR, typeof(string), String.Empty);
				}
				return _transformOperation;
			}
			set
			{
				_transformOperation = value;
			}
		}
		/// <summary>
		/// Falls back to the XML element name when no TreeName attribute exists.
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				if (_displayName == String.Empty)
					_displayName = (string)StaticFunctions.GetAttributeValue(XmlNode, TREENAME_ATTR, typeof(string),XmlNode.Name);
				return _displayName;
			}
		}
		public bool IsObligatory
		{
			get
			{
				if (_isObligatory==null)
					_isObligatory = (bool)StaticFunctions.GetAttributeValue(XmlNode, OBLIGATORY_ATTR, typeof(bool),false);
				return _isObligatory.GetValueOrDefault(false);
			}
		}
		public string Description
		{
			get
			{
				if (_description == String.Empty)
					_description = (string)StaticFunctions.GetAttributeValue(XmlNode, DESCRIPTION_ATTR, typeof(string), DisplayName);
				return _description;
			}
		}
		/// <summary>
		/// The default format depends on SubType (see GetDefaultFormat); an empty result keeps the
		/// lazy read running on each access.
		/// </summary>
		public string FormatData
		{
			get
			{
				if (_formatData == String.Empty)
					_formatData = (string)StaticFunctions.GetAttributeValue(XmlNode, FORMATDATA_ATTR, typeof(string), GetDefaultFormat());
				return _formatData;
			}
			set
			{
				_formatData = value;
			}
		}
		public string DefaultValue
		{
			get
			{
				if (_defaultValue == null)
					_defaultValue = (string)StaticFunctions.GetAttributeValue(XmlNode, DEFAULTVALUE_ATTR, typeof(string), string.Empty);
				return _defaultValue;
			}
			set
			{
				_defaultValue = value;
			}
		}
		public string ImportReferFields
		{
			get
			{
				if (_importReferFields == null)
					_importReferFields = (string)StaticFunctions.GetAttributeValue(XmlNode, IMPORTREFERFIELDS_ATTR, typeof(string), String.Empty);
				return _importReferFields;
			}
			set
			{
				_importReferFields = value;
			}
		}
		public string QuickDisplayName
		{
			get
			{
				if (_quickDisplayName == String.Empty)
					_quickDisplayName = (string)StaticFunctions.GetAttributeValue(XmlNode, TREEQUICKNAME_ATTR, typeof(string), DisplayName);
				return _quickDisplayName;
			}
		}
		public string BindDeletedColumn
		{
			get
			{
				if (_bindDeletedColumn == null)
					_bindDeletedColumn = (string)StaticFunctions.GetAttributeValue(XmlNode, IMPORTFIELDFORDELETED_ATTR, typeof(string), null);
				return _bindDeletedColumn;
			}
			set
			{
				_bindDeletedColumn = value;
			}
		}
		/// <summary>
		/// In configuration mode a node without an ImportField attribute uses its generated
		/// CSVName, so a CSV column with that exact name binds automatically.
		/// </summary>
		public string BindColumn
		{
			get
			{
				if (_bindColumn == null)
					_bindColumn = (string)StaticFunctions.GetAttributeValue(XmlNode, IMPORTFIELD_ATTR, typeof(string), configure ? CSVName : string.Empty);
				return _bindColumn;
			}
			set
			{
				_bindColumn = value;
			}
		}
		public string ConstantValue
		{
			get
			{
				if (_constantValue == null)
					_constantValue = (string)StaticFunctions.GetAttributeValue(XmlNode, CONSTANTVALUE_ATTR, typeof(string), String.Empty);
				return _constantValue;
			}
		}
		/// <summary>
		/// Matches the deleted-record column by label, ignoring case; returns -1 when no column is
		/// configured or none matches.
		/// </summary>
		public int GetBindDeletedColumnIndex(string[] CSVLabels)
		{
			if (!String.IsNullOrEmpty(BindDeletedColumn))
			{
				for (int i = 0; i < CSVLabels.Length; i++)
				{
					if (BindDeletedColumn.ToLower() == CSVLabels[i].ToLower())
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Copies every attribute of the source XML element and then overwrites the binding
		/// attributes, so other configuration survives a round trip. CSVFields must be the label
		/// array that the Bind.ListIndex values point into.
		/// </summary>
		public virtual XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string Name)
		{
			XmlNode result = ParentNode.OwnerDocument.CreateElement(Name);
			for (int i = 0; i < XmlNode.Attributes.Count; i++)
			{
				XmlAttribute attr = (XmlAttribute)ParentNode.OwnerDocument.ImportNode(XmlNode.Attributes[i], false);
				result.Attributes.Append(attr);
			}
			if (Bind != null)
			{
				SetAttributeValue(result, IMPORTFIELD_ATTR, CSVFields[Bind.ListIndex]);
			}
			else
			{
				SetAttributeValue(result, IMPORTFIELD_ATTR, null);
			}
			SetAttributeValue(result, IMPORTENABLED_ATTR, BindEnabled ? "true" : "false");
			// Object nodes store their key column on the unique-ID child, so ImportField is taken
			// from that child's binding and not from this node.
			if (IsISObjectBaseType)
			{
				// The unique-ID node is the implicit default reference, so only a different refer
				// node is stored as SelectedReferField.
				if (ReferNode != null && !(ReferNode is CSVUniqueIDNode))
				{
					SetAttributeValue(result, SELECTEDREFERFIELD_ATTR, ReferNode.XmlNode.Name);
				}
				else
				{
					SetAttributeValue(result, SELECTEDREFERFIELD_ATTR, null);
				}
				CSVNode uniqNode = FindUniqChild();
				if (uniqNode != null)
				{
					if (uniqNode.Bind != null)
					{
						SetAttributeValue(result, IMPORTFIELD_ATTR, CSVFields[uniqNode.Bind.ListIndex]);
					}
					else
					{
						// With a refer node set, the ImportField from the first binding step is
						// left as it was.
						if (ReferNode == null)
							SetAttributeValue(result, IMPORTFIELD_ATTR, null);
					}
				}
				else
				{
					SetAttributeValue(result, IMPORTFIELD_ATTR, null);
				}
			}
			// Children write themselves recursively; null results are skipped.
			for (int i = 0; i < ChildNodes.Count; i++)
			{
				XmlNode node = ChildNodes[i].WriteXml(result, CSVFields, ChildNodes[i].XmlNode.Name);
				if (node != null)
					result.AppendChild(node);
			}
			return result;
		}

		/// <summary>
		/// Returns false with the first failing node: an obligatory node without a binding, an
		/// object reference whose children are bound but which has no refer node, or an obligatory
		/// node anywhere in a subtree that has no bindings.
		/// </summary>
		public bool CheckNode(out CSVNode InValidNode)
		{
			InValidNode = null;
			if (Bind == null && IsObligatory)
			{
				InValidNode = this;
				return false;
			}
			// Children are checked only when some column in the subtree is bound; an entirely
			// unbound subtree is checked only for obligatory nodes.
			if (SubItemIsISObjectBaseType && ContainsBindColumn())
			{
				if (ReferNode == null) { InValidNode = this; return false; }
				for (int i = 0; i < ChildNodes.Count; i++)
				{
					if (!ChildNodes[i].CheckNode(out InValidNode))
						return false;
				}
			}
			else
				if (ContainsBindColumn())
			{
				for (int i = 0; i < ChildNodes.Count; i++)
				{
					if (!ChildNodes[i].CheckNode(out InValidNode))
						return false;
				}
			}
			else
			{
				InValidNode = GetObligatoryColumn();
				if (InValidNode != null)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Depth-first search that returns this node or the first obligatory descendant in child
		/// order, or null.
		/// </summary>
		public CSVNode GetObligatoryColumn()
		{
			CSVNode result = null;
			if (IsObligatory)
				result = this;

			if (result == null)
			{
				for (int i = 0; i < ChildNodes.Count; i++)
				{
					result = ChildNodes[i].GetObligatoryColumn();
					if (result != null)
						return result;
				}
			}
			return result;
		}
		public bool ContainsBindColumn()
		{
			if (Bind != null)
				return true;
			for (int i = 0; i < ChildNodes.Count; i++)
			{
				if (ChildNodes[i].ContainsBindColumn())
					return true;
			}
			return false;
		}
		protected virtual int FindBindColumn(string[] CSVLabels)
		{
			return findBindColumn(BindColumn, CSVLabels);
		}
		/// <summary>
		/// Compares labels in lower case, and a multi-column spec uses only its first part; for
		/// example "EAN;Code" matches the label "ean". Returns -1 when nothing matches.
		/// </summary>
		protected virtual int findBindColumn(string field, string[] CSVLabels)
		{
			string bindColumn = field.ToLower();
			if (bindColumn.Contains(";"))
			{
				string[] split = bindColumn.Split(';');
				bindColumn = split[0];
			}
			if (!String.IsNullOrEmpty(BindColumn))
			{
				for (int i = 0; i < CSVLabels.Length; i++)
				{
					if (bindColumn == CSVLabels[i].ToLower())
						return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns one index per ';'-separated part of BindColumn, with -1 for empty or unmatched
		/// parts: "A;;B" with labels [A,B] gives [0,-1,1]. Returns null for single-column nodes.
		/// </summary>
		protected virtual int[] FindBindColumns(string[] CSVLabels)
		{
			if (IsMultiColumn)
			{
				string[] columns = BindColumn.Split(';');
				int[] indexes = new int[columns.Length];
				for (int i = 0; i < columns.Length; i++)
				{
					if (!string.IsNullOrEmpty(columns[i]))
						indexes[i] = findBindColumn(columns[i], CSVLabels);
					else
						indexes[i] = -1;
				}
				return indexes;
			}
			else
				return null;
		}
		/// <summary>
		/// Reads ParentNode.SubType and ParentNode.ItemType, so this base version needs a parent.
		/// It sets ItemType and SubType, which the binding logic, IsISObjectBaseType and
		/// GetDefaultFormat all rely on.
		/// </summary>
		protected virtual void GetObjectType()
		{
			try
			{
				Type type = ParentNode.SubType;
				if (StaticFunctions.IsAncestorType(ParentNode.ItemType, typeof(EnhInshopCollection)))
				{
					// A generic EnhInshopCollection with one primitive or string argument has no
					// item properties to walk. The node reuses the parent's SubType and marks the
					// parent's item element as disabled.
					if (ParentNode.ItemType.IsGenericType)
					{
						if (ParentNode.ItemType.GenericTypeArguments.Length == 1)
							if (ParentNode.ItemType.GenericTypeArguments[0].IsPrimitive || ParentNode.ItemType.GenericTypeArguments[0] == typeof(string))
							{
								ItemType = ParentNode.SubType;
								SubType = ParentNode.SubType;
								ParentNode.ItemElementDisabled = true;
								return;
							}
					}
				}
				// A dotted element name is followed property by property, ignoring case; for
				// example "Address.City" resolves Address on the parent type and then City on its
				// type.
				string propertyName = XmlNode.Name;
				string[] nodePathParts = propertyName.Split('.');
				foreach (string nodeName in nodePathParts)
				{
					PropertyInfo info = type.GetProperty(nodeName.Trim(), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
					// A name such as "X-1" falls back to the property X. If its type implements
					// IIndexedPropertyAccessor, the type of its Item indexer is used; otherwise
					// resolution fails.
					if(info == null && nodeName.Contains("-"))
					{
						int index = nodeName.IndexOf('-');
						string realIndexProperty = nodeName.Substring(0, index);
						info = type.GetProperty(realIndexProperty);
						if (info != null)
						{
							if (typeof(IIndexedPropertyAccessor).IsAssignableFrom(info.PropertyType))
							{
								PropertyInfo indexedProp = info.PropertyType.GetProperty("Item");
								if(indexedProp !=null)
								{
									info = indexedProp;
								}
							}
							else
								info = null;
						}
					}
					if (info == null)
						throw new EXmlConfigurePropertyNotExists("Ve třídě " + type.Name + " není požadovaná vlastnost " + nodeName);
					Type newType = info.PropertyType;
					type = newType;
				}
				ItemType = type;
				// For BasicCollection types the item type comes from the business configuration,
				// looked up by the upper-case type name and loaded from the configured assembly.
				if (StaticFunctions.IsAncestorType(ItemType, typeof(BasicCollection)))
				{
					BusinessCollectionConfig binder = (BusinessCollectionConfig)_Core.Config.Collections[ItemType.Name.ToUpper()];
					Assembly assembly = Assembly.Load(binder.Assembly);
					SubType = assembly.GetType(binder.SubItem);
				}
				else
					if (ItemType == typeof(EnhInshopCollection<string>))
					SubType = typeof(string);
				else
					SubType = ItemType;
			}
			catch (Exception ex)
			{
				// Any failure is wrapped with the element name as the message, so the node that
				// failed can be found in the configuration.
				throw new Exception(XmlNode.Name, ex);
			}
		}
		/// <summary>
		/// Prefixes the name with whatever _CSVName holds at call time; GetCSVName puts the
		/// parent's name there first.
		/// </summary>
		protected virtual string GetOwnCSVName()
		{
			return _CSVName == String.Empty ? XmlNode.Name : _CSVName + "_" + XmlNode.Name;
		}
		/// <summary>
		/// A null Value removes the attribute, and a non-null Value creates or updates it.
		/// </summary>
		protected void SetAttributeValue(XmlNode node, string Name, string Value)
		{
			XmlAttribute attr = (XmlAttribute)node.Attributes.GetNamedItem(Name);
			if (attr != null && Value == null)
			{
				node.Attributes.Remove(attr);
			}
			if (attr == null && Value != null)
			{
				attr = node.OwnerDocument.CreateAttribute(Name);
				attr.Value = Value;
				node.Attributes.Append(attr);
			}
			if (attr != null && Value != null)
				attr.Value = Value;
		}
		/// <summary>
		/// The order matters. The type must be resolved before children are created, since they
		/// read this node's SubType. Children must exist before binding and before refer
		/// resolution, which search ChildNodes.
		/// </summary>
		private void ReadXml(string[] csvLabels)
		{
			GetObjectType();
			int chld = XmlNode.ChildNodes.Count;
			if (ReadChilds)
			{
				for (int i = 0; i < XmlNode.ChildNodes.Count; i++)
				{
					XmlNode childNode = XmlNode.ChildNodes[i];
					if (childNode.NodeType != XmlNodeType.Element)
						continue;
					ChildNodes.Add(CSVNodeFactory.CreateCSVNode(childNode, this, _Core, csvLabels, configure));
				} //for
				// Object nodes always get a unique-ID child at index 0 if the XML has none. Only
				// the root node also gets a deleted-record child.
				if (IsISObjectBaseType)
				{
					if (FindChild("UniqueID") == null)
					{
						ChildNodes.Insert(0, new CSVUniqueIDNode(XmlNode, this, _Core, csvLabels, configure));
					}
					if (FindChild("DeletedRecord") == null)
					{
						if (this is CSVRootNode)
							ChildNodes.Add(new CSVDeletedRecordNode(XmlNode, this, _Core, csvLabels, configure));
					}
				}
			}
			if (BindEnabled || AlreadyImport)
			{
				int bindColumn = FindBindColumn(csvLabels);
				// A node marked AlreadyImport whose column is not found is bound to column 0.
				if (bindColumn < 0 && AlreadyImport) bindColumn = 0;
				if (bindColumn > -1)
				{
					if (!IsISObjectBaseType)
					{
						if (!IsMultiColumn)
							Bind = new Bind(XmlNode, bindColumn);
						else
							Bind = new MultiBind(XmlNode, FindBindColumns(csvLabels));
					}
					else
					{
						// For object nodes the binding goes to the unique-ID child, which the
						// block above guarantees exists when ReadChilds is true.
						CSVNode uniqNode = FindUniqChild();
						if (!IsMultiColumn)
							uniqNode.Bind = new Bind(XmlNode, bindColumn);
						else
							uniqNode.Bind = new MultiBind(XmlNode, FindBindColumns(csvLabels));
					}
				}
			}
			#region Convert Atributy
			// A conversion table takes precedence; csv:Conversion is read only when no table is
			// given, and ValueConversion stays null when neither exists.
			string conversionTableValue = StaticFunctions.GetAttributeValue(XmlNode, CONVERSIONTABLE_ATTR);
			if (!string.IsNullOrEmpty(conversionTableValue))
			{
				this.ValueConversion = new ValueConversion();
				this.ValueConversion.Table = new ConversionTable(conversionTableValue);
				string typeValue = StaticFunctions.GetAttributeValue(XmlNode, CONVERSIONTYPE_ATTR);
				if (!string.IsNullOrEmpty(typeValue))
					this.ValueConversion.Type = StaticFunctions.ConvertTo<EnumValueConversionType>(typeValue);
			}
			else
			{
				string conversionValue = StaticFunctions.GetAttributeValue(XmlNode, CONVERSION_ATTR);
				if (!string.IsNullOrEmpty(conversionValue))
				{
					this.ValueConversion = new ValueConversion(conversionValue);
				}
			}
			#endregion
			// Reference resolution, in priority order: a bound unique-ID child, then the
			// ';'-separated SelectedReferField path, then the first bound node in ReferableNodes.
			// The chosen bind is marked IsRefer and points back to this node.
			if (StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase)))
			{
				ReadImportReferFields();
				CSVNode uniqChild = FindUniqChild();
				if (uniqChild != null)
				{
					if(uniqChild.Bind != null)
					{
						this.ReferNode = uniqChild;
						uniqChild.Bind.IsRefer = true;
						uniqChild.Bind.ParentNode = this;
					}
				}

				if (ReferNode == null)
				{
					if (ReferField!=string.Empty)
					{
						// Each path segment is looked up among the previous node's children;
						// "Producer;Code" finds Producer and then its Code child. A missing
						// segment throws ECSVReadConfig.
						string[] paths = ReferField.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
						CSVNode referNode = this;
						foreach (string path in paths)
						{
							referNode = referNode.FindChild(path);
							if (referNode == null)
								throw new ECSVReadConfig(String.Format("Refer Field {0} not found for {1} node", ReferField, XmlNode.LocalName));
						}
						if(referNode.Bind!= null)
						{
							ReferNode = referNode;
							referNode.Bind.IsRefer = true;
							referNode.Bind.ParentNode = this;
							ReferNode = referNode;
						}
					}
					else
						foreach (CSVNode node in ReferableNodes)
					{
						if (node.Bind != null)
						{
							ReferNode = node;
							ReferNode.Bind.IsRefer = true;
							ReferNode.Bind.ParentNode = this;
							ReferField = node.XmlNode.Name;
							break;
						}
					}
				}
				// Outside configuration mode, bound children with no usable reference column
				// throw, because the records could not be matched.
				if (HasChildBind)
				{
					if (ReferNode == null && !configure)
					{
						throw new ECSVReadConfig(String.Format("Refer Field not found for '{0}' ({1}) node", DisplayName, CSVName));
					}
				}
			}
		}

		/// <summary>
		/// Fills ReferableNodes with the unique-ID node first, then each comma-separated dotted
		/// path from ImportReferFields. For example "Producer.Code" adds the Code child of
		/// Producer; a path with a missing step is skipped silently.
		/// </summary>
		private void ReadImportReferFields()
		{
			CSVNode node = this.FindUniqChild();
			if (node != null)
				ReferableNodes.Add(node);
			else
			{
				node = this.FindChild("UniqueID");
				if (node != null)
					ReferableNodes.Add(node);
			}
			string[] fieldPaths = ImportReferFields.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			if (fieldPaths.Length != 0)
			{
				foreach (string path in fieldPaths)
				{
					CSVNode referNode = this;
					node = null;
					string[] keys = path.Split('.');
					foreach (string key in keys)
					{
						node = referNode.FindChild(key);
						if (node != null)
							referNode = node;
						else
							break;
					}
					if (node != null)
					{
						ReferableNodes.Add(node);
					}
				}
			}
		}

		/// <summary>
		/// Case-insensitive match on the element name; returns the first matching child or null.
		/// </summary>
		private CSVNode FindChild(string name)
		{
			foreach (CSVNode node in ChildNodes)
			{
				if (node.XmlNode.Name.ToLower() == name.ToLower())
					return node;
			}
			return null;
		}
		private CSVNode FindUniqChild()
		{
			foreach (CSVNode node in ChildNodes)
			{
				if (node is CSVUniqueIDNode)
					return node;
			}
			return null;
		}

		/// <summary>
		/// DateTime gets a round-trip style format with seven fractional digits and a Z suffix,
		/// double gets "#,##0", and any other type gets an empty string.
		/// </summary>
		private string GetDefaultFormat()
		{
			string result = String.Empty;

			switch (SubType.Name.ToLower())
			{
				case ("datetime"):
					result = "yyyy-MM-dd'T'HH:mm:ss.fffffffZ";
					break;
				case ("double"):
					result = "#,##0";
					break;
			}
			return result;
		}
		/// <summary>
		/// Builds an underscore-joined path from the top level down, leaving out the root; for
		/// example a City node under Address under the root gets "Address_City". Children directly
		/// under the root use only their own element name.
		/// </summary>
		private void GetCSVName(CSVNode node)
		{
			if (node.ParentNode != null && (!(node.ParentNode is CSVRootNode)))
			{
				_CSVName = _CSVName == String.Empty
					? node.ParentNode.CSVName
					: node.ParentNode.CSVName + "_" + _CSVName;
				_CSVName = GetOwnCSVName();
			}
			else
				_CSVName = GetOwnCSVName();
		}
		private bool? _isMultiColumn;
		/// <summary>
		/// A ';' in BindColumn always means multi-column; only otherwise is the csv:IsMultiColumn
		/// attribute read and cached, with a default of false.
		/// </summary>
		public bool IsMultiColumn
		{
			get
			{
				string bindColumn = BindColumn;
				if (bindColumn.Contains(";"))
				{
					return true;
				}
				else
				{
					if (!_isMultiColumn.HasValue)
						_isMultiColumn = StaticFunctions.GetAttributeValue(XmlNode, ISMULTICOLUMN_ATTR, false);
					return _isMultiColumn.Value;
				}
			}
		}

        /// <summary>
        /// Cached on first access; in ReadXml that happens after the children have bound, so binds
        /// set later are not reflected.
        /// </summary>
        public virtual bool HasChildBind
		{
            get
			{
				if (_hasChildBind.HasValue)
					return _hasChildBind.Value;
				else
				{
					_hasChildBind = hasChildBind();
					return _hasChildBind.Value;
				}
			}
		}
		private bool? _hasChildBind;
		public virtual bool ItemElementDisabled { get; set; }
		private string _ItemElementName;
		/// <summary>
		/// Defaults to the item type's name unless a name has been set explicitly.
		/// </summary>
		protected virtual string GetItemElementName()
		{
			if(string.IsNullOrEmpty(_ItemElementName))
				return SubType.Name;
			return _ItemElementName;
		}

		public string ItemElementName
		{
			get { return GetItemElementName(); }
			set { _ItemElementName = value; }
		}
		public bool ProcessChildrenForEmptyUniqueID { get; set; }
		/// <summary>
		/// True if any descendant at any depth has a binding; this node's own Bind is not
		/// considered.
		/// </summary>
		private bool hasChildBind()
		{
			foreach (CSVNode node in ChildNodes)
			{
				if (node.Bind!=null || node.HasChildBind)
					return true;
			}
			return false;
		}
	}
}
