using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// How long a processing reason lasts: a count of units (hours, days, months or years), as a
    /// processing reason kind stores it (DefaultExpiration, ExpirationUnit).
    /// </summary>
    public class Expiration
    {
        public int Value = 1;
        public EnumExpirationUnit Unit = EnumExpirationUnit.YEAR;

        public void Load(ProcessingReasonKind reasonKind)
        {
            if (reasonKind.DefaultExpiration > int.MinValue) Value = reasonKind.DefaultExpiration;
            if (reasonKind.ExpirationUnit != EnumExpirationUnit.UNKNOWN) Unit = reasonKind.ExpirationUnit;
        }

        public void Save(ProcessingReasonKind reasonKind)
        {
            reasonKind.DefaultExpiration = Value;
            reasonKind.ExpirationUnit = Unit;
        }

        public bool IsEqual(Expiration source)
        {
            return Value == source.Value && Unit == source.Unit;
        }
    }
}
