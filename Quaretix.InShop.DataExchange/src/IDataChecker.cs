using System.Linq;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Interface to read data to transfer from database
    /// </summary>
    public interface IDataChecker
    {
        /// <summary>
        /// Name of resource
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Is resource enable for getting data
        /// </summary>
        bool IsEnable { get; set; }

        /// <summary>
        /// Method to ensure of check data
        /// </summary>
        bool CheckData(bool isContextCheck);

        /// <summary>
        /// Reason for the last CheckData failure.
        /// </summary>
        string FailedReason { get; }

        /// <summary>
        /// Marks local data as checked after a check.
        /// </summary>
        void MarkLocalDataAsCheck();
    }
}
