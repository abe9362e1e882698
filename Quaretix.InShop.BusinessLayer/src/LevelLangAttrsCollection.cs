/*
 * Holds the per-language text records of categories and looks them up by language. Both lookups
 * scan in index order and return the first match, or null when nothing matches or the collection
 * is empty. Items come through the typed indexer.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The per-language texts of categories.
    /// </summary>
    public class LevelLangAttrsCollection : BasicCollection
    {
        #region Constructors

        /// <summary>
        /// Internal, so only this assembly can create a collection without an owner.
        /// </summary>
        internal LevelLangAttrsCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name) { }
        public LevelLangAttrsCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }
        public LevelLangAttrsCollection(BasicCollection inParentCollection) : base(inParentCollection) { }

        #endregion

        #region Holdings methods

        /// <summary>
        /// Vrací text atributu pro zvolenou polozku.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public LevelLangAttrs FindByLangCode(string code)
        {
            // Match is case-insensitive; a null code throws.
            for (int i = 0; i < Count; i++)
                if (this[i].Language.Code.ToLower() == code.ToLower())
                    return this[i];
            return null;
        }

        internal override BaseModule Get_Module()
        {
            // Returns the Level module, the one LevelLangAttrs uses.
            return _BusinessCore.MicroCore.Catalogue.Levels.Level;
        }

        /// <summary>
        /// Compares the numeric language id exactly. A record whose Language is null throws
        /// NullReferenceException here.
        /// </summary>
        public LevelLangAttrs FindValueByLanguage(int inIDLanguage)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Language.IDLanguage == inIDLanguage)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// Hides the base indexer so callers get LevelLangAttrs without casting; a stored object of
        /// another type throws InvalidCastException.
        /// </summary>
        public new LevelLangAttrs this[int index]
        {
            get
            {
                return (LevelLangAttrs)this.GetObject(index);
            }
        }

        #endregion
    }
}
