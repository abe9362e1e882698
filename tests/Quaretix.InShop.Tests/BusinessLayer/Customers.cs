using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Tests.BusinessLayer
{
    /// <summary>
    /// A customer and its order as the shop makes them through the business layer.
    /// </summary>
    public static class Customers
    {
        /// <summary>
        /// A customer's account (password Heslo-123) with its contact address, Jan Novák jan.novak@example.cz; saved.
        /// </summary>
        public static Account Create(BusinessCore core, string username, string note = null)
        {
            Account account = core.CreateAccount();
            account.Username = username;
            account.Password = "Heslo-123";
            account.IDRole = (int)EnumRole.CUSTOMER;
            account.Note = note;
            account.Subject = new Subject(core);
            Address address = account.Subject.ContactAddressObject;
            address.FirstName = "Jan";
            address.Surname = "Novák";
            address.Email = "jan.novak@example.cz";
            account.Save();
            return account;
        }

        /// <summary>
        /// An issued order in CZK of the customer (with the order's personal data holders) with two items, 1 and 2 pieces
        /// at 100 (121 with VAT), its sums the items'; saved.
        /// </summary>
        public static Order CreateOrder(BusinessCore core, Account customer)
        {
            Order order = customer.CreateNewOrder();
            order.Currency = core.PriceModule.DefaultCurrency;
            order.OrderState = (short)EnumOrderState.ISSUED;
            for (int i = 1; i <= 2; i++)
            {
                OrderedProduct item = order.AddNewOrderedProduct();
                item.Pieces = i;
                item.PiecePrice = 100;
                item.PiecePriceWithVAT = 121;
                item.AllPiecesPrice = 100 * i;
                item.AllPiecesPriceWithVAT = 121 * i;
            }
            order.MerchantPrice = order.ItemSumPrice;
            order.MerchantPriceWithVAT = order.ItemSumPriceWithVat;
            order.Save();
            return order;
        }
    }
}
