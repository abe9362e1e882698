/*
 * Holds the per-instance state that the load methods fill in and exposes the loaded key through
 * read-only properties. IsLongPrimaryKey, PrimaryKey and LongPrimaryKey all read _ObjectData, and
 * until a load assigns it they report false and -1.
 */
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.ModuleConfig;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BaseBusinessObject : Quaretix.InShop.Modules.IInShopItem
    {
        #region content access

        protected BusinessCore _BusinessCore;
        /// <summary>
        /// Starts as NEW; LoadByGuid sets it to UNREAD.
        /// </summary>
        protected EnumSaveState _SaveState = EnumSaveState.NEW;
        BusinessConfig.BusinessObjectConfig _Config;

        protected ObjectData _ObjectData;
        protected string _Prefix;
        protected string _lPrefix;

        protected bool _IsDeleted;

        #endregion

        /// <summary>
        /// The base getter returns null. LoadByPrimaryKey(long) reads Attributes.IsLongPrimaryKey,
        /// so a subclass that uses it must override this.
        /// </summary>
        protected virtual BaseAttributes Attributes
        {
            get
            {
                return null;
            }
        }

        #region get primary ket

        public bool IsLongPrimaryKey
        {
            get
            {
                if ( _ObjectData != null )
                    return _ObjectData.IsLong;

                return false;
            }
        }

        public int PrimaryKey
        {
            get
            {
                if ( _ObjectData != null )
                    return _ObjectData.PKey;

                return -1;
            }
        }

        public long LongPrimaryKey
        {
            get
            {
                if ( _ObjectData != null )
                    return _ObjectData.LPKey;

                return -1;
            }
        }

        #endregion
    }
}
