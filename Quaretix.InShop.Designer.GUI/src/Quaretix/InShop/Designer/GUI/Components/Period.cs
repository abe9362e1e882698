using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// A date range chosen in the date bar of a FilterToolbarControl, from..to inclusive.
    /// </summary>
    public class Period
    {
        public DateTime from;
        public DateTime to;

        public Period(DateTime from, DateTime to)
        {
            this.from = from;
            this.to = to;
        }
    }
}
