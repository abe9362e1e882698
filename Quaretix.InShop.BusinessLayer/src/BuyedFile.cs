using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Holds no fields of its own; every value of BuyedFile is reached through its related objects.
    /// </summary>
    internal class BuyedFileAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        #region Konstruktory, destruktory

        /// <summary>
        /// Konstruktor
        /// </summary>
        public BuyedFileAttributes()
        {
        }

        #endregion
    }

    /// <summary>
    /// Tato trida predstavuje obsahovy soubor, ktery byl nakoupen v ramci objednavky
    /// </summary>
    public class BuyedFile : BaseBusinessObject
    {

        #region Public properties

        #region IDOrderedProduct
        /// <summary>Property IDOrderedProduct - ID objednaneho produktu</summary>
        /// <value>Citatelnost OK
        /// Zapisovatelnost Ne</value>
        public int IDOrderedProduct
        {
            get
            {
                CheckAttributes();
                // The ID is read through the loaded OrderedProduct, so reading it triggers the
                // load and fails if that relation is null.
                return OrderedProduct.IDOrderedProduct;
            }
        }
        #endregion IDOrderedProduct

        #region IDUrlReference
        /// <summary>Property IDUrlReference - ID UrlReference </summary>
        /// <value>Citatelnost OK
        /// Zapisovatelnost Ne</value>
        public int IDUrlReference
        {
            get
            {
                CheckAttributes();
                // Same as IDOrderedProduct: this needs UrlReference to load.
                return UrlReference.IDURLReference;
            }
        }
        
        #endregion IDUrlReference

        #region Order
        private Order _Order = null;
        /// <summary>Property Order (Objednavka) - Objednavka, ve ktere je produkt nakoupen</summary>
        /// <value>Citatelnost OK
        /// Zapisovatelnost Ne</value>
        public Order Order
        {
            get
            {
                // Passes 0 as the key, so the related object is resolved from the loaded object
                // data rather than from a stored foreign key.
                return _Order = (Order)GetPropertyValue("Order", _Order, 0);
            }
        }
        #endregion Order

        #region OrderedProduct
        private OrderedProduct _OrderedProduct = null;
        /// <summary>Property OrderedProduct - Objednany produkt - umoznuje zjisteni informaci o konkretnim produktu v objednavce</summary>
        /// <value>Citatelnost OK
        /// Zapisovatelnost Ne</value>
        public OrderedProduct OrderedProduct
        {
            get
            {
                return _OrderedProduct = (OrderedProduct)GetPropertyValue("OrderedProduct", _OrderedProduct, 0);
            }
        }
        #endregion OrderedProduct

        #region UrlReference
        private URLReference _UrlReference = null;
        /// <summary>Property UrlReference - Reference k obsahovemu souboru</summary>
        /// <value>Citatelnost OK
        /// Zapisovatelnost Ne</value>
        public URLReference UrlReference
        {
            get
            {
                return _UrlReference = (URLReference)GetPropertyValue("UrlReference", _UrlReference, 0);
            }
        }

        #endregion UrlReference

        #endregion Public properties

        #region Konstruktory, destruktory
        /// <summary>
        /// Konstruktor pro dedeni
        /// </summary>
        /// <param name="core">Instance Core nad kterou se bude objekt pracovat</param>
        /// <param name="data">Konfiguracni data pro nacitani hodnot</param>
        /// <param name="PropertyName">Nazev property ve formatu path formatu, ktere je dostupne pro data</param>
        public BuyedFile(BusinessCore core, Quaretix.InShop.MicroCore.ObjectData data, string PropertyName)
            : base(core, data, PropertyName)
        {
        }

        /// <summary>
        /// Konstrcuktor pro dedeni
        /// </summary>
        /// <param name="core">Instance Core nad kterou se bude objekt pracovat</param>
        /// <param name="objAttrs">Objekt obsahujici nacitaci atributy pro daný objekt</param>
        public BuyedFile(BusinessCore core, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs) : base(core, objAttrs) { }

        #endregion Konstruktory, destruktory

        #region Protected methods, functions, properties, operators

        /// <summary>
        /// Override pro vnitrni prace s atributy ve standardu daneho Core
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #endregion Protected methods, functions, properties, operators

        #region Private methods, functions, operators

        /// <summary>
        /// Created inline, so Attributes is never null, even for instances built from ObjectData.
        /// </summary>
        private BuyedFileAttributes _Attributes = new BuyedFileAttributes();

        #endregion Private methods, functions, operators

    }
}
