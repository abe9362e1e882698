namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// A point in a container's coordinates. A struct, so copies can be shifted without touching
    /// the original.
    /// </summary>
    public struct SpacePoint
    {
        public float X;
        public float Y;
        public float Z;

        public SpacePoint(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public SpacePoint(SpacePoint source)
            : this(source.X, source.Y, source.Z)
        {
        }

        public override string ToString()
        {
            return $"{X}; {Y}; {Z}";
        }
    }
}
