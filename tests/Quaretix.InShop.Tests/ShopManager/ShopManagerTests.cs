using System;
using System.Data;
using System.IO;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Global;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Tests.Database;
using Xunit;
using Shop = Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Tests.ShopManager
{
    /// <summary>
    /// The shop server's manager over the stand-in: its file removers and licence validators, as the
    /// business layer takes them.
    /// </summary>
    public class ShopManagerTests
    {
        /// <summary>
        /// Two references on the same manufacturer M1: one lists shared.pdf, the other
        /// manual.pdf;shared.pdf. Deleting the second should remove manual.pdf only.
        /// </summary>
        [Fact]
        public void DeletedUrlReference_HasItsFilesRemovedButNotThoseAnotherReferenceUses()
        {
            // A new Guid per run keeps runs from sharing or deleting each other's folders.
            string app = Path.Combine(Path.GetTempPath(), "inshop-app-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(app, "files", "M1");
            Directory.CreateDirectory(folder);
            // Each file holds its own name; only whether it exists is checked.
            foreach (string file in new[] { "manual.pdf", "shared.pdf" })
                File.WriteAllText(Path.Combine(folder, file), file);
            try
            {
                BusinessCore core = StandIn.Login();
                // The manager over this app folder stays open for the whole save below.
                using (new Shop.ShopManager(core, new CacheManager("Shop", null), app))
                {
                    // One batch inserts object type 13, the ISObject M1 in nest 1 with its
                    // Manufacturer row, and two type 2 references. RETURNING yields the ID of the
                    // last row, the one listing manual.pdf.
                    object idReference = core.DBEngineMod.ExecuteScalar(CommandType.Text,
                        "INSERT INTO ISObjectType (intIDISObjectType, strConfigName) VALUES (13, 'Manufacturer');"
                        + " WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (13, 'M1', 1) RETURNING intIDISObject),"
                        + " m AS (INSERT INTO Manufacturer (strName, intIDISObject) SELECT 'Maker', intIDISObject FROM o),"
                        + " r AS (INSERT INTO URLReference (intIDISObject, intReferenceType, bitLangInDependent, strFileList)"
                        + " SELECT intIDISObject, 2, true, 'shared.pdf' FROM o)"
                        + " INSERT INTO URLReference (intIDISObject, intReferenceType, bitLangInDependent, strFileList)"
                        + " SELECT intIDISObject, 2, true, 'manual.pdf;shared.pdf' FROM o RETURNING intIDURLReference");

                    var reference = new URLReference(core, Convert.ToInt32(idReference));
                    // The reference is only marked here; the files go when it is saved.
                    reference.SignedAsDeleted(false);
                    reference.Save();

                    Assert.False(File.Exists(Path.Combine(folder, "manual.pdf")));
                    // shared.pdf survives because the first reference still lists it.
                    Assert.True(File.Exists(Path.Combine(folder, "shared.pdf")));
                }
            }
            finally
            {
                // The recursive delete also removes whatever file the test left behind.
                Directory.Delete(app, true);
            }
        }

        [Fact]
        public void RemovedObjectUnderTheOutsideRoot_LosesItsFileThereAndNotTheAppFoldersOne()
        {
            // the outside root (setting PicturesRootIsOutsideInshop): the files lie in inshop_files beside the app folder
            string root = Path.Combine(Path.GetTempPath(), "inshop-root-" + Guid.NewGuid().ToString("N"));
            // Both paths share one root, so inshop_files lies beside app as the outside root
            // expects.
            string app = Path.Combine(root, "app"), outside = Path.Combine(root, "inshop_files", "files", "M1");
            // The same file name sits in both places, each holding its folder's path, so the
            // asserts can tell which copy was removed.
            foreach (string folder in new[] { Path.Combine(app, "files", "M1"), outside })
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "manual.pdf"), folder);
            }
            // The flag is a private static field, so it is set by reflection and must be reset
            // afterwards or it would carry into later tests.
            FieldInfo outsideRoot = typeof(Shop.ServerFileRemover).Assembly.GetType("Quaretix.InShop.ShopManager.ISObjectBaseFileRemover")
                .GetField("_PicturesRootIsOutsideInshop", BindingFlags.Static | BindingFlags.NonPublic);
            BusinessCore core = StandIn.Login();
            try
            {
                // This time a single reference lists manual.pdf.
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                    "INSERT INTO ISObjectType (intIDISObjectType, strConfigName) VALUES (13, 'Manufacturer');"
                    + " WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID, intIDNest) VALUES (13, 'M1', 1) RETURNING intIDISObject),"
                    + " m AS (INSERT INTO Manufacturer (strName, intIDISObject) SELECT 'Maker', intIDISObject FROM o)"
                    + " INSERT INTO URLReference (intIDISObject, intReferenceType, bitLangInDependent, strFileList)"
                    + " SELECT intIDISObject, 2, true, 'manual.pdf' FROM o");
                outsideRoot.SetValue(null, true);

                // RemoveFiles must report success for the manufacturer loaded by its external ID
                // M1.
                Assert.True(new Shop.ServerFileRemover(app, core.DBEngineMod.ConnectionString).GetFileRemover(typeof(Manufacturer))
                    .RemoveFiles(new Manufacturer(core, "M1", 1, true)));

                Assert.False(File.Exists(Path.Combine(outside, "manual.pdf")));
                Assert.True(File.Exists(Path.Combine(app, "files", "M1", "manual.pdf")));
            }
            finally
            {
                // The flag goes back to null even when an assert fails.
                outsideRoot.SetValue(null, null);
                // No manager owns the engine in this test, so it is disposed here.
                core.DBEngineMod.Dispose();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void RegisteredValidator_RefusesMoreProfileLanguagesThanTheLicenceAllows()
        {
            BusinessCore core = StandIn.Login();
            try
            {
                // The licence allows one language. The second ProfileLanguage row gives profile 1
                // two languages, which the count assert confirms.
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO Global_Restrictions (KeyName, Value, ValueType)"
                    + " VALUES ('demo_state', 'false', 'System.Boolean'), ('language_count', '1', 'System.Int32');"
                    + " INSERT INTO ProfileLanguage (intIDProfile, intIDLanguage) VALUES (1, 2)");
                // Cached restrictions are cleared before and after, so the rows above are read now
                // and do not outlive the test.
                Restrictions.CleanRestrictions();
                using (var manager = new Shop.ShopManager(core, new CacheManager("Shop", null), Path.GetTempPath()))
                {
                    // The validators must be registered before the save they are to refuse.
                    manager.CreateCoreRestrictionValidators();
                    var languages = new ProfileLanguageCollection(core, "ProfileLanguages");
                    Assert.Equal(2, languages.Count);
                    // Two languages against a limit of 1 makes the save throw.
                    Assert.Throws<EDisabledByRestriction>(() => languages.SaveCollection());
                }
            }
            finally
            {
                Restrictions.CleanRestrictions();
            }
        }
    }
}
