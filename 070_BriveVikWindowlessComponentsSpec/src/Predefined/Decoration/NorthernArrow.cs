/*
 * Draws a north-arrow decoration by stretching one of the predefined arrow metafiles from
 * NorthernArrowTypes over the component's scaled corners. When the parent is a GeographicArea with
 * a projection, the drawing is first rotated around the pivot so that the arrow follows the
 * projected north direction. The chosen style is a single index. It is exposed as
 * NorthernArrowType, stored as an XML attribute and also used to render the instance icon.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Xml;
    using BriveVik.Common;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Design;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Drawing.Imaging;
    using BriveVik.Drawing.Winforms;
    using BriveVik.WindowlessComponents.Special.Special;
    using System;
    using System.Linq;
    using System.Windows.Forms;

    [Cursor( typeof(NorthernArrow), "Resources.CNordpfeil.cur" )]
    public class NorthernArrow : WindowlessComponent, IIconProvider {
        static NorthernArrow() {
            LtPropertySpecTypeDescriptionProvider.Register( typeof( IImage ) );
        }
        public NorthernArrow() {
            base.Caption = Properties.Resources.Nordpfeil_Objekt_Defname;
        }

        protected override bool ClipAtLocation {
            get {
                return false;
            }
        }
        protected override bool SignatureScaleAdaptionAffectsLocation() {
            return true;
        }
        /// <summary>
        /// Index of the arrow style in NorthernArrowTypes, 0 by default. Drawing, the icon and the
        /// XML methods all read it.
        /// </summary>
        int m_nCurrentNordpfeil;

        protected override void internalDrawContent(PaintArgs e) {
            WindowlessComponent parent = Parent;
            base.internalDrawContent(e);

            PointF[] pts = ScaledLocation.Corners;
            var st = e.Graphics.Save();
            try {
                if( parent != null && parent is GeographicArea ) {
                    var area = Parent as GeographicArea;
                    if( area.ProjectionObject != null ) {
                        // The top-center point is projected, moved onto the pivot's projected X
                        // and mapped back. This gives a point on the projected meridian through
                        // the pivot, and its direction from the pivot becomes the rotation.
                        var transpivot = area.ProjectionObject.Transform( Location.Pivot );
                        var toppoint = new PointF( (pts[0].X + pts[1].X) / 2f, pts[0].Y );
                        var transedtopp = area.ProjectionObject.Transform( toppoint );
                        transedtopp.X = transpivot.X;
                        transedtopp = area.ProjectionObject.Retransform( transedtopp );

                        // Example: a point d above the pivot (smaller Y) gives atan2(-d, 0) =
                        // -π/2, then 0, then π. That exceeds π/2, so π is added, giving 2π, a full
                        // turn with no visible rotation. A point below gives π/2, then π, then 0,
                        // also no rotation.
                        float angrad = (float) Math.Atan2( ( transedtopp.Y - Location.Pivot.Y ), ( transedtopp.X - Location.Pivot.X ) );
                        angrad += (float) ( Math.PI / 2 );
                        angrad = (float) Math.PI - angrad;
                        if( angrad > Math.PI / 2 )
                            angrad += (float) Math.PI;
                        var rot = Location.Pivot;
                        // Translating, rotating and translating back makes the rotation turn about
                        // the pivot instead of the graphics origin.
                        e.Graphics.TranslateTransform( rot.X, rot.Y );
                        e.Graphics.RotateTransform( angrad * 180f / (float) Math.PI );
                        e.Graphics.TranslateTransform( -rot.X, -rot.Y );
                    }
                }
                e.Graphics.InterpolationMode = BriveVik.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                // Only corners 0, 1 and 3 are passed. These three points define the destination
                // parallelogram.
                PointF[] pts3 = new[] { pts[0], pts[1], pts[3] };
                IMetafile img = NorthernArrowTypes.GetImage( m_nCurrentNordpfeil, e.Graphics.DrawingFactory );
                e.Graphics.DrawImage( img, pts3 );
            } finally {
                // Restoring in finally undoes the rotation and the interpolation change even if
                // drawing throws, so later drawing starts unrotated.
                e.Graphics.Restore( st );
            }
        }

        [BriveVik.Common.PropertyGrid.CategoryRes( "Darstellung" )]
        [LTPropertyRes( "Art" ), Editor( typeof(NorthernArrowTypesTypeEditor ), typeof(LTTypeEditor) ), TypeConverter( typeof(NorthernArrowTypesReadOnlyConverter ) )]
        public int NorthernArrowType {
            get {
                return m_nCurrentNordpfeil;
            }
            set {
                // The old value is kept so the change event carries both old and new values. The
                // icon event follows because GetIcon renders the current style.
                int val = m_nCurrentNordpfeil;
                m_nCurrentNordpfeil = value;
                Invalidate();
                RaisePropertyChanged( "NorthernArrowType", val, NorthernArrowType );
                RaiseIconChanged();
            }
        }

        protected string GetFlyByTextForElement( PointF pt ) {
            return "";
        }


        public override void WriteXml( XmlWriter writer ) {
            var x = new LTXmlWriterHelper( writer );
            // The style is written as an attribute before the base content. ReadXml reads it in
            // the same order, before the reader moves into child elements.
            x.WriteAttributeString( "NorthernArrowType", m_nCurrentNordpfeil );
            x.WriteBaseClass( new XmlWriterDelegate( base.WriteXml ) );
        }

        public override void ReadXml( XmlReader reader ) {
            var x = new LTXmlReaderHelper( reader );
            // The stored index is clamped to the valid range. A missing attribute gives style 0.
            m_nCurrentNordpfeil = Math.Max( 0, Math.Min( NorthernArrowTypes.Count - 1, x.GetAttribute( "NorthernArrowType", 0 ) ) );
            x.ReadElements( new XmlReaderDelegate( base.ReadXml ) );
        }

        IImage IIconProvider.GetIcon( IconProviderArgs args ) {
            var test = NorthernArrowTypes.GetImage( m_nCurrentNordpfeil, args.DrawingFactory );
            if( test == null )
                return null;
            // The intermediate bitmap is at most twice the icon width and is never enlarged. For a
            // 16-pixel icon and a 200 x 300 metafile, gridto is 32 / 200 = 0.16 and siz is 32 x
            // 48.
            int newWidth = args.Size.Width * 2;
            float gridto = Math.Min( 1, (float)newWidth / (float)test.Width );
            Size siz = Size.Ceiling(new SizeF( test.Width * gridto, test.Height * gridto ));
            var bm = Control.DrawingFactory.CreateBitmap( test, siz );

            var bm2 = Control.DrawingFactory.CreateBitmap( args.Size.Width, args.Size.Height );
            var gr = Control.DrawingFactory.CreateGraphics( bm2 );
            // The fit rectangle keeps the metafile's aspect ratio inside the icon size. bm is
            // disposed after drawing, and bm2 goes to the caller.
            var vrt = new Rectangle( Point.Empty, test.Size ).IsotropicFit( new Rectangle( Point.Empty, args.Size ) );
            gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gr.DrawImage( bm, vrt );
            gr.Dispose();
            bm.Dispose();
            return bm2;
        }

        protected void RaiseIconChanged() {
            this.RaiseChanged( ChangeCategory.IconChanged );
        }
        /// <summary>
        /// Unlike GetIcon, this icon comes from a XAML definition and ignores any instance's style.
        /// </summary>
        public static IImage GetStaticIcon( IconProviderArgs args ) {
            return IconHelper.GeticonFromXamlDef( typeof(NorthernArrow ).FullName, Properties.Resources.NordpfeilXaml, args.Size, args.BackColor );
        }
    }


}
