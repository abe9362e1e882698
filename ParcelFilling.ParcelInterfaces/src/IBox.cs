namespace ParcelFilling.ParcelInterfaces
{
    public interface IBox
    {
        float Length { get; }
        float Width { get; }
        float Height { get; }

        /// <summary>
        /// Returns the largest of Length, Width and Height.
        /// </summary>
        float GetMaxSize();

        /// <summary>
        /// Внутренняя коробка.
        /// </summary>
        IBox InnerBox { get; }

        /// <summary>
        /// Объём коробки.
        /// </summary>
        float Volume { get; }
        /// <summary>
        /// Нужнобы учитывать при размещении, чтобы бутылки не лежали.
        /// </summary>
        bool KeepUpSide { get; set; }
        /// <summary>
        /// Rotates the box in place, unlike the Dimensions methods, which return copies.
        /// </summary>
        void RotateX();
        void RotateY();
        void RotateZ();
        bool FitsIn(IBox container);
        void Expand(float l, float w, float h);
        void Shrink(float l, float w, float h);
    }
}
