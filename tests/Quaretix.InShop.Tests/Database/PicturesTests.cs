/*
 * Checks how pictures are shared and copied. Products whose Picture names the same file report it
 * as ambiguous. A level whose picture is a row in DSG_SQLFS_File gets its own copy of that row
 * when the level is cloned, and ResetAutoPicture clears the level's strAutoPicture column.
 * Products are added through the AddProduct helper, while the level's rows are written and read
 * with raw SQL on the core's DBEngineMod.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace Quaretix.InShop.Tests.Database
{
    /// <summary>
    /// Pictures on the stand-in: the files kept in the database (DSG_SQLFS_File) and the checks whether another
    /// object uses a picture.
    /// </summary>
    public class PicturesTests
    {
        [Fact]
        public void ProductPicture_IsFoundByTheAmbiguityCheckOfAnotherProductUsingIt()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // bike and the K-2 product share kolo.jpg, so bike's check finds another user of
                // that picture, while jine.jpg belongs to one product only and its check is false.
                Product bike = AddProduct(core, "K-1", "kolo.jpg");
                AddProduct(core, "K-2", "kolo.jpg");
                Product other = AddProduct(core, "K-3", "jine.jpg");

                Assert.True(bike.IsAmbiguousPicture("kolo.jpg"));
                Assert.False(other.IsAmbiguousPicture("jine.jpg"));
            }
        }

        [Fact]
        public void LevelsStoredPicture_IsCopiedForItsCopy_AndItsAutoPictureReset()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // The picture row is inserted directly with intSize 3, and its GUID, as a string,
                // becomes the level's IDPicture.
                Guid file = Guid.NewGuid();
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO DSG_SQLFS_File (guidID, intLevelID, strOriginalFileName, intSize, blobData) "
                    + "VALUES (@guidID, 1, 'kola.png', 3, '\\x010203')", new SqlParameter("@guidID", file));
                Level level = core.GetLevelRoot().CreateSubLevel();
                level.Name = "Kola";
                level.IDPicture = file.ToString();
                level.Save();
                // the picture the shop chose for the level from its products'
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "UPDATE Level SET strAutoPicture = 'kolo.jpg' WHERE intIDLevel = " + level.IDLevel);

                // The copy is placed under the root level, and the assertions expect it to hold a
                // different picture ID whose row repeats the file name and a data length of 3.
                Level copy = level.CloneItem(core.GetLevelRoot(), false, false);
                // The check below expects strAutoPicture to be NULL again after this reset.
                level.ResetAutoPicture();

                Assert.NotEqual(level.IDPicture, copy.IDPicture);
                // new Guid(copy.IDPicture) requires the copy's picture ID to be a GUID string; the
                // query joins the file name and the data length into one string to compare.
                Assert.Equal("kola.png 3", core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT strOriginalFileName || ' ' || length(blobData) "
                    + "FROM DSG_SQLFS_File WHERE guidID = @guidID", new SqlParameter("@guidID", new Guid(copy.IDPicture))));
                Assert.Equal(true, core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT strAutoPicture IS NULL FROM Level WHERE intIDLevel = " + level.IDLevel));
            }
        }

        /// <summary>
        /// Creates, prefills and saves a product; PrefillValues is called before the catalogue
        /// number and picture are set, so those two fields end up with the given values whatever it
        /// filled in.
        /// </summary>
        static Product AddProduct(BusinessCore core, string catalogueNumber, string picture)
        {
            Product product = core.CreateNewProduct();
            product.PrefillValues();
            product.CatalogueNumber = catalogueNumber;
            product.Picture = picture;
            product.Save();
            return product;
        }
    }
}
