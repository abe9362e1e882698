/*
 * Checks a business object against a named entry in the shared restriction table, whose value is
 * either "all" or a list of allowed unique IDs separated by commas or semicolons. The constructor
 * loads the table through the core's database engine if needed and reduces the entry to one of
 * three states: everything allowed, a list of upper-cased IDs, or demo mode. IsValid lets
 * subclasses choose which objects are checked through IsObjectEnabled, then matches the object's
 * UniqueID through IsAllowed. Validate turns a false result into an EDisabledByRestriction
 * exception naming the object.
 */
using System;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.BusinessLayer
{
    public abstract class ISObjectBaseValidator : IObjectValidator
    {
        private string _RestrictionName;
        private bool IsDemo;
        private bool _AllAllowed;
        private string[] _allowedItems;

        public ISObjectBaseValidator(BusinessCore core, string restrictionName)
        {
            _RestrictionName = restrictionName;
            // The restriction table is global and loaded on demand, so whichever validator is
            // constructed first triggers the database read.
            if (!Global.Restrictions.Loaded)
            {
                Global.Restrictions.LoadData(core.DBEngineMod);
            }
            if (!Global.Restrictions.IsDemo)
            {
                IsDemo = false;
                // A missing entry means no restriction. A null or empty value leaves _allowedItems
                // null, which IsAllowed also treats as allowed. The "all" test is case-sensitive,
                // and "abc;Def" becomes ["ABC","DEF"].
                if (Global.Restrictions.Table.ContainsKey(_RestrictionName))
                {
                    string values = Global.Restrictions.Table[_RestrictionName].Value as string;
                    if (values == "all")
                        _AllAllowed = true;
                    else
                        if (!string.IsNullOrEmpty(values))
                        _allowedItems = values.ToUpper().Split(',', ';');
                }
                else
                    _AllAllowed = true;
            }
            else
                IsDemo = true;
        }

        public virtual bool IsValid(BaseBusinessObject obj)
        {
            if (_AllAllowed)
                return true;
            // In demo mode the object passes, and so does any object that is not an ISObjectBase
            // or that IsObjectEnabled rejects.
            if (!IsDemo)
            {
                ISObjectBase bobj = obj as ISObjectBase;
                if (bobj != null)
                {
                    if (IsObjectEnabled(bobj))
                    {
                        return IsAllowed(bobj);
                    }
                }
            }
            return true;
        }

        protected virtual bool IsAllowed(ISObjectBase obj)
        {
            if (_AllAllowed)
                return true;
            if (_allowedItems != null)
            {
                // Both sides are upper-cased, so matching ignores letter case; the split entries
                // are not trimmed.
                int index = Array.IndexOf(_allowedItems, obj.UniqueID.ToUpper());
                return (index != -1);
            }
            return true;
        }

        protected virtual bool IsObjectEnabled(ISObjectBase obj)
        {
            return true;
        }

        public void Validate(BaseBusinessObject obj)
        {
            if (!IsValid(obj))
            {
                ISObjectBase bobj = obj as ISObjectBase;
                throw new Misc.Exceptions.EDisabledByRestriction($"Použití objektu {bobj.GetType().Name} je zakázáno restrikcemi. UID: '{bobj.UniqueID}', název: '{GetName(bobj)}'");
            }
        }
        protected virtual string GetName(ISObjectBase obj)
        {
            // Tries Name, TextID, Code and TextCode in turn and takes the first non-empty string.
            // If all four are empty, the result is null or empty.
            string name =  obj.GetValue("Name") as string;
            if (string.IsNullOrEmpty(name))
                name = obj.GetValue("TextID") as string;
            if (string.IsNullOrEmpty(name))
                name = obj.GetValue("Code") as string;
            if (string.IsNullOrEmpty(name))
                name = obj.GetValue("TextCode") as string;
            return name;
        }
    }

}
