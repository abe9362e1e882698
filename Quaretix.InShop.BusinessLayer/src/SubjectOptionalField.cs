/*
 * Defines the named string values attached to a subject: an attribute record keyed by IDRow, a
 * business object that exposes it with a lazily loaded link back to its Subject, and a collection
 * with case-insensitive lookup by name. Subject.AddSubjectOptionalField creates new entries
 * through the internal constructor and setters, and Subject saves the collection after its own
 * attributes.
 */
using System;
using Quaretix.InShop.MicroCore;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// int.MinValue marks an ID that is not set yet, and the strings start empty rather than null.
    /// IDRow is the primary key that the base reads and writes through the two overrides.
    /// </summary>
    public class SubjectOptionalFieldAttributes : BaseAttributes
    {
        public int IDRow = int.MinValue;
        public string Name = String.Empty;
        public string Value = String.Empty;
        public int IDSubject = int.MinValue;

        public override int GetPrimaryKey()
        {
            return IDRow;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }
    }

    public class SubjectOptionalField : BaseBusinessObject
    {
        private SubjectOptionalFieldAttributes _Attributes = new SubjectOptionalFieldAttributes();
        #region Objects

        private Subject _Subject = null;

        #endregion

        #region Attributes
        public int IDRow
        {
            get
            {
                CheckAttributes("IDRow");
                return _Attributes.IDRow;
            }
        }
        /// <summary>
        /// Only code in this assembly can rename a field. Reads and writes go through
        /// CheckAttributes and SetAttrribute with the property name.
        /// </summary>
        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            internal set
            {
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");
            }
        }
        /// <summary>
        /// Marked as anonymizable, unlike Name, so the value can be cleared while the field name
        /// stays.
        /// </summary>
        [ExchangeAttrs(true)]
        [CanBeAnonymized(true)]
        public string Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute(ref _Attributes.Value, value, "Value");
            }
        }

        public int IDSubject
        {
            get
            {
                CheckAttributes("IDSubject");
                return _Attributes.IDSubject;
            }
        }
        #endregion

        public SubjectOptionalField(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
        {
        }

        public SubjectOptionalField(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Internal, so that new empty fields are created only from this assembly, as
        /// AddSubjectOptionalField does.
        /// </summary>
        internal SubjectOptionalField(BusinessCore inBusinessCore) : base(inBusinessCore)
        {
        }

        public SubjectOptionalField(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        public SubjectOptionalField(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        #region Objects

        /// <summary>
        /// Loads and caches the owner from IDSubject. Setting it copies the subject's IDSubject
        /// into the attribute, or int.MinValue for null.
        /// </summary>
        [ExchangeAttrs(true)]
        public Subject Subject
        {
            get { return _Subject = (Subject)GetPropertyValue("Subject", _Subject, IDSubject); }
            internal set
            {
                _Subject = (Subject)SetProperty(_Subject, value, ref _Attributes.IDSubject, (value != null) ? value.IDSubject : (int.MinValue));
            }
        }

        #endregion

        #region Settings
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #endregion

    }

    public class SubjectOptionalFieldCollection : BasicCollection
    {
        public SubjectOptionalField this[int index]
        {
            get
            {
                return (SubjectOptionalField)GetObject(index);
            }
        }

        public SubjectOptionalFieldCollection(BusinessCore inpBussinessCore, BasicCollection ParentCollection) : base(ParentCollection) { }
        public SubjectOptionalFieldCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner) { }

        #region singleObjectProperty

        /// <summary>
        /// Scans the fields in order and returns the first whose name matches case-insensitively,
        /// or null. Both names are lowercased with the current culture, and a null name throws
        /// NullReferenceException.
        /// </summary>
        public SubjectOptionalField FindField(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (name.ToLower().CompareTo(this[i].Name.ToLower()) == 0) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Returns string.Empty both when no name matches and when the matching field's value is
        /// empty, so callers cannot tell these apart. FindField can distinguish them.
        /// </summary>
        public string FindOptionalFieldValue(string key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name.ToLower() == key.ToLower())
                    return this[i].Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the position of the first case-insensitive name match, or -1 when there is none.
        /// The position is valid for this collection's indexer.
        /// </summary>
        public int IndexOfOptionalFieldValue(string key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name.ToLower() == key.ToLower())
                    return i;
            }
            return -1;
        }

        #endregion
    }
}
