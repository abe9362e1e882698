namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// One page of a product's licence codes on the shop: the page (PageIndex from 1, PageSize),
    /// its codes, the count of the codes that match (Count) and the count the pages are made of
    /// (FullCount).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class LicenceCodesForProductRequestResult {

        public bool Result;

        public int PageIndex;

        public int PageSize;

        public int Count;

        public int FullCount;

        public LicenceCodeForProduct[] Codes;
    }
}
