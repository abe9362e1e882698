/*
 * Holds the Czech texts for two wizards as one static array of "[Wizard.Page.Control]=Value"
 * strings. The FirstRunWizard entries label the pages for creating a shop, demo data, basic
 * settings and server communication. The DataProtectionWizard entries cover the start, backup,
 * encryption, temporary processing-reason assignment and password rehashing pages, including
 * button captions, status lines and completion messages. The page part of a key is spelled as
 * stored: DataProtectionWizard uses "WizardpageStart" with a lower-case p, while FirstRunWizard
 * uses "WizardPageStart". A lookup must use the exact form. The file holds only data and has no
 * code that reads it.
 */
namespace Quaretix.InShop.Designer.Languages
{

    /// <summary>
    /// This public class has no behaviour of its own. The texts are reached as
    /// WizardsTextTable.strings without creating an instance.
    /// </summary>
    public class WizardsTextTable
    {
        /// <summary>
        /// The constructor is empty, and an instance carries no state because the only field is
        /// static.
        /// </summary>
        public WizardsTextTable()
        {
        }

        /// <summary>
        /// The array reference is readonly but its elements are not, so they can be replaced at run
        /// time. Every entry has a key in brackets and a value after the first "=".
        /// ServerCommunicationSettings.hlpInsertReport has an empty value, which differs from a
        /// missing key. Values break lines with \n; WizardPageStart.lblDescription ends with
        /// "\n\n", so two trailing line breaks stay in the shown text. None of these values has a
        /// {0} slot. The last entry, "[DataProtectionWizard..]=", has an empty final key segment
        /// after the double dot and an empty value.
        /// </summary>
        public static readonly string[] strings =

        {
            "[FirstRunWizard.BasicInformation.btnCreateNewInShop]=Vytvořit novou prodejnu",
            "[FirstRunWizard.BasicInformation.lblTitle]=Vytvoření nové prodejny Quaretix InShop:",
            "[FirstRunWizard.WizardPageStart.lblTitle]=Vítá Vás průvodce základním nastavením InShop Managera",
            "[FirstRunWizard.WizardPageStart.lblDescription]=S pomocí tohoto průvodce lze nastavit všechny důležité parametry obchodu nutné pro první spuštění.\nPokud nechcete nyní průvodce vyplňovat, můžete se k jeho vyplnění kdykoliv později vrátit.\n\n",
            "[FirstRunWizard.WizardPageStart.cbDontShowAgain]=Příště již nezobrazovat",
            "[FirstRunWizard.DemoDataPage.lblTitle]=Ukázková data:",
            "[FirstRunWizard.BasicSettings.leDefaultLanguage]=Hlavní jazyk",
            "[FirstRunWizard.BasicSettings.leDefaultCurrency]=Hlavní měna",
            "[FirstRunWizard.BasicSettings.lblDisplayName]=Zobrazené jméno:",
            "[FirstRunWizard.BasicSettings.lblOptional]=(nepovinné)",
            "[FirstRunWizard.BasicSettings.lblEmail]=Emailová adresa:",
            "[FirstRunWizard.BasicSettings.lblTitleShop]=Prodejna",
            "[FirstRunWizard.BasicSettings.lblTitleDefaults]=Jazyky a měny",
            "[FirstRunWizard.BasicSettings.lblTitleCommunication]=Nastavení komunikace",
            "[FirstRunWizard.BasicSettings.txMerchantReceiver]=Adresa příjemce",
            "[FirstRunWizard.BasicSettings.txMerchantSender]=Adresa odesílatele",
            "[FirstRunWizard.BasicSettings.pbSenderWarning.ToolTip]=K adrese odesílatele není přiřazen žádný SMTP účet. (Klikni zde)",
            "[FirstRunWizard.ServerCommunicationSettings.btnInsertReport]=Vložit závěrečnou zprávu",
            "[FirstRunWizard.ServerCommunicationSettings.hlpInsertReport]=",
            "[FirstRunWizard.ServerCommunicationSettings.btnTestConnection]=Ověřit spojení se serverem",

            "[DataProtectionWizard.WizardpageStart.lblTitle]=Zabezpečení osobních údajů  –  GDPR",
            "[DataProtectionWizard.WizardpageStart.lblMainDescription]=V souladu s Všeobecným nařízením o ochraně osobních údajů (GDPR) je nutné nejdříve provést zabezpečení osobních údajů.\n\nTo zahrnuje: \n\n - Zašifrování osobních údajů v zákaznických účtech a objednávkách\n - Zvýšení úrovně ochrany hesel zákazníků",
            "[DataProtectionWizard.WizardpageStart.lblDescription2]=Průvodce můžete uzavřít před jeho dokončením, v takovém případě bude opět spuštěn při dalším spuštění Quaretix Inshop Manageru.",

            "[DataProtectionWizard.BackupPage.lblTitle]=Zálohování dat",
            "[DataProtectionWizard.BackupPage.lblMainDescription]=Před zašifrováním dat je zapotřebí je zazálohovat. Rovněž je zapotřebí si poznamenat a dobře uschovat heslo pro přístup k osobním údajům.",
            "[DataProtectionWizard.BackupPage.lblDoBackupTitle]=1. Zazálohujte datový sklad",
            "[DataProtectionWizard.BackupPage.lblDoBackupDescription]=Před spuštěním šifrování doporučujeme zazálohovat datový sklad.",
            "[DataProtectionWizard.BackupPage.btnCreateBackup]=Zálohovat...",
            "[DataProtectionWizard.BackupPage.lblSavePasswordTitle]=2. Poznamenejte si heslo",
            "[DataProtectionWizard.BackupPage.btnSavePassword]=Uložit...",
            "[DataProtectionWizard.BackupPage.lblSavePasswordDescription]=chránící šifrovací klíč. Můžete jej potřebovat při obnově ze zálohy.",

            "[DataProtectionWizard.EncryptionPage.lblTitle]=Šifrování osobních údajů",
            "[DataProtectionWizard.EncryptionPage.lblDescription]=Budou zašifrovány osobní údaje v adresách a zákaznických účtech.",
            "[DataProtectionWizard.EncryptionPage.lblStartEncryptionTitle]=Spusťte šifrování",
            "[DataProtectionWizard.EncryptionPage.lblStartEncryptionDescription]=Šifrování může trvat několik minut.",
            "[DataProtectionWizard.EncryptionPage.btnRunEncryption]=Spustit šifrování",
            "[DataProtectionWizard.EncryptionPage.lblEncryptionStatus]=Zbývá zašifrovat",
            "[DataProtectionWizard.EncryptionPage.btnCancelEncryption]=Přerušit",

            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblTitle]=Počáteční přiřazení důvodů zpracování zákaznickým účtům a objednávkám",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblMainDescription]=Obecné nařízení o ochraně osobních údajů nařizuje sledovat důvody zpracování osobních údajů. Pokud nebude žádný platný důvod jejich zpracování, dojde k jejich odstranění. \n\nNyní je proto zapotřebí všem existujícím zákaznickým účtům a objednávkám přiřadit dočasný důvod zpracování.\nPoté, co provedete nastavení v modulu GDPR, bude tento dočasný důvod zpracování nahrazen způsobem zpracování v souladu s nastavením GDPR pro dřívější objednávky a zákazníky..",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblRunAssignmentTitle]=Spusťte automatické přiřazení dočasného důvodu zpracování",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnRunAssignment]=Spustit...",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblRunAssignmentDescription]=Akce může trvat desítky minut.",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnCancel]=Přerušit",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.lblCompleted]=Dočasné důvody zpracování byly přiřazeny.",
            "[DataProtectionWizard.InitLegacyReasonAssignmentPage.btnErrorDetail]=Více...",

            "[DataProtectionWizard.PasswordHashingPage.lblTitle]=Zvýšení úrovně zabezpečení hesel zákazníků",
            "[DataProtectionWizard.PasswordHashingPage.lblMainDescription]=Quaretix Inshop neuchovává přímo hesla zákazníků, pouze jejich otisky. Dříve používaný způsob vytváření otisků již není dostatečně bezpečný, nahradili jsme jej novějším a bezpečnějším.\n\nExistující starší otisky je zapotřebí \"přerazítkovat\" novým otiskem. S vyšší bezpečností souvisí delší doba vytváření otisků, přerazítkování všech otisků může být proto časově velmi náročné.\n\nNa serveru jsou již vytvořeny nové otisky, stačí je tedy jen stáhnout do Manageru.",
            "[DataProtectionWizard.PasswordHashingPage.lblDownloadHashesTitle]=Stáhnout otisky hesel ze serveru",
            "[DataProtectionWizard.PasswordHashingPage.btnDownloadHashes]=Spustit datovou výměnu...",
            "[DataProtectionWizard.PasswordHashingPage.lblCompleted]=Otisky hesel byly staženy.",
            "[DataProtectionWizard.PasswordHashingPage.lblStatus]=Vyčkejte, prosím, dokončení datové výměny...",
            "[DataProtectionWizard.PasswordHashingPage.lblRunRehash]=Zbývající otisky přetiskněte:",
            "[DataProtectionWizard.PasswordHashingPage.btnRunRehash]=Spustit...",
            "[DataProtectionWizard.PasswordHashingPage.lblRunRehashDescription]=Akce může trvat desítky minut.",
            "[DataProtectionWizard.PasswordHashingPage.btnCancel]=Přerušit",
            "[DataProtectionWizard.PasswordHashingPage.lblMassStatus]=Přerazítkování dokončeno.",
            "[DataProtectionWizard..]="

        };

    }
}
