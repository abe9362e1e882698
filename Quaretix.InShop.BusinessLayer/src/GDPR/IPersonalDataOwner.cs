namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// An object (account, order) whose personal data are held by a PersonalDataHolder; it is told
    /// when one of its processing reasons finishes.
    /// </summary>
    public interface IPersonalDataOwner
    {
        PersonalDataHolder PersonalDataHolder { get; }
        void FinishedProcessingReason(AssignedProcessingReason assignedReason);
    }
}
