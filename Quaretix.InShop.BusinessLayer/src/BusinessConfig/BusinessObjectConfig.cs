/*
 * BusinessObjectConfig turns an object's XML element and its Attributes class into the column,
 * identity and procedure lists the data layer reads. The constructor works in a fixed order, and
 * each step relies on the ones before it. It takes columns from the Attributes fields, applies the
 * XML Column overrides, builds the lower-case index and sets the identity. It then guesses
 * foreign-key links, reads the XML procedures, and last generates SQL for each standard procedure
 * type still missing. After construction, the Find and Get methods answer lookups from these
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Config of one business object: its table, columns, identity and procedures. By default the columns are
    /// the public fields of the object's Attributes class named by type prefix (intIDCountry, strTextCode), the
    /// table is the class name, the identity is the field GetPrimaryKey() reads, and query, Read, CreateObject,
    /// UpdateObject, delete (and read_by_guid with a guid column) run SQL generated from these.
    /// </summary>
    public class BusinessObjectConfig : ObjectBaseConfig
    {
        /// <summary>
        /// Holds the columns in Attributes field order, followed by the columns that only the XML
        /// names.
        /// </summary>
        private List<MappedColumn> _MappedColumns = new List<MappedColumn>();
        /// <summary>
        /// Index by lower-case property name, used by FindLowercaseColumn. It is filled once in the
        /// constructor, after all columns exist.
        /// </summary>
        private Dictionary<string, MappedColumn> _ByLProperty = new Dictionary<string, MappedColumn>();
        private List<SimpleProcedure> _Procedures = new List<SimpleProcedure>();
        /// <summary>
        /// The configured property name of the parent-key column. It is resolved to a column only
        /// when GetTreeParent is called.
        /// </summary>
        private string _TreeParent;

        public BusinessObjectConfig(XmlElement element, Type itemType, Type attributesType)
        {
            Name = element.GetAttribute("name");
            ItemType = itemType.FullName;
            Assembly = itemType.Assembly.FullName;
            // Without a table setting, the item class's short name is used, not its full name.
            SqlTable = ConfigXml.Text(element, "table", itemType.Name);
            IsProductData = ConfigXml.Bool(element, "productData", false);
            IsDataProtection = ConfigXml.Bool(element, "dataProtection", false);
            UsesDataEncryption = ConfigXml.Bool(element, "encrypted", false);
            // Objects are updateable unless the config says otherwise. The other flags are read
            // with false as their default.
            IsUpdateable = ConfigXml.Bool(element, "updateable", true);
            _TreeParent = ConfigXml.Text(element, "treeParent");

            if (attributesType != null)
            {
                // A field IDCountry of type int becomes column intIDCountry, with Property
                // IDCountry. A null attributesType leaves only the XML columns.
                foreach (FieldInfo field in attributesType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    MappedColumn column = new MappedColumn();
                    column.Property = field.Name;
                    column.FieldType = field.FieldType;
                    column.Name = GetColumnPrefix(field.FieldType) + field.Name;
                    _MappedColumns.Add(column);
                }
            }
            // An XML column changes the generated column with the same property or adds a new one,
            // so it can rename or adjust any field's column.
            foreach (XmlElement c in element.GetElementsByTagName("Column"))
                ReadColumn(c);
            // Built after the XML columns so that those are found too. If two columns share a
            // lower-case property, the later one stays in the index.
            foreach (MappedColumn column in _MappedColumns)
                _ByLProperty[column.LProperty] = column;

            // An explicit identity setting wins; otherwise the field is found by probing the
            // Attributes class. A name with no matching column marks nothing, and the object then
            // gets no generated SQL that filters on the key.
            string identity = ConfigXml.Text(element, "identity") ?? FindIdentityField(attributesType);
            if (identity != null)
            {
                MappedColumn id = FindColumn(identity);
                if (id != null)
                {
                    // The identity also counts as a primary key and is kept out of the generated
                    // INSERT and UPDATE column lists.
                    id.IsIdentity = true;
                    id.IsPrimaryKey = true;
                    id.InsertEnabled = false;
                    id.UpdateEnabled = false;
                }
            }
            foreach (MappedColumn column in _MappedColumns)
            {
                // Only integer ID columns that are not the identity and not yet linked are
                // guessed, so XML assoc settings are kept.
                if (!column.IsIdentity && column.AssocPropertyByForeignKey == string.Empty && column.LProperty.StartsWith("id")
                    && (column.FieldType == typeof(int) || column.FieldType == typeof(long)))
                {
                    // IDCurrency holds the key of the Currency property's object.
                    foreach (PropertyInfo assoc in itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        // Substring(2) drops the leading two letters of the field name. The
                        // remainder must name a public property of a business-object type,
                        // ignoring case, and the first such property wins.
                        if (string.Equals(assoc.Name, column.Property.Substring(2), StringComparison.OrdinalIgnoreCase) && typeof(BaseBusinessObject).IsAssignableFrom(assoc.PropertyType))
                        {
                            column.AssocPropertyByForeignKey = assoc.Name;
                            break;
                        }
                    }
                }
            }

            foreach (XmlElement p in element.GetElementsByTagName("Procedure"))
            {
                SimpleProcedure procedure = new SimpleProcedure();
                procedure.Type = p.GetAttribute("type");
                procedure.Ident = p.HasAttribute("ident") ? p.GetAttribute("ident") : null;
                // The SQL comes from the sql setting, or else from the element's trimmed text.
                procedure.SqlName = ConfigXml.Text(p, "sql") ?? p.InnerText.Trim();
                procedure.UsesDataEncryption = ConfigXml.Bool(p, "encrypted", false);
                foreach (XmlElement t in p.GetElementsByTagName("Table"))
                    procedure.MappedTables.Add(new MappedTable(ConfigXml.Text(t, "property", "this"), t.GetAttribute("prefix"), t.GetAttribute("object")));
                // A procedure without Table elements maps its rows onto this object.
                if (procedure.MappedTables.Count == 0)
                    procedure.MappedTables.Add(new MappedTable("this", string.Empty, Name));
                _Procedures.Add(procedure);
            }
            // Only types with no general procedure get generated SQL. A procedure with an ident
            // does not count, because FindProcedureByType(type) only returns one without an ident.
            foreach (string type in new string[] { "query", "Read", "CreateObject", "UpdateObject", "delete", "read_by_guid" })
            {
                if (FindProcedureByType(type) == null)
                {
                    string sql = GetGeneratedSql(type);
                    // Types whose SQL cannot be built get no procedure, for example read_by_guid
                    // without a Guid column.
                    if (sql != null)
                    {
                        SimpleProcedure procedure = new SimpleProcedure();
                        procedure.Type = type;
                        procedure.SqlName = sql;
                        procedure.MappedTables.Add(new MappedTable("this", string.Empty, Name));
                        _Procedures.Add(procedure);
                    }
                }
            }
        }

        public string SqlTable { get; private set; }

        public List<MappedColumn> MappedColumns
        {
            get { return _MappedColumns; }
        }

        public bool IsProductData { get; private set; }

        public bool IsDataProtection { get; private set; }

        public bool UsesDataEncryption { get; private set; }

        public bool IsUpdateable { get; private set; }

        public bool HasForeignKeys
        {
            // True when any column reports IsForeignKey.
            get { return _MappedColumns.Exists(c => c.IsForeignKey); }
        }

        public override MappedColumn GetIdentity()
        {
            // Returns the first column marked as identity, or null.
            return _MappedColumns.Find(c => c.IsIdentity);
        }

        public string GetIdentityName()
        {
            MappedColumn identity = GetIdentity();
            return identity == null ? null : identity.Name;
        }

        public string GetIdentityNameLower()
        {
            MappedColumn identity = GetIdentity();
            return identity == null ? null : identity.LName;
        }

        /// <summary>
        /// Column of the Attributes field (any case); null when none.
        /// </summary>
        public MappedColumn FindColumn(string property)
        {
            // Lower-casing here matches the keys of _ByLProperty, which come from LProperty.
            return FindLowercaseColumn(property.ToLower());
        }

        /// <summary>
        /// Column of the Attributes field given in lower case; null when none.
        /// </summary>
        public MappedColumn FindLowercaseColumn(string lProperty)
        {
            MappedColumn column;
            _ByLProperty.TryGetValue(lProperty, out column);
            return column;
        }

        public MappedColumn FindColumnByAssocProperty(string property)
        {
            // Returns the first column whose AssocPropertyByForeignKey names the property,
            // ignoring case.
            return _MappedColumns.Find(c => string.Equals(c.AssocPropertyByForeignKey, property, StringComparison.OrdinalIgnoreCase));
        }

        public bool AsspocPropertyIsPrimaryKey(string property)
        {
            MappedColumn column = FindColumnByAssocProperty(property);
            // Also false when no column links the property.
            return column != null && column.IsPrimaryKey;
        }

        public MappedColumn[] GetPrimaryKeys()
        {
            // Returns every primary key in column order, the identity included; the array is empty
            // when there are none.
            return _MappedColumns.FindAll(c => c.IsPrimaryKey).ToArray();
        }

        public string GetGuidColumnName()
        {
            // Returns the first column whose field type is exactly Guid. Its name also serves as
            // the parameter name in the generated read_by_guid SQL.
            MappedColumn column = _MappedColumns.Find(c => c.FieldType == typeof(Guid));
            return column == null ? null : column.Name;
        }

        /// <summary>
        /// Column holding the parent's key in a tree of these objects (the config's treeParent); null when none.
        /// </summary>
        public MappedColumn GetTreeParent()
        {
            // Null when no treeParent is configured or when it names no column.
            return _TreeParent == null ? null : FindColumn(_TreeParent);
        }

        public SimpleProcedure FindProcedureByType(string type)
        {
            return FindProcedureByType(type, null);
        }

        /// <summary>
        /// The procedure of the type for the given qualifier (e.g. a blob field), else the type's procedure
        /// without one; null when the config has none.
        /// </summary>
        public SimpleProcedure FindProcedureByType(string type, string ident)
        {
            // Type is matched ignoring case. Given procedures Read and Read/Picture: asking for
            // Read with Picture returns the second; asking with another ident or none returns the
            // first. An ident match returns at once, even when it comes after a general one.
            SimpleProcedure general = null;
            foreach (SimpleProcedure procedure in _Procedures)
            {
                if (!string.Equals(procedure.Type, type, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (ident != null && string.Equals(procedure.Ident, ident, StringComparison.OrdinalIgnoreCase))
                    return procedure;
                if (procedure.Ident == null && general == null)
                    general = procedure;
            }
            return general;
        }

        private void ReadColumn(XmlElement c)
        {
            string property = c.GetAttribute("property");
            // Matching is by Property ignoring case, so a Column element can refer to a field
            // written in any case.
            MappedColumn column = _MappedColumns.Find(m => string.Equals(m.Property, property, StringComparison.OrdinalIgnoreCase));
            if (column == null)
            {
                column = new MappedColumn();
                column.Property = property;
                _MappedColumns.Add(column);
            }
            // Each setting replaces the current value only when it is present in the element.
            // Absent settings keep the values derived from the field.
            column.Name = ConfigXml.Text(c, "name", column.Name);
            column.IsPrimaryKey = ConfigXml.Bool(c, "primaryKey", column.IsPrimaryKey);
            column.IsNullableKey = ConfigXml.Bool(c, "nullable", column.IsNullableKey);
            column.InsertEnabled = ConfigXml.Bool(c, "insert", column.InsertEnabled);
            column.UpdateEnabled = ConfigXml.Bool(c, "update", column.UpdateEnabled);
            column.Required = ConfigXml.Bool(c, "required", column.Required);
            column.IsOptional = ConfigXml.Bool(c, "optional", column.IsOptional);
            column.MutualReference = ConfigXml.Bool(c, "mutual", column.MutualReference);
            column.AssociateTable = ConfigXml.Text(c, "assocTable") ?? column.AssociateTable;
            column.AssocPropertyByForeignKey = ConfigXml.Text(c, "assoc") ?? column.AssocPropertyByForeignKey;
            column.AssocPropertyISObjectType = ConfigXml.Text(c, "assocType") ?? column.AssocPropertyISObjectType;
        }

        /// <summary>
        /// Column name prefix of a field type: int, big, str, bit, num, dat, guid, blob.
        /// </summary>
        internal static string GetColumnPrefix(Type type)
        {
            // A nullable type takes the prefix of its underlying type, so int? gives int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Checked before the type code, because byte[] has TypeCode Object.
            if (type == typeof(byte[]))
                return "blob";
            // An enum gets int whatever its underlying type is.
            if (type.IsEnum)
                return "int";
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return "bit";
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                    return "int";
                case TypeCode.Int64:
                // UInt32 does not fit a signed int, so it gets big, like Int64.
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return "big";
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return "num";
                case TypeCode.DateTime:
                    return "dat";
            }
            // Everything else gets str, including char and string; only Guid gets guid.
            return type == typeof(Guid) ? "guid" : "str";
        }

        /// <summary>
        /// The field GetPrimaryKey() reads: each integer field gets its own value, and the key read back
        /// names the field. Null when the Attributes class can't be made or doesn't say.
        /// </summary>
        private static string FindIdentityField(Type attributesType)
        {
            // Example: fields IDCountry (int), TextCode (string) and IDRegion (int) get
            // IDCountry=1000 and IDRegion=1002. If the key comes back as 1002, index 2 names
            // IDRegion. Non-integer fields keep their place in the index but receive no value.
            if (attributesType == null || attributesType.IsAbstract)
                return null;
            try
            {
                BaseAttributes attributes = (BaseAttributes)Activator.CreateInstance(attributesType);
                FieldInfo[] fields = attributesType.GetFields(BindingFlags.Public | BindingFlags.Instance);
                for (int i = 0; i < fields.Length; i++)
                {
                    Type t = fields[i].FieldType;
                    if (t == typeof(int) || t == typeof(long) || t == typeof(short))
                        fields[i].SetValue(attributes, Convert.ChangeType(1000 + i, t));
                }
                // IsLongPrimaryKey decides which of the two key getters is asked.
                long key = attributes.IsLongPrimaryKey ? attributes.GetLongPrimaryKey() : attributes.GetPrimaryKey();
                int index = (int)key - 1000;
                // A key outside 1000 to 1000 plus the field count gives null.
                return index >= 0 && index < fields.Length ? fields[index].Name : null;
            }
            catch (Exception)
            {
                // Any failure means no identity is found, such as a missing parameterless
                // constructor or a key getter that throws.
                return null;
            }
        }

        private string GetGeneratedSql(string type)
        {
            MappedColumn identity = GetIdentity();
            string where = identity == null ? null : " WHERE " + identity.Name + "=@" + identity.Name;
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            switch (type)
            {
                case "query":
                case "Read":
                    // Without an identity there is no key to filter on, so there is no SQL.
                    return where == null ? null : "SELECT * FROM " + SqlTable + where;
                case "delete":
                    return where == null ? null : "DELETE FROM " + SqlTable + where;
                case "read_by_guid":
                    string guid = GetGuidColumnName();
                    return guid == null ? null : "SELECT * FROM " + SqlTable + " WHERE " + guid + "=@" + guid;
                case "CreateObject":
                    // Columns go in MappedColumns order, which keeps the names and parameters
                    // aligned.
                    foreach (MappedColumn c in _MappedColumns)
                    {
                        if (c.InsertEnabled && !c.IsIdentity)
                        {
                            names.Add(c.Name);
                            values.Add("@" + c.Name);
                        }
                    }
                    // With no insertable columns, the row is inserted with DEFAULT VALUES. The
                    // RETURNING clause that names the identity makes the insert hand back the new
                    // key.
                    return "INSERT INTO " + SqlTable + (names.Count == 0 ? " DEFAULT VALUES" : " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", values) + ")")
                        + (identity == null ? string.Empty : " RETURNING " + identity.Name);
                case "UpdateObject":
                    foreach (MappedColumn c in _MappedColumns)
                    {
                        if (c.UpdateEnabled && !c.IsIdentity)
                            names.Add(c.Name + "=@" + c.Name);
                    }
                    // Null when there is no key or nothing to set; the object then gets no update
                    // procedure.
                    return where == null || names.Count == 0 ? null : "UPDATE " + SqlTable + " SET " + string.Join(", ", names) + where;
            }
            // Unknown types give no SQL.
            return null;
        }
    }
}
