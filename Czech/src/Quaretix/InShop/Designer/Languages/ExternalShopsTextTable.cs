/*
 * Holds the Czech interface texts for a wizard that imports data from an external eShop. They are
 * stored as one static array of "[Key]=Value" entries, grouped under the Base and eShopRychle key
 * prefixes.
 */
namespace Quaretix.InShop.Designer.Languages
{
    /// <summary>
    /// The class has no access modifier, so it is internal and only code in the same assembly can
    /// reach this table.
    /// </summary>
    class ExternalShopsTextTable
    {
        /// <summary>
        /// The constructor is empty and the class keeps no instance state, so all texts are read
        /// through the static array.
        /// </summary>
        public ExternalShopsTextTable()
        {
        }



        /// <summary>
        /// Each entry puts a dotted key in brackets before the first "=" and the displayed text
        /// after it. The FileNotFound text has a {0} slot, so string.Format with C:\data.xml gives
        /// "Soubor nenalezen: C:\data.xml". The GetFiles instructions text ends with \r\n. The last
        /// element is an empty string with no key and no "=", so any loop over the array meets one
        /// entry it cannot split.
        /// </summary>
        public static readonly string[] strings =

        {

            "[Base.caption]=Průvodce importem dat z externího eShopu",
            "[Base.btnNext]=Další >",
            "[Base.btnBack]=< Zpět",
			"[Base.Settings]=Nastavení",
			"[Base.ChoiceExternalShops.PageTitle]=Volba externího systému",
            "[Base.ChoiceExternalShop]=Výběr eShopu",
            "[Base.Information]=Informace",
            "[Base.GetData]=Získání dat",
            "[Base.ViewRunning]=Import",
            "[Base.Import]=Importovat",

            "[Base.lblChoice]=Vyberte externí eShop, z nějž si přejete načíst data",



            "[eShopRychle.title]=Vyberte agendy k importu a zadejte umístění datových souborů",

            "[eShopRychle.cbImportAccounts]=zákazníky",
            "[eShopRychle.cbImportOrders]=objednávky",
            "[eShopRychle.cbImportProducts]=produkty",

            "[eShopRychle.DatFile]=Datový soubor:",
            "[eShopRychle.DatFileLocal]=Datový soubor:",
            "[eShopRychle.DatFileWeb]=WWW adresa:",

            "[eShopRychle.rbLocal]=Vyberu soubory ze svého PC",
            "[eShopRychle.rbWeb]=Data se nacházejí na internetu",

            "[eShopRychle.lblInfo]=(pole \"Datový soubor\" může obsahovat i webové umístění souboru s daty)",

            "[eShopRychle.NoAgendaForImportSelected]=Není zvolena žádná agenda k importu!",
            "[eShopRychle.CustomersFileIsEmpty]=Není zadaná cesta k XML souboru zákazníků!",
            "[eShopRychle.OrdersFileIsEmpty]=Není zadaná cesta k XML souboru objednávek!",
            "[eShopRychle.ProductsFileIsEmpty]=Není zadaná cesta k XML souboru zboží!",

            "[eShopRychle.FileNotFound]=Soubor nenalezen: {0}",


            "[eShopRychle.GetFiles.PageCaption]=Výběr souborů k importu",
            "[eShopRychle.GetFiles.instructions]=Zvolte, které agendy si přejete importovat a zadejte jejich umístění.\r\n",
            ""
        };
    }
}
