/*
 * Collection of Inlevels items, each linking a product (IDProduct) to a level (IDLevel).
 * AddRootLevel ensures that a link to the catalogue root level exists. It prefers an existing
 * item, then an item in _RemovedItems, and only then creates a new one. SetAsMain and ResetIsMain
 * clear IsMain on items of the same product at other levels. Lookup helpers search by level ID.
 * Import of a missing key becomes an error when the owning product forbids import with a missing
 * category.
 */
using System.Collections;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public class InlevelsCollection : ProductBindCollection
    {
        public InlevelsCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
		{
        }

        public InlevelsCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public InlevelsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public InlevelsCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {
        }

        public InlevelsCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        public void AddRootLevel(string ProductExtID)
        {
            // An existing root link is kept: it is undeleted if force-deleted, and nothing new is
            // added.
            Level root = _BusinessCore.GetLevelRoot();
            for (int i = 0; i < Count; i++)
            {
                if (this[i].IDLevel == root.PrimaryKey)
                {
                    if (this[i].SaveState == EnumSaveState.FORCEDELETED)
                        this[i].ResetDeleted();
                    return;
                }
            }

            // A removed root link is brought back into the collection and taken out of
            // _RemovedItems, so it is not deleted on save.
            if (_RemovedItems != null)
            {
                for (int i = 0; i < _RemovedItems.Count; i++)
                {
                    if ((_RemovedItems[i] as Inlevels).IDLevel == root.PrimaryKey)
                    {
                        BaseBusinessObject temp = _RemovedItems[i] as BaseBusinessObject;
                        if (temp.SaveState == EnumSaveState.FORCEDELETED)
                            temp.ResetDeleted();
                        Add(temp as Inlevels);
                        if (i < _RemovedItems.Count && i >= 0)
                            _RemovedItems.RemoveAt(i);
                        return;
                    }
                }
            }

            // ProductExtID must be a key in the product external-ID map; a missing entry returns
            // null, which cannot be cast to int.
            Hashtable prodPrimaryKeys = _BusinessCore.GetIDsForExternalID("Product");
            Inlevels inlevel = new Inlevels(_BusinessCore);
            inlevel.IDProduct = (int)prodPrimaryKeys[ProductExtID];
            inlevel.Level = root;
            Add(inlevel);
        }

        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        public new Inlevels this[int index]
        {
            get
            {
                return (Inlevels)GetObject(index);
            }
        }

        protected override bool getSegmentationPossible()
        {
            return true;
        }

        /// <summary>
        /// With null, IsMain is cleared on every item. Otherwise it is cleared only on items of the
        /// same product at a different level than exceptItem.
        /// </summary>
        internal void ResetIsMain(Inlevels exceptItem)
        {
            for (int i = 0; i < Count; i++)
            {
                Inlevels item = this[i];
                if (exceptItem == null)
                {
                    if (item.IsMain)
                        item.IsMain = false;
                }
                else
                {
                    if (item == exceptItem)
                        continue;
                    if (item.IDLevel != exceptItem.IDLevel && item.IDProduct == exceptItem.IDProduct && item.IsMain)
                    {
                        item.IsMain = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item with the given level ID, or null when none matches.
        /// </summary>
        public Inlevels FindByIDLevel(int idLevel)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Inlevels item = this[i];
                if (item.IDLevel == idLevel)
                    return item;
            }
            return null;
        }

        public List<int> GetIDLevelList()
        {
            List<int> result = new List<int>();
            for (int i = 0; i < this.Count; i++)
            {
                result.Add(this[i].IDLevel);
            }
            return result;
        }

        /// <summary>
        /// Clears IsMain on other items of the same product before setting it on newItem; items of
        /// other products are left untouched. A null item is ignored.
        /// </summary>
        internal void SetAsMain(Inlevels newItem)
        {
            if (newItem == null)
                return;
            foreach (Inlevels item in this)
            {
                if (item.IDProduct != newItem.IDProduct)
                    continue;
                if (item.IDLevel == newItem.IDLevel)
                    continue;
                if (item.IsMain)
                    item.IsMain = false;
            }

            newItem.IsMain = true;
        }

        /// <summary>
        /// Only a Product owner with AllowImportWhenCategoryMissing false forces ERROR; any other
        /// owner uses the base mode.
        /// </summary>
        protected override MissingKeyImportMode GetDefaultMissingKeyImportMode(System.Type keyType)
		{
            if (ParentObject is Product)
            {
                Product prod = ParentObject as Product;
                if (!prod.AllowImportWhenCategoryMissing)
                    return MissingKeyImportMode.ERROR;
            }
			return base.GetDefaultMissingKeyImportMode (keyType);
		}
    }
}
