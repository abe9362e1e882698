using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public class SaveInfo
    {
        public string Property;
        public EnumSaveState SaveState;
        public object PrevValue = null;
        public SaveInfo() { }
        public SaveInfo(string property, EnumSaveState state, object prevValue)
        {
            this.Property = property;
            this.SaveState = state;
            this.PrevValue = prevValue;
        }
    }
    
    /// <summary>
    /// List of changed properties where each name appears once, compared case-insensitively in the
    /// current culture.
    /// </summary>
    public class SaveInfos : List<SaveInfo>
    {
        Dictionary<string, object> _uniqTable = new Dictionary<string, object>( StringComparer.CurrentCultureIgnoreCase );
        
        /// <summary>
        /// Both the list and the lookup are cleared so they stay in step.
        /// </summary>
        new public void Clear()
        {
            base.Clear();
            _uniqTable.Clear();
        }

        public void Add(string propName)
        {
            // Later adds for the same property are ignored, so the first recorded previous value
            // is kept.
            if (!_uniqTable.ContainsKey(propName))
            {
                //ADO.NET speaks about "original values". What does that mean? Original values represent
                //the values that are in the database or the actual value of the row before changes
                //are made.
                //To retreive the Original value of a row, you can use the Item(int32, DataRowVersion)
                //property with the DataRowVersion as Original.
                //When each row changes, it will have 3 values:
                //     - Original: the value from database when the row is retrieved.
                //     - Current: the actual value of the row.
                //     - Proposed: the changes that are made before the row changes are accepted.
                base.Add(new SaveInfo( propName, EnumSaveState.UPDATED, null));
                // Stores true, so GetPrevValue returns true for properties added without an
                // original value.
                _uniqTable.Add( propName, true );
            }
        }

        /// <summary>
        /// Overloaded method to vreate Instance of SaveInfo
        /// With this method we can specify the original value of the specified Proprty
        /// </summary>
        /// <param name="propName"> Property name </param>
        /// <param name="origValue"> Original value </param>
        /// 
        public void Add(string propName, object origValue)
        {
            if (!_uniqTable.ContainsKey(propName))
            {
                base.Add(new SaveInfo(propName, EnumSaveState.UPDATED, origValue));
                _uniqTable.Add(propName, origValue);
            }
        }

        /// <summary>
        /// Unknown properties return null, the same as one recorded with a null previous value.
        /// </summary>
        public object GetPrevValue(string propName)
        {
            object value;
            if (_uniqTable.TryGetValue(propName, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A duplicate item is dropped silently, keeping the first.
        /// </summary>
        new public void Add(SaveInfo item)
        {
            if (!_uniqTable.ContainsKey(item.Property))
            {
                base.Add(item);
                _uniqTable.Add(item.Property, item.PrevValue);
            }
        }
    }
}
