using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Informace o fronte zaznamu k odeslani
    /// </summary>
    public class EetQueueInfo
    {
        /// <summary>
        /// Celkovy pocet objektu ve fronte k odeslani
        /// </summary>
        public int QueueLen = -1;

       /// <summary>
       /// Pocet chyb - neodeslani zaznamu
       /// </summary>
        public int ErrorsCount;

        /// <summary>
        /// Vysledek posledniho pokusu o odeslani
        /// </summary>
        public bool LastQueueTryResult;

        /// <summary>
        /// Meaning not shown in this file. Like the other counters it starts at 0, while QueueLen
        /// starts at -1, presumably as "not yet read".
        /// </summary>
        public int CreationErrorsCount;

        /// <summary>
        /// DateTime.MinValue marks an unset time in every field below.
        /// </summary>
        public DateTime MaxOldQueuedItem = DateTime.MinValue;

        public DateTime LastQueueSendTry = DateTime.MinValue;

        public DateTime LastQueuedItemSuccessSend = DateTime.MinValue;

        public DateTime LastQueueSuccessSend = DateTime.MinValue;

        public EetTransferRecord LastQueuedErrorItem = null;

        public EetQueueInfo()
        {
        }

    }


    public class EetCheckResult
    {
        /// <summary>
        /// Informace o tom, zda se jedna o testovaci nebo realny prostredi EET
        /// </summary>
        public bool IsEETInTestMode = false;

        public DateTime InstallDate = DateTime.MinValue;

        /// <summary>
        /// Datum, do kdy je certifikat platny
        /// </summary>
        public DateTime CertificateValidTo = DateTime.MinValue;

        public bool CheckResult = false;

        public bool IsActive = false;


        /// <summary>
        /// With no install date it reports true, so the grace period counts as over. With an
        /// install date of 10:00 and hours set to 24, it is true only after 10:00 the next day.
        /// </summary>
        public bool IsAfterInstalledPeriod(int hours)
        {
            if(InstallDate == DateTime.MinValue)
                return true;

            return InstallDate.AddHours(hours) < DateTime.Now ;
        }

        /// <summary>
        /// Dates must fall more than 12 hours after installation. With no install date, any date
        /// that is set counts as valid.
        /// </summary>
        public bool IsValidDate(DateTime dateTime)
        {
            if (InstallDate == DateTime.MinValue)
                return dateTime > DateTime.MinValue;

            return dateTime > InstallDate.AddHours(12);
        }

    }
    
}
