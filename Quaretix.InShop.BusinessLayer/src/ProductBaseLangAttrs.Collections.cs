/*
 * Typed collections of ProductBaseLangAttrs objects built on the shared BasicCollection storage,
 * adding only a casting indexer and a lookup by language. Loading and ownership come from the base
 * constructors. The two derived collections add no behaviour and expose only the owner-based and
 * parent-collection constructors.
 */
using System;
using System.Data.OleDb;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Generická objektová kolekce pro objekty třídy (ProductBaseLangAttrs)
    /// </summary>
    public class ProductBaseLangAttrsCollection : BasicCollection
    {
        public ProductBaseLangAttrsCollection(BusinessCore inpBussinessCore, String Name) : base(inpBussinessCore, Name) { }
        public ProductBaseLangAttrsCollection(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }
        public ProductBaseLangAttrsCollection(BusinessCore inBusinessCore, ObjectAttributesList objAttrs) : base(inBusinessCore, objAttrs) { }
        public ProductBaseLangAttrsCollection(BasicCollection parentColl) : base(parentColl) { }
        /// <summary>
        /// Hides the base indexer and casts the object from GetObject, so callers receive
        /// ProductBaseLangAttrs without casting it themselves.
        /// </summary>
        public new ProductBaseLangAttrs this[int index]
        {
            get { return (ProductBaseLangAttrs)GetObject(index); }
        }
        /// <summary>
        /// Scans in index order and returns the first item whose Language has the given IDLanguage,
        /// so with duplicates the lowest index wins. An empty collection or no match gives null.
        /// Example: items with languages 1, 2, 2 and input 2 return the item at index 1.
        /// </summary>
        public ProductBaseLangAttrs FindValueByLanguage(int inIDLanguage)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Language.IDLanguage == inIDLanguage) return this[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Objektová kolekce pro objekty třídy (ProductBaseLangAttrs)  pro potomky třídy <see cref="Product" />
    /// </summary>
    public class ProductBaseLangAttrsCollectionForProductBase : ProductBaseLangAttrsCollection
    {
        public ProductBaseLangAttrsCollectionForProductBase(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner) : 
            base(inpBussinessCore, Name, Owner) { }

        public ProductBaseLangAttrsCollectionForProductBase(BasicCollection parentColl): base (parentColl) { }
    }

    /// <summary>
    /// Objektová kolekce pro objekty třídy (ProductBaseLangAttrs)  pro potomky třídy <see cref="Product" />
    /// </summary>
    public class ProductBaseLangAttrsCollectionForProduct : ProductBaseLangAttrsCollection
    {
        public ProductBaseLangAttrsCollectionForProduct(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner) : 
            base(inpBussinessCore, Name, Owner) { }

        public ProductBaseLangAttrsCollectionForProduct(BasicCollection parentColl): base (parentColl) { }
    }

}
