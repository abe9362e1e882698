/*
 * Typed collection of PropertyTextValue objects with searches by text and by UniqueID. When the
 * core runs with ForExchange and object caching enabled, text lookups use a dictionary from text
 * to index, built on first use and extended by Add; otherwise they scan the list. The derived
 * collection adds only constructors.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer {

  public class PropertyTextValueCollection : BasicCollection {

    protected PropertyTextValueCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
    {
    
    }

    public PropertyTextValueCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name)
    {
    
    }
    

    internal PropertyTextValueCollection(BasicCollection ParentCollection) : base(ParentCollection)
    {
    }



    public PropertyTextValue this[int index]
    {
      get
      {
        return (PropertyTextValue)GetObject(index);
      }
    }

    /// <summary>
    /// Vyhleda podle hodnoty neciteatlne.
    /// </summary>
    /// <param name="Value"></param>
    /// <returns>null pokud neexistuje/not found</returns>
    public PropertyTextValue FindByTextValue( string Value )
    {
      // The dictionary is built lazily and stays null when no property ID is known. In that case
      // this call and every later one try to build it again and fall back to the scan.
      if (_BusinessCore.ForExchange && _BusinessCore.ISObjectCachingEnabled)
      {
        if (_tableByValue == null)
          _tableByValue = getTableByValue();

        if (_tableByValue != null)
        {
          // Null is looked up as the empty string, which is how the dictionary stores values
          // without text.
          if (Value == null)
            Value = string.Empty;

          if (_tableByValue.ContainsKey(Value))
            return this[_tableByValue[Value]];
          else
            return null;
        }
      }

      for ( int i = 0; i < Count; i ++ )
      {
        // The scan compares case-insensitively and returns the first match, or null when there is
        // none.
        if ( String.Compare( Value, this[i].Value, true ) == 0 )
        {
          return this[i];
        }
      } 

      return null;
    }

    private Dictionary<string, int> _tableByValue;

    #region IList Members
    public override void Add(BaseBusinessObject item, bool checkValidity)
    {
      base.Add (item, checkValidity);
      
      // Keeps the dictionary in step: the new item's index is recorded as Count-1, and only when
      // its text is not null and not already present, so the earliest item with a given text keeps
      // the entry.
      if (_BusinessCore.ForExchange && _BusinessCore.ISObjectCachingEnabled)
      {
        if (_tableByValue == null)
          _tableByValue = getTableByValue();

        if (_tableByValue != null)
        {
          PropertyTextValue pTV = (PropertyTextValue)item;
          if (pTV.Value != null && !_tableByValue.ContainsKey(pTV.Value))
            _tableByValue.Add(pTV.Value, Count-1);
        }
      }
    }

    private Dictionary<string, int> getTableByValue()
    {
      int idProperty = getIDProperty();
      if (idProperty > 0)
      {
        return loadPropertyTextTableByValue();
      }
      else
        return null;
    }

    private int getIDProperty()
    {
      // The property ID comes from a Property parent, else from the first item; 0 means unknown
      // and suppresses the dictionary.
      if (ParentObject != null && ParentObject is Property)
        return ParentObject.PrimaryKey;
      else if (Count > 0)
        return this[0].IDProperty;
      return 0;
    }

    private Dictionary<string, int> loadPropertyTextTableByValue()
    {
      // Keys compare case-insensitively under the current culture; for example, "Red" at index 0
      // and "RED" at index 3 leave one key pointing to 0.
      Dictionary<string, int> r = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
      for (int i = 0; i < Count; i++)
      {
        PropertyTextValue obj = this[i];
        string value = "";
        if (obj.Value != null)
          value = obj.Value;
        if (!r.ContainsKey(value))
          r.Add(value, i);
      }

      return r;
    }

    #endregion

    /// <summary>
    /// vyhleda text z UniqueID
    /// </summary>
    /// <param name="UniqueID"></param>
    /// <returns></returns>
    public PropertyTextValue FindByUniqueID(string UniqueID)
    {
      // Case-insensitive linear scan; returns the first match, or null when there is none.
      for (int i = 0; i < Count; i++)
      {
        if (String.Compare(UniqueID, this[i].UniqueID, true) == 0)
        {
          return this[i];
        }
      }

      return null;
    }
  }

  public class PropertyTextValueForPropertyCollection : PropertyTextValueCollection
  {
    public PropertyTextValueForPropertyCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
    {
    }

    public PropertyTextValueForPropertyCollection(BasicCollection ParentCollection) : base(ParentCollection)
    {
    }
  }

}
