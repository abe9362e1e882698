using System;

namespace Quaretix.inShop.DatabaseLayer.DBEngine
{
    /// <summary>
    /// The key a setting is stored under by SqlSettingsProvider (instead of the property's name),
    /// and the ISqlSettingSerializer of its value, if any.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SqlSettingAttribute : Attribute
    {
        public SqlSettingAttribute(string name) : this(name, null) { }

        public SqlSettingAttribute(string name, Type serializerType)
        {
            Name = name;
            SerializerType = serializerType;
        }

        public string Name { get; private set; }

        public Type SerializerType { get; private set; }
    }
}
