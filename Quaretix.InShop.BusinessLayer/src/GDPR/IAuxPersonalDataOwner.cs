namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// An owner that also has auxiliary personal data (e.g. a different delivery person).
    /// </summary>
    public interface IAuxPersonalDataOwner
    {
        PersonalDataHolder AuxPersonalDataHolder { get; }
    }
}
