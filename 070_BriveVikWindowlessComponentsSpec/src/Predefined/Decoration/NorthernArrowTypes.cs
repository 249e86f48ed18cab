/*
 * Supplies fifteen predefined north-arrow styles as metafiles built from embedded byte arrays,
 * loaded on first request and cached per index. The other types edit a style index in a property
 * grid. The converter offers indices 0 to 14 and shows them as a name with a 1-based number. The
 * type editor opens a NorthernArrowTypesList drop-down and paints previews, and the list paints
 * each row through that editor.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration {
    using System.Windows.Forms;
    using System.ComponentModel;
    using System;
    using BriveVik.Drawing.Imaging;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Design;
    using BriveVik.Drawing.Winforms;

    internal static class NorthernArrowTypes {
        /// <summary>
        /// Must match the cases in LoadImage. It sizes the cache and bounds the list, the converter
        /// and the clamping in ReadXml.
        /// </summary>
        const int Cnt = 15;
        public static int Count {
            get {
                return Cnt;
            }
        }
        #region Images erstellen oder holen

        /// <summary>
        /// One cached metafile per style, shared by all callers. The factory passed on the first
        /// request for an index creates the instance that every later call gets, whatever factory
        /// it passes.
        /// </summary>
        static private IMetafile[] s_createdArrows = new IMetafile[Cnt];
        static IMetafile LoadImage( int n, IDrawingFactory fact ) {
            byte[] arr = null;
            // Index 0 maps to NORDPFL, and 1 to 14 map to Nordpfeil1 to Nordpfeil14. Any other
            // index, or a resource that yields null, leaves arr null and throws below.
            switch( n ) {
                case 0:
                    arr = NorthernArrowResources.NORDPFL;
                    break;
                case 1:
                    arr = NorthernArrowResources.Nordpfeil1;
                    break;
                case 2:
                    arr = NorthernArrowResources.Nordpfeil2;
                    break;
                case 3:
                    arr = NorthernArrowResources.Nordpfeil3;
                    break;
                case 4:
                    arr = NorthernArrowResources.Nordpfeil4;
                    break;
                case 5:
                    arr = NorthernArrowResources.Nordpfeil5;
                    break;
                case 6:
                    arr = NorthernArrowResources.Nordpfeil6;
                    break;
                case 7:
                    arr = NorthernArrowResources.Nordpfeil7;
                    break;
                case 8:
                    arr = NorthernArrowResources.Nordpfeil8;
                    break;
                case 9:
                    arr = NorthernArrowResources.Nordpfeil9;
                    break;
                case 10:
                    arr = NorthernArrowResources.Nordpfeil10;
                    break;
                case 11:
                    arr = NorthernArrowResources.Nordpfeil11;
                    break;
                case 12:
                    arr = NorthernArrowResources.Nordpfeil12;
                    break;
                case 13:
                    arr = NorthernArrowResources.Nordpfeil13;
                    break;
                case 14:
                    arr = NorthernArrowResources.Nordpfeil14;
                    break;
            }
            if( arr == null )
                throw new IndexOutOfRangeException();
            return fact.CreateMetafile( arr );
        }
        
        public static IMetafile GetImage( int n, IDrawingFactory fact ) {
            // Indices outside 0 to Count - 1 throw. Otherwise the cached image is returned, or
            // loaded and stored once.
            if( n < 0 || n >= Count )
                throw new IndexOutOfRangeException( "n" );
            if( s_createdArrows[n] != null )
                return s_createdArrows[n];
            s_createdArrows[n] = LoadImage( n, fact );
            return s_createdArrows[n];
        }
        #endregion
    }

    [ToolboxItem( false )]
    public class NorthernArrowTypesList : ListBox{
        public NorthernArrowTypesList() {
            InitializeComponent();
            this.Items.Clear();
            // Items are the boxed style indices themselves, so SelectedItem maps straight back to
            // the property value.
            for( int i = 0; i < NorthernArrowTypes.Count; i++ ) {
                this.Items.Add( i );
            }
            var sizefact = this.GetAutoScaleFactor();
            // At scale 1, ItemHeight is 48, Height is 48 * 6 + 16 = 304 (at most six rows plus a
            // third), and Width is 96.
            ItemHeight = (int)(48 * sizefact.Height);
            Height = ItemHeight * Math.Min( Items.Count, 6 ) + ItemHeight / 3;
            Width = ItemHeight * 2;
        }
        void InitializeComponent() {
            SuspendLayout();
            DrawMode = DrawMode.OwnerDrawFixed;
            DrawItem += DashStyleList_DrawItem;
            ResumeLayout( false );
        }

        public override System.Drawing.Size GetPreferredSize( System.Drawing.Size proposedSize ) {
            return Size;
        }
        void DashStyleList_DrawItem( object sender, DrawItemEventArgs e ) {
            // DrawItem can arrive with index -1; nothing is painted then.
            if( e.Index < 0 )
                return;
            e.DrawBackground();
            int arrowType = Convert.ToInt32( Items[e.Index] );
            NorthernArrowTypesTypeEditor typeedit = new NorthernArrowTypesTypeEditor();
            // The inset is 3 pixels at 96 DPI, leaving 41 of a 48-pixel row for the preview. At
            // 144 DPI it is (int)4.5 = 4.
            float zoom = (e.Graphics.DpiX / 96f);
            var offset = (int)(3 * zoom);
            Rectangle b = new Rectangle( e.Bounds.Left, e.Bounds.Top + offset, e.Bounds.Width, e.Bounds.Height - offset * 2 - 1 );
            typeedit.PaintValue( arrowType, e.Graphics.FromGDI(), b );
            
            // Trennlinie
            ControlPaint.DrawBorder3D( e.Graphics, e.Bounds, Border3DStyle.Flat, Border3DSide.Bottom );
            e.DrawFocusRectangle();
        }
    }
    public class NorthernArrowTypesReadOnlyConverter : StringConverter {
        public override bool GetStandardValuesSupported( ITypeDescriptorContext context ) {
            return true;
        }
        public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context ) {
            int[] arr = new int[NorthernArrowTypes.Count];
            for( int i = 0; i < arr.Length; i++ )
                arr[i] = i;
            return new StandardValuesCollection( arr );
        }
        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType ) {
            return destinationType == typeof( string );
        }
        public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType ) {
            if( value == null )
                return null;
            int n = Convert.ToInt32( value );
            if( destinationType == typeof( string ) )
                return string.Format( "{0} {1}", NorthernArrowResources.Nordpfeil, n + 1 );
            return base.ConvertTo( context, culture, value, destinationType );
        }
    }

    public class NorthernArrowTypesTypeEditor : LTTypeEditor {
        /// <summary>
        /// Set by EditValue and read by the selection handler to close the drop-down.
        /// </summary>
        System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

        public override LTTypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context ) {
            return LTTypeEditorEditStyle.DropDown;
        }
        public override bool GetPaintValueSupported( ITypeDescriptorContext context ) {
            return true;
        }
        public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value ) {
            edSvc = provider.GetService( typeof( System.Windows.Forms.Design.IWindowsFormsEditorService ) ) as System.Windows.Forms.Design.IWindowsFormsEditorService;
            if( edSvc == null )
                return null;

            NorthernArrowTypesList lcc = new NorthernArrowTypesList();
            lcc.SelectedItem = (int)value;

            // Any selection change closes the drop-down, so one click commits. DropDownControl
            // returns after closing, and the selected item becomes the value.
            lcc.SelectedIndexChanged += lcc_SelectedIndexChanged;
            edSvc.DropDownControl( lcc );
            return lcc.SelectedItem;
        }
        void lcc_SelectedIndexChanged( object sender, EventArgs e ) {
            if( edSvc == null )
                return;
            edSvc.CloseDropDown();
        }
        public override void PaintValue( PaintValueEventArgs e ) {
             var img = NorthernArrowTypes.GetImage( Convert.ToInt32( e.Value ), WinformsFactory.Default );
             // The preview is 50 pixels wide, with its height from integer arithmetic. A 200 x 300
             // metafile gives 15000 / 200 = 75, and a 300 x 200 one gives 10000 / 300 = 33.
             Size sz = new Size( 50, 50 * img.Height / img.Width );
            var bm = WinformsFactory.Default.CreateBitmap( sz.Width, sz.Height );
            var grc = WinformsFactory.Default.CreateGraphics( bm );
            var asp = GraphicsUnit.Pixel;
            var org = img.GetBounds( ref asp );
            grc.DrawImage( img, new RectangleF( 0, 0, bm.Width, bm.Height ), org, GraphicsUnit.Pixel );
             grc.Dispose();

             var gr=e.Graphics;
             // The bitmap is fitted to e.Bounds keeping its aspect ratio. The finally block
             // restores interpolation and smoothing and disposes the bitmap.
             var vrt = new Rectangle( 0, 0, bm.Width, bm.Height ).IsotropicFit( e.Bounds );
             var im = e.Graphics.InterpolationMode;
             gr.InterpolationMode = BriveVik.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
             var sm = e.Graphics.SmoothingMode;
             try {
                 gr.DrawImage( bm, vrt );
             } finally {
                 gr.InterpolationMode = im;
                 gr.SmoothingMode = sm;
                 bm.Dispose();
             }
        }
    }
}
