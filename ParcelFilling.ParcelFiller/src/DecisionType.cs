/*
 * Declares the named decision kinds; each member's value follows its declaration order, from zero.
 */
using ParcelFilling.ParcelInterfaces;

namespace ParcelFilling.ParcelFiller
{
    public enum DecisionType
    {
        UnfinishMainRow,
        OmitFirst,
        TakeNext,
        OnCant,
        NotSplitContainer,
        Orientation,
        FirstHeightWise,
        LengthWise,
        AddOppositeCorner,
        TryNextPoint,
    }
}
