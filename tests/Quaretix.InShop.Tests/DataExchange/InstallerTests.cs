/*
 * Drives InshopInstaller against the database StandIn opens: a full install into a fresh schema,
 * an SQL patch applied twice, and an upgrade that runs version-named scripts and loads XML data.
 * Each test copies the shipped Database/install folder into the ExchangeStand folder, adds its own
 * probe files, and reads the results back with ExecuteScalar. Finally blocks drop the schema,
 * probe tables and rows a run created, so the shared database stays usable for the next test.
 */
using System;
using System.Data;
using System.IO;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.DataExchange
{
    /// <summary>
    /// The installer (InshopInstaller) on the stand-in database. Its imports share the client's import
    /// error table with the exchange's (collection "Exchange").
    /// </summary>
    [Collection("Exchange")]
    public class InstallerTests
    {
        [Fact]
        public void RunInstall_CreatesTheDatabase()
        {
            // The name is unique per run and holds only letters, digits and an underscore, so
            // CREATE SCHEMA can take it unquoted.
            string schema = "install_" + Guid.NewGuid().ToString("N");
            using (ExchangeStand stand = new ExchangeStand())
            using (var db = StandIn.Open())
            {
                db.ExecuteNonQuery(CommandType.Text, "CREATE SCHEMA " + schema);
                try
                {
                    ConfigManager config = new ConfigManager();
                    config.LoadConfig(stand.ConfigFile);
                    // Rewrites connection string 1 with a Search Path of the new schema then sys,
                    // so the installer's unqualified table names land in the new schema.
                    config.WriteValue("Shop.DatabaseLayer.ConnectionString.1", "CS", StandIn.ConnectionString + ";Search Path=" + schema + ",sys");
                    config.SaveConfig(stand.ConfigFile);
                    CopyInstall(stand);
                    // One language record whose UniqueID U1 becomes the ISObject external ID the
                    // last assertion looks up.
                    File.WriteAllText(Path.Combine(stand.Dir, "install", "LANGUAGE.xml"), "<DATA Mode=\"all\"><LANGUAGE UniqueID=\"U1\"><NAME>Instalační</NAME></LANGUAGE></DATA>");
                    // Points the installer at INSTALL.xml, which maps the LANGUAGE element to the
                    // LANGUAGE object type with data from LANGUAGE.xml, and at an empty
                    // INSTALLOTHER.xml.
                    File.WriteAllText(Path.Combine(stand.Dir, "exchange.xml"), "<EXCHANGE><INSTALL Path=\"INSTALL.xml\" /><INSTALLOTHER Path=\"INSTALLOTHER.xml\" /></EXCHANGE>");
                    File.WriteAllText(Path.Combine(stand.Dir, "INSTALL.xml"), "<INSTALL><LANGUAGE ISObjectType=\"LANGUAGE\" XmlFile=\"LANGUAGE.xml\"><Name /><Code /></LANGUAGE></INSTALL>");
                    File.WriteAllText(Path.Combine(stand.Dir, "INSTALLOTHER.xml"), "<INSTALLOTHER />");
                    string user = StandIn.Settings["UserName"], password = StandIn.Settings["Password"];
                    InshopInstaller installer = new InshopInstaller(stand.ConfigFile, "1", user, password);

                    // The first assertion reads 9, 0 and 1 back from APP_Version as major, minor
                    // and sub version, followed by bitDataSucces set to 1.
                    installer.RunInstall(user, password, 9, 0, 1);

                    Assert.Equal("9.0.1.1", db.ExecuteScalar(CommandType.Text, "SELECT concat_ws('.', intMajorVersion, intMinorVersion, intSubVersion, bitDataSucces) FROM "
                        + schema + ".APP_Version WHERE strKey = 'DB'"));
                    // the keys with the configured password (its last step, the password rehash, opened them) and the rehash done
                    Assert.Equal("1.1.1", db.ExecuteScalar(CommandType.Text, "SELECT concat_ws('.', bitKeysGenerated, bitEncryptionRequired, bitPasswordsRehashed) FROM "
                        + schema + ".EncryptionStatus"));
                    // The install leaves exactly two accounts, admin then GUEST in order of their
                    // IDs.
                    Assert.Equal("admin GUEST", db.ExecuteScalar(CommandType.Text, "SELECT string_agg(strUsername, ' ' ORDER BY intIDAccount) FROM " + schema + ".Account"));
                    Assert.Equal("Instalační", db.ExecuteScalar(CommandType.Text, "SELECT l.strName FROM " + schema + ".Language l JOIN "
                        + schema + ".ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'U1'"));
                }
                finally
                {
                    db.ExecuteNonQuery(CommandType.Text, "DROP SCHEMA " + schema + " CASCADE");
                }
            }
        }

        /// <summary>
        /// Copies every file under Database/install in the test output, subfolders included, into
        /// the stand's install folder. File.Copy does not overwrite, so tests must call this before
        /// writing their own files there.
        /// </summary>
        static void CopyInstall(ExchangeStand stand)
        {
            string install = Path.Combine(stand.Dir, "install");
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "install");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                // Substring drops the root and its separator: for root /out/Database/install and
                // file /out/Database/install/a/b.sql it yields a/b.sql.
                string copy = Path.Combine(install, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        [Fact]
        public void ApplySqlPatches_RunsAValidPatchOnceAndRegistersIt()
        {
            Guid id = Guid.NewGuid();
            using (ExchangeStand stand = new ExchangeStand())
            using (var db = StandIn.Open())
            {
                CopyInstall(stand);
                string file = Path.Combine(stand.Dir, "install", "patchsql_probe.xml");
                // The patch applies from version 9.0.0 on, and {0} is the slot for its checkcode
                // element.
                string patch = "<patch id=\"" + id + "\"><name>Probe</name><minversion>9.0.0</minversion>"
                    + "<sql>CREATE TABLE PatchProbe (intID int)\nGO\nINSERT INTO PatchProbe VALUES (1)\nGO\n</sql>{0}</patch>";
                File.WriteAllText(file, string.Format(patch, string.Empty));
                InshopInstaller.SqlPatch read = new InshopInstaller.SqlPatch();
                read.LoadFromFile(file);
                // The patch is first written without a check code so SqlPatch can compute one from
                // the loaded file, then rewritten with that code in a checkcode element.
                File.WriteAllText(file, string.Format(patch, "<checkcode>" + read.GetCheckCode() + "</checkcode>"));
                string user = StandIn.Settings["UserName"], password = StandIn.Settings["Password"];
                try
                {
                    InshopInstaller installer = new InshopInstaller(stand.ConfigFile, "1", user, password);
                    // A second run at the same version must skip the registered patch: PatchProbe
                    // has to hold one row, not two.
                    installer.ApplySqlPatches(new Version(9, 0, 1));
                    installer.ApplySqlPatches(new Version(9, 0, 1));

                    Assert.Equal(1, db.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM PatchProbe"));
                    // The registry row records the patch name and the version passed to
                    // ApplySqlPatches.
                    Assert.Equal("Probe 9.0.1", db.ExecuteScalar(CommandType.Text, "SELECT strName || ' ' || strOnVersion FROM DSG_SQL_PATCHES WHERE guid = @guid",
                        new System.Data.SqlClient.SqlParameter("@guid", id)));
                }
                finally
                {
                    db.ExecuteNonQuery(CommandType.Text, "DROP TABLE IF EXISTS PatchProbe; DELETE FROM DSG_SQL_PATCHES WHERE guid = @guid",
                        new System.Data.SqlClient.SqlParameter("@guid", id));
                }
            }
        }

        [Fact]
        public void Upgrade_RunsTheNewerScriptsLoadsTheDataAndStampsTheVersion()
        {
            using (ExchangeStand stand = new ExchangeStand())
            using (var db = StandIn.Open())
            {
                CopyInstall(stand);
                string install = Path.Combine(stand.Dir, "install");
                // The 9.0.0 script creates the table with 900 and the 9.0.1 script changes it to
                // 901, so reading 901 shows both ran, the 9.0.0 one first.
                File.WriteAllText(Path.Combine(install, "upgradedb_9_0_0.sql"), "CREATE TABLE UpgradeProbe (intID int)\nGO\nINSERT INTO UpgradeProbe VALUES (900)\nGO\n");
                File.WriteAllText(Path.Combine(install, "upgradedb_9_0_1.sql"), "UPDATE UpgradeProbe SET intID = 901\nGO\n");
                File.WriteAllText(Path.Combine(install, "LANGUAGE.xml"), "<DATA Mode=\"all\"><LANGUAGE UniqueID=\"U1\"><NAME>Aktualizační</NAME></LANGUAGE></DATA>");
                // The UPGRADE section maps LANGUAGE.xml to the LANGUAGE object type, the data the
                // upgrade is expected to load.
                stand.WriteExchangeConfig("UPGRADE", "<UPGRADE><LANGUAGE ISObjectType=\"LANGUAGE\" XmlFile=\"LANGUAGE.xml\"><Name /><Code /></LANGUAGE></UPGRADE>");
                string user = StandIn.Settings["UserName"], password = StandIn.Settings["Password"];
                try
                {
                    new InshopInstaller(stand.ConfigFile, "1", user, password).Upgrade(user, password, 9, 0, 1);

                    Assert.Equal(901, db.ExecuteScalar(CommandType.Text, "SELECT intID FROM UpgradeProbe"));
                    Assert.Equal("9.0.1.1", db.ExecuteScalar(CommandType.Text,
                        "SELECT concat_ws('.', intMajorVersion, intMinorVersion, intSubVersion, bitDataSucces) FROM APP_Version WHERE strKey = 'DB'"));
                    Assert.Equal("Aktualizační", db.ExecuteScalar(CommandType.Text,
                        "SELECT l.strName FROM Language l JOIN ISObject o ON o.intIDISObject = l.intIDISObject WHERE o.strExternalID = 'U1'"));
                }
                finally
                {
                    // Removes the probe table, every APP_Version row and the U1 language, deleting
                    // Language rows before their ISObject rows.
                    db.ExecuteNonQuery(CommandType.Text, "DROP TABLE IF EXISTS UpgradeProbe; DELETE FROM APP_Version; "
                        + "DELETE FROM Language WHERE intIDISObject IN (SELECT intIDISObject FROM ISObject WHERE strExternalID = 'U1'); DELETE FROM ISObject WHERE strExternalID = 'U1'");
                }
            }
        }
    }
}
