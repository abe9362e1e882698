/*
 * A list of manufacturers ordered by name that answers lookups by name, by ID and by friendly name
 * through dictionaries of ObjectAttributes. When BusinessCore.CanUseManufacturerCache is set, the
 * name and ID dictionaries are taken from _BusinessCore.Cache, or built from the collection's
 * current items and stored there. The friendly dictionary is always used this way and is stored
 * per UI culture. Lookups through a dictionary build a new Manufacturer from the stored
 * attributes, while lookups without one return the collection's own instances. Add keeps name and
 * ID dictionaries that are already loaded in step with new items.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

using Quaretix.InShop.MicroCore;
using System.Threading;
using System.ComponentModel.Design.Serialization;

namespace Quaretix.InShop.BusinessLayer
{
	public class ManufacturerCollection : BasicCollection
	{
        /// <summary>
        /// Each dictionary stays null until its Ensure method loads it. Name keys are lowercased
        /// manufacturer names, friendly keys start that way but a handler may replace them, and ID
        /// keys are IDManufacturer.
        /// </summary>
        private Dictionary<int, ObjectAttributes> _idCache;
        private Dictionary<string, ObjectAttributes> _nameCache;
        private Dictionary<string, ObjectAttributes> _friendlyCache;

        public ManufacturerCollection(BasicCollection ParentCollection) : base(ParentCollection)
        {

        }

        public ManufacturerCollection(BusinessCore inpBussinessCore, string inpName)
			: base (inpBussinessCore, inpName)
		{
		}

        protected ManufacturerCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        /// <summary>
        /// Adds the ManufacturerName ordering after the base conditions, to both the SQL query and
        /// the view filter, so loaded and filtered lists are sorted by name.
        /// </summary>
        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            DynamicSql.Ordering.Add(new BusinessLayer.DynSql.Ordering(_BusinessCore.Config.GetConstraint("ManufacturerName")));
            ViewFilter.Ordering.Add(new BusinessLayer.DynSql.Ordering(_BusinessCore.Config.GetConstraint("ManufacturerName")));
        }

        #region Cache Stuff

        /// <summary>
        /// Names are lowercased so lookups ignore case. When two manufacturers share a name
        /// regardless of case, the first one in collection order wins. Each value wraps the record
        /// from GetAttributes.
        /// </summary>
        private void fillNameCache()
        {
            Dictionary<string, ObjectAttributes> cache = new Dictionary<string, ObjectAttributes>();
            for (int i = 0; i < Count; i++)
            {
                Manufacturer man = this[i] as Manufacturer;
                if (!cache.ContainsKey(man.Name.ToLower())) 
                    cache.Add(man.Name.ToLower(), new ObjectAttributes(man.GetAttributes()));
            }
            _nameCache = cache;
        }


        /// <summary>
        /// Uses the same scheme keyed by IDManufacturer; a repeated ID keeps the first item.
        /// </summary>
        private void fillIDCache()
        {
            Dictionary<int, ObjectAttributes> cache = new Dictionary<int, ObjectAttributes>();
            for (int i = 0; i < Count; i++)
            {
                Manufacturer man = this[i] as Manufacturer;
                if (!cache.ContainsKey(man.IDManufacturer)) 
                    cache.Add(man.IDManufacturer, new ObjectAttributes(man.GetAttributes()));
            }
            _idCache = cache;
        }

        /// <summary>
        /// The handler is used only when the dictionary has to be built. If the shared cache
        /// already holds one for the current UI culture's LCID, that one is taken as is and the
        /// handler is ignored.
        /// </summary>
        private void EnsureFriendlyCache(EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            if (_friendlyCache == null)
            {
                _friendlyCache = _BusinessCore.Cache.Get(
                    "ManufacturersFriendlyCache", BusinessConst.CACHE_PREFIX_CATEGORY, Thread.CurrentThread.CurrentUICulture.LCID) as Dictionary<string, ObjectAttributes>;
                if (_friendlyCache == null) 
                    fillFriendlyCache(GetFriendlyNameHandler);
            }
        }

        /// <summary>
        /// Checks the field first, then the shared cache, and only then builds from this
        /// collection's items and stores the result with Normal priority for
        /// CACHE_MANUFACTURERS_CACHE_TIME. The shared key carries no culture, so the stored
        /// dictionary reflects the items of whichever collection built it.
        /// </summary>
        private void EnsureIDCache()
        {
            if(_idCache == null)
            {
                _idCache = _BusinessCore.Cache.Get
                           ("ManufacturersByIDCache",
                            BusinessConst.CACHE_PREFIX_CATEGORY) as Dictionary<int, ObjectAttributes>;
                if (_idCache == null)
                {
                    fillIDCache();
                    
                    _BusinessCore.Cache.Add("ManufacturersByIDCache", BusinessConst.CACHE_PREFIX_CATEGORY,
                                    _idCache, null,
                                    System.Web.Caching.CacheItemPriority.Normal,
                                    BusinessConst.CACHE_MANUFACTURERS_CACHE_TIME);
                }
            }
        }
        /// <summary>
        /// Takes the same three steps as EnsureIDCache, for the name dictionary.
        /// </summary>
        private void EnsureNameCache()
        {
            if (_nameCache == null)
            {
                _nameCache = _BusinessCore.Cache.Get
                           ("ManufacturersByNameCache",
                            BusinessConst.CACHE_PREFIX_CATEGORY) as Dictionary<string, ObjectAttributes>;
                if (_nameCache == null)
                {
                    fillNameCache();
                    _BusinessCore.Cache.Add("ManufacturersByNameCache", BusinessConst.CACHE_PREFIX_CATEGORY,
                                    _nameCache,
                                    null,
                                    System.Web.Caching.CacheItemPriority.Normal,
                                    BusinessConst.CACHE_MANUFACTURERS_CACHE_TIME);
                }
            }
        }

        /// <summary>
        /// Each key starts as the lowercased name, and a handler that sets e.Value replaces it with
        /// e.Value.ToString(). Example: the name "Alpha" gives the key "alpha", and if the handler
        /// sets Value to "alpha-brand", that becomes the key. Duplicate keys keep the first item.
        /// The result is stored in the shared cache under the current UI culture's LCID before it
        /// is assigned to the field.
        /// </summary>
        private void fillFriendlyCache(EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            Dictionary<string, ObjectAttributes> cache = new Dictionary<string, ObjectAttributes>();
            for (int i = 0; i < Count; i++)
            {
                Manufacturer man = this[i] as Manufacturer;

                string keyName = man.Name.ToLower();

                if (GetFriendlyNameHandler != null)
                {
                    ResolveNameEventArgs e = new ResolveNameEventArgs(keyName);
                    GetFriendlyNameHandler(this, e);
                    if (e.Value != null)
                        keyName = e.Value.ToString();
                }

                if (!cache.ContainsKey(keyName))
                    cache.Add(keyName, new ObjectAttributes(man.GetAttributes()));
            }
            _BusinessCore.Cache.Add("ManufacturersFriendlyCache", BusinessConst.CACHE_PREFIX_CATEGORY,
                            cache,
                            null,
                            System.Web.Caching.CacheItemPriority.Normal,
                            BusinessConst.CACHE_MANUFACTURERS_CACHE_TIME, Thread.CurrentThread.CurrentUICulture.LCID);
            _friendlyCache = cache;
        }

        #endregion

        /// <summary>
        /// Always goes through the friendly dictionary, whatever CanUseManufacturerCache says. The
        /// argument is lowercased before lookup, so a null one throws. A hit returns a new
        /// Manufacturer built from cached attributes, and a miss returns null.
        /// </summary>
        public Manufacturer FindManufacturerByFriendlyName(string friendlyName, EventHandler<ResolveNameEventArgs> GetFriendlyNameHandler)
        {
            EnsureFriendlyCache(GetFriendlyNameHandler);
            string keyName = friendlyName.ToLower();
            if (_friendlyCache.ContainsKey(keyName))
                    return new Manufacturer(_BusinessCore, _friendlyCache[keyName]);
            return null;
        }

        /// <summary>
        /// With the cache, a hit returns a new Manufacturer built from cached attributes. Without
        /// it, a case-insensitive linear scan returns the first matching item itself. Both paths
        /// return null on a miss, and a null Name throws on ToLower.
        /// </summary>
        public Manufacturer FindManufacturer(string Name)
        {
            if (BusinessCore.CanUseManufacturerCache)
            {
                EnsureNameCache();
                string keyName = Name.ToLower();
                if (_nameCache.ContainsKey(keyName))
                    return new Manufacturer(_BusinessCore, _nameCache[keyName]);
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    if ((this[i] as Manufacturer).Name.ToLower().CompareTo(Name.ToLower()) == 0)
                    {
                        return this[i] as Manufacturer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only dictionaries that are already loaded are updated, and only for keys not yet
        /// present. Each update copies the dictionary and adds the entry to the copy, so the
        /// previous instance, possibly the one held by the shared cache, is not changed. The
        /// friendly dictionary is not updated here.
        /// </summary>
        public override void Add(BaseBusinessObject businessObject, bool checkValidity)
        {
            base.Add(businessObject, checkValidity);
            if (BusinessCore.CanUseManufacturerCache)
            {

                Manufacturer man = businessObject as Manufacturer;

                if (man != null)
                {

                    if (_nameCache != null && !_nameCache.ContainsKey(man.Name.ToLower())) 
                        _nameCache = new Dictionary<string, ObjectAttributes>(_nameCache) { { man.Name.ToLower(), man.GetObjectAttributes(0) } };
                    if (_idCache != null && !_idCache.ContainsKey(man.IDManufacturer)) 
                        _idCache = new Dictionary<int, ObjectAttributes>(_idCache) { { man.IDManufacturer, man.GetObjectAttributes(0) } };
                }
            }
        }

        /// <summary>
        /// With the cache, a missing key returns null without falling back to the base search.
        /// Without the cache, the base lookup is used.
        /// </summary>
        public override BaseBusinessObject FindByPrimaryKey(int PrimaryKey)
        {
            if (BusinessCore.CanUseManufacturerCache)
            {
                EnsureIDCache();
                if (_idCache.ContainsKey(PrimaryKey))
                {
                    return new Manufacturer(_BusinessCore, _idCache[PrimaryKey]);
                }
                else
                    return null;
            }
            return base.FindByPrimaryKey(PrimaryKey);
        }

        public ProductCountForManufacturerCollection ProductCountsCollection { 
            get; 
            set; 
        }

        /// <summary>
        /// Builds a new ID-to-Manufacturer table on each call. The cache path creates fresh objects
        /// from stored attributes. The other path maps to the collection's own items, and
        /// Dictionary.Add throws if two items share an IDManufacturer.
        /// </summary>
        public Dictionary<int, Manufacturer> GetTableByID()
        {
            Dictionary<int, Manufacturer> cache = new Dictionary<int, Manufacturer>();
            if (BusinessCore.CanUseManufacturerCache)
            {
                EnsureIDCache();
                foreach (int id in _idCache.Keys)
                {
                    cache.Add(id, new Manufacturer(_BusinessCore, _idCache[id]));
                }
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    Manufacturer man = this[i] as Manufacturer;
                    cache.Add(man.IDManufacturer, man);
                }
            }
            return cache;
        }
	}
}
