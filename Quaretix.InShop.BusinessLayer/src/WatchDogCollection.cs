using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce wachdogu.
    /// </summary>
    public class WatchDogCollection : BasicCollection
    {
        #region Members

        /// <summary>
        /// Pristup k jednotlivym datovym polozkam.
        /// </summary>
        /// <param name="index">Poradi prvku v radu [0..(N-1)]</param>
        /// <returns>Objekt typu WatchDog</returns>
        public WatchDog this[int index]
        {
            get
            {
                return (WatchDog)GetObject(index);
            }
        }
        #endregion


        #region Constructors

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">Instance Core</param>
        /// <param name="inpName">Symbolicke jmeno objektu - pouziva se jako pracovni symbol
        /// napriklad pro debugovani</param>
        public WatchDogCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="inpBussinessCore">Instance Core</param>
        /// <param name="inpName">Symbolicke jmeno objektu - pouziva se jako pracovni symbol
        /// napriklad pro debugovani</param>
        /// <param name="Owner">Vlastnik nove instance</param>
        protected WatchDogCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Konstruktor pro vnitrni potreby (inherited tridy), pomocna metoda pro potreby inherited trid pri nove metode BasicCollection.CreateNewChildCollection()
        /// </summary>
        /// <param name="inParentCollection">BasicCollection</param>
        public WatchDogCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Builds the collection from already loaded attribute lists.
        /// </summary>
        public WatchDogCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }

        #endregion


    }
}
