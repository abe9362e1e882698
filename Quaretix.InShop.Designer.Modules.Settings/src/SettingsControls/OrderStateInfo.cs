using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// One order state as the order states grid shows it: its number (a built-in EnumOrderState,
    /// or a custom state above 100 standing for a built-in one), its names, whether the customer
    /// gets a mail on it, its texts in the shop and in the mail, and its colour.
    /// </summary>
    public class OrderStateInfo
    {
        public short state;
        public EnumOrderState builtInState;
        public bool IsBuiltIn;
        public string CustomName;
        public string DefaultName;
        public bool SendMailInfo;
        public UserText TextInShop;
        public UserText TextInMail;
        public string ColorName;
        public Color Color;

        public void CopyTo(OrderStateInfo target)
        {
            target.state = state;
            target.builtInState = builtInState;
            target.IsBuiltIn = IsBuiltIn;
            target.CustomName = CustomName;
            target.DefaultName = DefaultName;
            target.SendMailInfo = SendMailInfo;
            target.TextInShop = TextInShop;
            target.TextInMail = TextInMail;
            target.ColorName = ColorName;
            target.Color = Color;
        }

        /// <summary>
        /// The identifier of the state's user text in the shop, e.g. "OrderState_105".
        /// </summary>
        public static string getOrderStateTextIdentifier(short state)
        {
            return "OrderState_" + state.ToString();
        }

        /// <summary>
        /// The identifier of the state's user text in the customer's mail, e.g. "OrderStateMail_105".
        /// </summary>
        public static string getOrderStateMailTextIdentifier(short state)
        {
            return "OrderStateMail_" + state.ToString();
        }
    }
}
