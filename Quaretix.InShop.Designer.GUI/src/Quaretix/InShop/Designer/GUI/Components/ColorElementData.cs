using System.Drawing;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The colours of one theme element: a gradient from FirstColor to SecondColor at GradientAngle
    /// (a plain colour when both are the same).
    /// </summary>
    public class ColorElementData
    {
        public ColorElementData(Color firstColor, Color secondColor, float gradientAngle)
        {
            FirstColor = firstColor;
            SecondColor = secondColor;
            GradientAngle = gradientAngle;
        }

        public Color FirstColor { get; private set; }

        public Color SecondColor { get; private set; }

        public float GradientAngle { get; private set; }
    }
}
