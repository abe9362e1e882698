/*
 * Holds the component groups attached to one assembly product and offers lookups by group ID or
 * group unique ID. ReadFromAllItems fills it from a shared exchange collection when the business
 * core runs in exchange-all mode. LoadSubcollections wires each item's sub-collections to shared
 * sub-queries. HasDeletedItemsWithDefaultComponent checks removed groups for links flagged as
 * default.
 */
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;

using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce objektu ComponentGroupForProduct
    /// </summary>
    public class ComponentGroupForProductCollection : BasicCollection
    {
        internal void ReadFromAllItems()
        {
            // Acts only in ExchangeAllMode; otherwise the collection is left as it is. The scan
            // relies on the shared collection being ordered by ascending IDProductAssembly, with
            // each assembly's items next to each other.
            if (_BusinessCore.ExchangeAllMode)
            {
                ComponentGroupForProductCollectionForExchange cfpcgfec = _BusinessCore.GetCollectionInAllExchangeMode(typeof(ComponentGroupForProductCollectionForExchange)) as ComponentGroupForProductCollectionForExchange;
                //no need for dbcache load when running AllExchangeItemsMode - all are always loaded from BusinessCore.Cache
                ManuallyFilled = true;
                
                // found marks that the run of matching items has begun;
                // sequentialCollectionIndexes keeps the positions of that run in the shared
                // collection.
                bool found = false;
                List<int> sequentialCollectionIndexes = new List<int>();

                for (int i = 0; i < cfpcgfec.Count; i++)
                {
                    if (cfpcgfec[i].IDProductAssembly == ParentObject.PrimaryKey)
                    {
                        found = true;
                        sequentialCollectionIndexes.Add(i);
                        // Example: with shared IDProductAssembly values 3, 5, 5, 7 and parent key
                        // 5, index 0 is skipped and indexes 1 and 2 are added. Index 3 then ends
                        // the run, and indexes 2 and 1 are cleared from the shared collection.
                        Add(cfpcgfec[i]);
                    }
                    else
                    {
                        // Taken items are cleared in reverse index order, so earlier positions
                        // stay valid as items go. Clearing happens only when a non-matching item
                        // follows the run, so a run that reaches the end of the shared collection
                        // stays in it.
                        if (found)
                        {
                            //remove taken items from MC
                            for (int j = sequentialCollectionIndexes.Count - 1; j >= 0; j--) cfpcgfec.ClearItemFromMemoryAndList(sequentialCollectionIndexes[j]);
                            break;
                        }

                        // Passing the parent's key with no match yet means the parent has no items
                        // here.
                        if (cfpcgfec[i].IDProductAssembly > ParentObject.PrimaryKey)
                        {
                            break;
                        }
                    }
                }
            }
        }

        public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ComponentGroupForProductCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) :
            base(inpBussinessCore, objAttrsList) { }

        /// <returns>Allways a particular module</returns>
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
        }

        public ComponentGroupForProduct this[int index]
        {
            // The cast throws if an item of another type is stored.
            get { return (ComponentGroupForProduct)GetObject(index); }
        }

        /// <summary>
        /// Najde komponentu v kolekci dle IDComponentGroup
        /// </summary>
        /// <param name="IDComponentGroup"></param>
        /// <returns></returns>
        public ComponentGroupForProduct FindByComponentGroup(int IDComponentGroup)
        {
            // Returns the first item with this IDComponentGroup, or null when none matches.
            ComponentGroupForProduct rtnValue = null;

            for (int i = 0; i < Count; i++)
                if (this[i].IDComponentGroup == IDComponentGroup)
                    return this[i];

            return rtnValue;
        }

        /// <summary>
        /// Najde komponentu v kolekci dle UniqueID skupiny komponent
        /// </summary>
        /// <param name="UIDComponentGroup"></param>
        /// <returns></returns>
        public ComponentGroupForProduct FindByComponentGroup(string UIDComponentGroup)
        {
            // Compares case-insensitively, going through each item's ComponentGroup getter to read
            // the group's UniqueID.
            ComponentGroupForProduct rtnValue = null;

            for (int i = 0; i < Count; i++)
                if (string.Compare(this[i].ComponentGroup.UniqueID, UIDComponentGroup, true) == 0)
                    return this[i];

            return rtnValue;
        }
        /// <summary>
        /// rychly load, hodi se to pro PriceQuote PUblic, kdy je nahravame soucasti nacteni Produktu...
        /// </summary>
        public void LoadSubcollections()
        {
            // All items share two sub-queries, one for Components and one for
            // ComponentForProductCompGroups. Both are keyed on IDComponentGroupForProduct and use
            // the same SQL column.
            SubQueryPageCollection subQueryCollectionComponents = new SubQueryPageCollection(this, typeof(ComponentInProductGroups), "IDComponentGroupForProduct");
            subQueryCollectionComponents.SqlColumn = "componentForCompGroup_intidcomponentgroupforproduct";
            SubQueryPageCollection subQueryCollectionDefaultComponents = new SubQueryPageCollection(this, typeof(ComponentForProductCompGroupsCollection), "IDComponentGroupForProduct");
            subQueryCollectionDefaultComponents.SqlColumn = "componentForCompGroup_intidcomponentgroupforproduct";

            for (int i = 0; i < Count; i++)
            {
                ComponentGroupForProduct cig = this[i];
                cig.Components.ParentSubQueryCollection = subQueryCollectionComponents;
                // Each sub-collection records the shared sub-query together with its item's
                // position i in this collection.
                cig.Components.ParentSubQueryItemIndex = i;
                cig.ComponentForProductCompGroups.ParentSubQueryCollection = subQueryCollectionDefaultComponents;
                cig.ComponentForProductCompGroups.ParentSubQueryItemIndex = i;
            }
        }

        internal bool HasDeletedItemsWithDefaultComponent()
        {
            // Only removed items are checked, and the method returns true as soon as one removed
            // group has a link flagged IsDefault; entries of another type fail the as-cast and are
            // skipped.
            if (!HasDeletedItems()) return false;
            for (int i = 0; i < _RemovedItems.Count; i++)
            {
                ComponentGroupForProduct cgfp = _RemovedItems[i] as ComponentGroupForProduct;
                if (cgfp != null)
                {
                    for (int j = 0; j < cgfp.ComponentForProductCompGroups.Count; j++)
                    {
                        if (cgfp.ComponentForProductCompGroups[j].IsDefault) return true;
                    }
                }
            }
            return false;
        }
    }
}
