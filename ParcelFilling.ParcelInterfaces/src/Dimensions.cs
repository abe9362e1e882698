/*
 * Holds a box's length, width and height together with their halves, which are filled in only by
 * the two-argument-free constructors and the sort methods and are not updated when the public size
 * fields are written directly. Sort reorders the sizes into descending order, SortLW orders just
 * the footprint, and the rotation methods return new values with two sizes swapped and fresh
 * halves.
 */
namespace ParcelFilling.ParcelInterfaces
{
    public struct Dimensions
    {
        public float Length;
        public float Width;
        public float Height;

        /// <summary>
        /// Halves of the sizes, cached so callers need not divide; they go stale if Length, Width
        /// or Height is assigned directly.
        /// </summary>
        public float Length_2;
        public float Width_2;
        public float Height_2;

        public Dimensions(float l, float w, float h)
        {
            Length = l;
            Width = w;
            Height = h;

            Length_2 = l / 2;
            Width_2 = w / 2;
            Height_2 = h / 2;
        }

        public Dimensions(Dimensions source)
        {
            Length = source.Length;
            Width = source.Width;
            Height = source.Height;

            Length_2 = source.Length_2;
            Width_2 = source.Width_2;
            Height_2 = source.Height_2;

        }

        /// <summary>
        /// A three-step compare-and-swap network: the first two steps move the smallest value into
        /// height, and the last orders the other two, so 2 × 5 × 3 becomes 5 × 3 × 2 with Length ≥
        /// Width ≥ Height.
        /// </summary>
        public void Sort()
        {
            float height = Height, width = Width, length = Length;
            if (height > length)
                swap(ref height, ref length);
            if (height > width)
                swap(ref height, ref width);
            if (width > length)
                swap(ref width, ref length);
            Length = length;
            Width = width;
            Height = height;

            Length_2 = length / 2;
            Width_2 = width / 2;
            Height_2 = height / 2;
        }

        /// <summary>
        /// Orders only length and width; Height and Height_2 are left as they were.
        /// </summary>
        public void SortLW()
        {
            float width = Width, length = Length;
            if (width > length)
                swap(ref width, ref length);
            Length = length;
            Width = width;

            Length_2 = length / 2;
            Width_2 = width / 2;
        }

        private void swap(ref float a, ref float b)
        {
            float temp = a;
            a = b;
            b = temp;
        }

        public Dimensions GetRotatedAlongX()
        {
            return new Dimensions(Length, Height, Width);
        }

        public Dimensions GetRotatedAlongY()
        {
            return new Dimensions(Height, Width, Length);
        }

        public Dimensions GetRotatedAlongZ()
        {
            return new Dimensions(Width, Length, Height);
        }

        public override string ToString()
        {
            return $"{Length} × {Width} × {Height}";
        }
    }
}
