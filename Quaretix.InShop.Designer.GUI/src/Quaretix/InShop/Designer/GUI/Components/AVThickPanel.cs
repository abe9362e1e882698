namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The tall gradient header of a screen (caption with its image); an AVGradientPanel with the
    /// frame line at the bottom.
    /// </summary>
    public class AVThickPanel : AVGradientPanel
    {
        public AVThickPanel()
        {
            DrawBottomLine = true;
        }
    }
}
