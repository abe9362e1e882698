using System;
using System.Collections;
using System.Reflection;
using System.Data;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// This type of collection read records from another records collection.
    /// That record must be instance of BaseBusinessObject, which contain "SubCollection" property, that contains other BasicCollection
    /// </summary>
    public class SubQueryPageCollection2Ord : SubQueryPageCollection
    {
        /// <summary>
        /// Name of the property on each parent record that holds the child collection; it is looked
        /// up by reflection, ignoring case.
        /// </summary>
        string _SubCollectionName;
        public SubQueryPageCollection2Ord(BasicCollection inParentCollection, Type collType, string PropertyName, string inSubCollectionName)
            : base(inParentCollection, collType, PropertyName)
        {
            _SubCollectionName = inSubCollectionName;
        }
        public override int PageIndex
        {
            get
            { return _PageIndex; }
            protected set
            {
                // Only a real page change resets the read flag and rebuilds the input keys, so
                // setting the same page again keeps the items already read.
                if (_PageIndex != value)
                {
                    _IsRead = false;
                    _PageIndex = value;
                    // The SQL input arguments are the child keys gathered from the parent records
                    // on the new page, so the query always matches the page shown.
                    _DynamicSql.InArgs = GetIndexes();
                }
            }
        }

        public string SubCollectionName
        {
            get
            {
                return _SubCollectionName;
            }
            set
            {
                _SubCollectionName = value;
            }
        }
        /// <summary>
        /// Gets array of primary keys of BaseBusinessObject (records readed from another collection) to be used as input.
        /// </summary>
        /// <returns></returns>
        private int[] GetIndexes()
        {
            ArrayList sublist = new ArrayList();

            int firstIndex, lastIndex;
            // With PageSize of zero or less the whole parent collection counts as one page:
            // indexes 0 to Count - 1.
            if (ParentCollection.PageSize > 0) // paging is on
            {
                firstIndex = ParentCollection.GetFirstIndexOnPage(PageIndex);
                lastIndex = ParentCollection.GetLastIndexOnPage(PageIndex);
            }
            else //no paging
            {
                firstIndex = 0;
                lastIndex = ParentCollection.Count - 1;
            }

            // Records up to LastReleasedIndex are skipped. For example, with a page of 20..29 and
            // LastReleasedIndex 24, only records 25..29 give keys.
            if (firstIndex <= ParentCollection.LastReleasedIndex)
                firstIndex = ParentCollection.LastReleasedIndex + 1;


            PropertyInfo CollPI = null;

            for (int i = firstIndex; i < lastIndex + 1; i++)
            {
                object o = ParentCollection[i];
                BasicCollection SubCollection;
                // The property is resolved and checked on the first record only, then reused for
                // the rest, so every record on the page must be of the same type.
                if (CollPI == null)
                {
                    CollPI = o.GetType().GetProperty(_SubCollectionName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (CollPI == null) throw new EInvalidPropertyName("Property " + _SubCollectionName + " not exists in object" + o.GetType().ToString());
                    object obj = CollPI.GetValue(o, null);
                    if (!(obj is BasicCollection)) throw new EInvalidPropertyName("Property " + _SubCollectionName + " is not collection at" + o.GetType().ToString());
                    SubCollection = (BasicCollection)CollPI.GetValue(o, null);
                }
                else 
                {
                    SubCollection = (BasicCollection)CollPI.GetValue(o, null);
                }


                
                // With no input property set, the primary keys of the child items are used;
                // otherwise the values of that property are used.
                if (_InPropertyIndex == string.Empty)
                    sublist.AddRange(SubCollection.GetPrimaryKeys(1));
                else
                    sublist.AddRange(SubCollection.GetKeys(1, this._InPropertyIndex));
            }
            // Keys from all records are joined into one int array. Duplicates are kept, and an
            // empty page gives an empty array.
            return (int[])sublist.ToArray(typeof(int));
        }

        /// <summary>
        /// Gets collection of items belonging to the given subitem
        /// </summary>
        /// <param name="Index">index of item in parent collection</param>
        /// <param name="SubIndex">index of subitem in sub collection</param>
        /// <param name="SqlIndexColumn">column used for matching</param>
        /// <returns></returns>
        public BasicCollection FindValuesByID(int Index, int SubIndex, string SqlIndexColumn)
        {
            return FindValuesByID(Index, SubIndex, SqlIndexColumn, null);
        }
        /// <summary>
        /// Gets collection of items belonging to the given subitem
        /// </summary>
        /// <param name="Index">index of item in parent collection</param>
        /// <param name="SubIndex">index of subitem in sub collection</param>
        /// <param name="SqlIndexColumn">column used for matching</param>
        /// <param name="SubItem">When you know subitem, it save time</param>
        /// <returns></returns>
        public BasicCollection FindValuesByID(int Index, int SubIndex, string SqlIndexColumn, BaseBusinessObject SubItem)
        {
            int key;
            BaseBusinessObject obj = (BaseBusinessObject)ParentCollection[Index];
            PropertyInfo CollPropertyInfo = obj.GetType().GetProperty(_SubCollectionName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            BasicCollection SubColl = null;

            // Passing the sub item skips the reflection lookup. In that case SubColl stays null
            // until the branch that reads the column from the property name below needs it.
            if (SubItem == null)
            {
                if (CollPropertyInfo == null) throw new EInvalidPropertyName("Property " + _SubCollectionName + " not exists in object" + obj.GetType().ToString());
                object val = CollPropertyInfo.GetValue(obj, null);
                if (!(val is BasicCollection)) throw new EInvalidPropertyName("Property " + _SubCollectionName + " is not collection at" + obj.GetType().ToString());
                SubColl = (BasicCollection)val;
                SubItem = (BaseBusinessObject)SubColl[SubIndex];
            }
            
            if (_InPropertyIndex == string.Empty)
                key = SubItem.PrimaryKey;
            else
                key = (int)SubItem.GetValue(_InPropertyIndex);

            // Setting PageIndex can reset _IsRead, which is why the read check comes after it.
            PageIndex = ParentCollection.GetPageIndex(Index);

            if (!_IsRead)
                ReadItems();



            //to create return object
            Assembly ass = Assembly.Load(DynamicSql.CollConfig.Assembly);
            // The returned collection type is built from the assembly and item type in the
            // collection config, and the sub item is passed as its owner.
            Type t = ass.GetType(DynamicSql.CollConfig.ItemType);
            object[] param = { _BusinessCore, t.Name, SubItem };
            BasicCollection retVal = (BasicCollection)Activator.CreateInstance(t, param);
            // Marked as manually filled, so the collection holds only the items added below.
            retVal.ManuallyFilled = true; //collection is filled manually...

            // get subitem type
            Type subitemType = ass.GetType(DynamicSql.CollConfig.SubItem);

            //set columnt index
            string ColumnName;
            // The match column is chosen in this order: the configured SQL column, then the column
            // mapped to _PropertyName, then the caller's SqlIndexColumn. All are lower-cased to
            // match the keys of ColumnMapping.
            if (_SqlColumn != string.Empty)
            {
                ColumnName = _SqlColumn.ToLower();
            }
            else
            {
                if (_PropertyName != string.Empty)
                {
                    if (SubColl == null) SubColl = (BasicCollection)CollPropertyInfo.GetValue(obj, null);
                    MappedColumn mc = SubColl.GetSubItemConfig().FindColumn(_PropertyName);
                    ColumnName = mc.LName;
                }
                else ColumnName = SqlIndexColumn.ToLower();
            }
            // Stays -1 if the column is not in ColumnMapping; the indexer below then gets -1.
            int ItemIndex = -1;

            if (_ObjectDataList.ColumnMapping.Count > 0)
            {
                int id;
                if (_ObjectDataList.ColumnMapping.TryGetValue(ColumnName, out id))
                    ItemIndex = id;
            }


            // Every row read is scanned, and each row whose match column equals the key becomes a
            // new item, so several rows can match one key.
            for (int i = 0; i < Count; i++)
            {
                BaseData objD = (BaseData)((ArrayList)_ObjectDataList)[i];
                int ItemKey = Convert.ToInt32(((ArrayList)objD.Data)[ItemIndex]);
                if (ItemKey == key)
                {
                    //to set tables dataset
                    objD.Data.Tables = _DynamicSql.SqlProcedure.Tables;
                    //set columnt maper to subitem
                    objD.Data.ColumnMapping = _ObjectDataList.ColumnMapping;

                    // to create object
                    param = new object[] { _BusinessCore, objD.Data, "this" };
                    BaseBusinessObject newSubItem = (BaseBusinessObject)Activator.CreateInstance(subitemType, param);

                    //add new item to list
                    retVal.Add(newSubItem);
                }
            }


            return retVal;
        }
    }
}
