using BriveVik.Maps.Providers.Data;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Tabellarische Sicht auf die Elemente der logischen Ebene einer <see cref="GeographicLayer"/>.
    /// </summary>
    public class GeographicLayerDataSource : LogicalLayerDataSource
    {
        public GeographicLayerDataSource()
        {
        }

        public GeographicLayerDataSource(GeographicLayer layer)
            : base(layer == null ? null : layer.LogicalLayer)
        {
            this.GeographicLayer = layer;
        }

        /// <summary>Die Ebene, deren Elemente die Zeilen bilden.</summary>
        public GeographicLayer GeographicLayer { get; private set; }
    }
}
