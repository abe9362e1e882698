using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    #region BuyedFileCollection

    /// <summary>
    /// Tato trida predstavuje obecnou kolekci nakoupenych obsahovych souboru
    /// </summary>
    public class BuyedFileCollection : BasicCollection
    {
        #region Konstruktory, destruktory

        /// <summary>
        /// Konstruktor pro dedeni
        /// </summary>
        public BuyedFileCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        /// <summary>
        /// Konstruktor pro dedeni
        /// </summary>
        /// <param name="inpBussinessCore">Core nad kterym se pracuje</param>
        /// <param name="inpName">Nazev kolekce pro ucely "Path"</param>
        /// <param name="Owner">Objekt Owner kolekce</param>
        public BuyedFileCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }

        /// <summary>
        /// Konstruktor. Vyuzitelne pro Aggregate metody
        /// Pri kopirovani parentu, aktualni nezmeni
        /// </summary>
        /// <param name="parentCollection">Nove vznikla kolekce dle parenta a nastavenych vlastnosti. </param>
        public BuyedFileCollection(BasicCollection parentCollection) : base(parentCollection) { }

        #endregion Konstruktory, destruktory

        # region accessory

        /// <summary>
        ///  standardni accessor
        /// </summary>
        /// <param name="index"> index</param>
        public BuyedFile this[int index]
        {
            // The cast assumes the collection holds only BuyedFile objects.
            get { return (BuyedFile)GetObject(index); }
        }
        #endregion
    }

    #endregion 

    #region BuyedFileCollectionForOrder

    /// <summary>
    /// Tato trida implementuje objektovou kolekci svazujici polozky nakoupenych obsahovych souboru pro objednavku
    /// </summary>
    public class BuyedFileCollectionForOrder : BuyedFileCollection
    {
        #region Konstruktory, destruktory
        /// <summary>
        /// Konstruktor pro dedeni
        /// </summary>
        /// <param name="core">Core nad kterym se pracuje</param>
        /// <param name="inpName">Nazev kolekce pro ucely "Path"</param>
        /// <param name="Owner">Objekt Owner kolekce</param>
        public BuyedFileCollectionForOrder(BusinessCore core, string inpName, Order Owner) : base(core, inpName, Owner) { }

        /// <summary>
        /// Konstruktor. Vyuzitelne pro Aggregate metody
        /// Pri kopirovani parentu, aktualni nezmeni
        /// </summary>
        /// <param name="parentCollection">Nove vznikla kolekce dle parenta a nastavenych vlastnosti. </param>
        public BuyedFileCollectionForOrder(BasicCollection parentCollection) : base(parentCollection) { }

        #endregion Konstruktory, destruktory
    }
    #endregion 

    #region BuyedFileCollectionForAccount

    /// <summary>
    /// Tato trida implementuje objektovou kolekci svasujici polozky nakoupenych obsahovych souboru pro uzivatele
    /// </summary>
    public class BuyedFileCollectionForAccount : BuyedFileCollection
    {
        #region Konstruktory, destruktory
        /// <summary>
        /// Konstruktor pro dedeni
        /// </summary>
        /// <param name="core">Core nad kterym se pracuje</param>
        /// <param name="inpName">Nazev kolekce pro ucely "Path"</param>
        /// <param name="Owner">Objekt Owner kolekce</param>
        public BuyedFileCollectionForAccount(BusinessCore core, string inpName, Account Owner) : base(core, inpName, Owner) { }

        /// <summary>
        /// Konstruktor. Vyuzitelne pro Aggregate metody
        /// Pri kopirovani parentu, aktualni nezmeni
        /// </summary>
        /// <param name="parentCollection">Nove vznikla kolekce dle parenta a nastavenych vlastnosti. </param>
        public BuyedFileCollectionForAccount(BasicCollection parentCollection) : base(parentCollection) { }

        #endregion Konstruktory, destruktory
    }
    #endregion 
}
