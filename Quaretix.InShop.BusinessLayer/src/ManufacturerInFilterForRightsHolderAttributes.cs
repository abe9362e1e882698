/*
 * Plain attribute record for the manufacturer-to-filter link. The long primary key is routed to
 * IDRow, and the MinValue defaults mark IDs that are not yet assigned.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    class ManufacturerInFilterForRightsHolderAttributes : BaseAttributes
    {
        public override bool IsLongPrimaryKey
        {
            get => true;
        }

        public override void SetPrimaryKey(long Value)
        {
            IDRow = Value;
        }

        public override long GetLongPrimaryKey()
        {
            return IDRow;
        }

        public long IDRow = long.MinValue;
        public int IDFilter = int.MinValue;
        public int IDManufacturer = int.MinValue;
    }
}
