/*
 * Part of BasicCollection that loads items lazily, counts them, searches them, exports them to XML
 * and releases them from memory. The Count getter, or GetCountAsync, runs the load only while
 * isCleared is set and the collection is not manually filled. It either takes rows from a parent
 * subquery collection or reads a row count, then sizes the list. GetObject and GetObjectAsync fill
 * a null slot on demand: first from the cache, then from ReadItems into _ObjectDataList, and then
 * wrap the row in a business object. ResetCollectionConditions sets isCleared, so the next Count
 * reloads. The streaming exports call ClearItemFromMemory after each item, which nulls both slots
 * so a later access reloads them.
 */
using System;
using System.Collections;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BasicCollection : InShopCollection, IInShopCollection
	{
        #region Item access

		/// <summary>
		/// Get a specified item in collection. Items are loaded page by page, when it is necessary
		/// item with specified index is loaded, and capacity of collection is resized to index+1
		/// </summary>
		/// <param name="index">Index of required item</param>
		protected virtual object GetObject(int index)
		{
			// Count is read here, not List.Count, so the bounds check can itself trigger the
			// initial count and resize. For example, with Count 25, index 25 or -1 throws before
			// any load.
			if( index > Count-1 || index<0 )
			{
				throw new EInvalidItemInCollection("Invalid item in collection 1 " + this.GetType().Name + "\nindex = " + index.ToString() + 
										", Count = " + Count + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count);
			}

			// A null slot means the item was never built or was released by ClearItemFromMemory,
			// so the item is rebuilt from its raw row data.
			if (List[index] == null)
			{
				// The cached primary key list is dropped whenever a new item is materialized, so
				// it is rebuilt against the current contents.
				_primaryKeys = null;

				int innerIndex = index;
				// The cache is tried first, and only when the row data for this index is missing.
				// It reads a whole page of _PageSize rows starting at the requested index.
				if (!_loadedAttributesFromCache && (_ObjectDataList == null || _ObjectDataList.Count <= innerIndex || _ObjectDataList[innerIndex] == null))
				{
					if (_CacheEnabled)
						ReadItemsFromCache(innerIndex, _PageSize);
				}
				// If the cache did not supply the row and the collection is not in ReadAll mode,
				// ReadItems fetches it from the query.
				if ((_ObjectDataList == null || innerIndex >= _ObjectDataList.Count || _ObjectDataList[innerIndex]==null) && !ReadAll)
				{
					ReadItems(innerIndex);

					// After ReadItems the row list must reach the index. If it is still too short,
					// the count and the loaded rows disagree, and an exception is thrown with
					// diagnostic data attached.
					if (innerIndex >= _ObjectDataList.Count)
					{
						Exception e = new EInvalidItemInCollection("Invalid item in collection 2 " + GetType().Name + "\nindex = " + index.ToString() +
											", innerIndex=" + innerIndex.ToString() + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count +
											", fromCache=" +LoadedFromCache.ToString());
						// The query configuration name is attached only when a stored procedure is
						// present, because it is read through SqlProcedure.
						if( DynamicSql.SqlProcedure != null )
							e.Data.Add("QueryConfig", DynamicSql.SqlProcedure.QueryConfig.Name);
						e.Data.Add("UsedQuery", _ObjectDataList.UsedQuery);
						e.Data.Add("Collection.Count", Count);

						if( DynamicSql.SqlProcedure != null )
							e.Data.Add("CountQueryConfig", DynamicSql.SqlProcedure.QueryConfig.Name);
						e.Data.Add("CountUsedQuery", _ObjectDataList.UsedQuery);
						throw e;
					}
				}

				// When attributes came from the cache, or the row is still null (for example in
				// ReadAll mode), no object is built and the slot stays null.
				if (!_loadedAttributesFromCache && _ObjectDataList[innerIndex] != null)
				{
					// Progress is reported only on indexes divisible by _ProgressStep. With a step
					// of 100, indexes 0, 100 and 200 raise OnAssignItems, and the ones between do
					// not.
					if( index % _ProgressStep == 0 && OnAssignItems!=null)
					{
						AssignItemsEventArgs args = new AssignItemsEventArgs();
						args.ActiveIndex = index;
						OnAssignItems(args);
					}

                    BaseData objectData = _ObjectDataList[innerIndex];

					// Before the row is wrapped, it receives the query's table list, the column
					// mapping, the short-data flag and whether any fields were explicitly
					// selected. GetSubObject can then interpret it.
					objectData.Data.Tables = _DynamicSql.SqlProcedure.Tables;
					objectData.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
					objectData.Data.OnlyShortData = OnlyShortDataRequired;
					objectData.Data.HasConstraints = DynamicSql.SelectedFields.Count > 0;
					// A row language of -1 inherits the list's language when that is positive. For
					// example, a row at -1 in a list at 2 becomes 2, and any positive language is
					// then copied into the row's data.
					if( objectData.IDLanguage == -1 && _ObjectDataList.IDLanguage > 0 )
						objectData.IDLanguage = _ObjectDataList.IDLanguage;
					if( objectData.IDLanguage > 0 )
						objectData.Data.IDLanguage = objectData.IDLanguage;

						// The new object is stored in the list and linked back to this collection
						// with its index, so it can find its owner and position later.
						List[index] = GetSubObject(objectData);
					((BaseBusinessObject)List[index]).ParentCollection = this;
					((BaseBusinessObject)List[index]).CollectionIndex = index;
				}
			}

			return List[index];
		}

        /// <summary>
        /// Asynchronous twin of GetObject with the same steps, except that the database read is
        /// awaited. This version throws a second-stage mismatch without attaching extra diagnostic
        /// data.
        /// </summary>
        public virtual async Task<object> GetObjectAsync(int index)
        {
            if (index > Count - 1 || index < 0)
            {
                throw new EInvalidItemInCollection("Invalid item in collection 1 " + GetType().Name + "\nindex = " + index.ToString() +
                                        ", Count = " + Count + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count);
            }

            if (List[index] == null)
            {
                _primaryKeys = null;

                int innerIndex = index;
                if (!_loadedAttributesFromCache && (_ObjectDataList == null || _ObjectDataList.Count <= innerIndex || _ObjectDataList[innerIndex] == null))
                {
                    if (_CacheEnabled)
                        ReadItemsFromCache(innerIndex, _PageSize);
                }
                if ((_ObjectDataList == null || innerIndex >= _ObjectDataList.Count || _ObjectDataList[innerIndex] == null) && !ReadAll)
                {
                    await ReadItemsAsync(innerIndex);

                    if (innerIndex >= _ObjectDataList.Count)
                    {
                        throw new EInvalidItemInCollection("Invalid item in collection 2 " + GetType().Name + "\nindex = " + index.ToString() +
                                            ", innerIndex=" + innerIndex.ToString() + ", Count = " + Count + ", List.Count = " + List.Count + ", _ObjectDataList.Count = " + _ObjectDataList.Count +
                                            ", fromCache=" + LoadedFromCache.ToString());
                    }
                }

                if (!_loadedAttributesFromCache && _ObjectDataList[innerIndex] != null)
                {
                    if (index % _ProgressStep == 0 && OnAssignItems != null)
                    {
                        AssignItemsEventArgs args = new AssignItemsEventArgs();
                        args.ActiveIndex = index;
                        OnAssignItems(args);
                    }

                    BaseData objectData = _ObjectDataList[innerIndex];

                    objectData.Data.Tables = _DynamicSql.SqlProcedure.Tables;
                    objectData.Data.ColumnMapping = _ObjectDataList.ColumnMapping;
                    objectData.Data.OnlyShortData = OnlyShortDataRequired;
                    objectData.Data.HasConstraints = DynamicSql.SelectedFields.Count > 0;
                    if (objectData.IDLanguage == -1 && _ObjectDataList.IDLanguage > 0)
                        objectData.IDLanguage = _ObjectDataList.IDLanguage;
                    if (objectData.IDLanguage > 0)
                        objectData.Data.IDLanguage = objectData.IDLanguage;

                    List[index] = GetSubObject(objectData);
                    ((BaseBusinessObject)List[index]).ParentCollection = this;
                    ((BaseBusinessObject)List[index]).CollectionIndex = index;
                }
            }

            return List[index];
        }

        /// <summary>
        /// Reading Count can run database work. The load happens only on the first read after the
        /// collection was cleared, and later reads just return List.Count.
        /// </summary>
        public override int Count
        {
            get
            {
                // Every read marks the collection as initialized for update, whether or not it
                // loads.
                IsInitializeForUpdate = true;
                if (isCleared && !_ManuallyFilled)
                {
                    // A parent whose primary key is int.MinValue gets no load at all. The cleared
                    // flag is just dropped, so the list keeps its current size.
                    if (_ParentObject != null && _ParentObject.PrimaryKey == int.MinValue)
                    {
                        isCleared = false;
                    }
                    else
                    {
                        // When a parent subquery collection exists, this collection's rows are
                        // taken from that shared query's result for the parent's key, instead of
                        // running a query of its own.
                        if (_ParentSubQueryCollection != null && _ParentObject != null)
                        {
                            bool wasLoaded = _ParentSubQueryCollection.IsRead;
                            // Page-based subquery collections also need this collection's item
                            // index within the subquery. Other subquery collections look up by
                            // parent key only.
                            if (_ParentSubQueryCollection is SubQueryPageCollection2Ord)
                                ((SubQueryPageCollection2Ord)_ParentSubQueryCollection).FindValuesByID(ParentObject.PrimaryKey, _ObjectDataList, _ParentSubQueryItemIndex);
                            if (_ParentSubQueryCollection is SubQueryPageCollection)
                                ((SubQueryPageCollection)_ParentSubQueryCollection).FindValuesByID(ParentObject.PrimaryKey, _ObjectDataList, _ParentSubQueryItemIndex);
                            else
                                _ParentSubQueryCollection.FindValuesByID(ParentObject.PrimaryKey, _ObjectDataList);
                            // The list is sized to the rows the subquery supplied, and the
                            // subquery's DynamicSql is adopted, so later page reads use the same
                            // query.
                            ReDimCollection(_ObjectDataList.Count);
                            _DynamicSql = _ParentSubQueryCollection.DynamicSql;

                            // The subquery's opening time is recorded once, only when this call
                            // caused it to load and its owner is a SelectedProductCollection.
                            if (!wasLoaded)
                            {
                                if (_ParentSubQueryCollection.ParentCollection is SelectedProductCollection)
                                {
                                    SelectedProductCollection parentColl = _ParentSubQueryCollection.ParentCollection as SelectedProductCollection;
                                    parentColl.AddSubQueryTime(Name, _ParentSubQueryCollection.OpeningTime);
                                }
                            }
                        }
                        else
                        {
                            int _Count;
                            // A parent key of zero or below gives zero items without a query.
                            // Otherwise a count query decides the size.
                            if (_ParentObject != null && _ParentObject.PrimaryKey <= 0)
                                _Count = 0;
                            else
                                _Count = ReadCountItems();
                            // The list is resized only if the attributes were not taken from the
                            // cache and the objects were not already filled. That way a populated
                            // list is not replaced by empty slots.
                            if (!_loadedAttributesFromCache)
                            {
                                if (!_objectsFilled)
                                    ReDimCollection(_Count);
                            }
                        }
                    }
                }

                return List.Count;
            }
        }

        /// <summary>
        /// Asynchronous twin of the Count getter, with the same branches. It awaits the subquery
        /// lookup and the count query.
        /// </summary>
        public async Task<int> GetCountAsync()
        {
            IsInitializeForUpdate = true;
            if (isCleared && !_ManuallyFilled)
            {
                if (_ParentObject != null && _ParentObject.PrimaryKey == int.MinValue)
                {
                    isCleared = false;
                }
                else
                {
                    if (_ParentSubQueryCollection != null && _ParentObject != null)
                    {
                        bool wasLoaded = _ParentSubQueryCollection.IsRead;
                        if (_ParentSubQueryCollection is SubQueryPageCollection2Ord)
                            await ((SubQueryPageCollection2Ord)_ParentSubQueryCollection).FindValuesByIDAsync(ParentObject.PrimaryKey, _ObjectDataList, _ParentSubQueryItemIndex);
                        if(_ParentSubQueryCollection is SubQueryPageCollection)
                            await ((SubQueryPageCollection)_ParentSubQueryCollection).FindValuesByIDAsync(ParentObject.PrimaryKey, _ObjectDataList, _ParentSubQueryItemIndex);
                        else
                            await _ParentSubQueryCollection.FindValuesByIDAsync(ParentObject.PrimaryKey, _ObjectDataList);
                        ReDimCollection(_ObjectDataList.Count);
                        _DynamicSql = _ParentSubQueryCollection.DynamicSql;

                        if (!wasLoaded)
                        {
                            if (_ParentSubQueryCollection.ParentCollection is SelectedProductCollection)
                            {
                                SelectedProductCollection parentColl = _ParentSubQueryCollection.ParentCollection as SelectedProductCollection;
                                parentColl.AddSubQueryTime(Name, _ParentSubQueryCollection.OpeningTime);
                            }
                        }
                    }
                    else
                    {
                        int _Count;
                        if (_ParentObject != null && _ParentObject.PrimaryKey <= 0)
                            _Count = 0;
                        else
                            _Count = await ReadCountItemsAsync();
                        if (!_loadedAttributesFromCache)
                        {
                            if (!_objectsFilled)
                                ReDimCollection(_Count);
                        }
                    }
                }
            }

            return List.Count;
        }

		/// <summary>
		/// Signature of the handlers raised after conditions are reset. They receive the query so
		/// they can add their own conditions.
		/// </summary>
		public delegate void AddCollectionCondition(DynSql.DynSql DynamicSql);
		public event AddCollectionCondition OnResetConditions;

		/// <summary>
		/// Resets all collection select conditions
		/// </summary>
		public void ResetCollectionConditions()
		{
			// Both the query and the filter are emptied first. Then the basic conditions and any
			// subscriber conditions are added to the query, and the result is copied into the
			// filter, so both end up holding the same set.
			DynamicSql.ClearConditions();
			_Filter.ClearConditions();
			// The subclass hook runs before the event, so subscribers see the basic conditions
			// already in place.
			AddBasicConditions();

			if( OnResetConditions != null )
				OnResetConditions(_DynamicSql);

			// The copy comes after the event. Moving it earlier would leave subscriber conditions
			// out of the filter.
			_Filter.Copy(_DynamicSql);
			// Setting isCleared makes the next Count read run the query again under the new
			// conditions.
			isCleared = true;

			_primaryKeys = null;
		}

		/// <summary>
		/// Empty hook that subclasses override to add the conditions every query of theirs must
		/// carry.
		/// </summary>
		protected virtual void AddBasicConditions()
		{
		}

        public SubQueryCollection ParentSubQueryCollection
        {
            get { return _ParentSubQueryCollection; }
            set { _ParentSubQueryCollection = value; }
        }

        /// <summary>
        /// Handler with the standard EventHandler signature that clears this whole collection when
        /// it fires.
        /// </summary>
        private void SubQueryCollectionCleared(Object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Position of this collection within a page-based parent subquery. The Count getter passes
        /// it to FindValuesByID.
        /// </summary>
        public int ParentSubQueryItemIndex
        {
            get { return _ParentSubQueryItemIndex; }
            set { _ParentSubQueryItemIndex = value; }
        }

        #endregion

        /// <summary>
        /// Finds item in collection by PrimaryKey. 
        /// </summary>
        /// <param name="PrimaryKey">ID of item to search for</param>
        /// <returns>Item found by PrimaryKey</returns>
        public virtual BaseBusinessObject FindByPrimaryKey(int PrimaryKey)
        {
            // Linear scan through the indexer, so items are loaded page by page as the scan
            // reaches them. Count is re-read on every iteration, and the first match is returned.
            for (int i = 0; i < Count; i++)
            {
                if (((BaseBusinessObject)this[i]).PrimaryKey == PrimaryKey)
                    return (BaseBusinessObject)this[i];
            }

            return null;
        }

        /// <summary>
        /// Finds item in collection by PrimaryKey. 
        /// </summary>
        /// <param name="PrimaryKey">ID of item to search for</param>
        /// <returns>Item found by PrimaryKey</returns>
        public virtual BaseBusinessObject FindByLongPrimaryKey(long PrimaryKey)
        {
            // Same scan as FindByPrimaryKey, comparing the 64-bit LongPrimaryKey instead.
            for (int i = 0; i < Count; i++)
            {
                if (((BaseBusinessObject)this[i]).LongPrimaryKey == PrimaryKey)
                    return (BaseBusinessObject)this[i];
            }

            return null;
        }

        /// <summary>
        /// Finds item in collection by PrimaryKey asynchronously.
        /// </summary>
        /// <param name="PrimaryKey">ID of item to search for</param>
        /// <returns>Item found by PrimaryKey</returns>
        public virtual async Task<BaseBusinessObject> FindByPrimaryKeyAsync(int PrimaryKey)
        {
            // The count is read once up front, and each item is loaded with GetObjectAsync. The
            // scan stops at the first match and returns null when nothing matches.
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                BaseBusinessObject item = (BaseBusinessObject)await GetObjectAsync(i);
                if (item.PrimaryKey == PrimaryKey)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Finds item in collection by PrimaryKey asynchronously.
        /// </summary>
        /// <param name="PrimaryKey">ID of item to search for</param>
        /// <returns>Item found by PrimaryKey</returns>
        public virtual async Task<BaseBusinessObject> FindByLongPrimaryKeyAsync(long PrimaryKey)
        {
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                BaseBusinessObject item = (BaseBusinessObject)await GetObjectAsync(i);
                if (item.LongPrimaryKey == PrimaryKey)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Returns the maximal count that can be loaded at ones.
        /// </summary>
        public int MaxCount
        {
            get { return _MaxCount; }
            set { _MaxCount = value; }
        }

        /// <summary>
        /// BinarySearchProperties remembers, per lowercase property name, whether the collection
        /// turned out to be ordered by that property. The search can then reuse that answer on
        /// later calls.
        /// </summary>
        public virtual BaseBusinessObject[] FindObjectByProperty(string Property, object Value)
        {
            if (BinarySearchProperties == null)
                BinarySearchProperties = new Hashtable();

            BaseBusinessObject[] result;
            MKBinarySearch bd = new MKBinarySearch(this, Property, Value);
            // A nullable bool is passed in only when an earlier search recorded one. Otherwise
            // MKBinarySearch starts without a hint.
            if (BinarySearchProperties.ContainsKey(Property.ToLower()))
                bd.CollOrdered = (bool?)BinarySearchProperties[Property.ToLower()];

            result = bd.GetObjects();
            // The answer is stored back only when the search produced a non-null value, so an
            // undetermined result does not overwrite the cache.
            if (bd.CollOrdered != null)
                BinarySearchProperties[Property.ToLower()] = bd.CollOrdered.Value;

            return result;
        }

        /// <summary>
        /// Runs ArrayList.BinarySearch directly on the inner list. The list must already be sorted
        /// by the same comparer, and a missing value gives the negative bitwise complement of its
        /// insertion point.
        /// </summary>
        internal int BinarySearch(object Value, IComparer Comparer)
        {
            return this.InnerList.BinarySearch(Value, Comparer);
        }

		#region members

		/// <summary>
		/// Any removed item makes the whole collection UPDATED. Otherwise only loaded, non-null
		/// items are checked, so slots never loaded or already released count as unchanged.
		/// </summary>
		public EnumSaveState GetTotalSaveState()
		{
			// if some items was removed, returns UPDATED
			if (_RemovedItems != null && _RemovedItems.Count > 0)
			{
				return EnumSaveState.UPDATED;
			}
			else
			{
				for (int i = 0; i < List.Count; i++)
				{
					if (List[i] != null)
					{
						if ((List[i] as BaseBusinessObject).GetTotalSaveState() != EnumSaveState.UNCHANGED)
							return EnumSaveState.UPDATED;
					}
				}
				return EnumSaveState.UNCHANGED;
			}
		}

		/// <summary>
		/// Shortcut that starts the XML indentation at level 1.
		/// </summary>
		public void ToXml(XmlElement element, ExchConfigItem cfgItem)
		{
			ToXml(element, cfgItem, 1);
		}

		/// <summary>
		/// Writes collection content to XML element
		/// </summary>
		/// <param name="element">XML element, that should contains collection data</param>
		/// <param name="level">Level of indentations</param>
		/// <param name="cfgItem">The configuration item.</param>
		public virtual void ToXml(XmlElement element, ExchConfigItem cfgItem, int level)
		{
			// Every item is rendered into its own element and then appended to this element's
			// InnerXml as text. Each item line is indented with 2 * level spaces, so level 1 gives
			// two spaces.
			element.InnerXml += CRLF;
			XmlNode xmlElement;
			for (int i = 0; i < Count; i++)
			{
				BusinessObjectConfig subItmCfg = GetSubItemConfig();
				// The element name comes from the sub-item configuration name when it exists,
				// otherwise from the item's runtime type name, upper-cased in both cases.
				string nodeName = subItmCfg == null ? this[i].GetType().Name.ToString().ToUpper() : subItmCfg.Name.ToUpper();
				xmlElement = element.OwnerDocument.CreateElement(nodeName);

				(this[i] as BaseBusinessObject).ToXml(xmlElement as XmlElement, cfgItem, level + 1);

				xmlElement.InnerXml += new String(' ', 2 * level);
				element.InnerXml += new String(' ', 2 * level);
				element.InnerXml = element.InnerXml + xmlElement.OuterXml + CRLF;
			}
		}

        /// <summary>
        /// Builds the XML as a string. The name is resolved once, each item goes on a new line
        /// indented by 2 * level spaces, and a closing line break is added only when there are
        /// items.
        /// </summary>
        public virtual string ToXmlStr(ExchConfigItem cfgItem, int level)
        {
            try
            {
                // The capacity is a size estimate of 500 characters per item, to reduce buffer
                // growth.
                StringBuilder result = new StringBuilder(Count * 500);
                BusinessObjectConfig subItmCfg = GetSubItemConfig();
                string uName = string.Empty;
                if (subItmCfg != null)
                    uName = subItmCfg.Name.ToUpper();
                else if (Count > 0)
                {
                    uName = this[0].GetType().Name.ToString().ToUpper();
                }
                for (int i = 0; i < Count; i++)
                {
                    result.Append(CRLF);
                    string itemXml = (this[i] as BaseBusinessObject).ToXmlStr(uName, cfgItem, level + 1, false);
                    result.Append(new String(' ', 2 * level));
                    result.Append(itemXml);
                }
                if (Count > 0)
                    result.Append(CRLF);
                return result.ToString();
            }
            catch (Exception ex)
            {
                // The query text is attached to the exception, unless it is already there, and the
                // exception is rethrown with its original stack.
                if (!ex.Data.Contains("UsedQuery"))
                    ex.Data.Add("UsedQuery", UsedQuery);
                throw;
            }

        }

        /// <summary>
        /// Asynchronous twin of ToXmlStr. The capacity and element name still use the synchronous
        /// Count and indexer, while the loop uses GetCountAsync and GetObjectAsync.
        /// </summary>
        public virtual async Task<string> ToXmlStrAsync(ExchConfigItem cfgItem, int level)
        {
            try
            {
                StringBuilder result = new StringBuilder(Count * 500);
                BusinessObjectConfig subItmCfg = GetSubItemConfig();
                string uName = string.Empty;
                if (subItmCfg != null)
                    uName = subItmCfg.Name.ToUpper();
                else if (Count > 0)
                {
                    uName = this[0].GetType().Name.ToString().ToUpper();
                }
                int cnt = await GetCountAsync();

                for (int i = 0; i < cnt; i++)
                {
                    result.Append(CRLF);
                    string subItmCfgNmUp = uName;
                    BaseBusinessObject item = (BaseBusinessObject)await GetObjectAsync(i);
                    string itemXml = await item.ToXmlStrAsync(subItmCfgNmUp, cfgItem, level + 1, false);
                    result.Append(new String(' ', 2 * level));
                    result.Append(itemXml);
                }
                if (Count > 0)
                    result.Append(CRLF);
                return result.ToString();
            }
            catch (Exception ex)
            {
                if (!ex.Data.Contains("UsedQuery"))
                    ex.Data.Add("UsedQuery", UsedQuery);
                throw;
            }

        }

        /// <summary>
        /// Flush collection data into output stream.
        /// </summary>
        /// <param name="writer">The output stream</param>
        /// <param name="cfgItem">The configuration item.</param>
        public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem)
        {
            ToXmlEx(writer, cfgItem, null);
        }

        /// <summary>
        /// Passes no logger and no abortable action to the full overload.
        /// </summary>
        public async Task ToXmlExAsync(XmlWriter writer, ExchConfigItem cfgItem)
        {
            await ToXmlExAsync(writer, cfgItem, null, null);
        }

        /// <summary>
        /// Flush collection data into output stream.
        /// </summary>
        /// <param name="writer">The output stream</param>
        /// <param name="cfgItem">The configuration item.</param>
        /// <param name="fileLog">The file log.</param>
        public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem, ILogger fileLog)
        {
            ToXmlEx(writer, cfgItem, 1, fileLog);
        }

        /// <summary>
        /// Starts the export at indentation level 1.
        /// </summary>
        public async Task ToXmlExAsync(XmlWriter writer, ExchConfigItem cfgItem, ILogger fileLog, IAbortableAction abortableAction)
        {
            await ToXmlExAsync(writer, cfgItem, 1, fileLog, abortableAction);
        }

        /// <summary>
        /// Flush collection data into output stream.
        /// </summary>
        /// <param name="writer">The output stream</param>
        /// <param name="level">Indentation level</param>
        /// <param name="cfgItem">The configuration item.</param>
        /// <param name="fileLog">The file log.</param>
        public virtual void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem, int level, ILogger fileLog)
        {
            // Streaming export: each item is built in a scratch XmlDocument, written raw to the
            // writer, then released. Memory stays bounded by one item instead of the whole
            // collection.
            writer.WriteRaw(CRLF);
            XmlNode xmlElement;
            int cnt = 0;

            if (fileLog != null)
                fileLog.Write($"..starting export of {Count} objects to XML");
            DateTime startTime = DateTime.Now;
            DateTime lastLogTime = DateTime.Now;
            XmlDocument doc = new XmlDocument();
            BusinessObjectConfig subItmCfg = GetSubItemConfig();
            string subItmCfgNmUp = null;
            if (subItmCfg != null)
                subItmCfgNmUp = subItmCfg.Name.ToUpper();

            for (int i = 0; i < Count; i++)
            {
                // Without a sub-item config, the element name is taken once from the first item's
                // type and reused for all later items.
                if (subItmCfgNmUp == null)
                {
                    object thisItem = this[i];
                    subItmCfgNmUp = thisItem.GetType().Name.ToString().ToUpper();
                }
                xmlElement = doc.CreateElement(subItmCfgNmUp);
                // Items that are not BaseBusinessObject instances write nothing, but they are
                // still released and counted.
                if (this[i] is BaseBusinessObject)
                {
                    writer.WriteRaw(new String(' ', 2 * level));
                    ToXmlObject(cfgItem, xmlElement, this[i] as BaseBusinessObject, level + 1);
                    xmlElement.InnerXml += new String(' ', 2 * level);
                    writer.WriteRaw(xmlElement.OuterXml + CRLF);
                }

                // Releasing the item right after writing it means a later access to the same index
                // has to reload it.
                ClearItemFromMemory(i);
                cnt++;
                // The shared cancel flag is polled at i = 0, 10, 20 and so on. On cancel the
                // export is marked cancelled and the loop ends, with the items written so far left
                // in the output.
                if (i % 10 == 0)
                {
                    if (BusinessCore.IsXmlExportCancelling())
                    {
                        BusinessCore.SetXmlExportCancelled();
                        break;
                    }
                }

                // Progress is logged at i = 0, 5000, 10000 and so on, or when more than 120
                // seconds have passed since the last log line. For example, i = 5000 logs 5001 of
                // the total.
                if (fileLog != null && (i % 5000 == 0 || (DateTime.Now - lastLogTime).TotalSeconds > 120))
                {
                    lastLogTime = DateTime.Now;
                    fileLog.Write($"...exported {i + 1}/{Count} objects to XML");
                }
            }
            TimeSpan duration1 = DateTime.Now - startTime;
            if (fileLog != null )
                fileLog.Write($"...export to XML finished, exported {cnt}, duration: {StaticFunctions.FomatDuration(duration1)}");
        }

        /// <summary>
        /// Asynchronous twin of ToXmlEx. It also honours an IAbortableAction and reports progress
        /// through it.
        /// </summary>
        public virtual async Task ToXmlExAsync(XmlWriter writer, ExchConfigItem cfgItem, int level, ILogger fileLog, IAbortableAction abortableAction)
        {
            await writer.WriteRawAsync(CRLF);
            int cnt = 0;

            if (fileLog != null)
                fileLog.Write($"..starting export of {Count} objects to XML");
            DateTime startTime = DateTime.Now;
            DateTime lastLogTime = DateTime.Now;
            XmlDocument doc = new XmlDocument();
            BusinessObjectConfig subItmCfg = GetSubItemConfig();
            string subItmCfgNmUp = null;
            if (subItmCfg != null)
                subItmCfgNmUp = subItmCfg.Name.ToUpper();

            int fullCount = await GetCountAsync();
            string indent = new string(' ', 2 * level);

            for (int i = 0; i < fullCount; i++)
            {
                if (subItmCfgNmUp == null)
                {
                    // The element name is resolved through the synchronous indexer even here,
                    // before the item is loaded asynchronously.
                    object thisItem = this[i];
                    subItmCfgNmUp = thisItem.GetType().Name.ToString().ToUpper();
                }
                XmlNode xmlElement = doc.CreateElement(subItmCfgNmUp);
                if (await GetObjectAsync(i) is BaseBusinessObject bo)
                {
                    await writer.WriteRawAsync(indent);
                    await ToXmlObjectAsync(cfgItem, xmlElement, bo, level + 1);
                    xmlElement.InnerXml += indent;
                    await writer.WriteRawAsync(xmlElement.OuterXml);
                    await writer.WriteRawAsync(CRLF);
                }

                ClearItemFromMemory(i);
                // The check uses the running count after incrementing, so it fires after the 10th,
                // 20th and later items, not on the first. For example, the 10th item gives cnt 10.
                if (++cnt % 10 == 0)
                {
                    if (BusinessCore.IsXmlExportCancelling())
                    {
                        BusinessCore.SetXmlExportCancelled();
                        break;
                    }
                    // An abort request stops the export through the same cancelled flag as the
                    // global cancel. Otherwise progress is reported as items done out of the full
                    // count.
                    if (abortableAction != null)
                    {
                        if (abortableAction.IsAbortRequested())
                        {
                            BusinessCore.SetXmlExportCancelled();
                            break;
                        }
                        abortableAction.Progress(cnt, fullCount);
                    }
                }

                if (fileLog != null && (i % 5000 == 0 || (DateTime.Now - lastLogTime).TotalSeconds > 120))
                {
                    lastLogTime = DateTime.Now;
                    fileLog.Write($"...exported {i + 1}/{Count} objects to XML");
                }
            }
            TimeSpan duration1 = DateTime.Now - startTime;
            if (fileLog != null)
                fileLog.Write($"...export to XML finished, exported {cnt}, duration: {StaticFunctions.FomatDuration(duration1)}");
        }

        /// <summary>
        /// Virtual hook for writing one item, so subclasses can change how each exported item is
        /// serialized.
        /// </summary>
        protected virtual void ToXmlObject(ExchConfigItem cfgItem, XmlNode xmlElement, BaseBusinessObject item, int level)
        {
            item.ToXml(xmlElement as XmlElement, cfgItem, level);
        }

        protected virtual async Task ToXmlObjectAsync(ExchConfigItem cfgItem, XmlNode xmlElement, BaseBusinessObject item, int level)
        {
            await item.ToXmlAsync(xmlElement as XmlElement, cfgItem, level);
        }

		#endregion


		#region CachedData members
		/// <summary>
		/// Releases the item at an index without shrinking the list. Subqueries release their
		/// matching entry first, and any exception they throw is ignored.
		/// </summary>
		public virtual void ClearItemFromMemory(int index)
		{
			if (_SubQueries != null)
			{
				try
				{
					foreach (SubQueryCollection subquery in _SubQueries)
					{
						subquery.ClearItemFromMemory(index);
					}
				}
				catch { }
			}
			if (index < List.Count)
			{
				// InnerList is written directly rather than through List, so no collection change
				// notifications run for the release.
				InnerList[index] = null;
				if (_arrayItemClearedFromMemory == null)
				{
					// The bit array is sized to the list count at its first use and then marks
					// every released index.
					_arrayItemClearedFromMemory = new BitArray(List.Count);
				}
				_arrayItemClearedFromMemory[index] = true;
			}
			// The raw row is dropped as well. A later GetObject therefore finds both slots empty
			// and goes back to the cache or the database.
			if (_ObjectDataList != null && index < _ObjectDataList.Count)
				_ObjectDataList[index] = null;

			// The last released index is recorded, so other code can tell how far the release has
			// progressed.
			LastReleasedIndex = index;
		}

		/// <summary>
		/// Clears the item from memory and list.
		/// </summary>
		/// <param name="index">The index.</param>
		public void ClearItemFromMemoryAndList(int index)
		{
			// Unlike ClearItemFromMemory, this removes the entry, so every later index shifts down
			// by one.
			if (index < List.Count)
				InnerList.RemoveAt(index);

			if (_ObjectDataList != null && index < _ObjectDataList.Count)
				_ObjectDataList.RemoveAt(index);

			// The released-items map is discarded because its bit positions no longer match the
			// shifted indexes.
			_arrayItemClearedFromMemory = null;
		}

		#endregion

        #region XML
        #region local fns
        /// <summary>
        /// Loads the assembly named in the sub-item config and resolves the item type from it. It
        /// returns whether that type descends from ISObjectBase and throws EConfigMissing when no
        /// config exists.
        /// </summary>
        private bool IsISObjectBaseCollection(out Type SubType)
        {
            BusinessObjectConfig bcfg = GetSubItemConfig();
            if (bcfg == null)
                throw new EConfigMissing(string.Format("Error in collection {0} configuration, cannot load subitem config", GetType().Name));
            Assembly asm = Assembly.Load(bcfg.Assembly);
            SubType = asm.GetType(bcfg.ItemType);
            return StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase));
        }

        /// <summary>
        /// Builds one identity from an XML item node, with one value per primary-key column in
        /// config order. A column linked to the owner property takes the parent identity, and the
        /// other columns are read from child nodes.
        /// </summary>
        public BaseBusinessObject.BindObjectIdentity ReadIdentityFromXml(XmlNode node, string OwnerPropertyInItem, string ParentIdentity, string OwnerPropertyInParent)
        {
            BusinessObjectConfig bcfg = GetSubItemConfig();
            MappedColumn idf = bcfg.GetIdentity();
            BaseBusinessObject.BindObjectIdentity identity = new BaseBusinessObject.BindObjectIdentity();
            // The configured identity column must not be flagged as a primary key, or the call
            // throws.
            if( idf.IsPrimaryKey )
                throw new Exception("Identity not defined");

            List<MappedColumn> pkColList = new List<MappedColumn>();
            foreach (MappedColumn m in bcfg.MappedColumns)
            {
                if (m.IsPrimaryKey)
                    pkColList.Add(m);
            }

            string[] values = new string[pkColList.Count];
            string[] columns = new string[pkColList.Count];
            string[] properties = new string[pkColList.Count];
            // An empty item property or "this" means the match uses the parent's property name
            // instead.
            string SearchForProperty = (OwnerPropertyInItem == string.Empty || OwnerPropertyInItem == "this") ? OwnerPropertyInParent : OwnerPropertyInItem;

            for (int i = 0; i < pkColList.Count; i++)
            {
                columns[i] = pkColList[i].Name.ToLower();
                properties[i] = pkColList[i].Property.ToLower();
                // For example, with key columns linked to "Order" and a plain "LineNo", owner
                // property "Order" and parent identity "42", the values are "42" and the text of
                // child node LINENO. ParentIndex is set to 0.
                if (pkColList[i].AssocPropertyByForeignKey.ToLower() == SearchForProperty.ToLower())
                {
                    values[i] = ParentIdentity;
                    identity.ParentIndex = i;
                }
                else
                {
                    XmlNode n;
                    if (pkColList[i].AssocPropertyByForeignKey == string.Empty)
                    {
                        // A plain key column's value is the inner text of the child node named by
                        // its property in upper case.
                        n = StaticFunctions.GetNode(node, pkColList[i].Property.ToUpper());
                        values[i] = n.InnerText;
                    }
                    else
                    {
                        // A foreign-key column's value is the identity of the node named by its
                        // associated property, read through BaseBusinessObject.GetIdentity.
                        n = StaticFunctions.GetNode(node, pkColList[i].AssocPropertyByForeignKey.ToUpper());
                        values[i] = BaseBusinessObject.GetIdentity(n);
                    }
                }
            }
            identity.values = values;
            identity.columns = columns;
            identity.properties = properties;
            identity.asocproperties = identity.GetAssocProps(columns, bcfg);

            return identity;
        }

        /// <summary>
        /// Maps the lowercased identity of each child node to that node. A duplicate identity makes
        /// Hashtable.Add throw ArgumentException.
        /// </summary>
        private Hashtable GetIdentities(XmlElement element)
        {
            Hashtable hash = new Hashtable();
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                hash.Add(BaseBusinessObject.GetIdentity(element.ChildNodes[i]).ToLower(), element.ChildNodes[i]);
            }
            return hash;
        }

        /// <summary>
        /// Produces one identity per child node in document order, so list positions match the
        /// child node positions.
        /// </summary>
        private List<BaseBusinessObject.BindObjectIdentity> GetBindIdentities(XmlElement element, string ParentProperty, string ParentIdentity, string Property)
        {
            List<BaseBusinessObject.BindObjectIdentity> list = new List<BaseBusinessObject.BindObjectIdentity>();
            for (int i = 0; i < element.ChildNodes.Count; i++)
            {
                BaseBusinessObject.BindObjectIdentity identity = ReadIdentityFromXml(element.ChildNodes[i], ParentProperty, ParentIdentity, Property);
                list.Add(identity);
            }
            return list;
        }

        /// <summary>
        /// Scans the whole list and skips null entries. It returns the index of the last matching
        /// entry, or -1 when there is none.
        /// </summary>
        private int FindIdentity(List<BaseBusinessObject.BindObjectIdentity> list, BaseBusinessObject.BindObjectIdentity identity)
        {
            int index = -1;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    if (list[i].Compare(identity))
                        index = i;
            }
            return index;
        }

        /// <summary>
        /// Uses reflection to set the target's owner property to the parent object, or to the value
        /// of the parent's named property. A value that is not a BaseBusinessObject becomes null.
        /// </summary>
        private void SetParentObject(string OwnerPropertyInTarget, ISObjectBase targetObject, string OwnerPropertyInParent)
        {
            try
            {
                // Nothing is set when no target property is named or there is no parent object.
                // Any exception during the assignment is ignored.
                if (OwnerPropertyInTarget != string.Empty && _ParentObject != null)
                {
                    PropertyInfo pi = targetObject.GetPropertyInfo(OwnerPropertyInTarget);
                    if (pi != null)
                    {
                        if (string.IsNullOrEmpty(OwnerPropertyInParent))
                            pi.SetValue(targetObject, _ParentObject, null);
                        else
                        {
                            BaseBusinessObject parent = _ParentObject.GetValue(OwnerPropertyInParent) as BaseBusinessObject;
                            pi.SetValue(targetObject, parent, null);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #endregion

	}
}
