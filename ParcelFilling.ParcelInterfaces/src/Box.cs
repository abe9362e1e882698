using System;

namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// A plain box. InnerBox is the usable inner space; without one set it is the box itself.
    /// </summary>
    public class Box : IBox
    {
        protected Dimensions _dimensions;
        protected IBox _innerBox;

        public Box(float length, float width, float height, bool keepUpSide)
        {
            _dimensions = new Dimensions(length, width, height);
            KeepUpSide = keepUpSide;
        }

        /// <summary>
        /// Size setters rebuild the Dimensions value, so its half-sizes stay right.
        /// </summary>
        public virtual Dimensions Dimensions
        {
            get { return _dimensions; }
            set { _dimensions = value; }
        }

        public float Length { get { return _dimensions.Length; } set { Dimensions = new Dimensions(value, Width, Height); } }
        public float Width { get { return _dimensions.Width; } set { Dimensions = new Dimensions(Length, value, Height); } }
        public float Height { get { return _dimensions.Height; } set { Dimensions = new Dimensions(Length, Width, value); } }

        public float Volume { get { return Length * Width * Height; } }

        public bool KeepUpSide { get; set; }

        public IBox InnerBox { get { return _innerBox ?? this; } }

        public float GetMaxSize()
        {
            return Math.Max(Length, Math.Max(Width, Height));
        }

        public virtual void RotateX()
        {
            Dimensions = _dimensions.GetRotatedAlongX();
        }

        public virtual void RotateY()
        {
            Dimensions = _dimensions.GetRotatedAlongY();
        }

        public virtual void RotateZ()
        {
            Dimensions = _dimensions.GetRotatedAlongZ();
        }

        /// <summary>
        /// True when the box fits in the container in some orientation: the sizes of both are
        /// compared in descending order.
        /// </summary>
        public bool FitsIn(IBox container)
        {
            Dimensions own = new Dimensions(Length, Width, Height);
            Dimensions other = new Dimensions(container.Length, container.Width, container.Height);
            own.Sort();
            other.Sort();
            return own.Length <= other.Length && own.Width <= other.Width && own.Height <= other.Height;
        }

        /// <summary>
        /// Grows the outer sizes; the inner space stays as it is.
        /// </summary>
        public void Expand(float l, float w, float h)
        {
            Dimensions = new Dimensions(Length + l, Width + w, Height + h);
        }

        /// <summary>
        /// Makes the inner space smaller by the given sizes.
        /// </summary>
        public virtual void Shrink(float l, float w, float h)
        {
            _innerBox = new Box(InnerBox.Length - l, InnerBox.Width - w, InnerBox.Height - h, KeepUpSide);
        }
    }
}
