using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The items of a list screen over a business collection (a collection with a MaxCount stops
    /// at that many items; IsLastPage tells whether more may follow). SortingEnabled
    /// is off when the database orders the rows and the list must not reorder them. With a
    /// PageLength the list shows one page of the items (CurrentPage, from 1): Count and the
    /// indexer are the page's, FullCount all the items'.
    /// </summary>
    public class SortedCollection
    {
        private int pageLength;
        private int currentPage = 1;

        public SortedCollection(BasicCollection basicCollection)
        {
            BasicCollection = basicCollection;
            SortingEnabled = true;
        }

        public BasicCollection BasicCollection { get; private set; }

        public bool SortingEnabled { get; set; }

        /// <summary>Items on a page; 0 shows all items on one page.</summary>
        public int PageLength
        {
            get { return pageLength; }
            set { pageLength = value < 0 ? 0 : value; }
        }

        /// <summary>The page shown, from 1 (kept within the pages there are).</summary>
        public int CurrentPage
        {
            get { return pageLength > 0 ? System.Math.Min(System.Math.Max(1, currentPage), PageCount) : 1; }
            set { currentPage = value; }
        }

        private int Offset
        {
            get { return pageLength > 0 ? (CurrentPage - 1) * pageLength : 0; }
        }

        /// <summary>
        /// The item as a business object; null for an item of another kind (a list filled by hand
        /// with IInShopItems, such as the EET module's records of the shop server: BasicCollection
        /// gives those).
        /// </summary>
        public BaseBusinessObject this[int index]
        {
            get { return BasicCollection[Offset + index] as BaseBusinessObject; }
        }

        /// <summary>
        /// The collection could not be read (its query failed).
        /// </summary>
        public bool IsError
        {
            get
            {
                try
                {
                    return BasicCollection.Count < 0;
                }
                catch (System.Exception)
                {
                    return true;
                }
            }
        }

        public int Count
        {
            get
            {
                if (pageLength <= 0)
                    return BasicCollection.Count;
                return System.Math.Max(0, System.Math.Min(pageLength, BasicCollection.Count - Offset));
            }
        }

        /// <summary>
        /// The items read (the collection gives no count beyond them).
        /// </summary>
        public int FullCount
        {
            get { return BasicCollection.Count; }
        }

        /// <summary>
        /// The rows the list shows.
        /// </summary>
        public int VisibleCount
        {
            get { return Count; }
        }

        /// <summary>
        /// False when the collection stopped at its MaxCount, so further items may exist, or when
        /// pages follow the one shown.
        /// </summary>
        public bool IsLastPage
        {
            get
            {
                if (pageLength > 0 && CurrentPage < PageCount)
                    return false;
                return BasicCollection.MaxCount <= 0 || BasicCollection.Count < BasicCollection.MaxCount;
            }
        }

        /// <summary>
        /// The pages the items are shown in (of PageLength, else of the collection's PageSize it
        /// reads them in); 1 without paging.
        /// </summary>
        public int PageCount
        {
            get
            {
                int size = pageLength > 0 ? pageLength : BasicCollection.PageSize;
                return size > 0 ? System.Math.Max(1, (BasicCollection.Count + size - 1) / size) : 1;
            }
        }

        public void Refresh()
        {
            BasicCollection.Refresh();
        }

        public void SaveCollection()
        {
            BasicCollection.SaveCollection();
        }

        public void SaveCollection(bool checkVersion)
        {
            BasicCollection.SaveCollection(checkVersion);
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
            return BasicCollection.IsObjectInstantiated(Offset + index);
        }
    }
}
