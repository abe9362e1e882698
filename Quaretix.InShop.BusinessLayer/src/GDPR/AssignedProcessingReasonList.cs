using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.GDPR {
    /// <summary>
    /// cachovany seznám....
    /// </summary>
    public class AssignedProcessingReasonList : List<AssignedProcessingReason> {

        /// <summary>
        /// Dohleda pripad kdy jiz byl pouzit v seznamu
        /// </summary>
        /// <param name="reason"></param>
        /// <returns></returns>
        public AssignedProcessingReason FindReason(ProcessingReason reason) {
            // Matches by IDProcessingReason and returns the first such entry, or null when the
            // reason has not been used yet.
            foreach (AssignedProcessingReason apr in this) {
                if (apr.IDProcessingReason == reason.IDProcessingReason)
                    return apr;
            }
            return null;
        }
    }
}
