namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// A copy of a box with its sizes in descending order (Length, then Width, then Height).
    /// </summary>
    public class SortedBox : Box
    {
        public SortedBox(IBox box)
            : base(box.Length, box.Width, box.Height, box.KeepUpSide)
        {
            _dimensions.Sort();
        }
    }
}
