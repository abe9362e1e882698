/*
 * Declares fill failure reasons, with None as zero and default, and filling methods.
 */
namespace ParcelFilling.ParcelFiller
{
    public enum EnumFailReason
    {
        None,
        InsufficientVolume,
        PacketSizeExceedsParcel,
        RemainsPackets,
    }

    public enum EnumFillingMethod
    {
        FillMainRow,
        FillFromCorner,
    }
}
