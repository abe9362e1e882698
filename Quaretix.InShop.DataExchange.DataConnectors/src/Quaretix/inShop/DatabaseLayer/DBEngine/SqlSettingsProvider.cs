using System;
using System.Collections.Specialized;
using System.Configuration;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.inShop.DatabaseLayer.DBEngine
{
    /// <summary>
    /// Keeps a settings class's values (ApplicationSettingsBase) in the shop's database, in the
    /// Designer's settings (SQLConfig, table DesignerConfig): the section is the class's settings
    /// group (GetSectionName), the key the property's name or its SqlSetting name, the value its
    /// text (through the SqlSetting's serializer, if it names one). A value never stored reads as
    /// the setting's default. The connector managers hand it the Designer's SQLConfig.
    /// </summary>
    public class SqlSettingsProvider : SettingsProvider
    {
        /// <summary>
        /// The Designer's settings the values are kept in.
        /// </summary>
        public static SQLConfig SQLConfig { get; set; }

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(string.IsNullOrEmpty(name) ? GetType().Name : name, config);
        }

        /// <summary>
        /// The section of the settings: their group.
        /// </summary>
        public virtual string GetSectionName(SettingsContext context)
        {
            return context["GroupName"].ToString();
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            string section = Section(context);
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(property);
                SqlSettingAttribute setting = property.Attributes[typeof(SqlSettingAttribute)] as SqlSettingAttribute;
                object stored = SQLConfig == null ? null : SQLConfig.ReadValue(section, Key(property, setting));
                if (stored != null)
                {
                    if (setting != null && setting.SerializerType != null)
                        value.PropertyValue = Serializer(setting).Deserialize(stored, property.PropertyType, property.Name);
                    else
                        value.SerializedValue = stored;
                    value.IsDirty = false;
                }
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            string section = Section(context);
            foreach (SettingsPropertyValue value in collection)
            {
                SqlSettingAttribute setting = value.Property.Attributes[typeof(SqlSettingAttribute)] as SqlSettingAttribute;
                object text = setting != null && setting.SerializerType != null
                    ? Serializer(setting).Serialize(value.PropertyValue, value.Property.PropertyType, value.Name)
                    : value.SerializedValue;
                SQLConfig.WriteValue(section, Key(value.Property, setting), text);
            }
            SQLConfig.ApplyChanges();
        }

        /// <summary>
        /// The group is the one the class's SettingsGroupName names (Mono's settings base gives
        /// the class's name in its place).
        /// </summary>
        private string Section(SettingsContext context)
        {
            Type type = context["SettingsClassType"] as Type;
            if (type != null)
            {
                object[] group = type.GetCustomAttributes(typeof(SettingsGroupNameAttribute), true);
                if (group.Length > 0) context["GroupName"] = ((SettingsGroupNameAttribute)group[0]).GroupName;
            }
            return GetSectionName(context);
        }

        private static string Key(SettingsProperty property, SqlSettingAttribute setting)
        {
            return setting != null && !string.IsNullOrEmpty(setting.Name) ? setting.Name : property.Name;
        }

        private static ISqlSettingSerializer Serializer(SqlSettingAttribute setting)
        {
            return (ISqlSettingSerializer)Activator.CreateInstance(setting.SerializerType);
        }
    }
}
