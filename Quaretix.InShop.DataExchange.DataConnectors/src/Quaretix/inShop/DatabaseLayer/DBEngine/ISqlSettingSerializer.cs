using System;

namespace Quaretix.inShop.DatabaseLayer.DBEngine
{
    /// <summary>
    /// Turns a setting's value into the text SqlSettingsProvider stores, and back.
    /// </summary>
    public interface ISqlSettingSerializer
    {
        string Serialize(object sourceValue, Type sourceValueType, string propertyName);

        object Deserialize(object sourceValue, Type targetValueType, string propertyName);
    }
}
