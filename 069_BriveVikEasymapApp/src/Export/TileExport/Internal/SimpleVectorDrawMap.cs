using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Export.TileExport.Internal
{
    /// <summary>
    /// Einfache Implementation von GeographicAres für die Verwendung im Kachelexport Vector.
    /// </summary>
    public class SimpleVectorDrawMap : WindowlessContainer
    {
        /// <summary>
        /// Neue Instanz für die ersetzte Karte anlegen.
        /// </summary>
        /// <param name="replacedMap">Ersetzte Karte</param>
        public SimpleVectorDrawMap(GeographicArea replacedMap)
        {
            // The map's layers are snapshotted at construction; layers added or shown later are
            // not included.
            ReplcacedMap = replacedMap;
            Visible = replacedMap.Visible;
            Location = replacedMap.Location;
            InitLayers();
        }

        /// <summary>
        /// Erzeugt für eine Karte eine entsprechende SimpleVectorDrawMap.
        /// </summary>
        public static SimpleVectorDrawMap CreateFor(GeographicArea wc)
        {
            return new SimpleVectorDrawMap(wc);
        }

        /// <summary>
        /// Ersetzte Karte
        /// </summary>
        public GeographicArea ReplcacedMap { get; private set; }

        /// <summary>
        /// Spiegelung vin ReplacedMap
        /// </summary>
        public override Matrix Transform
        {
            get { return ReplcacedMap.Transform; }
        }

        private void InitLayers()
        {
            foreach (var wc in ReplcacedMap.Childs)
            {
                // Hidden layers and children that are not geographic layers are dropped from the
                // vector export.
                if (!wc.Visible) continue;
                var newLayer = SimpleVectorDrawLayer.CreateFor(wc);
                if (newLayer == null) continue;
                Childs.Add(newLayer);
            }
        }
    }
}
