/*
 * Keeps lists of business objects and collections that want to hear about deleted records, and
 * passes each delete notice on to them. Registering adds an item once and checks count limits.
 * OnDeleteItem is callable only inside the assembly. It hands the key and table name to each
 * registered single object first, then to each collection. Unregistering removes one item, and
 * UnRegisterAll empties both lists.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.EventListener
{
    public class EventListener
    {
        private const int MAX_ITEMSCOUNT = 5000;
        private const int MAX_OBJECTCOUNT = 100;
        private const int MAX_COLLECTIONCOUNT = 100;
        /// <summary>
        /// Kept for the constructor; the shown methods never read it.
        /// </summary>
        private BusinessCore _Core;
        private List<BaseBusinessObject> _SingleObjects = new List<BaseBusinessObject>();
        private List<BasicCollection> _Collections = new List<BasicCollection>();

        internal EventListener(BusinessCore core)
        {
            _Core = core;
        }

        public void RegisterObject(BaseBusinessObject bObject)
        {
            // The count is checked before adding, so the exception is thrown only once more than
            // 100 objects are listed; 101 can be registered. An object already in the list is not
            // added again.
            if (_SingleObjects.Count > MAX_OBJECTCOUNT) throw new EMaxRegCountOverStep();
            if(_SingleObjects.IndexOf(bObject) == -1)  _SingleObjects.Add(bObject);
        }

        public void RegisterObject(BasicCollection bCollection)
        {
            if (_Collections.Count > MAX_COLLECTIONCOUNT) throw new EMaxRegCountOverStep();
            // The collection's size is checked only at registration; items added to it later are
            // not counted.
            if (bCollection.Count > MAX_ITEMSCOUNT) throw new EMaxItemsCountInCollectionOverStep();
            if(_Collections.IndexOf(bCollection)==-1) _Collections.Add(bCollection);
        }

        public void UnRegisterObject(BaseBusinessObject bObject)
        {
            _SingleObjects.Remove(bObject);
        }

        public void UnRegisterObject(BasicCollection bCollection)
        {
            _Collections.Remove(bCollection);
        }

        internal void OnDeleteItem(int PrimaryKey, string AssocTable)
        {
            // Single objects are notified before collections. The two callbacks take their
            // arguments in opposite order: OnDeleteObject takes the table first, OnDeleteItem
            // takes the key first.
            foreach(BaseBusinessObject bo in _SingleObjects)
            {
                bo.OnDeleteObject(AssocTable, PrimaryKey);
            }
            foreach(BasicCollection coll in _Collections)
            {
                coll.OnDeleteItem(PrimaryKey, AssocTable);
            }
        }

        /// <summary>
        /// Overload for long keys, with the same notification order.
        /// </summary>
        internal void OnDeleteItem(long PrimaryKey, string AssocTable)
        {
            foreach (BaseBusinessObject bo in _SingleObjects)
            {
                bo.OnDeleteObject(AssocTable, PrimaryKey);
            }
            foreach (BasicCollection coll in _Collections)
            {
                coll.OnDeleteItem(PrimaryKey, AssocTable);
            }
        }



        /// <summary>
        /// Only drops the references; the objects and collections themselves are untouched.
        /// </summary>
        public void UnRegisterAll()
        {
            _Collections.Clear();
            _SingleObjects.Clear();
        }

    }

    public class EMaxRegCountOverStep : Exception {
        public override string Message
        {
            get { return "Max count of listening object exceeeded!"; }
        }
        public EMaxRegCountOverStep() : base() { }
    }

    public class EMaxItemsCountInCollectionOverStep : Exception
    {
        public override string Message
        {
            get { return "Max count of listening object exceeeded!"; }
        }

        public EMaxItemsCountInCollectionOverStep() : base() { }
    }

}
