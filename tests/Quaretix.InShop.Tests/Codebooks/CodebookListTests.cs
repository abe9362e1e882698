/*
 * Exercises the Designer's codebook lists inside a CodebookHost, checking each list against the
 * database with raw SQL counts. Most tests open a list and run the shared AddEditDelete cycle
 * through the list's edit form. That cycle drives the form with CodebookHost.Fill, Click and
 * Answer. The tests treat Answer's result as the text of the message box the action raised,
 * already answered with the given result, and null as no message. Tests that only check what a
 * list shows seed their objects through the business layer before opening the list.
 */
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
            // The count before adding comes from DataCollection but is later compared with the
            // grid's RowCount, so the two must agree once the list is open.
            int before = list.DataCollection.Count;
            // AddItem opens the list's editor, and host.EditForm is the form it opened. EditItem
            // opens a form of its own, so EditForm is read again after it.
            list.AddItem();
            MasterEditForm form = host.EditForm;
            foreach (string[] field in fields)
                CodebookHost.Fill(form, field[0], field[1]);
            // A save before the required field is filled must raise a message and keep the form
            // open. Answering OK leaves the form in place for the second attempt.
            string refused = host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK"));
            Assert.NotNull(refused);
            Assert.True(form.Visible);
            // The required field gets "R1". Where it is also the edited field, the edit below
            // replaces it with "E2".
            CodebookHost.Fill(form, required, "R1");
            // The refusing message, if any, is appended to the assertion text, so a failed save
            // shows why it was refused.
            string answer = host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK"));
            Assert.True(answer == null, "add: " + answer);
            Assert.False(form.Visible);
            Assert.Equal(before + 1, list.DataGrid.RowCount);
            // The new item must be the single selected row after saving. Single throws if the list
            // selects none or several.
            BaseBusinessObject added = list.GetSelectedObjects().Single();

            list.EditItem();
            form = host.EditForm;
            CodebookHost.Fill(form, edited, "E2");
            answer = host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK"));
            Assert.True(answer == null, "edit: " + answer);
            // A new instance of the added object's runtime type is built from the core and the
            // primary key by reflection. The type therefore needs a public (core, key)
            // constructor, and editedValue reads what was stored rather than the edited instance.
            Assert.Equal("E2", editedValue((BaseBusinessObject)Activator.CreateInstance(added.GetType(), host.Core, added.PrimaryKey)));

            // The delete acts on the selection, which is still the added row. It asks for
            // confirmation, which Yes accepts, so a null result would mean no question was asked.
            Assert.NotNull(host.Answer(DialogResult.Yes, () => list.DeleteItem()));
            Assert.Equal(before, list.DataGrid.RowCount);
            return added;
        }

        /// <summary>The text the list's grid shows in the column of that name, in the row.</summary>
        static string Cell(BaseCodebook list, string column, int row)
        {
            // Convert.ToString turns a null cell value into an empty string; the Payments test
            // relies on this for an unset ordering.
            return Convert.ToString(list.DataGrid.Rows[row].Cells[column].Value);
        }

        /// <summary>The names of the list's grid columns, in order.</summary>
        static string[] Columns(BaseCodebook list)
        {
            // Columns are sorted by DisplayIndex, so the order is the one the user sees left to
            // right, and hidden columns are included.
            return list.DataGrid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name).ToArray();
        }

        /// <summary>The number of rows the query counts for the key.</summary>
        static long Count(CodebookHost host, string sql, int key)
        {
            // The key is always passed as @key, so every query given here must name its parameter
            // that way. Convert.ToInt64 accepts whatever numeric type the engine returns for
            // count(*).
            return Convert.ToInt64(host.Core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, sql, new System.Data.SqlClient.SqlParameter("@key", key)));
        }

        /// <summary>Whether the ISObject of the deleted object is marked deleted.</summary>
        static bool IsDeleted(CodebookHost host, ISObjectBase deleted)
        {
            // The result is 1 only when the row still exists with bitIsDeleted set. It is 0 both
            // when the flag is false and when the row is gone.
            return Count(host, "SELECT count(*) FROM ISObject WHERE intIDISObject = @key AND bitIsDeleted", deleted.IDISObject) == 1;
        }

        /// <summary>
        /// The editor's client control is searched recursively by control name. Single throws when
        /// the name is missing or appears twice.
        /// </summary>
        static T Field<T>(MasterEditForm form, string name) where T : Control
        {
            return (T)form.ClientUserControl.Controls.Find(name, true).Single();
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
                // The seeded price group is row 0, being the only group before the list opened.
                // Its type cell must equal the language manager's string with that id in the
                // current language.
                Assert.Equal(host.Infrastructure.LanguageManager.GetString(419), Cell(list, "type", 0));
                AccountGroup added = (AccountGroup)AddEditDelete(host, list, new[] { new[] { "Type", "0" } }, "Name", "Name", o => ((AccountGroup)o).Name);
                // the delete marks its ISObject deleted and takes the group's own rights holder
                Assert.True(IsDeleted(host, added));
                // A count of 0 means the rights holder row is removed outright, whereas the
                // ISObject row stays and is only flagged.
                Assert.Equal(0, Count(host, "SELECT count(*) FROM RightsHolder WHERE intIDRightsHolder = @key", added.IDRightsHolder));
            }
        }

        [Fact]
        public void PackingBoxes()
        {
            using (CodebookHost host = new CodebookHost())
            {
                PackingBoxesCodebook list = host.Open(new PackingBoxesCodebook());
                // its title is its name, not the layout's placeholder "Header"
                Assert.Equal(list.ModalWindowCaption, list.HeaderText);
                // Length and size category are filled as text before the required Code, which is
                // also the field the edit changes.
                AddEditDelete(host, list, new[] { new[] { "Length", "30" }, new[] { "SizeCategory", "2" } },
                    "Code", "Code", o => ((PackingBox)o).Code);
            }
        }

        [Fact]
        public void PriceLists()
        {
            // The using has no braces, so its single statement is the whole test: Type is "2", and
            // Description is both required and edited.
            using (CodebookHost host = new CodebookHost())
                AddEditDelete(host, host.Open(new PriceListsCodebook()), new[] { new[] { "Type", "2" } },
                    "Description", "Description", o => ((PriceList)o).Description);
        }

        [Fact]
        public void SupplierPriceLists()
        {
            using (CodebookHost host = new CodebookHost())
            {
                // The supplier is saved before the list opens because the list is tied to it
                // through its Supplier property.
                Supplier supplier = new Supplier(host.Core);
                supplier.TextID = "S1";
                supplier.Save();
                PriceList added = (PriceList)AddEditDelete(host, host.Open(new SupplierPriceListsCodebook { Supplier = supplier }),
                    new[] { new[] { "Type", "2" } }, "Description", "Description", o => ((PriceList)o).Description);
                // None of the form's fields names the supplier, so the new price list's IDSupplier
                // can only come from the list's Supplier property.
                Assert.Equal(supplier.IDSupplier, added.IDSupplier);
            }
        }

        [Fact]
        public void PropertyGroups()
        {
            using (CodebookHost host = new CodebookHost())
            {
                PropertyGroupsCodebook list = host.Open(new PropertyGroupsCodebook());
                // the columns its code fills
                Assert.Equal(new[] { "name", "description" }, Columns(list));
                // Name is the required field but Description is the edited one, so after the cycle
                // the name stays "R1".
                AddEditDelete(host, list, new[] { new[] { "TextID", "PG" } }, "Name", "Description", o => ((PropertyGroup)o).Description);
            }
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
                // The pairing is added after the first save and written by a second Save of the
                // delivery method.
                post.AddPaymentMethod(other);
                post.Save();
                PaymentsCodebook list = host.Open(new PaymentsCodebook());
                // a method saved without an ordering shows an empty cell
                Assert.Equal("", Cell(list, "ordering", 0));
                // The new method is put in use, so while the cash method is also in use the new
                // one may be deleted.
                PaymentMethod added = (PaymentMethod)AddEditDelete(host, list, new[] { new[] { "TextID", "PM" }, new[] { "UsageEnabled", "true" } },
                    "Name", "Name", o => ((PaymentMethod)o).Name);
                // Once the added method is deleted, the cash method is the only one in use. The
                // following check calls CanDeleteItem inside Answer, so the refusing message it
                // shows is captured and answered with OK.
                Assert.True(IsDeleted(host, added));

                // the only method in use is kept: its delete is refused with a message
                Assert.NotNull(host.Answer(DialogResult.OK, () => Assert.False(list.CanDeleteItem((BaseBusinessObject)list.DataCollection[0]))));
            }
        }

        /// <summary>
        /// A delivery method keeps its account types and its payments, and its delete takes its rows.
        /// </summary>
        [Fact]
        public void DeliveryMethods()
        {
            using (CodebookHost host = new CodebookHost())
            {
                // The cash method gives the delivery editor's payment list cbDeliveryCombos its
                // item at index 0.
                PaymentMethod cash = new PaymentMethod(host.Core);
                cash.TextID = "CASH";
                cash.Name = "Hotově";
                cash.UsageEnabled = true;
                cash.Save();
                DeliveryMethodsCodebook list = host.Open(new DeliveryMethodsCodebook());
                // for customers and companies only, with a postage interval
                list.AddItem();
                MasterEditForm form = host.EditForm;
                // Only the dealer box is cleared, and end customer and firm keep their preset
                // state, which the edit reads back. The first save runs before a name is filled
                // and must raise a message.
                Field<CheckBox>(form, "chbDealer").Checked = false;
                Assert.NotNull(host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK")));
                CodebookHost.Fill(form, "leName", "Pošta");
                // A postage interval is added so the delete at the end has an interval row to
                // remove.
                CodebookHost.Click(form, "btnAddPostageInterval");
                Assert.Null(host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK")));
                DeliveryMethod added = (DeliveryMethod)list.GetSelectedObjects().Single();

                // shown again as saved; paired with the payment
                list.EditItem();
                form = host.EditForm;
                // The three boxes, read in this order, must show end customer and firm checked and
                // dealer clear, as saved.
                Assert.Equal(new[] { true, true, false }, new[] { "chbEndCustomer", "chbFirm", "chbDealer" }.Select(box => Field<CheckBox>(form, box).Checked));
                Field<CheckedListBox>(form, "cbDeliveryCombos").SetItemChecked(0, true);
                // The edit checks the cash pairing and must save without a message.
                Assert.Null(host.Answer(DialogResult.OK, () => CodebookHost.Click(form, "btnOK")));
                list.EditItem();
                form = host.EditForm;
                // The pairing must show checked when the method is opened a third time.
                Assert.True(Field<CheckedListBox>(form, "cbDeliveryCombos").GetItemChecked(0));
                // Cancel's message, if one is raised, is answered No.
                host.Answer(DialogResult.No, () => CodebookHost.Click(form, "btnCancel"));
                // AccountType is stored as a short of flags: end customer OR company, with the
                // dealer flag absent.
                Assert.Equal((short)(EnumAccountType.ENDCUSTOMER | EnumAccountType.COMPANY), new DeliveryMethod(host.Core, added.PrimaryKey).AccountType);

                Assert.NotNull(host.Answer(DialogResult.Yes, () => list.DeleteItem()));
                Assert.True(IsDeleted(host, added));
                // Both counts are summed in one query, so 0 means the intervals and the payment
                // pairings of the method are all gone.
                Assert.Equal(0, Count(host, "SELECT (SELECT count(*) FROM PostageInterval WHERE intIDDeliveryMethod = @key) + (SELECT count(*) FROM PaymentDeliveryCombo WHERE intIDDeliveryMethod = @key)", added.IDDeliveryMethod));
            }
        }

        [Fact]
        public void Manufacturers_TheirDeleteMarksTheirISObject()
        {
            using (CodebookHost host = new CodebookHost())
            {
                Manufacturer acme = new Manufacturer(host.Core);
                acme.Name = "Acme";
                acme.Save();
                ManufacturersCodebook list = host.Open(new ManufacturersCodebook());
                // The delete acts on the selected rows, so the only row is selected first.
                list.DataGrid.Rows[0].Selected = true;
                Assert.NotNull(host.Answer(DialogResult.Yes, () => list.DeleteItem()));
                // The row count drops to 0 because the seeded manufacturer was the list's only
                // row.
                Assert.Equal(0, list.DataGrid.RowCount);
                Assert.True(IsDeleted(host, acme));
            }
        }

        [Fact]
        public void PropertiesAndUsersWithAccess_ShowTheirNamedColumns()
        {
            using (CodebookHost host = new CodebookHost())
            {
                Property colour = new Property(host.Core);
                colour.TextID = "COLOUR";
                colour.Name = "Barva";
                colour.Save();
                PropertiesCodebook properties = host.Open(new PropertiesCodebook());
                Assert.Equal(new[] { "name", "textid", "type", "kind", "unit", "priority" }, Columns(properties));
                Assert.Equal("Barva", Cell(properties, "name", 0));

                // no password data: the administrator is a member of an access group
                host.Core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO AccountGroup (intType) VALUES (3);"
                    + " INSERT INTO AccountInAccountGroup (intIDAccount, intIDAccountGroup) SELECT 1, max(intIDAccountGroup) FROM AccountGroup");
                // The raw insert above creates a group with intType 3 and puts account 1 into the
                // newest group, the one with the highest id. Account 1 is the row the list shows
                // with user name admin.
                UsersWithAccessCodebook users = host.Open(new UsersWithAccessCodebook());
                Assert.Equal(new[] { "username", "firstname", "surname", "email", "disabled", "lastaccess" }, Columns(users));
                Assert.Equal("admin", Cell(users, "username", 0));
            }
        }

        [Fact]
        public void Storerooms_ShowTheirSettings()
        {
            using (CodebookHost host = new CodebookHost())
            {
                Storeroom store = new Storeroom(host.Core);
                store.Code = "S1";
                store.UseAsPickupPoint = true;
                store.Save();
                StoreroomsCodebook list = host.Open(new StoreroomsCodebook());
                // The boolean cell reads "True" through Convert.ToString. FreePostageMode was
                // never set on the storeroom, so NEVER is its value after Save.
                Assert.Equal("True", Cell(list, "UseAsPickupPoint", 0));
                Assert.Equal("NEVER", Cell(list, "FreePostageMode", 0));
            }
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
            {
                ProcessingReasonKindCodebook list = host.Open(new ProcessingReasonKindCodebook());
                // the seeded kinds have names
                Assert.Equal("Registrace zákazníka", Cell(list, "name", 0).Trim());
                // No seeded row may have a blank or whitespace-only name.
                Assert.DoesNotContain(Enumerable.Range(0, list.DataGrid.RowCount), row => Cell(list, "name", row).Trim() == "");
                // TextID and TargetType "1" are filled first, then Name is required and edited.
                AddEditDelete(host, list, new[] { new[] { "TextID", "PRK" }, new[] { "TargetType", "1" } }, "Name", "Name", o => ((ProcessingReasonKind)o).Name);
            }
        }
    }
}
