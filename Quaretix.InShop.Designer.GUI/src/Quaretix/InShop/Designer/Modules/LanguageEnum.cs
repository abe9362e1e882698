namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Numbered texts of the delivery method editor (LanguageManager.GetString(int)).
    /// The numbered texts are not in the tree: the ids here name no text (GetString of any of
    /// them gives "", as for every numbered id), they only keep the callers apart.
    /// </summary>
    public static class LanguageEnum
    {
        public const int DefaultPostageForCountries = -1200;
        public const int DefaultPostageForIntervals = -1201;
        public const int IntervalsBy = -1202;
        public const int ItemsCountCurrency = -1203;
        public const int PackageTypeCurrency = -1204;
        public const int PackingIntervalsBy = -1205;
        public const int RemoveLanguageCaption = -1206;
        public const int RemoveLanguageText = -1207;
        public const int Unknown = -1208;
    }
}
