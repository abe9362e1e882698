/*
 * Stored record for one opening-hours entry of a pickup point: a day number, morning, afternoon
 * and evening open and close times, and a remark, all held as strings. ID is the primary key.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    internal class PickupPointOpeningAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        { return ID; }
        public override void SetPrimaryKey(int Value)
        { ID = Value; }
        public int ID = int.MinValue;
        public int IDPickupPoint = int.MinValue;
        public int Day = int.MinValue;
        public string OpeningMorning = string.Empty;
        public string CloseMorning = string.Empty;
        public string OpeningAfternoon = string.Empty;
        public string CloseAfternoon = string.Empty;
        public string OpeningEvening = string.Empty;
        public string CloseEvening = string.Empty;
        public string Remark = string.Empty;
    }
}
