/*
 * Four explicitly numbered options, 0 to 3, with Always as the zero default value.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum ServicesAsOrderItem
    {
        Always = 0,
        Never = 1,
        OnlyWithValue = 2,
        OnlyWithValueAndDiscount = 3
    }
}
