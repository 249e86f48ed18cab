/*
 * Represents one running component as a movable map element. It stores no position of its own:
 * RepresentativePoint reads and writes the layer's static midpoint cache keyed by component name,
 * and every write invalidates the whole layer. Move and the ParentPlacement setter both go through
 * that property. Bounds, Shape and picking use a 20x20 box centred on that point. Draw renders an
 * icon or a red frame, extra marks for control UIs and deleted components, and a text label, using
 * a static font and string format that the static constructor sets and the layer's Draw resizes
 * before each pass.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Data.Common.Views;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using static BriveVik.Easymap.App.Doc.RunningObjectTable;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.Windows.Forms;
using IPlaceable = BriveVik.Maps.Providers.SpecialSupports.IPlaceable;

namespace BriveVik.Easymap.App.Diagnostics.Commands.RunningObjectGraphInternals
{
    class RunningObjectElement : IElementPoint, IOutputBoundsSupport, IPlaceable
    {
        /// <summary>
        /// The component shown, its position in the table when created, and the owning layer used
        /// for invalidation and the DetailedLabels setting.
        /// </summary>
        ILTComponent m_c;
        int m_nIndex;
        RunningObjectsLayer m_layer;

        static StringFormat s_sfCenter;
        /// <summary>
        /// Labels are centred horizontally and top-aligned, so the text hangs below the anchor
        /// point; Arial 8 is only a default until the layer's Draw replaces it.
        /// </summary>
        static RunningObjectElement()
        {
            s_sfCenter = new StringFormat();
            s_sfCenter.LineAlignment = BriveVik.Drawing.StringAlignment.Near;
            s_sfCenter.Alignment = BriveVik.Drawing.StringAlignment.Center;

            RunningObjectElement.Font = new Drawing.Font("Arial", 8);
        }

        /// <summary>
        /// The index is the table position at the time of creation and is not updated if the table
        /// changes later.
        /// </summary>
        public RunningObjectElement(int nIndex, ILTComponent c, RunningObjectsLayer layer)
        {
            this.m_nIndex = nIndex;
            this.m_c = c;
            m_layer = layer;
        }

        /// <summary>
        /// Gibt die zugehörige RunningComponente zurück
        /// </summary>
        public ILTComponent Component
        {
            get { return this.m_c; }
        }

        #region IControlElement
        /// <summary>
        /// Wird ausgelöst, wenn sich die verwendeten Breiten und Zeichenfarben ändern. Tritt typischerweise nur beim Klassieren auf.
        /// </summary>
        public event BriveVik.Maps.Providers.InvalidationHandler Invalidated;
        public event BriveVik.Common.EventHandlers.ComponentPropertyChangedEventHandler ComponentPropertyChanged;
        #endregion

        #region ILayerElement
        /// <summary>
        /// Schlüssel für einen eindeutigen Zugriff auf das Element.
        /// </summary>
        public object Key
        {
            // The Name is used as the key, matching the layer's string-keyed indexer and its
            // midpoint cache.
            get { return this.m_c.Name; }
        }

        public UInt32 Index
        {
            get { return (UInt32)this.m_nIndex; }
        }

        /// <summary>
        /// Layer, zu dem dieses Element zufällt. Es ist auch möglich, hier null anzugeben. Normalerweise wird dieser Wert erst nach dem Einhängen in einen Layer gesetzt bzw. bereitgestellt.
        /// </summary>
        public ILogicalLayer Layer
        {
            get { return this.m_layer; }
        }
        #endregion

        #region IElementPoint Member
        public PointF RepresentativePoint
        {
            get
            {
                return RunningObjectsLayer.GetMidpoint(this.m_c);
            }
            // Writes to the shared static cache and then redraws the entire layer canvas.
            set
            {
                RunningObjectsLayer.SetMidpoint(this.m_c, value);
                (Layer as RunningObjectsLayer).RaiseInvalidateAll();
            }
        }
        #endregion

        #region IElement Member
        public bool CanDelete
        {
            get { return true; }
        }

        /// <summary>
        /// Markiert, dass dieses Objekt gelöscht wurde.
        ///           Das Element wird physikalisch nicht gelöscht, kann aber bei Bedarf verfügbaren 
        ///           Datenstrukturen wie Suchindizes entfernen.
        /// </summary>
        public bool Deleted
        {
            get { return this.m_c.Deleted; }
            // Writes the flag onto the component itself, not onto this element.
            set { this.m_c.Deleted = value; }
        }

        public bool PartiallyVisible
        {
            get { return true; }
        }
        #endregion

        public bool AllowMove()
        {
            return true;
        }

        /// <summary>
        /// For a point (100,50), Move(10,-5) stores (110,45) and triggers one full invalidation.
        /// </summary>
        public void Move(float dx, float dy)
        {
            PointF pt = RepresentativePoint;
            pt.X += dx;
            pt.Y += dy;
            RepresentativePoint = pt;
        }

        public RectangleF GetOutputBounds(OutputBoundsArgs args)
        {
            return this.ParentPlacement;
        }

        public RectangleF ParentPlacement
        {
            get
            {
                // Builds a 20x20 box centred on the point: (100,50) gives (90,40,20,20).
                RectangleF rect = new RectangleF(this.RepresentativePoint, new SizeF(20, 20));
                rect.Offset(-rect.Width / 2, -rect.Height / 2);
                return rect;
            }
            set
            {
                // Only the centre of the given rectangle is kept; its size is ignored.
                this.RepresentativePoint = value.GetCenter();
            }
        }

        /// <summary>
        /// Die exakte Form des Elements. Rückgabe null ist möglich. (Zum testen mit dem Mauszeiger)
        /// </summary>
        public BriveVik.Geometry.PolyPolygonF Shape
        {
            get
            {
                return new BriveVik.Geometry.PolyPolygonF(ParentPlacement);
            }
        }

        public static BriveVik.Drawing.Font Font { get; set; }

        /// <summary>
        /// With caption "Karte", name "abcdef123456", type X and detailed labels on, the result is
        /// "Karte\nabcdef12...\nX". Without a caption, the type name is appended with no newline
        /// after it.
        /// </summary>
        private string GetText()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (this.m_c.Caption != null)
            {
                sb.Append(this.m_c.Caption);
                sb.Append("\n");
            }
            else
            {
                sb.Append(this.m_c.GetType().Name);
            }

            if (this.m_layer.DetailedLabels)
            {
                // Shows at most the first 8 characters of Name when detailed labels are on.
                sb.Append(this.m_c.Name.Substring(0, Math.Min(8, this.m_c.Name.Length)) + "...");
                sb.Append("\n");
                sb.Append(this.m_c.GetType().Name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Data bindings are not drawn. The early return comes before BeginMirror, so every path
        /// that starts mirroring also reaches EndMirror.
        /// </summary>
        public void Draw(IGraphics g)
        {
            if (this.m_c is IDataBinding)
                return;

            Mirroring m = new Mirroring();
            m.BeginMirror(g, this.RepresentativePoint);

            var c = m_c;
            // For a control UI, the icon comes from the wrapped control, with a light cyan disc
            // filled underneath and a blue outline drawn afterwards.
            if (m_c is BaseControlUI)
            {
                c = (m_c as BaseControlUI).Control;
                g.FillEllipse(BriveVik.Drawing.Brushes.LightCyan, this.ParentPlacement.Left, this.ParentPlacement.Top, this.ParentPlacement.Width, this.ParentPlacement.Height);
            }

            var td = Common.UIElements.UITypeDescriptor.Default.GetTypeDescription(c, null);
            var img = td.GetIcon(new Common.Graphics.IconProviderArgs(new Drawing.Size(16, 16), Drawing.Color.White, g.DrawingFactory));

            // This test uses the component itself, not the wrapped control, when choosing the
            // window image as a fallback.
            if (img == null && m_c is Control)
            {
                img = Easymap.App.Properties.Resources.Window.FromGDI();
            }

            if (img != null)
            {
                g.DrawImage(img, this.ParentPlacement);
            }
            else
            {
                // A red frame stands in when no icon is available.
                g.DrawRectangle(BriveVik.Drawing.Pens.Red, this.ParentPlacement.Left, this.ParentPlacement.Top, this.ParentPlacement.Width, this.ParentPlacement.Height);
            }

            if (m_c is BaseControlUI)
            {
                g.DrawEllipse(Drawing.Pens.Blue, this.ParentPlacement.Left, this.ParentPlacement.Top, this.ParentPlacement.Width, this.ParentPlacement.Height);
            }


            if (m_c.Deleted)
            {
                // A pen width of 2 divided by the x scale keeps the cross about 2 device units
                // wide at any zoom.
                var pen = new Drawing.Pen(BriveVik.Drawing.Color.Red, 2 / g.Transform.Elements[0]);
                var rect = this.ParentPlacement;
                g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Bottom);
                g.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Top);
            }

            // The label is anchored at the bottom centre of the box.
            PointF p = new PointF((this.ParentPlacement.Left + this.ParentPlacement.Right) / 2, this.ParentPlacement.Bottom);

            g.DrawString(this.GetText(), Font, Drawing.Brushes.Black, p, s_sfCenter);

            m.EndMirror(g);
        }
    }
}
