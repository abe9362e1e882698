/*
 * Typed collection of partial-update states owned by an ISObject, with linear lookups by data part
 * and by change time. Items come from the base collection through GetObject and are cast, so every
 * stored object has to be an ISObjectPartialUpdateState. GetLast scans for the newest ChangedOn,
 * and GetLastChangedOn reduces that to a timestamp, with DateTime.MinValue meaning there is none.
 */
using System;
namespace Quaretix.InShop.BusinessLayer
{
    public class ISObjectPartialUpdateStateCollection: BasicCollection
    {

        public ISObjectPartialUpdateStateCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {

        }

        public ISObjectPartialUpdateStateCollection(BusinessCore inpBussinessCore, string inpName, ISObject owner)
            : base(inpBussinessCore, inpName, owner)
        {

        }

        public ISObjectPartialUpdateState this[int index]
        {
            get
            {
                return (ISObjectPartialUpdateState)GetObject(index);
            }
        }

        /// <summary>
        /// Returns the first state whose DataPart equals the argument, or null when none matches or
        /// the collection is empty.
        /// </summary>
        internal ISObjectPartialUpdateState FindByDataPart(short dataPart)
        {
            for (int i = 0; i < Count; i++)
            {
                ISObjectPartialUpdateState item = this[i];
                if (item.DataPart == dataPart)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns the first state whose DataPart differs from the argument, or null when every
        /// state has that part or the collection is empty.
        /// </summary>
        internal ISObjectPartialUpdateState FindAnotherDataPart(short exceptDataPart)
        {
            for (int i = 0; i < Count; i++)
            {
                ISObjectPartialUpdateState item = this[i];
                if (item.DataPart != exceptDataPart)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns state that was changed closest to DateTime.Now
        /// </summary>
        /// <returns></returns>
        public ISObjectPartialUpdateState GetLast()
        {
            DateTime dtChanged = DateTime.MinValue;
            ISObjectPartialUpdateState isObjResult = null;
            for (int i = 0; i < Count; i++)
            {
                ISObjectPartialUpdateState isObjState = this[i];
                // The comparison is strict, so on equal timestamps the earlier item wins. A state
                // whose ChangedOn is DateTime.MinValue is never picked, so GetLast can return null
                // even when the collection is not empty.
                if (isObjState.ChangedOn > dtChanged)
                {
                    dtChanged = isObjState.ChangedOn;
                    isObjResult = isObjState;
                }
            }
            return isObjResult;
        }

        public DateTime GetLastChangedOn()
        {
            ISObjectPartialUpdateState isObjState = GetLast();
            // An empty collection, or one whose states all have DateTime.MinValue, gives
            // DateTime.MinValue here rather than null.
            return isObjState != null ? isObjState.ChangedOn : DateTime.MinValue;
        }
    }
}
