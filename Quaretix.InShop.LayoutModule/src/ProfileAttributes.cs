/*
 * Stored fields of a shop profile. IDProfile is the primary key through GetPrimaryKey and
 * SetPrimaryKey, and each ID starts at int.MinValue, the marker BaseModule writes as NULL.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// Stored fields of a shop profile.
    /// </summary>
    public class ProfileAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDProfile;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDProfile = Value;
        }

        public int IDProfile = int.MinValue;
        public int DefaultPriceList = int.MinValue;
        public int DefBuyingPriceListID = int.MinValue;
        public int DefRecPriceListID = int.MinValue;
    }
}
