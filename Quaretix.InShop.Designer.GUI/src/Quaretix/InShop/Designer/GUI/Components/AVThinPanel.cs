namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The slim gradient bar under a screen's header; an AVGradientPanel with the frame line at
    /// the bottom.
    /// </summary>
    public class AVThinPanel : AVGradientPanel
    {
        public AVThinPanel()
        {
            DrawBottomLine = true;
        }
    }
}
