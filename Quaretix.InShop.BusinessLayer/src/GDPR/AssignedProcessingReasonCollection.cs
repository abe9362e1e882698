/*
 * Holds a list of AssignedProcessingReason objects and can be filtered to reasons that require
 * consent. It also answers whether any held reason's kind has one of a given set of
 * auto-assignment values. The three subclasses add no behaviour. Each only fixes the owner type
 * passed to the base constructor: a PersonalDataHolder, an Account or an Order.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    [ClassDBTableAttribute("")]
    public class AssignedProcessingReasonCollection : BasicCollection
    {
        #region Construction & Destruction

        public AssignedProcessingReasonCollection(BusinessCore core, string Name) : base(core, Name){}
        
        public AssignedProcessingReasonCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner){}

        public AssignedProcessingReasonCollection(BasicCollection inParentCollection) : base(inParentCollection){}
       
        #endregion Construction & Destruction


        /// <summary>
        /// Reads and writes the boolean filter condition stored in the base collection under the
        /// key "ConsentRequired".
        /// </summary>
        public bool OnlyConsentRequired
        {
            get => getBoolFilterCondition("ConsentRequired");
            set => setBoolFilterCondition("ConsentRequired", value);
        }

        /// <summary>
        /// Check if collection has reason with given autoAssignment property
        /// </summary>
        public bool HasAutoAssignmentReasons(EnumAutoAssignment[] autoAssignments)
        {
            // Scans the loaded items in order and stops at the first match. An empty collection or
            // an empty array gives false. A null array makes Array.IndexOf throw
            // ArgumentNullException.
            for (int i = 0; i < Count; i++)
            {
                var reason = this[i];
                EnumAutoAssignment autoAssignment = reason.Kind.AutoAssignment;
                // For example, if the first reason's kind value is not in the array but the second
                // one's is, the method returns true at index 1.
                if (Array.IndexOf(autoAssignments, autoAssignment) >= 0)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Hides the base indexer with a typed one. The cast throws InvalidCastException if
        /// GetObject returns an object of another type.
        /// </summary>
        public new AssignedProcessingReason this[int index]
        {
            get { return (AssignedProcessingReason)GetObject(index); }
        }

    }

    [ClassDBTableAttribute("")]
    public class AssignedProcessingReasonCollectionForDataHolder : AssignedProcessingReasonCollection
    {
        public AssignedProcessingReasonCollectionForDataHolder(BusinessCore core, string Name, PersonalDataHolder holder) : base(core, Name, holder)
        {
        }
        public AssignedProcessingReasonCollectionForDataHolder(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }
    }
    [ClassDBTableAttribute("")]
    public class AssignedProcessingReasonCollectionForAccount : AssignedProcessingReasonCollection
    {
        public AssignedProcessingReasonCollectionForAccount(BusinessCore core, string Name, Account account) : base(core, Name, account)
        {
        }

        public AssignedProcessingReasonCollectionForAccount(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }
    }
    [ClassDBTableAttribute("")]
    public class AssignedProcessingReasonCollectionForOrder : AssignedProcessingReasonCollection
    {
        public AssignedProcessingReasonCollectionForOrder(BusinessCore core, string Name, Order order) : base(core, Name, order)
        {
        }
        public AssignedProcessingReasonCollectionForOrder(BasicCollection inParentCollection) : base(inParentCollection)
        {
        }
    }
}
