using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Codebooks.GDPR;
using Xunit;

namespace Quaretix.InShop.Tests.Codebooks
{
    /// <summary>
    /// Each list as the codebook tree opens it: an item is added through its editor (refused first
    /// with an empty required field), edited, and deleted.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class CodebookListTests
    {
        /// <summary>
        /// Adds an item filling the fields (the required one last: the first save without it is
        /// refused with a message), changes the edited field and deletes the item; gives the item.
        /// </summary>
        static BaseBusinessObject AddEditDelete(CodebookHost host, BaseCodebook list, string[][] fields, string required, string edited, Func<BaseBusinessObject, object> editedValue)
        {
            int before = list.DataCollection.Count;
            list.AddItem();
            MasterEditForm form = host.EditForm;
            foreach (string[] field in fields)
                CodebookHost.Fill(form, field[0], field[1]);
            string refused = host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK"));
            Assert.NotNull(refused);
            Assert.True(form.Visible);
            CodebookHost.Fill(form, required, "R1");
            string answer = host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK"));
            Assert.True(answer == null, "add: " + answer);
            Assert.False(form.Visible);
            Assert.Equal(before + 1, list.DataGrid.RowCount);
            BaseBusinessObject added = list.GetSelectedObjects().Single();

            list.EditItem();
            form = host.EditForm;
            CodebookHost.Fill(form, edited, "E2");
            answer = host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK"));
            Assert.True(answer == null, "edit: " + answer);
            Assert.Equal("E2", editedValue((BaseBusinessObject)Activator.CreateInstance(added.GetType(), host.Core, added.PrimaryKey)));

            Assert.NotNull(host.Answer(DialogResult.Yes, () => list.DeleteItem()));
            Assert.Equal(before, list.DataGrid.RowCount);
            return added;
        }

        /// <summary>The text the list's grid shows in the column of that name, in the row.</summary>
        static string Cell(BaseCodebook list, string column, int row)
        {
            return Convert.ToString(list.DataGrid.Rows[row].Cells[column].Value);
        }

        [Fact]
        public void AccountGroups()
        {
            using (CodebookHost host = new CodebookHost())
            {
                // a price group (as an account's discount makes it) shows its type as the list names it
                AccountGroup priceGroup = host.Core.CreateAccountGroup(AccountGroup.EnumAccountGroupType.PRICEACCOUNT);
                priceGroup.Name = "Sleva 5 %";
                priceGroup.Save();
                AccountGroupsCodebook list = host.Open(new AccountGroupsCodebook());
                Assert.Equal(host.Infrastructure.LanguageManager.GetString(419), Cell(list, "type", 0));
                AddEditDelete(host, list, new[] { new[] { "Type", "0" } }, "Name", "Name", o => ((AccountGroup)o).Name);
            }
        }

        [Fact]
        public void PackingBoxes()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new PackingBoxesCodebook()), new[] { new[] { "Length", "30" }, new[] { "SizeCategory", "2" } },
                    "Code", "Code", o => ((PackingBox)o).Code);
        }

        [Fact]
        public void PriceLists()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new PriceListsCodebook()), new[] { new[] { "Type", "2" } },
                    "Description", "Description", o => ((PriceList)o).Description);
        }

        [Fact]
        public void SupplierPriceLists()
        {
            using (CodebookHost host = new CodebookHost())
            {
                Supplier supplier = new Supplier(host.Core);
                supplier.TextID = "S1";
                supplier.Save();
                PriceList added = (PriceList)AddEditDelete(host, host.Open(new SupplierPriceListsCodebook { Supplier = supplier }),
                    new[] { new[] { "Type", "2" } }, "Description", "Description", o => ((PriceList)o).Description);
                Assert.Equal(supplier.IDSupplier, added.IDSupplier);
            }
        }

        [Fact]
        public void PropertyGroups()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new PropertyGroupsCodebook()), new[] { new[] { "TextID", "PG" } },
                    "Name", "Description", o => ((PropertyGroup)o).Description);
        }

        [Fact]
        public void Payments()
        {
            using (CodebookHost host = new CodebookHost())
            {
                // a method is deleted only while another one is in use (enabled, with an enabled delivery method)
                DeliveryMethod post = new DeliveryMethod(host.Core);
                post.TextID = "POST";
                post.UsageEnabled = true;
                post.Save();
                PaymentMethod other = new PaymentMethod(host.Core);
                other.TextID = "CASH";
                other.Name = "Hotově";
                other.UsageEnabled = true;
                other.Save();
                host.Core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO PaymentDeliveryCombo (intIDPaymentMethod, intIDDeliveryMethod) VALUES (@p, @d)",
                    new System.Data.SqlClient.SqlParameter("@p", other.IDPaymentMethod), new System.Data.SqlClient.SqlParameter("@d", post.IDDeliveryMethod));
                PaymentsCodebook list = host.Open(new PaymentsCodebook());
                // a method saved without an ordering shows an empty cell
                Assert.Equal("", Cell(list, "ordering", 0));
                AddEditDelete(host, list, new[] { new[] { "TextID", "PM" }, new[] { "UsageEnabled", "true" } },
                    "Name", "Name", o => ((PaymentMethod)o).Name);
            }
        }

        [Fact]
        public void DeliveryMethods()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new DeliveryMethodsCodebook()), new[] { new[] { "cbEnableUse", "true" } },
                    "leName", "leName", o => ((DeliveryMethod)o).Name);
        }

        [Fact]
        public void LegalTitles()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new LegalTitleCodebook()), new[] { new[] { "TextID", "LT" } },
                    "Name", "Code", o => ((LegalTitle)o).Code);
        }

        [Fact]
        public void ProcessingReasons()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new ProcessingReasonCodebook()), new[] { new[] { "TextID", "PR" } },
                    "Name", "Code", o => ((ProcessingReason)o).Code);
        }

        [Fact]
        public void ProcessingReasonKinds()
        {
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new ProcessingReasonKindCodebook()), new[] { new[] { "TextID", "PRK" }, new[] { "TargetType", "1" } },
                    "Name", "Name", o => ((ProcessingReasonKind)o).Name);
        }
    }
}
