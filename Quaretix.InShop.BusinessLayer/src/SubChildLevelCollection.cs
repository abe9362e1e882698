/*
 * Loads one set of levels and answers child lookups from memory. On the first GetChildLevels call,
 * fillTable groups every loaded level into a manually filled LevelCollection per IDParentLevel.
 * Each call then returns the group keyed by the requested level's IDLevel.
 * LevelCollection.GetChildLevels keeps one instance per parameter key and delegates to it.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    public class SubChildLevelCollection : LevelCollection 
    {
        /// <summary>
        /// Built only by fillTable when still null, so it reflects the items present at the first
        /// lookup.
        /// </summary>
        Dictionary<int, LevelCollection> _table;

        public SubChildLevelCollection(BusinessCore core, string name, Level parentLevel) : base(core, name, parentLevel) { }
        public SubChildLevelCollection(BasicCollection parentCollection) : base(parentCollection) { }

        void fillTable() {
            _table = new Dictionary<int, LevelCollection>();
            // Keeps load order within each group. For example, rows with parents 3, 3 and 7 give
            // {3: [a, b], 7: [c]}.
            for(int i = 0; i < Count; i++) {
                Level child = this[i];
                LevelCollection childChildren = null;

                if (_table.ContainsKey(child.IDParentLevel))
                    childChildren = _table[child.IDParentLevel];
                else {
                    childChildren = new LevelCollection(this.BusinessCore, "ChildLevels", child.ParentLevel);
                    _table.Add(child.IDParentLevel, childChildren);
                    childChildren.ManuallyFilled = true;
                }
                
                childChildren.Add(child);
            }
        }

        /// <summary>
        /// Vrati uroven vsech podrizenych skupin zadane kategorii z mensi pametove/ v rychlejsim pristupu sady.
        /// </summary>
        /// <param name="level">Zadana skupina kategorii.</param>
        /// <returns>LevelCollection vsech prima bydlici v zadane skupine.</returns>
        internal override LevelCollection GetChildLevels(Level level) {
            if (_table == null)
                fillTable();
            if (_table.ContainsKey(level.IDLevel) )
                return _table[level.IDLevel];
            else {
                // A level with no loaded children gets a new empty, manually filled collection on
                // every call; it is not stored in the table.
                LevelCollection result = new LevelCollection(_BusinessCore, "EmptyChildLevels", level);
                result.ManuallyFilled = true;
                return result;
            }
        }


    }
}
