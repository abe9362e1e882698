using System;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// One column of a business object's table, bound to a field of its Attributes class.
    /// </summary>
    public class MappedColumn
    {
        private string _Name = string.Empty;
        private string _Property = string.Empty;

        /// <summary>
        /// Column name, by default the type prefix and the field name (intIDCountry).
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value ?? string.Empty;
                LName = _Name.ToLower();
            }
        }

        public string LName { get; private set; } = string.Empty;

        /// <summary>
        /// Name of the Attributes field the column holds.
        /// </summary>
        public string Property
        {
            get { return _Property; }
            set
            {
                _Property = value ?? string.Empty;
                LProperty = _Property.ToLower();
            }
        }

        public string LProperty { get; private set; } = string.Empty;

        /// <summary>
        /// Type of the Attributes field.
        /// </summary>
        public Type FieldType { get; set; }

        /// <summary>
        /// The key the database generates: left out of INSERT, used in WHERE of UPDATE and DELETE.
        /// </summary>
        public bool IsIdentity { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsForeignKey
        {
            get { return AssocPropertyByForeignKey != string.Empty; }
        }

        public bool IsNullableKey { get; set; }

        public bool InsertEnabled { get; set; } = true;

        public bool UpdateEnabled { get; set; } = true;

        public bool Required { get; set; }

        public bool IsOptional { get; set; }

        /// <summary>
        /// Table of the object a key column points to; empty when none.
        /// </summary>
        public string AssociateTable { get; set; } = string.Empty;

        /// <summary>
        /// Property of the business object that holds the object this foreign key points to; empty when none.
        /// </summary>
        public string AssocPropertyByForeignKey { get; set; } = string.Empty;

        public string AssocPropertyISObjectType { get; set; }

        /// <summary>
        /// The associated object may be saved after this one (the two refer to each other).
        /// </summary>
        public bool MutualReference { get; set; }
    }
}
