/*
 * Stored fields of a user text, keyed by IDUserText, which is int.MinValue until the text is
 * saved; the identifier and text start empty.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a user text.
    /// </summary>
    public class UserTextAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDUserText;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDUserText = Value;
        }

        public int IDUserText = int.MinValue;
        public string UserTextIdentifier = string.Empty;
        public string Text = string.Empty;
    }
}
