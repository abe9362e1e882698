using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using System;
using System.Collections.Generic;
using System.Collections;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Rows of a DataList keyed by their integer primary key. A duplicate key throws from
	/// Dictionary.Add, and the key column must hold an int.
	/// </summary>
	public class KeyDataList : Dictionary<int, BaseData>
	{
		Dictionary<string, int> _ColumnMapping;
		public Dictionary<string, int> ColumnMapping
		{
			get
			{
				return _ColumnMapping;
			}
		}
		public KeyDataList(DataList source, string PrimaryKeyName)
		{
			_ColumnMapping = source.ColumnMapping;
			// Column mapping keys are lower case, so the name is lowered before lookup.
			int nPrimaryKeyIndex = _ColumnMapping[PrimaryKeyName.ToLower()];
			foreach (BaseData objectData in (ArrayList)source)
			{
				int k = (int)((ArrayList)objectData.Data)[nPrimaryKeyIndex];
				this.Add(k, objectData);
			}
		}

	}

	/// <summary>
	/// Collection of changed rows, or patches, read for a time window and optionally applied to the
	/// parent collection.
	/// </summary>
	public class PatchCollection: SubQueryPageCollection
	{
		/// <summary>
		/// Nastavuje jak se tyto patche nacitani. 
		/// ALWAYS - patche se nacitaji vzdy 
		/// PARENTCACHED - patche se nacitaji pouze pokud je parent objekt ve standardni cache;
		/// PARENTCACHEEXPIRED - patche se nacitaji pouze pokud je parent objekt ve standardni cache a je invalidovan;
		/// </summary>
		public enum LoadingModeEnum
		{ 
			ALWAYS, 
			PARENTCACHED,
			PARENTCACHEEXPIRED
		};
		protected LoadingModeEnum _loadingMode;

		public LoadingModeEnum LoadingMode
		{
			get
			{
				return _loadingMode;
			}
		}
		public PatchCollection(BasicCollection inParentCollection, System.Type collType, string PropertyName, LoadingModeEnum loadingMode)
			: base(inParentCollection, collType, PropertyName)
		{
			_loadingMode = loadingMode;
			this.FirstInvalidationTime = DateTime.MinValue;
		}

		/// <summary>
		/// Nejstarsi cas pro ktery chceme patche ze serveru
		/// </summary>
		public DateTime FirstInvalidationTime
		{
			get;
			set;
		}
		/// <summary>
		/// Nejmladsi cas pro ktery chceme patche ze serveru
		/// </summary>
		public DateTime LastInvalidationTime
		{
			get;
			set;
		}

		public KeyDataList DataList
		{
			get
			{
				return getKeyDataList();
			}
		}

		/// <summary>
		/// Built once on first access and then reused, so rows read later are not picked up.
		/// </summary>
		private KeyDataList getKeyDataList()
		{
			if (_keyDataList == null)
				_keyDataList = new KeyDataList(_ObjectDataList, PrimaryKeyName);
			return _keyDataList;
		}
		KeyDataList _keyDataList;

		/// <summary>
		/// An explicit SQL column wins, then the mapped column of the property; "intIDProduct" is
		/// used when neither is set. The result is lower case to match ColumnMapping.
		/// </summary>
		protected string PrimaryKeyName
		{
			get
			{
				string ret = "intIDProduct";
				if (_SqlColumn != String.Empty)
				{
					ret = _SqlColumn.ToLower();
				}
				else if (_PropertyName != String.Empty)
				{
					MappedColumn prop = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
					ret = prop.Name.ToLower();
				}
				return ret;
			}
		}

		public bool ApplyOnLoad
		{
			get;
			set;
		}
		protected override void ReadItems()
		{
			// Filtering runs only when a first time is set. The lower bound is the later of that
			// time and the parent's load time, so changes already in the parent are not read
			// again.
			if (FirstInvalidationTime > DateTime.MinValue)
			{
				DateTime parentLoaded = FirstInvalidationTime;
				if (ParentCollection.DataLoadedFromDBTime > parentLoaded)
					parentLoaded = ParentCollection.DataLoadedFromDBTime;


				WhereFilterValue wr = DynamicSql.FilterRoot.AddFilterValue(this.BusinessCore.Config.GetConstraint("ObjectChanged"));
				wr.CompareOperator = EnumCompareOperator.GreaterThanEqual;
				wr.Value = parentLoaded;


				wr = DynamicSql.FilterRoot.AddFilterValue(this.BusinessCore.Config.GetConstraint("ObjectChanged"));
				wr.CompareOperator = EnumCompareOperator.LessThanEqual;
				wr.Value = LastInvalidationTime;
			}

			// Any read or apply failure is swallowed; the parent then keeps its data unchanged.
			try
			{
				base.ReadItems();
				
				if (ApplyOnLoad)
					ApplyPatchToParentCollection();
			}
			catch (Exception)
			{
			}
		}

		private void ApplyPatchToParentCollection()
		{
			_ParentCollection.ApplyPatch(this, PrimaryKeyName);
		}

		internal BusinessCollectionConfig GetConfig()
		{
			string collName = _collType.Name.ToUpper();
			return (BusinessCollectionConfig)_BusinessCore.Config.Collections[collName];
		}

		internal BusinessObjectConfig GetItemObjectConfig()
		{
			BusinessCollectionConfig collCfg = GetConfig();

			string typeItem = collCfg.SubItem + "," + collCfg.Assembly;
			Type type = Type.GetType(typeItem);
			return BaseBusinessObject.GetConfig(type, BusinessCore);
		}

		internal BusinessObjectConfig GetItemObjectConfig(string itemTypeName)
		{
			return (BusinessObjectConfig)this.BusinessCore.Config.BusinessObjects[itemTypeName.ToUpper()];
		}


		/// <summary>
		/// Only loads once; later calls after a read do not reload or change ApplyOnLoad.
		/// </summary>
		internal void LoadData(bool apply, int PageIndex)
		{
			if (! _IsRead)
			{
				this.PageIndex = PageIndex;
				ApplyOnLoad = apply;
				ReadItems();
			}
		}
		internal Dictionary<string, int> ColumnMapping
		{
			get
			{
				return _ObjectDataList.ColumnMapping;
			}
		}

		/// <summary>
		/// Povoluje nastaveni zda se maji odstranovat polozky na zaklade aktualnich patchu.
		/// Napr. Zbozi je nastaveno jako "Skryte" a tak neni povoleno je ukladat do cache.
		/// </summary>
		public bool RemovingEnabled
		{ 
			get;
			set;
		}

		/// <summary>
		/// Pokud se Patche nacitaji a maji se promitat do cache je nutne aby polozky, oynacene jako
		/// 'skryte' se z cache odstranily
		/// Pokud funkce vraci true, pak se tato polozka z cache odstrani 
		/// </summary>
		public virtual bool NeedRemoveRow(BaseData patchData)
		{
			return false;
		}
		protected object getPatchAttrValue(BaseData patchData, string attrName)
		{
			BusinessObjectConfig itmCfg = GetItemObjectConfig();
			string itmPropertyName = String.Empty;
			// Returns null when the attribute has no column in the patch row.
			int idx = BaseBusinessObject.GetAttributeColumnIndex(itmCfg, patchData.Data, itmPropertyName, attrName);
			if (idx != -1)
			{
				return ((ArrayList)patchData.Data)[idx]; 
			}
			return null;
		}

		
	}

	/// <summary>
	/// Toto nacita informace o stavu skladu.
	/// Vraci true pokud je dane zbozi v Hidden==true nebo Forbiden==true
	/// </summary>
	public class StoreStatePatchCollection : PatchCollection
	{
		public StoreStatePatchCollection(BasicCollection inParentCollection, System.Type collType, string PropertyName, LoadingModeEnum loadingMode)
			: base(inParentCollection, collType, PropertyName, loadingMode)
		{
		}

		/// <summary>
		/// Removes a row when Hidden or Forbidden is true; a missing or non-bool value counts as
		/// false.
		/// </summary>
		public override bool NeedRemoveRow(BaseData patchData)
		{
			object hid=getPatchAttrValue(patchData, "Hidden");
			if (hid!=null && (hid is bool))
			{
				bool b = (bool)hid;
				if (b == true)
					return true;
			}
			object forb = getPatchAttrValue(patchData, "Forbidden");
			if (forb != null && (forb is bool))
			{
				bool b = (bool)forb;
				if (b == true)
					return true;
			}
			return false;
		}
	}
}
