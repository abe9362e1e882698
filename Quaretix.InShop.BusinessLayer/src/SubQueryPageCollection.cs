/*
 * Loads the child rows that belong to one page of a parent collection and hands them out per
 * parent item. Setting PageIndex turns the parent page's keys into the IN arguments of the query.
 * ReadItems then loads matching rows, either through the base query or, for product bind
 * collections, segment by segment through product segmentation. The FindValuesByID family groups
 * the loaded rows by a foreign key column into _CollectionTable, one collection per parent
 * identity, building each child object by reflection. Reading a new page resets both _IsRead and
 * the grouping, so lookups after a page change reload and regroup.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using System.Collections;
	using Quaretix.InShop.MicroCore;
	using System.Threading.Tasks;
	using Quaretix.InShop.BusinessLayer.BusinessConfig;
	using Quaretix.InShop.Misc.General;
	using System.Collections.Generic;
	using System.Linq;
	using System.Web.Configuration;

	public class SubQueryPageCollection : SubQueryCollection
	{
		/// <summary>
		/// Starts at -1 so that the first assignment of any real page differs and triggers the IN
		/// argument setup.
		/// </summary>
		protected int _PageIndex = -1;
		protected int _IDOwner = 0;
		/// <summary>
		/// Threshold for FullCollectionUsageEnabled: only when the whole table has fewer rows than
		/// this is it loaded without key filtering.
		/// </summary>
		private const int MAXTOTALCOUNT = 50;
		private bool _bindDisabled = false;
		/// <summary>
		/// Rows of the current page grouped by parent identity; null after every read until the
		/// first grouped lookup fills it.
		/// </summary>
		private Dictionary<int, BasicCollection> _CollectionTable;

		protected string _PropertyName;
		protected string _InPropertyIndex = String.Empty;
		protected string _SqlColumn = String.Empty;
		protected System.Type _collType;
		/// <summary>
		/// Shared empty collection created once per instance; lookups for identities with no rows
		/// get views of it rather than new instances.
		/// </summary>
		private BasicCollection _emptyCollection;
		public virtual int PageIndex
		{
			get
			{
				return _PageIndex;
			}
			// Runs only when the page changes. It marks the data unread and rebuilds the IN
			// arguments, so the next Find call reloads rows for the new page.
			protected set
			{

				if (_PageIndex != value)
				{
					_IsRead = false;

					_PageIndex = value;

					// With full usage enabled, the total row count is queried first; for example,
					// 30 rows (below 50) clears InArgs so every row loads once and serves all
					// pages, while 80 rows falls back to filtering by the page's keys.
					bool getAllItems = _FullCollectionUsageEnabled;
					if (getAllItems)
					{
						var cnt = getTotalCount();
						getAllItems = cnt < MAXTOTALCOUNT;
					}

					if (getAllItems)
					{
						_DynamicSql.InArgs = null;
					}
					else
					{
						// A parent key constraint wins over InPropertyIndex; its values come back
						// as objects and are turned into ints by getIntArray.
						if (!String.IsNullOrEmpty(this.ParentKeyInConstraint))
						{
							object[] constraintValues = ParentCollection.GetConstraintValues(_PageIndex, ParentKeyInConstraint);
							int[] intArray = getIntArray(constraintValues);
							_DynamicSql.InArgs = intArray;
						}
						else
						{
							// An empty InPropertyIndex filters by the parent page's primary keys;
							// otherwise it filters by that property's values on the parent page.
							if (_InPropertyIndex == String.Empty)
								_DynamicSql.InArgs = ParentCollection.GetPrimaryKeys(_PageIndex);
							else
								_DynamicSql.InArgs = ParentCollection.GetKeys(_PageIndex, _InPropertyIndex);
						}
					}
					_PageIndex = value;
				}
			}
		}

		/// <summary>
		/// Builds a fresh, unfiltered collection of the child type with the active and default
		/// language IDs and returns its Count; a missing active language counts as language 0.
		/// </summary>
		private int getTotalCount()
		{
			int langID = _BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage;
			var paramList = new List<object>();
			paramList.Add(_BusinessCore);
			paramList.Add(_collType.Name);
			var coll = (BasicCollection)Activator.CreateInstance(_collType, paramList.ToArray());
			coll.DynamicSql.CurrentLangID = langID;
			coll.DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();

			return coll.Count;
		}

		/// <summary>
		/// Converts constraint values to ints for the IN list. Boxed ints pass through unchanged;
		/// other values go through Convert.ToInt32, with negatives, conversion failures and nulls
		/// all becoming 0, so {5, "7", null, "x", -3L} gives {5, 7, 0, 0, 0}.
		/// </summary>
		private int[] getIntArray(object[] source)
		{
			if (source == null)
				return null;
			int[] array = new int[source.Length];

			for (int i = 0; i < source.Length; i++)
			{
				if (source[i] != null)
				{
					if (source[i] is int)
						array[i] = (int)source[i];
					else
					{
						try
						{
							array[i] = Convert.ToInt32(source[i]);
							if (array[i] < 0)
								array[i] = 0;
						}
						catch
						{
							array[i] = 0;
						}
					}
				}
				else
					array[i] = 0;
			}
			return array;
		}

		public string InPropertyIndex
		{
			get
			{
				return _InPropertyIndex;
			}
			set
			{
				_InPropertyIndex = value;
			}
		}

		public bool BindDisabled
		{
			get
			{
				return _bindDisabled;
			}
			set
			{
				_bindDisabled = value;
			}
		}

		/// <summary>
		/// When set, this constraint name takes precedence over InPropertyIndex both for building
		/// the IN list and for resolving a parent item's identity.
		/// </summary>
		public string ParentKeyInConstraint
		{
			get; set;
		}

		/// <summary>
		/// When non-empty, this column name is used as the grouping column ahead of the column
		/// mapped from the property name or the one passed by the caller; it is compared in lower
		/// case.
		/// </summary>
		public string SqlColumn
		{
			get
			{
				return _SqlColumn;
			}
			set
			{
				_SqlColumn = value;
			}
		}

		private bool _FullCollectionUsageEnabled = false;

		/// <summary>
		/// Allows the whole child table to be loaded instead of one page's keys, subject to the
		/// MAXTOTALCOUNT check in the PageIndex setter.
		/// </summary>
		public bool FullCollectionUsageEnabled
		{
			get { return _FullCollectionUsageEnabled; }
			set { _FullCollectionUsageEnabled = value; }
		}

		/// <summary>
		/// Builds its own DynSql for the child type with the current account and language and
		/// listens for changed conditions; caching is switched on.
		/// </summary>
		public SubQueryPageCollection(BasicCollection inParentCollection, System.Type collType, string PropertyName) : base(inParentCollection)
		{
			_collType = collType;
			_DynamicSql = new Quaretix.InShop.BusinessLayer.DynSql.DynSql(_BusinessCore.Config, collType.Name, _BusinessCore.UserSession.IDAccount, Int32.MinValue, _BusinessCore.ActiveLanguage == null ? 0 : _BusinessCore.ActiveLanguage.IDLanguage);
			_DynamicSql.DefaultLangID = _BusinessCore.GetDefaultLanguageID();
			_DynamicSql.OnChangedAttrs += new Quaretix.InShop.BusinessLayer.DynSql.DynSql.ChangeAttrs(ChangedConditions);
			_PropertyName = PropertyName;
			CacheEnabled = true;
		}

		/// <summary>
		/// Constraint-based variant; it leaves the query to the base constructor and only records
		/// the child type and enables caching.
		/// </summary>
		public SubQueryPageCollection(BasicCollection inParentCollection, System.Type collType, ConstraintDef constraint) : base(inParentCollection, constraint)
		{
			_collType = collType;
			CacheEnabled = true;
		}

		/// <summary>
		/// Clears the grouping first, because it was built from the previous rows. The segmented
		/// read is tried only when segmentation is allowed and active; if it returns no segment
		/// list or declines, the normal base query runs.
		/// </summary>
		protected override void ReadItems()
		{
			_CollectionTable = null;

			bool loadedFromSegments = false;
			if (canUseSegmentation() && _BusinessCore.ProductSegmentation != null && _BusinessCore.ProductSegmentation.IsSegmented)
			{
				List<SegmentInfoWithKeys> segments = getProductSegments();
				if (segments != null)
				{
					loadedFromSegments = ReadItemsFromSegments(segments);
				}
			}

			if (!loadedFromSegments) base.ReadItems();
		}

		/// <summary>
		/// Same flow as ReadItems; the segmented path itself runs synchronously and only the base
		/// fallback is awaited.
		/// </summary>
		protected override async Task ReadItemsAsync()
		{
			_CollectionTable = null;

			bool loadedFromSegments = false;
			if (canUseSegmentation() && _BusinessCore.ProductSegmentation != null && _BusinessCore.ProductSegmentation.IsSegmented)
			{
				List<SegmentInfoWithKeys> segments = getProductSegments();
				if (segments != null)
				{
					loadedFromSegments = ReadItemsFromSegments(segments);
				}
			}

			if (!loadedFromSegments) await base.ReadItemsAsync();
		}

		/// <summary>
		/// Appends the lower-cased child type name, so a base key K with child type FooColl becomes
		/// K.foocoll and different child types under one parent get separate cache entries.
		/// </summary>
		protected override string GetCacheObjectType()
		{
			var baseKey = base.GetCacheObjectType();

			var type = _collType.Name.ToLower();

			baseKey = $"{baseKey}.{type}";
			return baseKey;
		}

		public BasicCollection FindValuesByID(int Index)
		{
			// get id  of parent collection
			return FindValuesByID(Index, String.Empty);
		}

		public async Task<BasicCollection> FindValuesByIDAsync(int Index)
		{
			return await FindValuesByIDAsync(Index, String.Empty);
		}

		public BasicCollection FindValuesByID(int Identity, int Index)
		{
			return FindValuesByID(Identity, Index, String.Empty, false);
		}

		public async Task<BasicCollection> FindValuesByIDAsync(int Identity, int Index)
		{
			return await FindValuesByIDAsync(Identity, Index, String.Empty, false);
		}

		/// <summary>
		/// Returns the first child of the parent item's group, or null when the group is empty.
		/// </summary>
		public object FindObjectByID(int Identity, int ObjectIndex)
		{
			string sqlIndexColumn = String.Empty;

			var items = FindValuesByID(Identity, ObjectIndex);
			if (items != null && items.Count > 0)
			{
				return items[0];
			}
			return null;
		}

		public async Task<object> FindObjectByIDAsync(int Identity, int ObjectIndex)
		{
			string sqlIndexColumn = String.Empty;

			var items = await FindValuesByIDAsync(Identity, ObjectIndex);
			if (items != null && items.Count > 0)
			{
				return items[0];
			}
			return null;
		}

		/// <summary>
		/// Switches to the page holding ObjectIndex, which may reload rows, before delegating to
		/// the single-argument lookup.
		/// </summary>
		public object FindValueByID(int Identity, int ObjectIndex)
		{
			string sqlIndexColumn = String.Empty;

			PageIndex = ParentCollection.GetPageIndex(ObjectIndex);
			return FindValueByID(Identity);
		}

		/// <summary>
		/// Fills the caller's DataList with the raw rows whose grouping column equals Identity,
		/// sharing this collection's column mapping and marking the list as fully read.
		/// </summary>
		public void FindValuesByID(int Identity, DataList inDataList, int ObjectIndex)
		{
			string ret_val = String.Empty;

			PageIndex = ParentCollection.GetPageIndex(ObjectIndex);

			if (!_IsRead) ReadItems();

			inDataList.Clear();
			inDataList.ColumnMapping = _ObjectDataList.ColumnMapping;
			inDataList.ReadAll = true;

			BaseData Data;
			int currID;

			if (_SqlColumn == String.Empty)
			{
				MappedColumn idColumn = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
				ret_val = idColumn.Name.ToLower();
			}
			else ret_val = _SqlColumn.ToLower();

			// The column check sits inside the loop, so IDColumnMissing is thrown only when there
			// is at least one row; an empty page just leaves the list empty.
			for (int i = 0; i < Count; i++)
			{
				Data = _ObjectDataList[i];
				if (_ObjectDataList.ColumnMapping.TryGetValue(ret_val, out int colIndex))
				{
					currID = Convert.ToInt32(Data.Data[colIndex]);
					if (Identity.CompareTo(currID) == 0)
					{
						inDataList.Add(Data);
					}
				}
				else
				{
					throw new IDColumnMissing(String.Format("Column {0} is missing in collection data", ret_val));

				}
			}
		}

		/// <summary>
		/// Async twin of the DataList overload; the row count comes from GetCountAsync instead of
		/// Count.
		/// </summary>
		public async Task FindValuesByIDAsync(int Identity, DataList inDataList, int ObjectIndex)
		{
			string sqlColumnName = String.Empty;
			PageIndex = ParentCollection.GetPageIndex(ObjectIndex);

			if (!_IsRead) await ReadItemsAsync();

			inDataList.Clear();
			inDataList.ColumnMapping = _ObjectDataList.ColumnMapping;
			inDataList.ReadAll = true;

			if (_SqlColumn == String.Empty)
			{
				MappedColumn idColumn = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
				sqlColumnName = idColumn.Name.ToLower();
			}
			else sqlColumnName = _SqlColumn.ToLower();

			var cnt = await GetCountAsync();
			for (int i = 0; i < cnt; i++)
			{
				BaseData itemData = _ObjectDataList[i];

				int colIndex;
				if (_ObjectDataList.ColumnMapping.TryGetValue(sqlColumnName, out colIndex))
				{
					int ident = Convert.ToInt32(itemData.Data[colIndex]);
					if (Identity.CompareTo(ident) == 0)
					{
						inDataList.Add(itemData);
					}
				}
				else
				{
					throw new IDColumnMissing(String.Format("Column {0} is missing in collection data", sqlColumnName));
				}
			}
		}

		/// <summary>
		/// Returns one child object for the parent item at Index, built from the first row whose
		/// grouping column matches the parent's identity. The identity comes from the primary key
		/// or InPropertyIndex only; ParentKeyInConstraint is not consulted here.
		/// </summary>
		public BaseBusinessObject FindValueByID(int Index, String SqlIndexColumn)
		{
			int Identity;

			if (_InPropertyIndex == String.Empty) Identity = ((BaseBusinessObject)ParentCollection[Index]).PrimaryKey;
			else Identity = (int)((BaseBusinessObject)ParentCollection[Index]).GetValue(_InPropertyIndex);

			PageIndex = ParentCollection.GetPageIndex(Index);

			if (!_IsRead) ReadItems();

			System.Reflection.Assembly asm = System.Reflection.Assembly.Load(DynamicSql.CollConfig.Assembly);
			Type t = asm.GetType(DynamicSql.CollConfig.ItemType);
			Type st = asm.GetType(DynamicSql.CollConfig.SubItem);
			String ret_val;
			
			BaseData Data;
			int currID, id_index;

			// Column precedence is SqlColumn, then the column mapped from the property name, then
			// the caller's SqlIndexColumn.
			if(_SqlColumn!=String.Empty) {
				ret_val = _SqlColumn.ToLower();
			} else {
				if(_PropertyName!=String.Empty) {
					MappedColumn idColumn = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
					ret_val = idColumn.Name.ToLower();			
				} else ret_val = SqlIndexColumn.ToLower();
			}
			
			id_index = -1;
			// The indexer throws when the column is absent from a non-empty mapping; with an empty
			// mapping id_index stays -1.
			if(_ObjectDataList.ColumnMapping.Count>0) id_index = _ObjectDataList.ColumnMapping[ret_val];

			object[] objs;
			for(int i=0;i<Count;i++) {
				Data = _ObjectDataList[i];
				currID = Convert.ToInt32(Data.Data[id_index]);
				
				if(currID==Identity) {
					// The row data gets the query's tables and column mapping before it is passed
					// to the child constructor with the core and "this".
					Data.Data.Tables = _DynamicSql.SqlProcedure.Tables;
					Data.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
					objs = new Object[]{_BusinessCore, Data.Data, "this"};

					return (BaseBusinessObject)Activator.CreateInstance(st,objs);
				}
			}

			return null;
		}

		public BasicCollection FindValuesByID(int Index, String SqlIndexColumn)
		{
			return FindValuesByID(Index, SqlIndexColumn, false);
		}

		public async Task<BasicCollection> FindValuesByIDAsync(int Index, String SqlIndexColumn)
		{
			return await FindValuesByIDAsync(Index, SqlIndexColumn, false);
		}

		/// <summary>
		/// Resolves the parent item's identity first, so ParentKeyInConstraint, InPropertyIndex or
		/// the primary key decides which group is returned.
		/// </summary>
		public BasicCollection FindValuesByID(int Index, String SqlIndexColumn, bool useProduct)
		{
			int Identity = getParentIdentityByIndex(Index);
			return FindValuesByID(Identity, Index, SqlIndexColumn, useProduct);
		}

		public async Task<BasicCollection> FindValuesByIDAsync(int Index, String SqlIndexColumn, bool useProduct)
		{
			var Identity = await getParentIdentityByIndexAsync(Index);
			return await FindValuesByIDAsync(Identity, Index, SqlIndexColumn, useProduct);
		}

		/// <summary>
		/// Moves to the page holding Index and reads if needed; the page change also discards any
		/// earlier grouping through ReadItems.
		/// </summary>
		public BasicCollection FindValuesByID(int Identity, int Index, String SqlIndexColumn, bool useProduct)
		{
			PageIndex = ParentCollection.GetPageIndex(Index);
			if (!_IsRead) ReadItems();

			return GetCollectionForIndexAndId(Identity, Index, SqlIndexColumn, useProduct);
		}

		public async Task<BasicCollection> FindValuesByIDAsync(int Identity, int Index, String SqlIndexColumn, bool useProduct)
		{
			PageIndex = ParentCollection.GetPageIndex(Index);
			if (!_IsRead) await ReadItemsAsync();

			return await GetCollectionForIndexAndIdAsync(Identity, Index, SqlIndexColumn, useProduct);
		}

		/// <summary>
		/// Builds the grouping on first use and then serves each identity from it; identities with
		/// no rows get a view of the shared empty collection.
		/// </summary>
		private BasicCollection GetCollectionForIndexAndId(int Identity, int Index, String SqlIndexColumn, bool useProduct)
		{
			BasicCollection ret_val = null;
			if (_CollectionTable == null)
			{
				fillCollectionTable(Index, SqlIndexColumn, useProduct);
			}
			if (_CollectionTable.ContainsKey(Identity))
			{
				ret_val = _CollectionTable[Identity];
				// Every group was created with the parent at the Index that triggered the fill, so
				// with a fill from index 0 (key 10), the group for key 11 still points at that
				// parent. When index 1 (key 11) is requested, its parent is put in place,
				// unwrapped to the Product when useProduct is set.
				if (ret_val.ParentObject is Product || ret_val.ParentObject is SelectedProduct)
				{
					// ParentCollection, t.j. BasicCollection, v tomto pripade nema cache plnou s produkty
					BaseBusinessObject parent = ParentCollection[Index] as BaseBusinessObject;
					if (useProduct && parent is SelectedProduct)
						parent = ((SelectedProduct)parent).Product;
					if (ret_val.ParentObject.PrimaryKey != parent.PrimaryKey)
						ret_val.ParentObject = parent;
					else
					{
					}
				}

			}
			else
			{
				// No rows for this identity: a cached empty view is returned with the requested
				// parent attached.
				ret_val = createEmptyCollection(Index, useProduct, true);
			}
			return ret_val;
		}

		/// <summary>
		/// Same logic as GetCollectionForIndexAndId, but the parent item is fetched with
		/// GetObjectAsync.
		/// </summary>
		private async Task<BasicCollection> GetCollectionForIndexAndIdAsync(int Identity, int Index, String SqlIndexColumn, bool useProduct)
		{
			if (_CollectionTable == null)
			{
				await fillCollectionTableAsync(Index, SqlIndexColumn, useProduct);
			}

			BasicCollection result;
			if (_CollectionTable.ContainsKey(Identity))
			{
				result = _CollectionTable[Identity];
				if (result.ParentObject is Product || result.ParentObject is SelectedProduct)
				{
					// ParentCollectionm t.j. BasicCollection, v tomto pripade nema cache plnou s produkty
					var parent = (BaseBusinessObject)await ParentCollection.GetObjectAsync(Index);
					if (useProduct && parent is SelectedProduct)
						parent = ((SelectedProduct)parent).Product;
					if (result.ParentObject.PrimaryKey != parent.PrimaryKey)
						result.ParentObject = parent;
					else { }
				}
			}
			else
			{
				result = createEmptyCollection(Index, useProduct, true);
			}
			return result;
		}

		/// <summary>
		/// Returns -1 without a parent collection. Constraint and property values are unboxed with
		/// an int cast, so they must hold boxed ints.
		/// </summary>
		private int getParentIdentityByIndex(int Index)
		{
			if (ParentCollection == null) return -1;

			int identity;

			if (!String.IsNullOrEmpty(this.ParentKeyInConstraint))
			{
				identity = (int)((BaseBusinessObject)ParentCollection[Index]).GetConstraintValue(ParentKeyInConstraint);
			}
			else
			{
				if (_InPropertyIndex == String.Empty) identity = ((BaseBusinessObject)ParentCollection[Index]).PrimaryKey;
				else identity = (int)((BaseBusinessObject)ParentCollection[Index]).GetValue(_InPropertyIndex);
			}
			return identity;
		}

		/// <summary>
		/// Async counterpart that fetches the parent item with GetObjectAsync and applies the same
		/// key precedence.
		/// </summary>
		private async Task<int> getParentIdentityByIndexAsync(int Index)
		{
			var item = (BaseBusinessObject)await ParentCollection.GetObjectAsync(Index);

			int identity;
			if (!String.IsNullOrEmpty(this.ParentKeyInConstraint))
			{
				identity = (int)item.GetConstraintValue(ParentKeyInConstraint);
			}
			else
			{
				if (_InPropertyIndex == String.Empty) identity = item.PrimaryKey;
				else identity = (int)item.GetValue(_InPropertyIndex);
			}
			return identity;
		}

		/// <summary>
		/// Groups all loaded rows by their value in the grouping column. Rows keep their load order
		/// within each group, and each group gets its own collection.
		/// </summary>
		private void fillCollectionTable(int Index, String SqlIndexColumn, bool useProduct)
		{
			_CollectionTable = new Dictionary<int, BasicCollection>();
			Type subType = getSubitemType();
			BaseBusinessObject subItem;
			String ret_val;

			BaseData itemData;
			int Identity;
			int indexValue;
			if (_SqlColumn != String.Empty)
			{
				ret_val = _SqlColumn.ToLower();
			}
			else
			{
				if (_PropertyName != String.Empty)
				{
					MappedColumn idColumn = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
					ret_val = idColumn.Name.ToLower();
				}
				else ret_val = SqlIndexColumn.ToLower();
			}

			// Stays -1 when the column is not in the mapping.
			indexValue = -1;
			if (_ObjectDataList.ColumnMapping.Count > 0 && _ObjectDataList.ColumnMapping.TryGetValue(ret_val, out int colIndex))
				indexValue = colIndex;
			else
			{
			}
			for (int i = 0; i < Count; i++)
			{
				itemData = _ObjectDataList[i];
				Identity = Convert.ToInt32(itemData.Data[indexValue]);

				BasicCollection coll;
				if (!_CollectionTable.ContainsKey(Identity))
				{
					// Groups need distinct, uncached collections because rows are added to them;
					// all are created with the parent at Index.
					coll = createEmptyCollection(Index, useProduct, false);
					_CollectionTable.Add(Identity, coll);
				}
				else
					coll = _CollectionTable[Identity];

				// Each row's data gets the query tables and column mapping before the child object
				// is built from it by reflection.
				itemData.Data.Tables = _DynamicSql.SqlProcedure.Tables;
				itemData.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
				object[] objs = new Object[] { _BusinessCore, itemData.Data, "this" };

				subItem = (BaseBusinessObject)Activator.CreateInstance(subType, objs);

				coll.Add(subItem);
			}
		}

		/// <summary>
		/// Async twin of fillCollectionTable; only the row count is awaited.
		/// </summary>
		private async Task fillCollectionTableAsync(int Index, String SqlIndexColumn, bool useProduct)
		{
			_CollectionTable = new Dictionary<int, BasicCollection>();
			Type subType = getSubitemType();

			String sqlColumnName;
			if (_SqlColumn != String.Empty)
			{
				sqlColumnName = _SqlColumn.ToLower();
			}
			else
			{
				if (_PropertyName != String.Empty)
				{
					MappedColumn idColumn = ParentCollection.GetSubItemConfig().FindColumn(_PropertyName);
					sqlColumnName = idColumn.Name.ToLower();
				}
				else sqlColumnName = SqlIndexColumn.ToLower();
			}

			int indexValue = -1;
			if (_ObjectDataList.ColumnMapping.Count > 0 && _ObjectDataList.ColumnMapping.TryGetValue(sqlColumnName, out int colIndex))
				indexValue = colIndex;
			else { }

			var cnt = await GetCountAsync();
			for (int i = 0; i < cnt; i++)
			{
				BaseData itemData = _ObjectDataList[i];
				int Identity = Convert.ToInt32(itemData.Data[indexValue]);

				BasicCollection coll;
				if (!_CollectionTable.ContainsKey(Identity))
				{
					coll = createEmptyCollection(Index, useProduct, false);
					_CollectionTable.Add(Identity, coll);
				}
				else
					coll = _CollectionTable[Identity];

				itemData.Data.Tables = _DynamicSql.SqlProcedure.Tables;
				itemData.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
				object[] objs = new Object[] { _BusinessCore, itemData.Data, "this" };

				BaseBusinessObject subItem = (BaseBusinessObject)Activator.CreateInstance(subType, objs);

				coll.Add(subItem);
			}
		}

		/// <summary>
		/// Loads the assembly named in the collection config and returns the configured sub-item
		/// type used to build child objects.
		/// </summary>
		private Type getSubitemType()
		{
			System.Reflection.Assembly asm = System.Reflection.Assembly.Load(DynamicSql.CollConfig.Assembly);
			Type t = asm.GetType(DynamicSql.CollConfig.ItemType);
			return asm.GetType(DynamicSql.CollConfig.SubItem);
		}

		/// <summary>
		/// With canCache, the shared empty collection is built once and a view of it is returned
		/// per call with its own parent, unwrapped to Product when useProduct is set. Without
		/// canCache a new collection is returned.
		/// </summary>
		private BasicCollection createEmptyCollection(int Index, bool useProduct, bool canCache)
		{
			if (canCache)
			{
				if (_emptyCollection == null)
					_emptyCollection = createEmptyCollectionEx(Index, useProduct);
				BasicCollection result = _emptyCollection.GetView();
				BaseBusinessObject parent = ParentCollection[Index] as BaseBusinessObject;
				if (parent is SelectedProduct & useProduct)
				{
					parent = ((SelectedProduct)parent).Product;
				}
				result.ParentObject = parent;
				return result;
			}
			else
				return createEmptyCollectionEx(Index, useProduct);
		}

		/// <summary>
		/// Creates the configured item collection type through its (core, type name, parent)
		/// constructor and marks it manually filled, so it holds only what is added to it, and
		/// gives it this collection's query.
		/// </summary>
		private BasicCollection createEmptyCollectionEx(int Index, bool useProduct)
		{
			BasicCollection ret_val;
			object[] objs;

			System.Reflection.Assembly asm = System.Reflection.Assembly.Load(DynamicSql.CollConfig.Assembly);
			Type t = asm.GetType(DynamicSql.CollConfig.ItemType);

			object parent = ParentCollection[Index];

			if (parent is SelectedProduct & useProduct)
			{
				parent = ((SelectedProduct)parent).Product;
			}

			objs = new Object[] { _BusinessCore, t.Name, parent };

			ret_val = (BasicCollection)Activator.CreateInstance(t, objs);
			ret_val.ManuallyFilled = true;
			ret_val.UsedQuery = UsedQuery;
			return ret_val;
		}

		/// <summary>
		/// Resolves the parent identity before calling the base method, then drops that identity's
		/// group. Until the next read rebuilds the grouping, lookups for that identity get an empty
		/// view, because the table is only refilled when it is null.
		/// </summary>
		public override void ClearItemFromMemory(int index)
		{
			int Identity = getParentIdentityByIndex(index);

			base.ClearItemFromMemory(index);
			if (_CollectionTable != null && _CollectionTable.ContainsKey(Identity))
				_CollectionTable.Remove(Identity);
		}

		/// <summary>
		/// Segmented loading is off for exchange, XML feed, non-server mode, disabled segmentation
		/// or BindDisabled; otherwise only product bind collection types can use it, and only if
		/// the config allows.
		/// </summary>
		private bool canUseSegmentation()
		{
			if (_BusinessCore.ForExchange
			   || _BusinessCore.XmlFeedMode
			   || !_BusinessCore.ServerMode
			   || _BusinessCore.ProductSegmentationDisabled
			   || _bindDisabled)
				return false;

			bool enabled = false;
			// Because this check passes, ReadItemsFromSegments can cast new instances of the child
			// type to ProductBindCollection.
			bool isProductSubCollection = _collType.IsSubclassOf(typeof(ProductBindCollection));
			if (isProductSubCollection)
			{
				enabled = getCfgSegmentationEnabled();
			}

			return enabled;
		}

		/// <summary>
		/// Static, so the setting is read once per process and shared by all instances.
		/// </summary>
		private static bool? _cfgSegmentationEnabled;

		/// <summary>
		/// A missing setting means enabled; a present one is converted with
		/// StaticFunctions.ConvertToBool.
		/// </summary>
		private bool getCfgSegmentationEnabled()
		{
			if (_cfgSegmentationEnabled.HasValue)
				return _cfgSegmentationEnabled.Value;

			bool enabled = true;
			if (WebConfigurationManager.AppSettings != null)
			{
				object val = WebConfigurationManager.AppSettings["BindCollection.SegmentationEnabled"];
				if (val != null)
					enabled = StaticFunctions.ConvertToBool(val, false);
			}
			_cfgSegmentationEnabled = enabled;
			return enabled;
		}

		/// <summary>
		/// Groups the IN keys by product segment, returning null when the IN arguments are not an
		/// int array or when the keys do not fit the limits below.
		/// </summary>
		private List<SegmentInfoWithKeys> getProductSegments()
		{
			List<SegmentInfoWithKeys> segments = null;
			if (_DynamicSql.InArgs != null && _DynamicSql.InArgs is int[])
			{
				int[] keys = _DynamicSql.InArgs as int[];

				// Below 500 keys, each key is looked up individually, with at most three segments
				// allowed.
				if (keys.Length < 500)
				{
					// Works on a sorted copy so that InArgs keeps its order and keys of one
					// segment arrive consecutively; for example {7, 3, 12} becomes {3, 7, 12}, and
					// if 3 and 7 share a segment while 12 is in another, two segments result.
					int[] tmpInArgs = new int[keys.Length];
					keys.CopyTo(tmpInArgs, 0);
					Array.Sort(tmpInArgs);

					SegmentInfoWithKeys prevSegment = null;
					segments = new List<SegmentInfoWithKeys>();
					for (int pos = 0; pos < tmpInArgs.Length; pos++)
					{
						// Only the previous segment is checked, which is enough because the keys
						// are sorted. A key with no segment is left out, so an empty list can come
						// back and is then read as a load with no rows.
						if (prevSegment != null)
						{
							if (prevSegment.Segment.Contains(tmpInArgs[pos]))
							{
								prevSegment.AddKey(tmpInArgs[pos]);
								continue;
							}
						}

						SegmentInfo seg = _BusinessCore.ProductSegmentation.GetSegment(tmpInArgs[pos]);
						if (seg != null)
						{
							SegmentInfoWithKeys item = new SegmentInfoWithKeys(seg);
							item.AddKey(tmpInArgs[pos]);
							segments.Add(item);
							prevSegment = item;
						}

						// A fourth segment makes the whole result null, sending the read back to
						// the base query.
						if (segments.Count > 3)
						{
							segments = null;
							return segments;
						}
					}
					return segments;
				}
				else
				{
					// For 500 or more keys, only the segment containing the smallest key is used,
					// and only if its MaxID also covers the largest key; otherwise null.
					var minmax = getMinMax(keys);
					int min = minmax.Item1;
					int max = minmax.Item2;

					var segment = _BusinessCore.ProductSegmentation.GetSegment(min);
					// All keys go into the single segment without a per-key check, since they all
					// lie within its range.
					if (segment != null && segment.MaxID >= max)
					{
						segments = new List<SegmentInfoWithKeys>();
						segments.Add(new SegmentInfoWithKeys(segment, keys));
						return segments;
					}

					return null;
				}
			}
			else return null;
		}

		/// <summary>
		/// Returns the smallest and largest key; an empty array would give (int.MaxValue,
		/// int.MinValue), but only arrays of 500 or more keys reach it.
		/// </summary>
		private Tuple<int, int> getMinMax(int[] keys)
		{
			int min = int.MaxValue;
			int max = int.MinValue;
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] < min)
					min = keys[i];
				if (keys[i] > max)
					max = keys[i];
			}
			return new Tuple<int, int>(min, max);
		}

		/// <summary>
		/// Replaces the row list, queries each segment per key and marks the collection read. It
		/// returns false only when several segments together exceed 2000 items for the binding
		/// type.
		/// </summary>
		private bool ReadItemsFromSegments(List<SegmentInfoWithKeys> segments)
		{
			_ObjectDataList = new DataList();

			var args = new object[] { _BusinessCore, "Segment" + _collType.Name };
			ProductBindCollection prtype = Activator.CreateInstance(_collType, args) as ProductBindCollection;
			var bindingType = prtype.getProductBindType();

			// The size limit applies only to multi-segment reads with a known binding type; a
			// single segment is always read.
			if (bindingType != null && segments.Count > 1)
			{
				int cnt = 0;
				foreach (var segItem in segments)
				{
					cnt += segItem.Segment.getItemsCountForBind(bindingType.Value);
				}

				if (cnt > 2000)
					return false;
			}

			foreach (var segItem in segments)
			{
				ProductBindCollection coll = Activator.CreateInstance(_collType, args) as ProductBindCollection;

				if (bindingType != null)
				{
					var cnt = segItem.Segment.getItemsCountForBind(bindingType.Value);
					// Segments with no items for this binding type are skipped without a query.
					if (cnt == 0)
					{
						continue;
					}
				}

				// Each segment gets a fresh collection marked for that segment, which carries this
				// collection's filter and ordering.
				coll.SetIsForSegment(segItem.Segment);

				// explicitne doplnim filter ze stranky, zacaleho volanim FindValuesById
				DynamicSql.FilterRoot.CopyTo(coll.DynamicSql.FilterRoot);
				// Orders by the IDProduct constraint first, then appends this collection's own
				// orderings.
				coll.DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("IDProduct")));
				for (int i = 0; i < DynamicSql.Ordering.Count; i++)
					coll.DynamicSql.Ordering.Add(DynamicSql.Ordering[i]);

				bool isForSegmentSelect = true;
				string parentFieldName = coll.getParentIDFieldName();
				// One foreign-key query per key; the results are appended to the list in segment
				// and key order.
				foreach (var forKey in segItem.Keys)
				{
					var resItems = coll.findDataByForeignKey(forKey, parentFieldName, isForSegmentSelect);
					_ObjectDataList.AddRange(resItems);
				}
			}
			// The column mapping is taken from the first row, so an empty result leaves the new
			// list's mapping unchanged.
			if (_ObjectDataList.Count > 0)
				_ObjectDataList.ColumnMapping = _ObjectDataList[0].Data.ColumnMapping;
			_IsRead = true;
			return true;
		}

		/// <summary>
		/// A product segment together with the IN keys that fall into it.
		/// </summary>
		private class SegmentInfoWithKeys
		{
			public SegmentInfo Segment;
			public IEnumerable<int> Keys = new List<int>();

			public SegmentInfoWithKeys(SegmentInfo segment)
			{
				Segment = segment;
			}

			public SegmentInfoWithKeys(SegmentInfo segment, int[] keys)
			{
				Segment = segment;
				Keys = keys;
			}

			/// <summary>
			/// Only keys kept in a List&lt;int&gt; can be extended; an instance built from a key
			/// array ignores AddKey.
			/// </summary>
			public void AddKey(int key)
			{
				if (Keys is List<int>)
				{
					List<int> _keys = Keys as List<int>;
					_keys.Add(key);
				}
			}
		}
	}
}
