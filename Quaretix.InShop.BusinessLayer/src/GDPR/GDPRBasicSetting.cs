using System;
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Třída představující základní nastavení pro GDPR
    /// GlobalSettSubSection: GDPR.BASIC
    /// </summary>
    public class GDPRBasicSetting
    {
        /// <summary>
        /// Zaznamename čas posledního korektního provedení webservice GDPR
        /// Nesouvisí s DB, protože uložená data v DB budou při načtení již zde obsaže
        /// Každou další načtení tzn. při nastavené automatizaci se zde promítne
        /// </summary>
        public DateTime LastSent = DateTime.MinValue;
        /// <summary>
        /// These fields are filled by Load and written back by Save under the GDPR.BASIC
        /// subsection.
        /// </summary>
        public bool ModuleEnabled;
        public bool RemovingEnabled;
        public bool RemovingDefer;
        public DateTime RemovingAfter;
        /// <summary>
        /// This field is neither loaded nor saved, so it always keeps its value of 7 unless code
        /// sets it.
        /// </summary>
        public int WaitingDaysFromMarkedToErased = 7;
        public bool RequestSendingEnabled;
        public bool RequestSendingDefer;
        public DateTime RequestSendingAfter;
        /// <summary>
        /// These two values are saved without the third argument, unlike every other setting in
        /// Save.
        /// </summary>
        public bool LegacyRequestSendingDefer;
        public DateTime LegacyRequestSendingAfter;
        public int ConfirmationWaitingDays;
        public bool RepeatConfirmationEnabled;
        public int RepeatConfirmationAfterDays;

        public EnumLegacyDecision LegacyOrdersDecision;
        public DateTime LegacyOrdersDecisionMade;
        public EnumLegacyDecision LegacyAccountsDecision;
        public DateTime LegacyAccountsDecisionMade;

        public bool NoRequestToLegacyAccounts;

        /// <summary>
        /// The values are stored as their names. Any other string, or an empty one, reads back as
        /// UNKNOWN.
        /// </summary>
        public enum EnumLegacyDecision
        { 
            UNKNOWN = 0,
            NOLEGACY = 1,
            SETTING_ACCEPTED = 2
        }

        /// <summary>
        /// True pokud již bylo rozhodnuto o dalším zpracování pro legacy účty
        /// </summary>
        public bool IsLegacyAccountsDecided
        {
            get
            {
                return (LegacyAccountsDecision != EnumLegacyDecision.UNKNOWN);
            }
        }
        /// <summary>
        /// True pokud již bylo rozhodnuto o dalším zpracování pro legacy objednávky
        /// </summary>
        public bool IsLegacyOrdersDecided
        {
            get
            {
                return (LegacyOrdersDecision != EnumLegacyDecision.UNKNOWN);
            }
        }

        /// <summary>
        /// Načti nastavení z objektů GDPR.BASIC
        /// </summary>
        /// <param name="core"></param>
        /// <returns></returns>
        public bool Load(BusinessCore core)
        {
            //Načtení basic nastavení
            GlobalSettSubSection gssec = core.GetGlobalSettSubSection("GDPR", "BASIC");
            if (gssec == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");
            // LastSent comes from the section object's ServerUpdating, not from a stored setting.
            LastSent = gssec.GlobalSettSection.ISObject.ServerUpdating;

            ModuleEnabled = gssec.GetSettValue("GDPRModuleEnabled", true);

            RemovingEnabled = gssec.GetSettValue("RemovingEnabled", true);
            RemovingDefer = gssec.GetSettValue("RemovingDefer", true);

            //Při default nastavení datum je o týden později
            DateTime dtAfter = DateTime.Today.AddDays(7);
            //Pokud je ale dnešní datum menší než datum účinnosti zákona (25.5.2018) - tak je tím datem
            DateTime dtZacatekPlatnosti = new DateTime(2018, 5, 25);
            // Before the fixed date, the default removal date is that date rather than today plus
            // 7 days.
            if (DateTime.Now < dtZacatekPlatnosti)
                dtAfter = dtZacatekPlatnosti;

            RemovingAfter = (DateTime)gssec.GetSettValue("RemovingAfter", dtAfter);


            RequestSendingEnabled = gssec.GetSettValue("RequestSendingEnabled", true);
            NoRequestToLegacyAccounts = gssec.GetSettValue("NoRequestToLegacyAccounts", false);
            RequestSendingDefer = gssec.GetSettValue("RequestSendingDefer", true);
            // The same default is kept in a variable so that reading it back can be detected.
            DateTime rsva = DateTime.Today.AddDays(7);
            RequestSendingAfter = (DateTime)gssec.GetSettValue("RequestSendingAfter", rsva);
            bool bQueueNow = false;
            // Equality means no date was stored and the default was used. The date is then saved
            // right away so that later calls, which would compute a different "today + 7", do not
            // keep moving it.
            if (rsva == RequestSendingAfter)
                bQueueNow = true; //Bylo načteno defaultní nastavení

            LegacyRequestSendingDefer = gssec.GetSettValue("LegacyRequestSendingDefer", true);
            // Unlike RequestSendingAfter, this default is not saved when it is used, so it moves
            // forward each day until it is stored.
            LegacyRequestSendingAfter = (DateTime)gssec.GetSettValue("LegacyRequestSendingAfter", DateTime.Today.AddDays(7));
            ConfirmationWaitingDays = (int)gssec.GetSettValue("ConfirmationWaitingDays", 10);
            RepeatConfirmationEnabled = gssec.GetSettValue("RepeatConfirmationEnabled", true);
            RepeatConfirmationAfterDays = (int)gssec.GetSettValue("RepeatConfirmationAfterDays", 5);

            string sLAD = (string)gssec.GetSettValue("LegacyAccountsDecision", string.Empty);
            LegacyAccountsDecision = strToEnumLegacyDecision(sLAD);

            LegacyAccountsDecisionMade = (DateTime)gssec.GetSettValue("LegacyAccountsDecisionMade", DateTime.MinValue);

            sLAD = (string)gssec.GetSettValue("LegacyOrdersDecision", string.Empty);
            LegacyOrdersDecision = strToEnumLegacyDecision(sLAD);
            LegacyOrdersDecisionMade = (DateTime)gssec.GetSettValue("LegacyOrdersDecisionMade", DateTime.MinValue);

            // This save makes Load write to the database whenever the default was used.
            if (bQueueNow)
            {
                //Uložit datum - tak aby jej neměnily odcházející SOAP volaní
                try
                {
                    Save(core);
                }
                catch (SqlException e)
                {
                    //Občas může nastat situace, že je spuštěno vice threadů např. v rámci service
                    //a pak dojde k chybě v KEY konstrajnu, ale mělo by to být v pořádku, až bude 
                    //povoleno odesílání.
                    core.LogToDB(e.Message, null); 
                }
            }

            return true;
        }

        private EnumLegacyDecision strToEnumLegacyDecision(string value)
        {
            if (String.IsNullOrEmpty(value))
                return EnumLegacyDecision.UNKNOWN;

            // The comparison ignores case, so "nolegacy" is read as NOLEGACY.
            switch (value.ToUpper())
            {
                case ("NOLEGACY"):
                    return EnumLegacyDecision.NOLEGACY;
                case ("SETTING_ACCEPTED"):
                    return EnumLegacyDecision.SETTING_ACCEPTED;
            }
            return EnumLegacyDecision.UNKNOWN;
        }

        /// <summary>
        /// Zapiš nastavení na objekty GDPR.BASIC
        /// </summary>
        /// <param name="core"></param>
        public void Save(BusinessCore core)
        {
            //Načtení parent sekce
            GlobalSettSection gss = core.GetGlobalSettSection("GDPR");
            if (gss == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSection pro nastavení GDPR");

            //Update

            gss.PrepareForUpdate();

            //Uložení basic nastavení
            GlobalSettSubSection gssec = gss.FindSubSection("BASIC");
            if (gssec == null)
                throw new ArgumentNullException("Chybí objekt GlobalSettSubSection pro základní nastavení GDPR");

            gssec.SettGlobalValue("GDPRModuleEnabled", ModuleEnabled, true);
            gssec.SettGlobalValue("RemovingEnabled", RemovingEnabled, true);
            gssec.SettGlobalValue("RemovingDefer", RemovingDefer, true);
            gssec.SettGlobalValue("RemovingAfter", RemovingAfter, true);
            gssec.SettGlobalValue("RequestSendingEnabled", RequestSendingEnabled, true);
            gssec.SettGlobalValue("NoRequestToLegacyAccounts", NoRequestToLegacyAccounts, true);
            gssec.SettGlobalValue("RequestSendingDefer", RequestSendingDefer, true);
            gssec.SettGlobalValue("RequestSendingAfter", RequestSendingAfter, true);
            gssec.SettGlobalValue("LegacyRequestSendingDefer", LegacyRequestSendingDefer);
            gssec.SettGlobalValue("LegacyRequestSendingAfter", LegacyRequestSendingAfter);
            gssec.SettGlobalValue("ConfirmationWaitingDays", ConfirmationWaitingDays, true);
            gssec.SettGlobalValue("RepeatConfirmationEnabled", RepeatConfirmationEnabled, true);
            gssec.SettGlobalValue("RepeatConfirmationAfterDays", RepeatConfirmationAfterDays, true);
            // Enums are saved through ToString, which matches the names that
            // strToEnumLegacyDecision parses.
            gssec.SettGlobalValue("LegacyAccountsDecision", LegacyAccountsDecision.ToString(), true);
            gssec.SettGlobalValue("LegacyAccountsDecisionMade", LegacyAccountsDecisionMade, true);
            gssec.SettGlobalValue("LegacyOrdersDecision", LegacyOrdersDecision.ToString(), true);
            gssec.SettGlobalValue("LegacyOrdersDecisionMade", LegacyOrdersDecisionMade, true);

            gss.Save();
        }
    }
}
