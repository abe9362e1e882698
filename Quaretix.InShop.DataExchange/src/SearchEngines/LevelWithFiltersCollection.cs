/*
 * Exports a tree of shop levels as a flat stream of LEVEL XML elements. It writes one element per
 * level, plus further ones for each level combined with a flag filter, with a manufacturer present
 * in it, with one property value, or with a pair of property values. The constructor loads the
 * visible child levels of a root level. ToXmlEx or ToXmlExAsync then make three passes over them
 * (plain and flag rows, manufacturer rows, property rows) under shared caps on levels, tree depth,
 * properties and total rows. Whether a manufacturer, property or property value belongs to a level
 * is answered from pair tables read once from the database and cached. Each row gets a friendly
 * URL from the shared filter translator, set on the Level object just before its configured fields
 * are written, and _exportedCount, which Count reports, tracks the rows written.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Xml;
using System.Data;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using Quaretix.InShop.Misc.Profiling;
using Quaretix.InShop.Misc.Logging;

using System.Threading.Tasks;
using System.Xml.Schema;
using System.Xml.XPath;
using Quaretix.InShop.Misc.Exceptions;
using System.Linq;
using System.Data.SqlClient;
using PropertyCollection = Quaretix.InShop.BusinessLayer.PropertyCollection;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
	public class LevelWithFiltersCollection : IInShopCollection
	{
		/// <summary>
		/// The level list is built here, so the level tree is queried as soon as the object is
		/// created, before any export option is set; root must be non-null because getLevels reads
		/// its ChildLevels and IDLevel.
		/// </summary>
		public LevelWithFiltersCollection( BusinessCore core, IFriendlyFilterTranslator friendlyFilterTranslator, Level root )
		{
			_Core = core;
			_friendlyFilterTranslator = friendlyFilterTranslator;
            _root = root;
            _levels = getLevels();
        }

        #region properties
        /// <summary>
        /// When true, the property pass also writes a row for each value of a property paired with
        /// each value of every later property in the selected list.
        /// </summary>
        public bool CombineParamsWithParams
        {
            get { return _combineParamsWithParams; }
            set { _combineParamsWithParams = value; }
        }
        /// <summary>
        /// When true, every single-property-value row is followed by one row per manufacturer
        /// present in the level, carrying that value as well.
        /// </summary>
        public bool CombineManufacturerWithParams
        {
            get { return _combineManufacturerWithParams; }
            set { _combineManufacturerWithParams = value; }
        }
        /// <summary>
        /// Controls the extra TopProducts and Bestsellers rows in the first pass and, together with
        /// CombineManufacturerWithFlags, the flagged manufacturer rows in the second pass.
        /// </summary>
        public bool FlagsEnabled
        {
            get { return _flagsEnabled; }
            set { _flagsEnabled = value; }
        }

        /// <summary>
        /// Has effect only while FlagsEnabled is also true.
        /// </summary>
        public bool CombineManufacturerWithFlags
        {
            get { return _combineManufacturerWithFlags; }
            set { _combineManufacturerWithFlags = value; }
        }
        /// <summary>
        /// Caps how many properties per level selectTopProperties returns; 0 or less means no cap.
        /// </summary>
        public int MaxPropertiesCount
        {
            get { return _maxPropertiesCount; }
            set { _maxPropertiesCount = value; }
        }
        /// <summary>
        /// Limits the export to the first N entries of the level list by index; skipped Root,
        /// Department or Categorization entries still count toward N, and 0 or less means all
        /// levels.
        /// </summary>
        public int MaxLevelsCount
        {
            get { return _MaxLevelsCount; }
            set { _MaxLevelsCount = value; }
        }

        /// <summary>
        /// Levels whose LevelDepth exceeds this value get no property rows; 0 or less turns the
        /// check off.
        /// </summary>
        public int MaxTreeDepthWithParams
        {
            get { return _MaxTreeDepthWithParams; }
            set { _MaxTreeDepthWithParams = value; }
        }
        
        /// <summary>
        /// Loaded from the core on first access and kept for the life of this object, so the
        /// manufacturer rows of every level walk one shared list.
        /// </summary>
        public ManufacturerCollection Manufacturers
        {
            get
            {
                if (_manufacturers == null)
                {
                    _manufacturers = _Core.GetManufacturers();
                }
                return _manufacturers;
            }
        }

        public PropertyCollection Properties
        {
            get
            {
                if (_properties == null)
                {
                    _properties = _Core.GetProperties(false);
					// Both a null and an empty array select the branch that keeps every property.
					if ((_propertyKinds ==null) || (_propertyKinds.Length == 0))
					{
						//pokud není explicitně jinak řečeno, pak se použijí _všechny_ vlastnosti, takže je potřeba je ještě setřídit podle důležitosti 
                        Ordering PropertyOrderByPriority = new Ordering(_Core.Config.GetConstraint("Priority"));
						// Descending, so the highest-priority property comes first; this order
						// decides which properties survive the MaxPropertiesCount cap in
						// selectTopProperties.
						PropertyOrderByPriority.IsDesc = true;
                        _properties.DynamicSql.Ordering.Add(PropertyOrderByPriority);
                    }
					else
					{	
						// Otherwise only properties of the listed kinds are kept, in whatever
						// order SelectByPropertyKinds returns them.
						_properties =  _properties.SelectByPropertyKinds(_propertyKinds);
					}
                }
                return _properties;
            }
        }

        /// <summary>
        /// Builds the level list the export walks: the child levels of _root, restricted by the
        /// filters below, expanded to a tree, with the root itself removed. It only returns the
        /// list; the constructor is what stores it in _levels.
        /// </summary>
        public LevelCollection getLevels( )
        {
            using var _ = Profiler.Profile( this );
            var ret = _root.ChildLevels;
            // Set to false, so the root entry is always looked for and removed below.
            var baseRoot = false;
            
            //def. filter
            ret.ViewFilter.ForCurrentLang = true;
            // Keeps levels whose Hidden value is not 1, including those where it is null.
            var filtr = ret.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "Hidden" ) );
            filtr.Value = 1;
            filtr.CompareOperator = EnumCompareOperator.NotEqualToOrNull;
            // Drops levels whose EmptyLevel value is 1.
            filtr = ret.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "EmptyLevel" ) );
            filtr.Value = 1;
            filtr.CompareOperator = EnumCompareOperator.DifferentFrom;

			// LevelDepth is selected here because the property pass reads it per level with
			// GetConstraintValue to apply MaxTreeDepthWithParams.
			BusinessLayer.BusinessConfig.ConstraintDef cDepth = _Core.Config.GetConstraint( "LevelDepth" );
			ret.ViewFilter.SelectedFields.Add( cDepth );
            BusinessLayer.BusinessConfig.ConstraintDef cProductTimestamp = _Core.Config.GetConstraint( "ProductLastModification" );
            ret.ViewFilter.SelectedFields.Add( cProductTimestamp );


            // The tree's collection, not ret itself, is what is returned and iterated by the
            // export.
            var tr = ret.GetTree(100);

            var coll = tr.Collection as LevelCollection;
            if (!baseRoot) {
                // IndexOf is given the root's IDLevel; when it is found (index above -1) that
                // entry is removed, so the root does not appear among its own exported levels.
                var rootIndex = coll.IndexOf( _root.IDLevel );
                if ( rootIndex > -1 ) {
                    coll.Remove( rootIndex );
                }
            }
            return coll;
        }

		bool _combineParamsWithParams = true;
        bool _showProductsFromSublevels = true;
		bool _combineManufacturerWithParams = true;
		bool _flagsEnabled = true;
		bool _combineManufacturerWithFlags = true;
		/// <summary>
		/// Upper bound on rows per export; every check is strictly greater-than, so with 50000 the
		/// export stops once row 50001 has been written. 0 or less turns the bound off.
		/// </summary>
		int _MaxCount = 50000;
		int _MaxLevelsCount = 0;
		int _MaxTreeDepthWithParams = 6;
		int _maxPropertiesCount = 5;

        /// <summary>
        /// -1 means before the first row; Bof tests for it and Next falls back to it after the last
        /// row.
        /// </summary>
        int _Cursor = -1;
        /// <summary>
        /// Reset to 0 at the start of each export and raised only by IncExportedCount.
        /// </summary>
        int _exportedCount = 0;
        bool dataLoaded = false;

        private BusinessCore _Core;
		private IFriendlyFilterTranslator _friendlyFilterTranslator;
		Level _root;
        LevelCollection _levels ;    //jen cisleniky
		PropertyCollection _properties ;    //cisleniky i ne
		ManufacturerCollection _manufacturers ;
		


        /// <summary>
        /// Cached (IDLevel, ID) pairs, each filled on its first lookup and then reused for every
        /// level of every later export by this object; nothing in this class clears them.
        /// </summary>
        IDPairTable _ManufacturerInLevelTable ;
        IDPairTable _PropertiesInLevelTable ;
        IDPairTable _PropertyValuesInLevelTable ;
        
        /// <summary>
        /// Null or empty means all properties, ordered by priority; see Properties.
        /// </summary>
        short[] _propertyKinds = null;
        private ILogger _fileLog;
        #endregion

        #region IInshopCollection implement

        /// <summary>
        /// Returned by the indexer for every in-range index.
        /// </summary>
        DataRowItem _CurrentRowItem = null;


        public bool Bof()
        {
            return _Cursor == -1;
        }

        /// <summary>
        /// Number of rows written by the last export, not the number of levels; the cursor methods
        /// use it as the collection size.
        /// </summary>
        public int Count
        {
            get
            {
                return _exportedCount;
            }
        }

        public IInShopItem this[int index]
        {
            get
            {
                return GetDataRowItem(index);
            }
        }

        /// <summary>
        /// Evaluates the indexer at the cursor and throws EInvalidItemInCollection when that yields
        /// null, which includes a cursor of -1 or one at or past Count.
        /// </summary>
        IInShopItem IInShopCollection.CurrentItem()
        {
            if (this[_Cursor] != null)
                return this[_Cursor];
            else
                throw new Misc.Exceptions.EInvalidItemInCollection("Invalid item in Collection of type: " + GetType().Name);
        }

        /// <summary>
        /// Measured against the level list rather than Count, so the end is reached when the cursor
        /// sits on the last level index.
        /// </summary>
        public bool Eof()
        {
            return _Cursor == _levels.Count-1;
        }

        public bool First()
        {
            if (Count > 0)
            {
                _Cursor = 0;
                return true;
            }
            else
                return false;
        }

        public bool Last()
        {
            if (Count > 0)
            {
                _Cursor = Count - 1;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Advances only while Count is positive and Eof is false; otherwise it resets the cursor
        /// to -1, so after running off the end Bof is true again and First must be called to
        /// restart.
        /// </summary>
        public bool Next()
        {
            if (Count > 0 && !Eof())
            {
                _Cursor = _Cursor + 1;
                return true;
            }
            else
            {
                _Cursor = -1;
                return false;
            }
        }

        /// <summary>
        /// Unlike Next, a failed Prev leaves the cursor where it was.
        /// </summary>
        public bool Prev()
        {
            if (Count > 0 && !Bof())
            {
                _Cursor = _Cursor - 1;
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// The setter accepts 0 to Count - 1 only; anything else, including -1, throws
        /// EInvalidItemInCollection.
        /// </summary>
        public int RecNo
        {
            get
            {
                return _Cursor;
            }
            set
            {
                if (value >= 0 && value < Count)
                    _Cursor = value;
                else
                    throw new Misc.Exceptions.EInvalidItemInCollection();
            }
        }

        /// <summary>
        /// Only checks idx against Count; every in-range index yields the same _CurrentRowItem, and
        /// an out-of-range index yields null.
        /// </summary>
        DataRowItem GetDataRowItem(int idx)
        {
            if (idx > -1 && idx < Count)
            {
				return _CurrentRowItem;
            }
            else
                return null;
        }

        /// <summary>
        /// Fills the manufacturer table on first call; the profile scope opens after that, so a
        /// load is timed by fillManufacturerInLevelTable's own scope. A pair counts only if its
        /// source row had a positive AlwaysVisibleProductCount.
        /// </summary>
        bool IsManufacturerInLevel( int idLevel, int idManufacturer)
        {
            if (_ManufacturerInLevelTable == null) fillManufacturerInLevelTable();

            using var _ = Profiler.Profile( this, parameter : idLevel.ToString() );
            if  (_ManufacturerInLevelTable.Exists( idLevel, idManufacturer))
                return true;
            return false;
        }
        /// <summary>
        /// Async twin of IsManufacturerInLevel; it names its profile after the synchronous method.
        /// </summary>
        async Task<bool> IsManufacturerInLevelAsync( int idLevel, int idManufacturer) {
            if (_ManufacturerInLevelTable == null) await fillManufacturerInLevelTableAsync();

            using var _ = Profiler.Profile( this, "IsManufacturerInLevel", idLevel.ToString() );
            if (_ManufacturerInLevelTable.Exists( idLevel, idManufacturer))
                return true;
            return false;
        }

        /// <summary>
        /// Same lazy pattern. The property table has no product-count condition, so any pair in
        /// PropertyUsedInLevel makes the property eligible. There is no async loader for this
        /// table, so the async export fills it synchronously through selectTopProperties.
        /// </summary>
        bool IsPropertyInLevel( int idLevel, int idProperty )
        {
            if ( _PropertiesInLevelTable == null ) fillPropertyInLevelTable();

            using var _ = Profiler.Profile( this, parameter: idLevel.ToString() );
            if ( _PropertiesInLevelTable.Exists( idLevel, idProperty ) )
                return true;
            return false;
        }

        /// <summary>
        /// Answers for one ValueFromList text value, from the pairs loaded by
        /// fillPropertyValuesInLevelTable.
        /// </summary>
        bool IsPropertyValueInLevel(int idLevel, int idPropertyTextValue)
        {
            if (_PropertyValuesInLevelTable == null) fillPropertyValuesInLevelTable();

            using var _ = Profiler.Profile(this, parameter: idLevel.ToString());
            if (_PropertyValuesInLevelTable.Exists(idLevel, idPropertyTextValue))
                return true;
            return false;
        }

        async Task<bool> IsPropertyValueInLevelAsync(int idLevel, int idPropertyTextValue)
        {
            if (_PropertyValuesInLevelTable == null) await fillPropertyValuesInLevelTableAsync();

            using var _ = Profiler.Profile(this, "IsPropertyValueInLevel", idLevel.ToString());
            if (_PropertyValuesInLevelTable.Exists(idLevel, idPropertyTextValue))
                return true;
            return false;
        }


        /// <summary>
        /// Reads all level and manufacturer pairs in one query instead of asking per level. The
        /// table is assigned to the field only after the reader is fully read, so if the query or
        /// read fails the field stays null and the next lookup tries again.
        /// </summary>
        void fillManufacturerInLevelTable()
        {
            using var _ = Profiler.Profile( this );
            // DISTINCT keeps each pair once even if the source lists it more than once.
            String cmd = "Select DISTINCT intIDLevel, intIDManufacturer " +
                        "from ManufacturerUsedInLevel where AlwaysVisibleProductCount > 0";
            var table= new IDPairTable();
            using(var reader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, cmd) ) {
                while(reader.Read())
                {
                    int idLevel = reader.GetInt32(0);
                    int idManufacturer = reader.GetInt32(1);
                    table.Add( idLevel, idManufacturer );
                }
            }
            _ManufacturerInLevelTable = table;
        }

        /// <summary>
        /// Same query and pairs as fillManufacturerInLevelTable, read with async calls.
        /// </summary>
        async Task fillManufacturerInLevelTableAsync() {
            using var _ = Profiler.Profile( this, "fillManufacturerInLevelTable", null );
            string cmd = "Select DISTINCT intIDLevel, intIDManufacturer " +
                        "from ManufacturerUsedInLevel where AlwaysVisibleProductCount > 0";
            var table = new IDPairTable();
            using(var reader = await _Core.DBEngineMod.ExecuteReaderAsync(CommandType.Text, cmd) ) {
                while(await reader.ReadAsync()) {
                    var idLevel = await reader.GetFieldValueAsync<int>(0);
	                var idManufacturer = await reader.GetFieldValueAsync<int>(1);
                    table.Add( idLevel, idManufacturer );
                }
            }
            _ManufacturerInLevelTable = table;
        }

        /// <summary>
        /// Loads every (IDLevel, IDProperty) row, without DISTINCT or a product-count condition.
        /// </summary>
        void fillPropertyInLevelTable()
        {
            using var _ = Profiler.Profile( this );
            String cmd = "Select intIDLevel, intIDProperty " +
                        "from PropertyUsedInLevel";
            var table = new IDPairTable();
            using(var reader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, cmd) ) {
                while(reader.Read())
                {
                    int idLevel = reader.GetInt32(0);
                    int idProperty = reader.GetInt32(1);
                    table.Add( idLevel, idProperty );
                }
            }
            _PropertiesInLevelTable = table;
        }

        /// <summary>
        /// Pairs of level and text value id; only rows with a positive AlwaysVisibleProductCount
        /// are kept.
        /// </summary>
        void fillPropertyValuesInLevelTable()
        {
            using var _ = Profiler.Profile( this );
            String cmd = "Select DISTINCT intIDLevel, intIDPropertyTextValue " +
                        "from PropertyTextValueUsedInLevel where AlwaysVisibleProductCount > 0";
            var table = new IDPairTable();
            using(var reader = _Core.DBEngineMod.ExecuteReader(CommandType.Text, cmd) ) {
                while(reader.Read())
                {
                    var idLevel = reader.GetInt32(0);
                    var idProperty = reader.GetInt32(1);
                    table.Add( idLevel, idProperty );
                }
            }
            _PropertyValuesInLevelTable = table;
        }

        /// <summary>
        /// Same query and pairs as fillPropertyValuesInLevelTable, read with async calls.
        /// </summary>
        async Task fillPropertyValuesInLevelTableAsync()
        {
            using var _ = Profiler.Profile( this, "fillPropertyValuesInLevelTable", null );
            string cmd = "Select DISTINCT intIDLevel, intIDPropertyTextValue " +
                        "from PropertyTextValueUsedInLevel where AlwaysVisibleProductCount > 0";
            var table = new IDPairTable();
            using(var reader = await _Core.DBEngineMod.ExecuteReaderAsync(CommandType.Text, cmd))
            {
                while(await reader.ReadAsync()) {
                    var idLevel = await reader.GetFieldValueAsync<int>(0);
                    var idPropertyTextValue = await reader.GetFieldValueAsync<int>(1);
                    table.Add( idLevel, idPropertyTextValue );
                }
            }
            _PropertyValuesInLevelTable = table;
        }



        #endregion

        #region generate XML
        /// <summary>
        /// Together with the next two, chooses whether levels of type Root, Department and
        /// Categorization are exported; other types are not filtered by type. Every pass applies
        /// the same three tests, so a level skipped in one pass is skipped in all.
        /// </summary>
        public bool IncludeRoot { get; set; }

        public bool IncludeDepartment { get; set; }
        public bool IncludeCategorization { get; set; }

        /// <summary>
        /// Writes all rows synchronously in three passes. Each pass walks the level list from index
        /// 0 with the same MaxLevelsCount and type tests, and a MaxCount overrun at any check ends
        /// the whole export with a return.
        /// </summary>
        public void ToXmlEx(XmlTextWriter writer, ExchConfigItem cfgItem, ILogger fileLog)
        {
            // Reset so Count and the MaxCount checks refer to this export only.
            _exportedCount = 0;
            // Kept in a field because IncExportedCount, called by every row writer, logs through
            // it.
            this._fileLog = fileLog;

            //for performance reasons
            if (_levels == null)
                _levels = new LevelCollection(_Core, "AllLevels");

            //zakl.. room, uroven filtru
            XmlElement element;
            // Used only to create elements; they are serialized through OuterXml and never
            // appended to the document.
            XmlDocument doc = new XmlDocument();
            string s;
            // Base URL per level, captured in pass 1 and looked up by the later passes. Those
            // passes skip and stop exactly where pass 1 did, so every level they reach has an
            // entry; Add throws on a duplicate IDLevel.
            Dictionary<int, string> levelUrls = new Dictionary<int, string>();
            for (int i = 0; i < _levels.Count; i++)
            {
				if ((_MaxLevelsCount > 0) && (i >= _MaxLevelsCount)) break;
                Level level = _levels[i];
                if ( ( level.Type == (int)EnumLevelType.Root ) && ( !IncludeRoot ) ) continue;
                if ( ( level.Type == (int)EnumLevelType.Department ) && ( !IncludeDepartment ) ) continue;
                if ( ( level.Type == (int)EnumLevelType.Categorization ) && ( !IncludeCategorization ) ) continue;

                // Read here, before this pass calls SetFriendlyUrl on the level, and reused from
                // levelUrls by the later passes.
                string levelUrl = level.Url;
                levelUrls.Add(level.IDLevel, levelUrl);

                // Plain row: with no flags no friendly URL is set, so the level is written with
                // its current values.
                exportLevelToXml(writer, cfgItem, doc, level, levelUrl, null);

                // Flag rows follow the plain row; afterwards the level keeps the Bestsellers
                // friendly URL until a later pass replaces it.
                if (_flagsEnabled)
                {
                    exportLevelToXml(writer, cfgItem, doc, level, levelUrl, new EnumFlagFilter[] { EnumFlagFilter.TopProducts });
                    exportLevelToXml(writer, cfgItem, doc, level, levelUrl, new EnumFlagFilter[] { EnumFlagFilter.Bestsellers });
                }

				// Checked once per level, so a level's plain and flag rows are always written
				// together before the cap stops pass 1.
				if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
            }

            //1+ urovni, vyrobci a flagy + parametry
            for (int i = 0; i < _levels.Count; i++)
            {
				if ((_MaxLevelsCount > 0) && (i >= _MaxLevelsCount)) break;
                Level level = _levels[i];    //zakl.. room, uroven filtru
                if ( ( level.Type == (int)EnumLevelType.Root ) && ( !IncludeRoot ) ) continue;
                if ( ( level.Type == (int)EnumLevelType.Department ) && ( !IncludeDepartment ) ) continue;
                if ( ( level.Type == (int)EnumLevelType.Categorization ) && ( !IncludeCategorization ) ) continue;

                // Base URL stored by pass 1 for this level.
                s = (string)levelUrls[level.IDLevel];

				if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;

                // One row per manufacturer present in the level; then, with flags and
                // CombineManufacturerWithFlags, the same set again for TopProducts and for
                // Bestsellers.
                exportManufacturersForLevelToXml(writer, cfgItem, doc, level, s, null, null); 
			    if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;

                if (_flagsEnabled && _combineManufacturerWithFlags)
                {
                    exportManufacturersForLevelToXml(writer, cfgItem, doc, level, s, null, new EnumFlagFilter[] { EnumFlagFilter.TopProducts });
				    if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
                    exportManufacturersForLevelToXml(writer, cfgItem, doc, level, s, null, new EnumFlagFilter[] { EnumFlagFilter.Bestsellers });
                }
            }

			// Pass 3 writes property rows and, through exportParametersForLevelToXml, the
			// manufacturer-with-value and value-pair rows.
			if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
            //2+ parametry )vyhledavat jen ve vlastnostech, ktere jsou v pouzite na danem levelu... tím se to sectuchtivej :-)
            for (int i = 0; i < _levels.Count; i++)
            {
				// A return here ends the export just as a break would, since this is the last
				// pass.
				if ((_MaxLevelsCount > 0) && (i >= _MaxLevelsCount)) return;
                Level level = _levels[i];    //zakl.. room, uroven filtru
                if ( ( level.Type == (int)EnumLevelType.Root ) && ( !IncludeRoot ) ) continue;
                if ( ( level.Type == (int)EnumLevelType.Department ) && ( !IncludeDepartment ) ) continue;
                if ( ( level.Type == (int)EnumLevelType.Categorization ) && ( !IncludeCategorization ) ) continue;

                s = (string)levelUrls[level.IDLevel];

                if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;

				// LevelDepth was selected by getLevels for this check. With the default limit 6, a
				// level of depth 7 gets no property rows but already has its plain, flag and
				// manufacturer rows.
				var depth =  Convert.ToInt32(level.GetConstraintValue("LevelDepth"));
				if ((_MaxTreeDepthWithParams > 0) && (depth > _MaxTreeDepthWithParams)) continue;

                exportParametersForLevelToXml(writer, cfgItem, doc, level, s);
            }
        }

		/// <summary>
		/// Same three passes and caps as ToXmlEx, written with async calls; abortableAction may be
		/// null. Pass 1 reads the levels through GetCountAsync and GetObjectAsync, while passes 2
		/// and 3 use the synchronous Count and indexer.
		/// </summary>
		public async Task ToXmlExAsync(XmlWriter writer, ExchConfigItem cfgItem, ILogger fileLog, 
			IAbortableAction abortableAction
			) 
		{
			_exportedCount = 0;
			this._fileLog = fileLog;

			//for performance reasons
			if (_levels == null)
				_levels = new LevelCollection(_Core, "AllLevels");

			//zakl.. room, uroven filtru
			var doc = new XmlDocument();
			var levelUrls = new Dictionary<int, string>();
			var levelsCount = await _levels.GetCountAsync();
			for( var i = 0; i < levelsCount; ++i) {
				if ((_MaxLevelsCount > 0) && (i >= _MaxLevelsCount)) break;
				var level = await _levels.GetObjectAsync(i) as Level; //zakl.. room, uroven filtru
				if ( ( level.Type == (int)EnumLevelType.Root ) && ( !IncludeRoot ) ) continue;
				if ( ( level.Type == (int)EnumLevelType.Department ) && ( !IncludeDepartment ) ) continue;
				if ( ( level.Type == (int)EnumLevelType.Categorization ) && ( !IncludeCategorization ) ) continue;

				var levelUrl = level.Url;
				levelUrls.Add(level.IDLevel, levelUrl);

				await exportLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl, null);

				if (_flagsEnabled)
				{
					await exportLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl, new[] { EnumFlagFilter.TopProducts });
					await exportLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl,
						new[] { EnumFlagFilter.Bestsellers });
				}

				if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
			}

			//1+ urovni, vyrobci a flagy + parametry
			for (int i = 0; i < _levels.Count; i++)
			{
				if ((_MaxLevelsCount > 0) && (i >= _MaxLevelsCount)) break;
                
				Level level = _levels[i];                //zakl.. room, uroven filtru
				if ( ( level.Type == (int)EnumLevelType.Root ) && ( !IncludeRoot ) ) continue;
				if ( ( level.Type == (int)EnumLevelType.Department ) && ( !IncludeDepartment ) ) continue;
				if ( ( level.Type == (int)EnumLevelType.Categorization ) && ( !IncludeCategorization ) ) continue;
				// Cancellation is only checked here, once per level in the manufacturer pass; it
				// ends the export, so the parameter pass below does not run.
				if ( abortableAction?.IsAbortRequested() == true ) {
					// Marks the export as cancelled for the rest of the application and stops
					// the export here.
					BusinessCore.SetXmlExportCancelled();
					return;
				}

				// Base URL from pass 1; present for every level reaching this line, for the same
				// reason as in ToXmlEx.
				var levelUrl = levelUrls[level.IDLevel];

				if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
				await exportManufacturersForLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl, null, null);
			   if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
				if (_flagsEnabled && _combineManufacturerWithFlags)
				{
					await exportManufacturersForLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl, null,
						new[] { EnumFlagFilter.TopProducts });
					if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
					await exportManufacturersForLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl, null,
						new[] { EnumFlagFilter.Bestsellers });
				}
			}
			if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;
			//2+ parametry )vyhledavat jen ve vlastnostech, ktere jsou v pouzite na danem levelu... tím se to sectuchtivej :-)
			for (int i = 0; i < _levels.Count; i++)
			{
				if ((_MaxLevelsCount > 0) && (i >= _MaxLevelsCount)) break;
				Level level = _levels[i];                //zakl.. room, uroven filtru
				if ( ( level.Type == (int)EnumLevelType.Root ) && ( !IncludeRoot ) ) continue;
				if ( ( level.Type == (int)EnumLevelType.Department ) && ( !IncludeDepartment ) ) continue;
				if ( ( level.Type == (int)EnumLevelType.Categorization ) && ( !IncludeCategorization ) ) continue;

				var levelUrl = levelUrls[level.IDLevel];

				if ((_MaxCount > 0) && (_exportedCount > _MaxCount)) return;

				// Same depth rule as in ToXmlEx, read from the LevelDepth field selected by
				// getLevels.
				var depth = Convert.ToInt32(level.GetConstraintValue("LevelDepth"));
				if ((_MaxTreeDepthWithParams > 0) && (depth > _MaxTreeDepthWithParams)) continue;

				await exportParametersForLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl);
			}
		}

        /// <summary>
        /// Writes one LEVEL row. Only when flagFilters is given is a friendly URL computed and set
        /// on the level; otherwise the level's current values are written unchanged.
        /// </summary>
        private void exportLevelToXml(XmlTextWriter writer, ExchConfigItem cfgItem, XmlDocument doc, Level level, string levelUrl, EnumFlagFilter[] flagFilters)
        {

            if (flagFilters != null)
            {
                string frUrl = getFriendlyUrl(level, levelUrl, (Manufacturer)null, (ParamValueFilter)null, flagFilters);
                level.SetFriendlyUrl(frUrl);
            }


            // One child per configured item, named after its Property in upper case and holding
            // the level's value for it as formatted by XmlFormatter; an item with Property Name
            // gives a NAME child.
            XmlElement element = doc.CreateElement("LEVEL") as XmlElement;

            for (int i = 0; i < cfgItem.ChildItems.Length; i++)
            {
                ExchConfigItem configItem = cfgItem.ChildItems[i];
                string displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
                XmlNode node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
                node.InnerText = displayValue;
            }
            // WriteRaw skips the writer's own escaping, which suits OuterXml because it is already
            // escaped markup; the CRLF puts each row on its own line.
            writer.WriteRaw(element.OuterXml + "\r\n");
            IncExportedCount();
        }

        /// <summary>
        /// Async twin of exportLevelToXml with identical output.
        /// </summary>
        private async Task exportLevelToXmlAsync(XmlWriter writer, ExchConfigItem cfgItem, XmlDocument doc, Level level, string levelUrl, EnumFlagFilter[] flagFilters)
        {
            if (flagFilters != null)
            {
                string frUrl = getFriendlyUrl(level, levelUrl, (Manufacturer)null, (ParamValueFilter)null, flagFilters);
                level.SetFriendlyUrl(frUrl);
            }

            XmlElement element = doc.CreateElement("LEVEL");

            for (int i = 0; i < cfgItem.ChildItems.Length; i++)
            {
                ExchConfigItem configItem = cfgItem.ChildItems[i];
                string displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
                XmlNode node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
                node.InnerText = displayValue;
            }
            await writer.WriteRawAsync(element.OuterXml + "\r\n");
            IncExportedCount();
        }

        /// <summary>
        /// Writes one row per manufacturer found in the level, in Manufacturers order.
        /// paramValueFilter and flagFilters, either of which may be null, are folded into each
        /// row's URL with the manufacturer. The level's friendly URL is overwritten per row, so
        /// afterwards it holds the last manufacturer's URL.
        /// </summary>
        private void exportManufacturersForLevelToXml(XmlTextWriter writer, ExchConfigItem cfgItem, XmlDocument doc, Level level, string levelUrl, ParamValueFilter paramValueFilter, EnumFlagFilter[] flagFilters)
        {
            using var profiler = Profiler.Profile( this, parameter : level.IDLevel.ToString() );
            // Every manufacturer is tested against the cached table, so the cost per call grows
            // with the total manufacturer count rather than with the level's own.
            for (int i = 0; i < this.Manufacturers.Count; i++)
            {
                Manufacturer manufacturer = this.Manufacturers[i] as Manufacturer;
                if (IsManufacturerInLevel(level.IDLevel, manufacturer.IDManufacturer))
                {
                    string frUrl = getFriendlyUrl(level, levelUrl, manufacturer, paramValueFilter, flagFilters);
                    level.SetFriendlyUrl(frUrl);

                    XmlElement element = doc.CreateElement("LEVEL");

                    for (int j = 0; j < cfgItem.ChildItems.Length; j++)
                    {
                        ExchConfigItem configItem = cfgItem.ChildItems[j];
                        string displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
                        XmlNode node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
                        node.InnerText = displayValue;
                    }
                    writer.WriteRaw(element.OuterXml + "\r\n");
                    IncExportedCount();
                    // break only ends this loop; the caller decides whether to go on.
                    if (_MaxCount > 0 && _exportedCount > _MaxCount)
						break;
                }
            }
        }

	    /// <summary>
	    /// Async twin of exportManufacturersForLevelToXml with the same rows and cap.
	    /// </summary>
	    private async Task exportManufacturersForLevelToXmlAsync(XmlWriter writer, ExchConfigItem cfgItem, XmlDocument doc, Level level, string levelUrl, ParamValueFilter paramValueFilter, EnumFlagFilter[] flagFilters)
	    {
            using var _ = Profiler.Profile( this, "exportManufacturersForLevelToXml", level.IDLevel.ToString() );
            for (int i = 0; i < Manufacturers.Count; i++)
            {
                Manufacturer manufacturer = Manufacturers[i] as Manufacturer;
                if ( await IsManufacturerInLevelAsync(level.IDLevel, manufacturer.IDManufacturer))
                {
                    string frUrl = getFriendlyUrl(level, levelUrl, manufacturer, paramValueFilter, flagFilters);
                    level.SetFriendlyUrl(frUrl);

                    XmlElement element = doc.CreateElement("LEVEL");

                    for (int j = 0; j < cfgItem.ChildItems.Length; j++)
                    {
                        ExchConfigItem configItem = cfgItem.ChildItems[j];
                        string displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
                        XmlNode node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
                        node.InnerText = displayValue;
                    }
                    await writer.WriteRawAsync(element.OuterXml + "\r\n");
                    IncExportedCount();
                    if (_MaxCount > 0 && _exportedCount > _MaxCount) {
						break;
					}
                }
            }
        }

        /// <summary>
        /// Each row writer calls this once per row written. A log line is written on each multiple
        /// of 1000, for example at rows 1000, 2000 and 3000, and only when a log was passed to the
        /// export.
        /// </summary>
        void IncExportedCount()
        {
            _exportedCount++;
            if (_fileLog != null && _exportedCount % 1000 == 0)
				_fileLog.Write($"..exported {_exportedCount} levels with filters");
        }

        /// <summary>
        /// Writes the property rows for one level. For each selected property it writes one row per
        /// value, each optionally followed by that value's manufacturer rows. Then, with
        /// CombineParamsWithParams, it writes one row for each of its values paired with each value
        /// of every later selected property.
        /// </summary>
        private void exportParametersForLevelToXml(XmlTextWriter writer, ExchConfigItem cfgItem, XmlDocument doc, Level level, string levelUrl)
        {

            XmlElement element;
            string displayValue;

            int count=0;

            // Chosen in Properties order and capped by MaxPropertiesCount.
            List<Property> topProperties = selectTopProperties(level);
            for (int i = 0; i < topProperties.Count; i++)
            {
                Property property = topProperties[i];
                // Empty for properties other than Bool and ValueFromList, which then give no
                // single rows and no pair rows as the first property.
                List<string> paramValues = getPropertyValues(property, level);
                foreach (string paramValue in paramValues)
                {
                    ParamValueFilter paramValueFilter = new ParamValueFilter();
                    paramValueFilter.Parameter = property;
                    paramValueFilter.Value = paramValue;

                    string frUrl = getFriendlyUrl(level, levelUrl, (Manufacturer)null, paramValueFilter, (EnumFlagFilter[])null);
                    level.SetFriendlyUrl(frUrl);

                    element = doc.CreateElement("LEVEL");

                    for (int j = 0; j < cfgItem.ChildItems.Length; j++)
                    {
                        ExchConfigItem configItem = cfgItem.ChildItems[j];
                        displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
                        XmlNode node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
                        node.InnerText = displayValue;
                    }
                    writer.WriteRaw(element.OuterXml + "\r\n");
                    IncExportedCount();
                    // break leaves only this value loop; the pair block below still runs and stops
                    // at its own check after its next row.
                    if (_MaxCount > 0 && _exportedCount > _MaxCount)
						break;

                    //vyrobci pro parametricke filtry tohoto druhu by asi nemeli generovat zadne url
                    if (_combineManufacturerWithParams)
                    {
                        // Manufacturer rows for this value; the cap is next checked after the
                        // following row written here.
                        exportManufacturersForLevelToXml(writer, cfgItem, doc, level, levelUrl, paramValueFilter, null);
                    }
                }


                if (_combineParamsWithParams)
                {
                    for (int j = 0; j < paramValues.Count; j++)
                    {
                        string paramValue = paramValues[j];
                        ParamValueFilter paramValueFilter = new ParamValueFilter();
                        paramValueFilter.Parameter = property;
                        paramValueFilter.Value = paramValue;

                        // Starting at i + 1 builds each property pair once, in list order: with
                        // selected properties A, B and C the pairs are A-B, A-C and B-C.
                        for (int k = i + 1; k < topProperties.Count; k++)
                        {
                            Property property2 = topProperties[k];
                            // The second property's values come from product data in the level
                            // rather than from its type, and the query is repeated for every value
                            // of the first property. Example: 3 values of A and 4 values of B give
                            // 12 A-B rows.
                            List<string> paramValues2 = getPropertyValuesInLevel(property2, level);
                            for (int l = 0; l < paramValues2.Count; l++)
                            {
                                string paramValue2 = paramValues2[l];
                                ParamValueFilter paramValueFilter2 = new ParamValueFilter();
                                paramValueFilter2.Parameter = property2;
                                paramValueFilter2.Value = paramValue2;

                                string frUrl = getFriendlyUrl(level, levelUrl, (Manufacturer)null, paramValueFilter, paramValueFilter2, (EnumFlagFilter[])null);
								level.SetFriendlyUrl(frUrl);

                                element = doc.CreateElement("LEVEL");

                                for (int m = 0; m < cfgItem.ChildItems.Length; m++)
                                {
                                    ExchConfigItem configItem = cfgItem.ChildItems[m];
                                    displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
                                    XmlNode node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
                                    node.InnerText = displayValue;
                                }
                                writer.WriteRaw(element.OuterXml + "\r\n");
                                IncExportedCount();
                                // return, not break, so a cap hit among pairs ends the whole
                                // method.
                                if (_MaxCount > 0 && _exportedCount > _MaxCount)
									return;
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Async twin of exportParametersForLevelToXml with the same row order and caps.
		/// </summary>
		async Task exportParametersForLevelToXmlAsync(XmlWriter writer, ExchConfigItem cfgItem, XmlDocument doc, Level level, string levelUrl) {
            var count = 0;

            // Reads the property list asynchronously before selectTopProperties walks it
            // synchronously.
            await LoadPropertiesAsync();
            var topProperties = selectTopProperties(level);
			for (var i = 0; i < topProperties.Count; i++) {
				var property = topProperties[i];
				var paramValues = await getPropertyValuesAsync(property, level);
				foreach (string paramValue in paramValues) {
					var paramValueFilter = new ParamValueFilter();
					paramValueFilter.Parameter = property;
					paramValueFilter.Value = paramValue;

					var frUrl = getFriendlyUrl(level, levelUrl, (Manufacturer)null, paramValueFilter, (EnumFlagFilter[])null);
					level.SetFriendlyUrl(frUrl);

					var element = doc.CreateElement("LEVEL");

					for (int j = 0; j < cfgItem.ChildItems.Length; j++) {
						ExchConfigItem configItem = cfgItem.ChildItems[j];
						var displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
						var node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
						node.InnerText = displayValue;
					}
					await writer.WriteRawAsync(element.OuterXml + "\r\n");
					IncExportedCount();
					if (_MaxCount > 0 && _exportedCount > _MaxCount) {
						break;
					}

					//vyrobci pro parametricke filtry tohoto druhu by asi nemeli generovat zadne url
					if (_combineManufacturerWithParams) {
						await exportManufacturersForLevelToXmlAsync(writer, cfgItem, doc, level, levelUrl, paramValueFilter, null);
					}
				}


				if (_combineParamsWithParams) {
					for (int j = 0; j < paramValues.Count; j++) {
						var paramValue = paramValues[j];
						var paramValueFilter = new ParamValueFilter();
						paramValueFilter.Parameter = property;
						paramValueFilter.Value = paramValue;

						for (int k = i + 1; k < topProperties.Count; k++) {
							var property2 = topProperties[k];
							var paramValues2 = await getPropertyValuesInLevelAsync(property2, level);
							for (int l = 0; l < paramValues2.Count; l++) {
								var paramValue2 = paramValues2[l];
								var paramValueFilter2 = new ParamValueFilter();
								paramValueFilter2.Parameter = property2;
								paramValueFilter2.Value = paramValue2;

								var frUrl = getFriendlyUrl(level, levelUrl, (Manufacturer)null, paramValueFilter, paramValueFilter2, (EnumFlagFilter[])null);
								level.SetFriendlyUrl(frUrl);

								var element = doc.CreateElement("LEVEL");

								for (int m = 0; m < cfgItem.ChildItems.Length; m++) {
									ExchConfigItem configItem = cfgItem.ChildItems[m];
									var displayValue = XmlFormatter.Format(level.GetValue(configItem.Property));
									var node = element.AppendChild(element.OwnerDocument.CreateElement(configItem.Property.ToUpper()));
									node.InnerText = displayValue;
								}
								await writer.WriteRawAsync(element.OuterXml + "\r\n");
								IncExportedCount();
								if (_MaxCount > 0 && _exportedCount > _MaxCount)
									return;
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Acts only while _properties is still null; the getter creates and caches the collection,
        /// and ReadItemsAsync reads its items.
        /// </summary>
        private async Task LoadPropertiesAsync() {
            if (_properties == null)
                await Properties.ReadItemsAsync();
        }

		/// <summary>
		/// Walks Properties in order, skipping those with ParamSearchDisabled and those not
		/// recorded for the level, and stops once MaxPropertiesCount are collected. With cap 5 and
		/// ten eligible properties, the first five in list order are kept.
		/// </summary>
		List<Property> selectTopProperties(Level level)
        {
            var topProperties = new List<Property>();
            for (int i = 0; i < this.Properties.Count; i++)
            {
                Property prop = this.Properties[i];
                if (prop.ParamSearchDisabled)
                    continue;
                if (IsPropertyInLevel(level.IDLevel, prop.IDProperty ) )
                {
                    topProperties.Add(prop);
                    if ((_maxPropertiesCount > 0) && (topProperties.Count >= _maxPropertiesCount)) break;
                }
            }
            return topProperties;
        }

        /// <summary>
        /// Bool gives the two fixed values "ano" and "ne", ValueFromList gives the text values
        /// recorded for the level, and any other type gives an empty list.
        /// </summary>
        List<string> getPropertyValues(Property property, Level level)
        {
            List<string> paramValues = new List<string>();
            switch ((EnumPropertyType)property.Type)
            {
                case EnumPropertyType.Bool:
                    paramValues.Add("ano");
                    paramValues.Add("ne");
                    break;
                case EnumPropertyType.ValueFromList:
                    paramValues = getPropertyTextValuesInLevel(property, level);
                    break;
            }

            return paramValues;
        }

        async Task<List<string>> getPropertyValuesAsync(Property property, Level level)
        {
            List<string> paramValues = new List<string>();
            switch ((EnumPropertyType)property.Type)
            {
                case EnumPropertyType.Bool:
                    paramValues.Add("ano");
                    paramValues.Add("ne");
                    break;
                case EnumPropertyType.ValueFromList:
                    paramValues = await getPropertyTextValuesInLevelAsync(property, level);
                    break;
            }

            return paramValues;
        }

        /// <summary>
        /// Collects StringValue from each PropertyStringValue in the filtered view, skipping items
        /// of any other type.
        /// </summary>
        List<string> getPropertyValuesInLevel(Property property, Level level )
        {
           var psValues =  getPropertyValuesCollectionInLevel(property, level);
           var paramValues = new List<string>();
           for (int i = 0; i < psValues.Count; i++)
            {
                PropertyStringValue psValue = psValues[i] as PropertyStringValue;
                if (psValue != null)
                {
                    paramValues.Add(psValue.StringValue);
                }
            }
            return paramValues;
        }

	    /// <summary>
	    /// Same result as getPropertyValuesInLevel, reading the view with GetCountAsync and
	    /// GetObjectAsync.
	    /// </summary>
	    async Task<List<string>> getPropertyValuesInLevelAsync(Property property, Level level )
	    {
		    var coll =  getPropertyValuesCollectionInLevel(property, level);
		    var list = new List<string>();
		    var count = await coll.GetCountAsync();
		    for (int i = 0; i < count; i++)
		    {
		        var psValue = await coll.GetObjectAsync(i) as PropertyStringValue;
		        if (psValue != null)
		        {
		            list.Add(psValue.StringValue);
		        }
		    }
		    return list;
	    }

        /// <summary>
        /// Keeps the property's text values, in their collection order, that the cached table lists
        /// for this level.
        /// </summary>
        List<string> getPropertyTextValuesInLevel(Property property, Level level)
        {
            var list = new List<string>();
            for (int i = 0; i < property.PropertyTextValues.Count; i++)
            {
                PropertyTextValue ptValue = property.PropertyTextValues[i];
				if (IsPropertyValueInLevel(level.IDLevel, ptValue.IDPropertyTextValue)) list.Add(ptValue.Value);
            }
            return list;
        }

		/// <summary>
		/// Async twin of getPropertyTextValuesInLevel.
		/// </summary>
		async Task<List<string>> getPropertyTextValuesInLevelAsync(Property property, Level level)
        {
            var list = new List<string>();
			var cnt = await property.PropertyTextValues.GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                PropertyTextValue ptValue = await property.PropertyTextValues.GetObjectAsync(i) as PropertyTextValue;
				if (await IsPropertyValueInLevelAsync(level.IDLevel, ptValue.IDPropertyTextValue)) list.Add(ptValue.Value);
            }
            return list;
        }

        /// <summary>
        /// Builds a view of the property's string values, restricted by product flags and to
        /// products in this level.
        /// </summary>
        PropertyStringValueCollection getPropertyValuesCollectionInLevel(Property property, Level level)
        {
            PropertyStringValueCollection coll = new PropertyStringValueCollection(_Core, "PropertyValues", property);

            // Excludes products whose ProductType equals 3.
            var filter = coll.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "ProductType" ) );
            filter.CompareOperator = EnumCompareOperator.NotEqualTo;
            filter.Value = 3;
            
            // Hidden, Forbidden and InLevelsHidden must each be 0 for a value to count.
            filter = coll.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "Hidden" ) );
            filter.CompareOperator = EnumCompareOperator.EqualTo;
            filter.Value = 0;
            
            filter = coll.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "Forbidden" ) );
            filter.CompareOperator = EnumCompareOperator.EqualTo;
            filter.Value = 0;
            
            filter = coll.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "InLevelsHidden" ) );
            filter.CompareOperator = EnumCompareOperator.EqualTo;
            filter.Value = 0;
            
			// With the default true this filter is not added, so inherited placements also
			// contribute values.
			var showProductsFromSublevels = _showProductsFromSublevels;
			if (!showProductsFromSublevels)
			{
				filter = coll.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "InLevelsInherited" ) );
				filter.CompareOperator = EnumCompareOperator.EqualTo;
				filter.Value = 0;
			}
			// Always true, so the IDLevel filter below is always applied.
			var applyFilterOnLevels = true;
			if (applyFilterOnLevels)
			{
				filter = coll.ViewFilter.FilterRoot.AddFilterValue( _Core.Config.GetConstraint( "IDLevel" ) );
				filter.CompareOperator = EnumCompareOperator.EqualTo;
				filter.Value = level.IDLevel;    //2013 filtruju primo podle levelu - nemuze se stat, ze se tam sestupem vrati produkt, kterej je na vicero levlech      
			}

            return coll.GetView() as PropertyStringValueCollection;

        }

        /// <summary>
        /// Overload for a single parameter filter; passes null as the second.
        /// </summary>
        string getFriendlyUrl(Level level, string levelBaseUrl, Manufacturer manufacturer, ParamValueFilter paramFilter, EnumFlagFilter[] flagFilters)
        {
            return getFriendlyUrl(level, levelBaseUrl, manufacturer, paramFilter, null, flagFilters);
        }

        /// <summary>
        /// Sets the shared translator to up to two parameter filters, an optional manufacturer and
        /// optional flags. It then asks the translator for the filter part of the URL for the level
        /// and appends that to the base URL.
        /// </summary>
        string getFriendlyUrl(Level level, string levelBaseUrl, Manufacturer manufacturer, ParamValueFilter paramFilter1, ParamValueFilter paramFilter2, EnumFlagFilter[] flagFilters)
        {
            using var _ = Profiler.Profile( this, parameter: level.IDLevel.ToString() );
            var paramFilters = new List<ParamValueFilter>();
            if (paramFilter1 != null) paramFilters.Add(paramFilter1);
            if (paramFilter2 != null) paramFilters.Add(paramFilter2);

            _friendlyFilterTranslator.SetParamFilters(paramFilters);
            // A fresh list on every call, so a manufacturer from the previous row never carries
            // into the next URL; param and flag filters are likewise replaced on every call.
            _friendlyFilterTranslator.ManufacturerIDs = new List<int>();
            if (manufacturer != null)
                _friendlyFilterTranslator.ManufacturerIDs.Add(manufacturer.IDManufacturer);
            _friendlyFilterTranslator.SetFlagFilters(flagFilters);

            string filters = _friendlyFilterTranslator.CreateFriendlyUrl(level.IDLevel);

            string url = levelBaseUrl;
            // One slash is inserted only when neither side has it: /shoes + red and /shoes/ + red
            // both give /shoes/red, while /shoes/ + /red gives /shoes//red.
            if (!url.EndsWith("/") && !filters.StartsWith("/")) url = url + "/";
            url = url + filters;

            return url;
        }

        #endregion
    }
}
