using System.Data.Linq;
using System.Diagnostics.CodeAnalysis;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;


namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Collection of legal titles for processing personal data. To fill it from the database,
    /// FillAttrsFromDB must be called explicitly.
    /// </summary>
    public class LegalTitleCollection : BasicCollection
    {
        #region Konstruktory

        /// <summary>
        /// Konstruktor na základě jména
        /// </summary>
        /// <remarks>Pokud kolekce naplňována hodnotami z databáze, pak se musí explicitně zavolat metoda <see cref="BasicCollection.FillAttrsFromDB()"/></remarks>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        public LegalTitleCollection(BusinessCore core, string Name)
            : base(core, Name)
        {
        }

        /// <summary>
        /// Konstruktor pro dynamickou kolekci
        /// </summary>
        /// <param name="core">Odkaz na objekt BusinessCore</param>
        /// <param name="Name">Jméno kolekce</param>
        /// <param name="Owner">Vlastník kolekce</param>
        protected LegalTitleCollection(BusinessCore core, string Name, BaseBusinessObject Owner)
            : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Konstruktor na základě kolekce
        /// </summary>
        /// <param name="parentCollection">Odkaz na překrývanou kolekci</param>
        /// <remarks>Jedná se o pseudookekci, data jsou přebírána z nadřízené kolekce</remarks>
        public LegalTitleCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }
        #endregion
    }

} // of namespace
