namespace BriveVik.Projection
{
    public partial class SpatialReference
    {
        /// <summary>
        ///     Liefert eine Kopie dieses Koordinatensystems mit dem Typ SpatialReference.
        /// </summary>
        public SpatialReference CloneTyped()
        {
            return (SpatialReference)Clone();
        }
    }
}
