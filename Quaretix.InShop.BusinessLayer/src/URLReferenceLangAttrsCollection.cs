/*
 * A typed collection of URLReferenceLangAttrs rows: the indexer casts each stored object, and
 * FindAttrsByLang picks the row for one language.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class URLReferenceLangAttrsCollection : BasicCollection
    {
        public URLReferenceLangAttrsCollection(BusinessCore inpBussinessCore, String inpName)
            : base(inpBussinessCore, inpName) { }

        public URLReferenceLangAttrsCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public URLReferenceLangAttrsCollection(BasicCollection parentCollection) : base(parentCollection) { }


        #region Members

        /// <summary>
        /// Pristup k datum pro jednotlive atributy
        /// </summary>
        /// <param name="index">Poradi 0..(N-1)</param>
        /// <returns>Nabidka</returns>
        public URLReferenceLangAttrs this[int index]
        {
            get
            {
                // GetObject's result is cast directly, so an entry of another type throws
                // InvalidCastException.
                return (URLReferenceLangAttrs)this.GetObject(index);
            }
        }
        #endregion

        public URLReferenceLangAttrs FindAttrsByLang(Language Lang)
        {
            // A linear scan returns the first row whose IDLanguage equals Lang's, or null when
            // none matches. With an empty collection Lang is never read, so a null Lang throws
            // only once there is a row.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDLanguage == Lang.IDLanguage)
                    return this[i];
            }

            return null;
        }
    }
}
