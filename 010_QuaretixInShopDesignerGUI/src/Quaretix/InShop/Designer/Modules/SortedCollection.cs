using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The items of a list screen over a business collection (a collection with a MaxCount stops
    /// at that many items; IsLastPage tells whether more may follow). SortingEnabled
    /// is off when the database orders the rows and the list must not reorder them.
    /// </summary>
    public class SortedCollection
    {
        public SortedCollection(BasicCollection basicCollection)
        {
            BasicCollection = basicCollection;
            SortingEnabled = true;
        }

        public BasicCollection BasicCollection { get; private set; }

        public bool SortingEnabled { get; set; }

        public object this[int index]
        {
            get { return BasicCollection[index]; }
        }

        public int Count
        {
            get { return BasicCollection.Count; }
        }

        /// <summary>
        /// The items read (the collection gives no count beyond them).
        /// </summary>
        public int FullCount
        {
            get { return Count; }
        }

        /// <summary>
        /// The rows the list shows.
        /// </summary>
        public int VisibleCount
        {
            get { return Count; }
        }

        /// <summary>
        /// False when the collection stopped at its MaxCount, so further items may exist.
        /// </summary>
        public bool IsLastPage
        {
            get { return BasicCollection.MaxCount <= 0 || Count < BasicCollection.MaxCount; }
        }

        /// <summary>
        /// The pages (of the collection's PageSize) the items are read in; 1 without paging.
        /// </summary>
        public int PageCount
        {
            get { return BasicCollection.PageSize > 0 ? System.Math.Max(1, (Count + BasicCollection.PageSize - 1) / BasicCollection.PageSize) : 1; }
        }

        public void Refresh()
        {
            BasicCollection.Refresh();
        }

        public void SaveCollection()
        {
            BasicCollection.SaveCollection();
        }

        /// <summary>
        /// Whether both lists show the same collection (same query).
        /// </summary>
        public bool CompareTo(SortedCollection other)
        {
            return other != null && BasicCollection.CompareTo(other.BasicCollection);
        }

        public bool isObjectInstantiated(int index)
        {
            return BasicCollection.IsObjectInstantiated(index);
        }
    }
}
