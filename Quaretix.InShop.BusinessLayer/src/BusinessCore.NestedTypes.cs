/*
 * Decides whether a picture value on a catalogue level is also used by another non-deleted level,
 * and builds level discount trees for the guest account. LevelPictureAmbiguityInfo loads once, on
 * first use, either a full table of shared picture names with their level counts or, when 500 or
 * more names are shared, a table of one- and two-character prefixes that only screens which names
 * need a database query. Load progress and errors are written to a key/value store through a
 * stored procedure. TreeStructure reads the levels into parent and child maps, collects the guest
 * user's and its role's level discounts, then pushes copies down from the root to levels that have
 * none of their own. Enums and a result type describe master modes, picture kinds and
 * recalculation progress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Timers;
using System.Xml.XPath;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using System.Data.Linq;
using System.Data.Common;

namespace Quaretix.InShop.BusinessLayer
{
    public partial class BusinessCore
    {
        #region LevelPictureAmbiguity

        public partial class LevelPictureAmbiguityInfo
        {
            /// <summary>
            /// Fills _table using queries chosen by how many picture names are shared. The SQL text
            /// uses the literal column name strPicture, and every occurrence is replaced with
            /// _pictField before it runs, so the same text serves each picture column. On success
            /// _loaded is set; on any exception _error is set instead, and IsAmbiguous then never
            /// calls Load again.
            /// </summary>
            public void Load()
            {
                try
                {
                    writeStatus("StartLoading", DateTime.Now);
                    // The Error key is reset to the text NULL at the start, so an error from an
                    // earlier load does not remain next to the new start time.
                    writeStatus("Error", null);

                    // Counts distinct picture names held by at least two non-deleted levels. The
                    // T1.intIDLevel < T2.intIDLevel join lists each pair once, and the IsNull
                    // comparison excludes empty and null names.
                    string SQL = "select COUNT(DISTINCT T1.strPicture) from Level as T1 \n" 
                            + "     INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                            + "  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel < T2.intIDLevel  \n"
                            + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                            + " WHERE  IsNull(T1.strPicture, '') > '' ";

                    object o = _dbEngine.ExecuteScalar(CommandType.Text, SQL.Replace("strPicture", _pictField));
                    // If the scalar is null, both shortcuts are skipped and the prefix table is
                    // loaded.
                    if (o != null)
                    {
                        _allDuplicityCount = Convert.ToInt32(o);
                        // With no shared names, IsAmbiguousInt returns false for every file
                        // without reading _table, so loading stops here.
                        if (_allDuplicityCount == 0)
                        {
                            _loaded = true;
                            return;
                        }

                        // Below 500 shared names the whole list is kept; from 500 upward only
                        // prefixes are stored, by the query after this block.
                        if (_allDuplicityCount < 500)
                        {
                            // Uses != rather than <, so every level holding a shared name is
                            // counted. For a name on three levels the count is 3, which
                            // IsAmbiguousInt then counts down once per call.
                            SQL = "Select Lower(T1.strPicture), Count(DISTINCT T1.intIDLevel) \n"
                                + "FROM Level as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                                + "  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel != T2.intIDLevel  \n"
                                + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                                + " WHERE  IsNull(T1.strPicture, '') > '' \n"
                                + "GROUP BY Lower(T1.strPicture) ";

                            using (DbDataReader reader = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text, SQL.Replace("strPicture", _pictField), 10))
                            {
                                while (reader.Read())
                                {
                                    string pict = reader.GetString(0);
                                    int cnt = reader.GetInt32(1);
                                    // Keys are lowercased to match the lowercased fileName that
                                    // IsAmbiguous passes in.
                                    _table.Add(pict.ToLower(), cnt);
                                }
                            }
                            _loaded = true;
                            // Tells IsAmbiguousInt that _table holds full names rather than
                            // prefixes.
                            _allFilesLoaded = true;
                            // Returns before the LoadedOn and count status writes below, which
                            // only the prefix path reaches.
                            return;
                        }


                    }

                    // Prefix screen: the lowercase first one and first two characters of shared
                    // names, grouped. Only the presence of a prefix key is read later, not its
                    // count. Example: shared names abc.jpg and axe.png yield the keys a, ab and
                    // ax. LEN>1 keeps single-character names out of the two-character half.
                    SQL = "Select Lower(Left(T1.strPicture,1)), Count(DISTINCT T1.intIDLevel) \n"
                        + "FROM Level as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                        + "  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel < T2.intIDLevel  \n"
                        + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                        + " WHERE  IsNull(T1.strPicture, '') > '' \n"
                        + "GROUP BY Lower(Left(T1.strPicture,1)) UNION ALL  \n"
                        + "Select Lower(Left(T1.strPicture,2)), Count(DISTINCT T1.intIDLevel) \n"
                        + "FROM Level as T1 INNER JOIN ISObject as ISO1 ON ISO1.intIDISObject = T1.intIDISObject and ISO1.bitIsDeleted=0 \n"
                        + "  INNER JOIN Level as T2 ON T1.strPicture = T2.strPicture and T1.intIDLevel < T2.intIDLevel  \n"
                        + "     INNER JOIN ISObject as ISO2 ON T2.intIDISObject = ISO2.intIDISObject and ISO2.bitIsDeleted=0 \n"
                        + " WHERE  IsNull(T1.strPicture, '') > '' and LEN(T1.strPicture)>1\n"
                        + "GROUP BY Lower(Left(T1.strPicture,2)) ";

                    using (DbDataReader reader = _dbEngine.ExecuteReaderWithTimeout(CommandType.Text, SQL.Replace("strPicture", _pictField), 10))
                    {
                        while (reader.Read())
                        {
                            string pict = reader.GetString(0);
                            int cnt = reader.GetInt32(1);
                            _table.Add(pict.ToLower(), cnt);
                        }
                    }
                    // _allFilesLoaded stays false, so IsAmbiguousInt treats the keys as prefixes.
                    _loaded = true;

                    writeStatus("LoadedOn", DateTime.Now);
                    writeStatus("AllDuplicityCount", _allDuplicityCount);
                    writeStatus("AllFilesLoaded", _allFilesLoaded);


                }
                catch (Exception exp)
                {
                    // The failure is logged with the full exception text, and then the short
                    // message goes to the status store.
                    _dbEngine.ExecuteProcedureNonQuery("sp_write_log_error", new SqlParameter("@strAction", "LevelPictureAmbiguityInfo.Load"), new SqlParameter("@strError", exp.ToString()));

                    writeStatus("Error", exp.Message);

                    // With _error set, IsAmbiguous bypasses the table and queries the database for
                    // each file.
                    _error = true;
                }
            }

            void writeStatus(string key, object value)
            {
                // Status keys take the form LEVELPICTUREAMBIGUITY.<column>.<key>, so each picture
                // column keeps its own entries.
                writeStatus("LEVELPICTUREAMBIGUITY." + _pictField, key, value);
            }

            void writeStatus(string prefix, string key, object value)
            {
                string strValue;
                // A null value is stored as the text NULL rather than as a database null.
                if (value == null)
                    strValue = "NULL";
                else
                    strValue = value.ToString();

                _dbEngine.ExecuteProcedureNonQuery("SVR_Insert_Garbage", new SqlParameter("@strKey", prefix + "." + key), new SqlParameter("@strValue", strValue));

            }

            /// <summary>
            /// fileName must not be null, since it is lowercased first. Returns true when the name
            /// is judged to be shared with a level other than IDLevel.
            /// </summary>
            public bool IsAmbiguous(string fileName, int IDLevel)
            {
                fileName = fileName.ToLower();

                // Loading happens on the first call only. After a failed load _error stays set,
                // and Load is not retried.
                if (!_loaded && !_error)
                    Load();

                if (!_error)
                {
                    bool result = IsAmbiguousInt(fileName, IDLevel);

                    // When _checkEachFile is on, a negative answer from the cache is confirmed
                    // against the database, and any disagreement is logged. A positive answer is
                    // returned without that check.
                    if (_checkEachFile && !result)
                    {
                        result = getExistsPictureInAnotherLevel(_dbEngine, fileName, _pictField, IDLevel);
                        if (result)
                        {
                            WriteLog("LevelPictureAmbiguity check error: file " + fileName + " is ambiguit. IDLevel=" + IDLevel);
                        }

                    }

                    return result;
                }
                else
                {
                    // Fallback after a failed load: one EXISTS query per call.
                    bool result = getExistsPictureInAnotherLevel(_dbEngine, fileName, _pictField, IDLevel);

                    return result;
                }
            }

            public void WriteLog(string message)
            {
                _dbEngine.ExecuteProcedureNonQuery("spWriteLogMessage", new SqlParameter("@strMessage", message));

            }

            /// <summary>
            /// IDProduct receives the IDLevel passed by IsAmbiguous. Reading the full table changes
            /// it: each hit decrements the stored count, and the hit that brings it to zero answers
            /// false. Example: a name on three levels has count 3, so calls give 2 (true), 1 (true)
            /// and 0 (false); the third level asked about is treated as holding the name alone. A
            /// later call takes the count to -1 and returns true again.
            /// </summary>
            bool IsAmbiguousInt(string fileName, int IDProduct)
            {
                if (_allDuplicityCount == 0)
                    return false;

                if (_allFilesLoaded)
                {
                    bool result = _table.ContainsKey(fileName);

                    if (result)
                    {
                        int cnt = _table[fileName];
                        cnt--;
                        _table[fileName] = cnt;
                        if (cnt == 0)
                            result = false;
                    }

                    return result;
                }

                //only partial list is stored. we need find in it
                if (_table.ContainsKey(fileName[0].ToString()))
                {
                    // Example: for abc.jpg, both a and ab must be present before the database is
                    // queried, while a one-character name needs only its own key. A miss on either
                    // prefix means no shared name starts that way, so false is returned without a
                    // query.
                    if (fileName.Length == 1 || _table.ContainsKey(fileName.Substring(0, 2)))

                        return getExistsPictureInAnotherLevel(_dbEngine, fileName, _pictField, IDProduct);
                }

                return false;
            }

            /// <summary>
            /// Static check that skips the cache and always queries the database. The result of
            /// getPictField is used as the column name substituted into the query. Returns true
            /// when no other non-deleted level uses fileName.
            /// </summary>
            public static bool EnsureIsNotAmbiguous(DBEngine dbEngine, string fileName, BusinessCore.EnumProductPicture pictType, int IDLevel)
            {
                string pictField = getPictField(pictType);
                return !getExistsPictureInAnotherLevel(dbEngine, fileName, pictField, IDLevel);
            }

            static bool getExistsPictureInAnotherLevel(DBEngine dbEngine, string fileName, string pictField, int IDProduct)
            {
                // The Replace below rewrites the column name and also turns the parameter
                // @strPicture into @ plus pictField, which is why the SqlParameter is named that
                // way. The match is plain equality as the database compares it.
                string SQL = "select CASE WHEN EXISTS (Select * from Level INNER JOIN ISObject ON Level.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 \n"
                                + " WHERE Level.strPicture = @strPicture  and Level.intIDLevel != @intIDLevel) THEN 1 ELSE 0 END";

                object o = dbEngine.ExecuteScalar(CommandType.Text, SQL.Replace("strPicture", pictField),
                    new SqlParameter("@" + pictField, fileName), new SqlParameter("@intIDLevel", IDProduct));

                // A null scalar is treated as not found.
                if (o != null)
                {
                    int cnt = Convert.ToInt32(o);
                    return cnt == 1;

                }

                return false;
            }
        }


        #endregion //LevelPictureAmbiguity

        /// <summary>
        /// The values are distinct bits, so several modes can be combined into one value with
        /// bitwise OR; NONE is zero.
        /// </summary>
        public enum EnumMasterMode
        {
            NONE = 0,

            IGNORECONFLICTS = 1, //continue on conflict commands

            REMOVESERVERSETTING = 2, //remove server settings for specific setting items on subordinates (e.g. prices)

            CHANGEPROTECTION = 4, //can change protection of synchronize settings on ordinates

            OVERRIDEPROTECTION = 8, //change protection settings on ordinates

            ENCODING = 16, //objects protected against update may be deleted (the exchange's import)
        }

        /// <summary>
        /// Thumb and LargeImg are aliases with the same values as THUMBNAIL and PICTURE, so they
        /// compare equal to them.
        /// </summary>
        public enum EnumProductPicture
        {
            THUMBNAIL = 0,

            PICTURE = 1,

            THUMBNAILID = 2, //thumbnail saved in database

            PICTUREID = 3, //picture saved in database

            AUTOTHUMBNAIL = 4, //maker thumbnail and save in database

            AUTOPICTURE = 5, //maker picture and save in database

            Thumb = THUMBNAIL,

            LargeImg = PICTURE,
        }

        public enum CombinedPropertiesRecalculationPhaseEnum
        {
            NONE,
            INIT,
            FIRST,
            SECOND,
            LAST
        }

        public enum CombinedPropertiesRecalculationStatusEnum
        {
            UNKNOWN,
            SUCCESS,
            ALREADYFINISHED,
            DISABLEDSTART,
            DISABLEDREPEAT,
            TIMEOUT,
            ERROR,
            ABORT
        }

        /// <summary>
        /// Progress record for a recalculation run. Step values of -1 mean no step has started or
        /// finished, and Result stays false with Status UNKNOWN until they are set.
        /// </summary>
        public class CombinedPropertiesRecalculationResult
        {
            public bool Result = false;
            public int LastStartedStep = -1;
            public int LastFinishedStep = -1;
            public int CalculatedSteps = 0;
            public CombinedPropertiesRecalculationStatusEnum Status = CombinedPropertiesRecalculationStatusEnum.UNKNOWN;

            /// <summary>
            /// Renders all five fields on a single line.
            /// </summary>
            public override string ToString()
            {
                string adv = "Result: " + Result.ToString() + ", " +
                             "Status: " + Status.ToString() + ", " +
                             "LastStartedStep: " + LastStartedStep +  ", " +
                             "LastFinishedStep: " + LastFinishedStep + ", " +
                             "CalculatedSteps: " + CalculatedSteps.ToString();
                return adv;
            }
        }

    }

    public class TreeStructure
    {
        /// <summary>
        /// Builds the level maps first, then loads the guest discounts, then propagates them,
        /// because propagation walks _children from the root. Until Init runs, the discount map is
        /// empty and AreTreeDiscounts is false.
        /// </summary>
        public void Init(BusinessCore core)
        {
            // With MAX, a later discount of a type already present on a level replaces the
            // existing one only if its Value is higher. Otherwise the first discount added for
            // that type is kept.
            _useMaxSpDiscount = core.PriceModule.SpecialDiscountWay == Quaretix.InShop.Modules.PriceModule.EnumSpecialDiscountWay.MAX;
            _treeDiscounts = new TreeDiscounts(_useMaxSpDiscount);

            _root = core.GetLevelRoot().IDLevel;

            LevelCollection levels = new LevelCollectionForExchange(core, "AllLevels");
            levels.DynamicSql.ForCurrentLang = false;
            // A level listed twice keeps its first parent and is added once to its parent's child
            // set. The inner dictionary serves as a set, and its values are always true.
            for (int cnt = 0; cnt < levels.Count; cnt++)
            {
                Level level = levels[cnt];

                if (!_parents.ContainsKey(level.IDLevel))
                    _parents.Add(level.IDLevel, level.IDParentLevel);

                Dictionary<int, bool> children = null;
                if (_children.ContainsKey(level.IDParentLevel))
                {
                    children = _children[level.IDParentLevel];
                    if (!children.ContainsKey(level.IDLevel))
                        children.Add(level.IDLevel, true);
                }
                else
                {
                    children = new Dictionary<int, bool>();
                    children.Add(level.IDLevel, true);
                    _children.Add(level.IDParentLevel, children);
                }

            }


            // Guest user discounts are added before role discounts, so without the MAX rule the
            // user's discount wins when both give the same type on the same level.
            Account guestAccount = core.GetAccount("GUEST");
            var gdis = guestAccount.GetTreeDiscounts();
            for (int cnt = 0; cnt < gdis.Count; cnt++)
            {
                Discount gdi = gdis[cnt];
                // Discounts without a positive IDLevel are not tree discounts and are skipped.
                if (gdi.IDLevel > 0)
                {
                    _treeDiscounts.Add(gdi.IDLevel, new DiscountProxy(gdi, EnumRightHolderType.USER));
                }
            }
            _areTreeDiscounts = _treeDiscounts.Count > 0;


            var rdis = guestAccount.AccountRole.GetTreeDiscounts();
            for (int cnt = 0; cnt < rdis.Count; cnt++)
            {
                Discount rdi = rdis[cnt];
                if (rdi.IDLevel > 0)
                {
                    _treeDiscounts.Add(rdi.IDLevel, new DiscountProxy(rdi, EnumRightHolderType.GROUP));
                }
            }
            // Recomputed after the role discounts, so the flag covers both sources.
            _areTreeDiscounts = _treeDiscounts.Count > 0;

            if (_areTreeDiscounts)
            {
                LevelDiscounts parentDiscounts = null;
                // The root's own discounts, if any, seed the walk. If the root has none, children
                // inherit nothing until a level with its own discounts is reached.
                if (_treeDiscounts.ContainsKey(_root))
                    parentDiscounts = _treeDiscounts[_root];

                assignDiscountToChildren(_root, parentDiscounts);
            }
        }

        /// <summary>
        /// Depth-first walk over _children. A child with its own entry keeps only its own
        /// discounts, with no parent discounts merged in, and passes those on. A child without an
        /// entry gets a copy of parentDiscounts with NestingLevel raised by one. Example: a root
        /// discount at NestingLevel 0 reaches a child as 1 and a grandchild as 2. The parent links
        /// must form a tree, since a cycle would make the recursion run without end.
        /// </summary>
        void assignDiscountToChildren(int parentLevel, LevelDiscounts parentDiscounts) 
        {
            if (_children.ContainsKey(parentLevel))
            {
                Dictionary<int, bool> children = _children[parentLevel];
                foreach (int level in children.Keys)
                {
                    LevelDiscounts actualD = null;
                    if (_treeDiscounts.ContainsKey(level))
                    {
                        actualD = _treeDiscounts[level];
                    }
                    else
                    {
                        if (parentDiscounts != null)
                        {
                            actualD = new LevelDiscounts(parentDiscounts);
                            // AddOrUpdate builds a fresh LevelDiscounts for the level from the
                            // same proxy objects held in actualD, which is then passed on to the
                            // grandchildren.
                            _treeDiscounts.AddOrUpdate(level, actualD);
                        }
                    }
                    assignDiscountToChildren(level, actualD);
                }
            }

        }

        /// <summary>
        /// Returns null, not an empty list, for a level with neither own nor inherited discounts.
        /// Otherwise it builds one new Discount per discount type from the stored proxies.
        /// </summary>
        public List<Discount> getTreeDiscounts(BusinessCore core, int IDLevel)
        {
            if (_treeDiscounts.ContainsKey(IDLevel))
            {
                List<Discount> results = new List<Discount>();

                LevelDiscounts levelD = _treeDiscounts[IDLevel];
                foreach (EnumDiscountType type  in levelD.Keys)
                {
                    DiscountProxy discount = levelD[type];
                    Discount nw = new Discount(core, discount);
                    results.Add(nw);
                }

                return results;
            }
            else
                return null;
        }

        public bool AreTreeDiscounts
        {
            get { return _areTreeDiscounts; }
        }

        /// <summary>
        /// Holds at most one discount per discount type for a level.
        /// </summary>
        private class LevelDiscounts : Dictionary<EnumDiscountType, DiscountProxy>
        {
            public LevelDiscounts()
            {

            }

            /// <summary>
            /// Copies each proxy through the DiscountProxy copy constructor, so NestingLevel grows
            /// by one at each inherited step.
            /// </summary>
            public LevelDiscounts(LevelDiscounts parentDiscounts)
                : base()
            {
                foreach(EnumDiscountType type in parentDiscounts.Keys)
                {
                    DiscountProxy discount = new DiscountProxy(parentDiscounts[type]);
                    Add(type, discount);
                }

            }

            /// <summary>
            /// Example: the existing Value is 5 and the new one is 10. With useMaxDiscount the 10
            /// replaces it; without it the 5 stays. An equal or lower value never replaces the
            /// existing one.
            /// </summary>
            public void AddOrUpdate(DiscountProxy discount, bool useMaxDiscount)
            {
                EnumDiscountType discType = (EnumDiscountType)discount.DiscountType;
                if (ContainsKey(discType))
                {
                    DiscountProxy existed = this[discType];
                    if (useMaxDiscount && existed.Value < discount.Value)
                    {
                        this[discType] = discount;
                    }
                }
                else
                    Add(discType, discount);
            }
        }

        /// <summary>
        /// Maps level IDs to their per-type discounts and applies one MAX setting to every merge.
        /// </summary>
        private class TreeDiscounts : Dictionary<int, LevelDiscounts> 
        {
            bool _useMaxDiscount = false;

            public TreeDiscounts(bool useMaxDiscount)
            {
                _useMaxDiscount = useMaxDiscount;
            }

            /// <summary>
            /// Creates the level entry on first use; later discounts for that level merge through
            /// LevelDiscounts.AddOrUpdate. The inner Add(idLevel, levelD) resolves to the base
            /// dictionary Add, because levelD is a LevelDiscounts.
            /// </summary>
            public void Add(int idLevel, DiscountProxy discount)
            {
                LevelDiscounts levelD = null;
                if (ContainsKey(idLevel))
                {
                     levelD = this[idLevel];
                     levelD.AddOrUpdate(discount, _useMaxDiscount);
                }
                else
                {
                    levelD = new LevelDiscounts();
                    levelD.Add((EnumDiscountType)discount.DiscountType, discount);

                    Add(idLevel, levelD);
                }
            }

            /// <summary>
            /// Merges each proxy in discounts into the level, using the same rule as Add.
            /// </summary>
            public void AddOrUpdate(int idLevel, LevelDiscounts discounts)
            {
                foreach( EnumDiscountType type in discounts.Keys)
                {
                    Add(idLevel, discounts[type]);
                }
            }
        }


        private int _root;

        private bool _useMaxSpDiscount = false;
        private bool _areTreeDiscounts = false;
        /// <summary>
        /// Snapshot of a Discount's values plus whether it came from the user or the role.
        /// NestingLevel is 0 for a discount set on its own level and counts the inherited steps
        /// otherwise.
        /// </summary>
        public class DiscountProxy
        {
            public DiscountProxy(Discount source, EnumRightHolderType rightsHolderType)
            {
                this.IDDiscount = source.IDDiscount;
                this.DiscountType = source.DiscountType;
                this.Value = source.Value;
                this.ValueWithVat = source.ValueWithVat;
                this.IsAbsolute = source.IsAbsolute;
                this.ValidSince = source.ValidSince;
                this.ValidThru = source.ValidThru;
                this.IDLevel = source.IDLevel;
                this.IDISObject = source.IDISObject;
                this.RightsHolderType = rightsHolderType;
            }

            public DiscountProxy(DiscountProxy source)
            {
                this.IDDiscount = source.IDDiscount;
                this.DiscountType = source.DiscountType;
                this.Value = source.Value;
                this.ValueWithVat = source.ValueWithVat;
                this.IsAbsolute = source.IsAbsolute;
                this.ValidSince = source.ValidSince;
                this.ValidThru = source.ValidThru;
                this.IDLevel = source.IDLevel;
                this.IDISObject = source.IDISObject;
                this.NestingLevel = source.NestingLevel + 1;
                this.RightsHolderType = source.RightsHolderType;
            }

            public int NestingLevel
            {
                set;
                get;
            }

            public int IDDiscount
            {
                set;
                get;
            }

            public double Value
            {
                set;
                get;
            }

            public double ValueWithVat
            {
                set;
                get;
            }

            public bool IsAbsolute
            {
                set;
                get;
            }

            public DateTime ValidSince
            {
                set;
                get;
            }

            public DateTime ValidThru
            {
                set;
                get;
            }

            public int IDLevel
            {
                set;
                get;
            }

            public int IDISObject
            {
                set;
                get;
            }

            public short DiscountType
            {
                set;
                get;
            }

            public EnumRightHolderType RightsHolderType
            {
                set;
                get;
            }

            public override string ToString()
            {
                // Example output: 12 (1): <type>=5 % for USER.
                return IDLevel.ToString() + " (" + NestingLevel.ToString() + "): " + ((EnumDiscountType)DiscountType).ToString() + "=" + Value.ToString() + " % for " + RightsHolderType.ToString();
            }
        }

        /// <summary>
        /// Maps each child ID to its parent ID; the first parent seen is kept.
        /// </summary>
        Dictionary<int, int> _parents = new Dictionary<int, int>();
        /// <summary>
        /// Maps each parent ID to its set of child IDs; assignDiscountToChildren walks it.
        /// </summary>
        Dictionary<int, Dictionary<int, bool>> _children = new Dictionary<int, Dictionary<int, bool>>();

        /// <summary>
        /// Replaced in Init by an instance that uses the price module's MAX setting.
        /// </summary>
        TreeDiscounts _treeDiscounts = new TreeDiscounts(false);
    }

}
