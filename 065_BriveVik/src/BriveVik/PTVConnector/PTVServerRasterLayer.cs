/*
 * Shows a server-rendered raster map as a layer whose constructor attaches a
 * PTVServerRasterProvider. URL, MapName and the tile counts forward to that provider, raising a
 * change notification and invalidating only when the value differs. Before each draw the layer
 * hands the provider a rotation angle taken from the projected top edge and a bitmap size capped
 * at 1023 pixels per side, then defers to the base drawing. WriteXml and ReadXml persist the same
 * properties as attributes ahead of the base class's content.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.PTVConnector
{
    /// <summary>
    ///13.09.2007
    /// Prototyp für serverseitigen WMS-Aufruf.
    /// </summary>
    [Obsolete("Use PTVEServerRasterLayer")]
    public class PTVServerRasterLayer : RasterLayer
    {
        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static PTVServerRasterLayer()
        {
            // Runs once before first use of the type; Initializer.Initialize runs before the type
            // is registered with the description provider.
            Initializer.Initialize();

            LtPropertySpecTypeDescriptionProvider.Register(typeof(PTVServerRasterLayer));
        }

        /// <summary>
        /// Creates a new instance of the PTVServerRasterLayer class
        /// </summary>
        public PTVServerRasterLayer()
        {
            // Every forwarding property depends on this provider being in place.
            ImageProvider = new PTVServerRasterProvider(Drawing.Factories.Instance);
#pragma warning disable CA1303 // introduced in some updates
            Caption = "Straßennetz (PTV)";
#pragma warning restore CA1303
        }

        /// <summary>
        /// Eigenes Icon
        /// </summary>
        public static BriveVik.Drawing.IImage Icon
        {
            get { return Properties.Resources.PTVServerLayer.FromGDI(); }
        }

        PTVServerRasterProvider PTVServerRasterProvider
        {
            // The as-cast gives null if ImageProvider is replaced by another type, and the
            // forwarding properties then throw NullReferenceException.
            get { return ImageProvider as PTVServerRasterProvider; }
        }

        /// <summary>
        /// URL des eMapServer
        /// </summary>
        [Category("Allgemein")]
        [LTProperty("URL des eMapServer", "URL des eMapServer")]
        public string URL
        {
            get { return PTVServerRasterProvider.URL; }
            set
            {
                // An equal value returns early with no event and no redraw; the event carries the
                // old value because it is raised before the assignment.
                if (Equals(PTVServerRasterProvider.URL, value)) return;
                RaisePropertyChanged("URL", this.PTVServerRasterProvider.URL, value);

                PTVServerRasterProvider.URL = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Kartenname im eMapServer
        /// </summary>
        [Category("Allgemein")]
        [LTProperty("Kartenname des eMapServer", "Kartenname des eMapServer")]
        public string MapName
        {
            get { return PTVServerRasterProvider.MapName; }
            set
            {
                if (Equals(PTVServerRasterProvider.MapName, value)) return;
                RaisePropertyChanged("MapName", this.PTVServerRasterProvider.MapName, value);

                PTVServerRasterProvider.MapName = value;
                Invalidate();
            }
        }


        /// <summary>
        /// A plain field with no change event or invalidation; a new value takes effect on the next
        /// draw.
        /// </summary>
        bool _enableAngle = true;
        public bool EnableAngle
        {
            get { return _enableAngle; }
            set { _enableAngle = value; }
        }

        /// <summary>
        /// Liefert die Kacheln pro Zeile
        /// </summary>
        [Category("Kachelung")]
        [LTProperty("Kacheln pro Zeile", "Kacheln pro Spalte/Zeile")]
        public int TilesX
        {
            set
            {
                if (value == PTVServerRasterProvider.Columns) return;
                // Accepts 0 to 50 inclusive; the equality check comes first, and ReadXml uses this
                // setter, so an out-of-range stored value throws while loading.
                if (value < 0 || value > 50)
                {
                    throw new ArgumentOutOfRangeException();
                }

                RaisePropertyChanged("TilesX", this.PTVServerRasterProvider.Columns, value);
                PTVServerRasterProvider.Columns = value;
                Invalidate();
            }
            get { return PTVServerRasterProvider.Columns; }
        }

        /// <summary>
        /// Liefert die Kacheln pro Spalte
        /// </summary>
        [Category("Kachelung")]
        [LTProperty("Kacheln pro Spalte", "Kacheln pro Spalte/Zeile")]
        public int TilesY
        {
            set
            {
                // Same 0 to 50 rule as TilesX, applied to rows.
                if (value == PTVServerRasterProvider.Rows) return;
                if (value < 0 || value > 50)
                {
                    throw new ArgumentOutOfRangeException();
                }

                RaisePropertyChanged("TilesY", this.PTVServerRasterProvider.Rows, value);
                PTVServerRasterProvider.Rows = value;
                Invalidate();
            }
            get
            {
                return PTVServerRasterProvider.Rows;
            }
        }

        public override BriveVik.Common.Interfaces.ControlBehaviour.SizeMode SizeMode
        {
            get
            {
                // Filling a geographic area forces absolute sizing; otherwise the base mode
                // applies.
                return FillGeographicArea ? BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizeAbsolute : base.SizeMode;
            }
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            if (_enableAngle)
            {
                RectangleF locationBounds = Location.Bounds;
                // Both top corners pass through the layer's projection and then the provider's
                // proj transform, so the angle is measured in the provider's coordinates.
                PointF TL = BriveVik.PTVConnector.PTVServerRasterProvider.proj.Transform(ProjectionObject.Transform(new PointF(locationBounds.Left, locationBounds.Top)));
                PointF TR = BriveVik.PTVConnector.PTVServerRasterProvider.proj.Transform(ProjectionObject.Transform(new PointF(locationBounds.Right, locationBounds.Top)));

                // Angle of the top edge: TL (0,0) and TR (10,10) give atan2(10,10) = π/4, stored
                // as 45 degrees.
                double topAngle = Math.Atan2(TR.Y - TL.Y, TR.X - TL.X);

                PTVServerRasterProvider.angle = topAngle * 180 / Math.PI;
            }
            else
            {
                PTVServerRasterProvider.angle = 0;
            }

            ParallelogramF location = Location.Transform(CompositeTransform);
            ParallelogramF settingLocation = this.Control.Root.Location;
            // Only the part overlapping the root control is requested; no overlap gives an empty
            // rectangle and a 0 by 0 bitmap size.
            RectangleF intersect = RectangleF.Intersect(location.Bounds, settingLocation.Bounds);

            // Width is capped before height, each keeping the ratio: 2046 by 1000 becomes 1023 by
            // 500, and 800 by 3000 becomes 272.8 by 1023, truncated to 272 by 1023.
            if (intersect.Width > 1023)
            {
                // Keep the aspect ratio in mind
                intersect.Height = intersect.Height * 1023 / intersect.Width;
                intersect.Width = 1023;
            }

            if (intersect.Height > 1023)
            {
                // Keep the aspect ratio in mind
                intersect.Width = intersect.Width * 1023 / intersect.Height;
                intersect.Height = 1023;
            }

            PTVServerRasterProvider.BitmapSize = new Size((int)intersect.Width, (int)intersect.Height);
            base.internalDrawContent(e);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // Writes this layer's attributes before the base class's content, matching the order
            // ReadXml reads them.
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

            h.WriteAttributeString("URL", URL);
            h.WriteAttributeString("MapName", MapName);

            h.WriteAttributeString("EnableAngle", EnableAngle);

            h.WriteAttributeString("TilesX", TilesX);
            h.WriteAttributeString("TilesY", TilesY);

            h.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

            // A missing attribute keeps the current value; values go through the setters, so
            // change events, invalidation and the tile range checks all run.
            URL = h.GetAttribute("URL", URL);
            MapName = h.GetAttribute("MapName", MapName);

            EnableAngle = h.GetAttribute("EnableAngle", EnableAngle);

            TilesX = h.GetAttribute("TilesX", TilesX);
            TilesY = h.GetAttribute("TilesY", TilesY);

            // Base content is read after the attributes, mirroring WriteXml.
            h.ReadElements(base.ReadXml);
        }
    }
}
