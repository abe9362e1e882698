using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Creates tree
    /// </summary>
    public class Tree : TreeItem
    {
        internal Tree(BasicCollection TreeCollection)
        {
            _CollectionData = TreeCollection;
            // If the collection's parent object is itself of the item type, the parent is the
            // root. Otherwise the collection's top item is the root.
            if (_CollectionData.ParentObject.GetType().ToString().ToLower().CompareTo(TreeCollection.GetConfig().SubItem.ToLower()) == 0)
            {
                _DataObject = _CollectionData.ParentObject;
            }
            else
            {
                int TopIndex = _CollectionData.GetTopItem();
                _DataObject = _CollectionData[TopIndex] as BaseBusinessObject;
            }
            // Child nodes are created lazily. The array is only sized here and filled by
            // GetSubItem.
            _SubIndexes = this.GetSubItemIndexes();
            _TreeNodes = new TreeItem[_SubIndexes.Length];
        }
    }

    /// <summary>
    /// Creates item in tree
    /// </summary>
    public class TreeItem
    {
        /// <summary>
        /// Gets Collection of subitems by ID of subitem
        /// </summary>
        public BasicCollection Collection
        {
            get
            {
                return _CollectionData;
            }
        }

        /// <summary>
        /// Gets data to this item
        /// </summary>
        public BaseBusinessObject Dataobject
        {
            get { return _DataObject; }
        }
        /// <summary>
        /// clears object
        /// </summary>
        public void Clear()
        {
            _SubIndexes = null;
            _TreeNodes = null;
        }


        /// <summary>
        /// Gets count of all nodes
        /// </summary>
        public int Count
        {
            // Throws after Clear until Refresh rebuilds the indexes.
            get { return _SubIndexes.Length; }
        }
        /// <summary>
        /// Gets subitem
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TreeItem GetSubItem(int index)
        {
            // A node is built once on first request and then reused until Clear or Refresh.
            if (_TreeNodes[index] == null)
            {
                BaseBusinessObject Data = null;
                Data = (BaseBusinessObject)_CollectionData[_SubIndexes[index]];
                _TreeNodes[index] = new TreeItem(_CollectionData, Data, this);
            }
            return _TreeNodes[index];
        }

        /// <summary>
        /// Gets all subitems indexes (in collection)
        /// </summary>
        /// <returns></returns>
        protected int[] GetSubItemIndexes()
        {
        return _CollectionData.GetIndexArray(_DataObject);
        }

        /// <summary>
        /// if data changed, this refreash it
        /// </summary>
        public void Refresh()
        {
            // Refresh re-reads a fresh view filtered by the parent item's data. LevelsCount is
            // saved first because GetView gives a new collection.
            Clear();
            int levelcount = _CollectionData.DynamicSql.LevelsCount;
            var parentObject = _CollectionData.ParentObject;

            _CollectionData = _CollectionData.GetView();

            _CollectionData.DynamicSql.LevelsCount = levelcount;
            // This uses _ParentItem; the root Tree, which has no parent item, keeps the
            // collection's previous parent object.
            if (_ParentItem != null)
                parentObject = _ParentItem._DataObject;
            _CollectionData.ParentObject = parentObject;
            _CollectionData.Refresh();

            _SubIndexes = this.GetSubItemIndexes();
            _TreeNodes = new TreeItem[_SubIndexes.Length];
            
        }

        internal TreeItem(BasicCollection TreeCollection, BaseBusinessObject SubDataObject, TreeItem ParentItem)
        {
            _CollectionData = TreeCollection;
            _DataObject = SubDataObject;
            _SubIndexes = this.GetSubItemIndexes();
            _TreeNodes = new TreeItem[_SubIndexes.Length];
            // The parent is set after the sub indexes are read, so GetSubItemIndexes must not
            // depend on _ParentItem.
            _ParentItem = ParentItem;
        }

        /// <summary>
        /// Gets subitems
        /// </summary>
        public TreeItem[] Nodes
        {
            get { return _TreeNodes; }
        }

        /// <summary>
        /// Parent item
        /// </summary>
        public TreeItem ParentItem
        {
            get { return this._ParentItem; }
        }

        #region "protected part"
        //Data object
        protected BaseBusinessObject _DataObject;
        //array of all subitems
        protected int[] _SubIndexes;
        //array of all subItems - instances of TreeItem
        protected TreeItem[] _TreeNodes;

        protected BasicCollection _CollectionData;
        TreeItem _ParentItem;
        protected TreeItem() { }
        #endregion
    }
    public class TreeCollection : BasicCollection
    {
        protected bool _TreeData = new bool();
        public TreeCollection()
        {
        }
    }
}
