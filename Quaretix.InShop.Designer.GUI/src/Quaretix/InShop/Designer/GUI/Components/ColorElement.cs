namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The parts of the screen that take their colours from the theme (ThemeColorManager).
    /// Several names stand for the same part; they are aliases of one value.
    /// </summary>
    public enum ColorElement
    {
        Bg1,
        MAIN_BACKGROUND1_COLOR2,
        SectionClient,
        StyleableSectionTab5,
        LocalisationPanel,
        kceForeground,
        /// <summary>Even (first, third, ...) rows of a list.</summary>
        GridRow,
        /// <summary>Odd (second, fourth, ...) rows of a list.</summary>
        GridRowAlternate,
        OrderStateNew,
        OrderStateAccepted,
        OrderStateCancelOrder,
        OrderStateExecutedOrder,
        OrderStateRejected,
        OrderStateOutstanding,
        OrderStateShippedOrder,
        OrderStateUnExecutableOrder,
        OrderStateReactionOrder,

        GridCell = GridRow,
        EvenGridRows = GridRow,
        EvenDgRow = GridRow,
        MainListRow1 = GridRow,
        GridAlternating = GridRowAlternate,
        OddGridRows = GridRowAlternate,
        OddDgRow = GridRowAlternate,
        MainListRow2 = GridRowAlternate,
    }
}
