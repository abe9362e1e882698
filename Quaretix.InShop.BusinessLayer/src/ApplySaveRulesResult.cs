using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class ApplySaveRulesResult
    {
        /// <summary>
        /// Kolik altogether bylo do collection pidno.
        /// </summary>
        public int TotalCount = 0;
        /// <summary>
        /// Kolik objekt saveRules jen modifikovalo (a jsou pot difksem updatovny)
        /// </summary>
        public int UpdatedCount = 0;
        /// <summary>
        /// Kolik objekt (z attrs) saveRules na true evalaovalo.
        /// </summary>
        public int TrueCount = 0;
        /// <summary>
        /// Kolik objekt (z attrs) saveRules na false evalaovalo.
        /// </summary>
        public int FalseCount = 0;

        /// <summary>
        /// Nastane-li bhem applyje exception, pak Error bude setnut a Result false.
        /// </summary>
        public Exception Error = null;
        /// <summary>
        /// true, kdy applyje probhla sprvn
        /// false, kdy exception
        /// </summary>
        public bool Result = false;
        /// <summary>
        /// Pokud byla definovna fje, kter by rozhodovala, zda pokraovat applyju, a fje vrtila false, 
        /// pak se nastav IsAbort = true i Error = null i Result = false.
        /// </summary>
        public bool IsAbort = false;

		/// <summary>
		/// Konstruktor se nijak neini
		/// </summary>
		public ApplySaveRulesResult() { }

		/// <summary>
		/// An abort takes precedence and returns only "ABORTED", without the counts. A failure
		/// appends the error message when there is one.
		/// </summary>
		public override string ToString()
		{
			string str = string.Empty;
			if (IsAbort)
				return "ABORTED";
			if (Result)
				str = "SUCCEEDED";
			else
			{
				str = "FAILED";
				if (Error != null)
					str += ", Error: " + Error.Message;
			}
			str += "\n\t";
			str += string.Format("Total: {0}, Matching: {1}, Unmatching: {2}, Updated: {3}", TotalCount, TrueCount, FalseCount, UpdatedCount);
			return str;
		}
	}
}
