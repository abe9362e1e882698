namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Direction a popup is drawn in when it opens or closes (None shows it at once).
    /// </summary>
    public enum PopupAnimations
    {
        None,
        TopToBottom,
        BottomToTop,
    }
}
