using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Represents a set of attributes of PaymentMethodPaymentAttrsAttributes object.
    /// </summary>
    internal class PaymentMethodPaymentAttrsAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        /// <summary>
        /// Returns a primary key.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        /// <summary>
        /// Sets a primary key to a given value.
        /// </summary>
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        /// <summary>
        /// The primary key.
        /// </summary>
        public int IDRow = int.MinValue;

        /// <summary>
        /// Name of attribute.
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// Value of attribute.
        /// </summary>
        public string Value = string.Empty;

        /// <summary>
        /// The application reference number.
        /// </summary>
        public int IDPaymentMethod = int.MinValue;
    }
}
