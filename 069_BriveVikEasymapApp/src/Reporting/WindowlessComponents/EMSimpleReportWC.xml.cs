/*
 * Shows a report area on a paper sheet as a windowless container. Before each draw it takes over
 * its parent's viewport, so it always fills the page. It accepts only a Paper as parent,
 * optionally only the one whose name it remembered, and only text elements as children. While
 * editing, it marks itself with report icons and, when selected, a hatched band over the report
 * master outside the iteration area and the children. In non-interactive drawing and output, the
 * icons are not drawn and the children are hidden unless ShowChildsAlways is set. A click counts
 * as a hit only within a band along its edge.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Geometry;

using BriveVik.Easymap.Controls.WindowlessComponents;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

using BriveVik.Easymap.App.Properties;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;


namespace BriveVik.Easymap.App.Reporting.WindowlessComponents
{
    /// <summary>
    /// EMSimpleReportWC
    /// </summary>
    [AuxiliaryComponent( false )]
    [DefaultResourceClass( typeof( BriveVik.Easymap.App.Reporting.WindowlessComponents.Reports_WindowlessComponents_Resources ) )]
    public class EMSimpleReportWC : EMUserContainer, BriveVik.Common.Graphics.IIconProvider, BriveVik.Common.Interfaces.ICustomPropertyEditing
    {
        /// <summary>
        /// Image and brush are shared by all instances and are created once in the static
        /// constructor.
        /// </summary>
        static IImage s_imgReport;
        static Brush s_brReport;
        

        public static Brush ReportIndicatorBrush
        {
            get
            {
                return s_brReport;
            }
        }

        static EMSimpleReportWC()
        {
            s_imgReport = BriveVik.Drawing.Winforms.Extensions.FromGDI( Report_Resources.Report_klein );

            s_brReport = new HatchBrush( HatchStyle.LightDownwardDiagonal,Color.DarkGreen,Color.Transparent );
            // The type is registered once, when the class is first used.
            LtPropertySpecTypeDescriptionProvider.Register( typeof( EMSimpleReportWC ) );
        }

        public EMSimpleReport Report
        {
            get;
            set;
        }

        /// <summary>
        /// A public field that EditProperties invokes when it is set.
        /// </summary>
        public EventHandler EditPropertiesHandler;

        #region Ctor

        public EMSimpleReportWC()
        {
            Border= new Pen( Color.Black );
            // The caption is the localized report word followed by " 1".
            Caption= string.Format( "{0} 1", BriveVik.Easymap.App.Reporting.WindowlessComponents.Reports_WindowlessComponents_Resources.Report );

            ResizeMode= UserContainerResizeMode.HorizontalResize |
                UserContainerResizeMode.VerticalResize;
        }

        #endregion

        #region WindowlessComponent

        /// <summary>
		/// Sorgt dafür, daß nur Box Sizing möglich ist
		/// </summary>
		public override BriveVik.Common.Interfaces.ControlBehaviour.SizeMode SizeMode
		{
			get
			{
				return BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.SizingBox;
			}
		}

		public override BriveVik.Common.Interfaces.ControlBehaviour.MoveMode MoveMode
		{
			get
			{
				return BriveVik.Common.Interfaces.ControlBehaviour.MoveMode.Restricted;
			}
		}

		/// <summary>
		/// Null allows any Paper. The value is set whenever the parent becomes a Paper and is kept
		/// in XML, so a reloaded component stays tied to the same sheet name.
		/// </summary>
		public string AllowedContainerName
		{
			get;
			set;
		}

		public override bool CanInsertInto( WindowlessContainer container )
		{
			if( AllowedContainerName != null && container.Name != AllowedContainerName )
				return false;

			return container is Paper;
		}

		/// <summary>
		/// Only text elements, such as the report header, may be placed inside.
		/// </summary>
		public override bool CanInsertObject( object obj )
		{
			return obj is TextElement;
		}

		protected override void OnParentChanged( WindowlessContainer oldParent, WindowlessContainer newParent )
		{
			base.OnParentChanged( oldParent, newParent );

			if( newParent is Paper )
				AllowedContainerName= newParent.Name;
		}

        protected override string GetObjectEditHints()
        {
            return BriveVik.Easymap.App.Reporting.WindowlessComponents.Reports_WindowlessComponents_Resources.StelltEinenReportAufDiesemBlattDarDerAusgedrucktOderExportiertWerdenKann;
        }		

		#endregion
		
		#region HitTest, HitCheck

		/// <summary>
		/// Fast tests use the base check. Precise tests count a point only in the band between
		/// Location and Location shrunk by the border, so the interior is not a hit. With
		/// DefaultSize.Width 0.5, the border is 0.5 × 15 = 7.5.
		/// </summary>
		public override bool HitTest( BriveVik.WindowlessComponents.HitTestArgs args )
		{
			if( args.Accuracy == BriveVik.WindowlessComponents.HitTestAccuracy.Fast )
				return base.HitTest( args );

			float border= 15;

			if( args.DefaultSizeValid )
				border= args.DefaultSize.Width * border;
			else
				// Umrechnung der (erwünschten) Border in Weltkoordinaten
                border= InverseCompositeTransform.TransformSize( border );

			// Normalized first, so that the negative inflate shrinks the shape inward.
			ParallelogramF innerBorder= Location.Normalized.Inflate( -border );

			return Location.Contains( args.Point ) && !innerBorder.Contains( args.Point );
		}
		#endregion

		#region IIconProvider Members

		public IImage GetIcon( BriveVik.Common.Graphics.IconProviderArgs args )
		{
            // Without a report, the static report component icon is used.
            BriveVik.Common.Graphics.IIconProvider reportIconProvider= Report;
            if( reportIconProvider != null )
                return reportIconProvider.GetIcon( args );
            return BriveVik.WindowlessComponents.Special.Predefined.Reporting.ReportComponent.GetStaticIcon( args );
		}

        #endregion

        #region Unselected Draw Methods

        /// <summary>
        /// Location is reset to the parent viewport on every draw, so a move or resize of the
        /// component does not last.
        /// </summary>
        protected override void BeginDraw( BriveVik.WindowlessComponents.PaintArgs e )
        {
            if( Parent != null )
                Location= Parent.Viewport;

            base.BeginDraw( e );
        }

        /// <summary>
        /// Wenn true, so werden Childs auch im Zeichnen (NonInteractive) angezeigt.
        /// </summary>
        public bool ShowChildsAlways
        {
            get;
            set;
        }

        /// <summary>
        /// Draws in device pixels: one icon 3 px from the top-left corner, and, when the bounds
        /// exceed 50 px each way, icons at the other corners inset 10 px. For bounds (0,0,200,100)
        /// and a 16×16 image, the right and bottom icons sit at x 174 and y 74. Nothing is drawn
        /// for NonInteractive or Output.
        /// </summary>
        private void DrawUnselectedState( BriveVik.WindowlessComponents.PaintArgs e )
        {
            if( e.DrawAction == DrawAction.NonInteractive || e.DrawAction == DrawAction.Output )
                return;

            ParallelogramF p= Location.Transform( e.Graphics.Transform );
            RectangleF r= p.Bounds;

            // Drawing is done in device pixels, so the graphics state is saved here and put back
            // in finally, even when drawing throws.
            GraphicsState oldState= e.Graphics.Save();
            e.Graphics.ResetTransform();
            e.Graphics.Clip= this.Control.DrawingFactory.CreateRegion();

            try
            {
                e.Graphics.DrawImageUnscaled( s_imgReport, new Point(
                    ( int ) r.Left + 3, ( int ) r.Top + 3 ) );

                if( r.Width > 50 && r.Height > 50 )
                {
                    Size imgSize= s_imgReport.Size;

                    int tlyUR= ( int ) ( r.Top + r.Height - 10 - imgSize.Height );
                    int tlxUR= ( int ) ( r.Left + r.Width - 10 - imgSize.Width );
                    e.Graphics.DrawImageUnscaled( s_imgReport, new Point(
                        ( int ) r.Left + 3, tlyUR ) );

                    e.Graphics.DrawImageUnscaled( s_imgReport, new Point(
                        tlxUR, tlyUR ) );

                    e.Graphics.DrawImageUnscaled( s_imgReport, new Point(
                        tlxUR, ( int ) r.Top + 3 ) );
                }
            }
            finally
            {
                e.Graphics.Restore( oldState );
            }
        }

        /// <summary>
        /// The plain border is replaced by the icon markers.
        /// </summary>
        protected override void internalDrawBorder( BriveVik.WindowlessComponents.PaintArgs e )
        {
            DrawUnselectedState( e );
        }
        #endregion

        #region Draw Routines

        protected override void internalDrawChilds( BriveVik.WindowlessComponents.PaintArgs e )
        {
            bool skipChilds= e.DrawAction == DrawAction.NonInteractive ||
                e.DrawAction == DrawAction.Output;

            // ShowChildsAlways cancels the hiding that applies in non-interactive drawing and
            // output.
            skipChilds&= !ShowChildsAlways;

            if( skipChilds )
                return;

            base.internalDrawChilds( e );
        }

        /// <summary>
        /// Needs a valid report. It fills the report master's bounds with the hatch brush, leaving
        /// out the iteration area, grown by 1, and each child. All shapes are brought into device
        /// coordinates through their parents' composite transforms.
        /// </summary>
        private void DrawSelectState( BriveVik.WindowlessComponents.PaintArgs e )
        {
            if( Report == null || !Report.IsValid() )
                return;

            // The graphics state is put back before DrawUnselectedState, which does its own
            // saving.
            GraphicsState oldState= e.Graphics.Save();
            e.Graphics.ResetClip();

            try
            {
                e.Graphics.ResetTransform();

                ParallelogramF pc= Report.Master.Location.Transform( ( ( WindowlessComponent ) Report.
                    Master.Parent ).CompositeTransform );

                e.Graphics.Clip= pc.ToRgn( e.Graphics.DrawingFactory );
                ParallelogramF ai= Report.IterationArea.Location.
                    Transform( ( ( WindowlessComponent ) Report.IterationArea.Parent ).CompositeTransform );

                // Normalized before Inflate so that a positive value enlarges the area.
                ai.Normalize();
                ai= ai.Inflate( 1 );

                e.Graphics.ExcludeClip( ai.ToRgn( e.Graphics.DrawingFactory ) );

                foreach( WindowlessComponent wc in this.Childs )
                {
                    ParallelogramF pp= wc.Location.Transform( this.CompositeTransform );

                    e.Graphics.ExcludeClip( pp.ToRgn( e.Graphics.DrawingFactory ) );
                }

                e.Graphics.FillRectangle( s_brReport, pc.Bounds );
            }
            finally
            {
                e.Graphics.Restore( oldState );
            }

            DrawUnselectedState( e );
        }

        #region Selection Methods

        protected override void internalDrawSelection( BriveVik.WindowlessComponents.PaintArgs e )
        {
            // The hatch is drawn first, so the base selection markers end up on top of it.
            DrawSelectState( e );

            base.internalDrawSelection( e );
        }

        protected override void internalDrawSelectionTarget( BriveVik.WindowlessComponents.PaintArgs e )
        {
            // Same order as for the selection: hatch first, then the base target marking.
            DrawSelectState( e );

            base.internalDrawSelectionTarget( e );
        }
        #endregion

        #endregion

        #region ICustomPropertyEditing members

        public void EditProperties()
        {
            // Does nothing when no handler is set.
            if( EditPropertiesHandler != null )
                EditPropertiesHandler( this, EventArgs.Empty );
        }

        /// <summary>
        /// Calls the handler synchronously and returns a completed task.
        /// </summary>
        public Task EditPropertiesAsync()
        {
            EditProperties();
            return Task.CompletedTask;
        }

        #endregion

        #region Xml handling

        [LTPropertyRes( "Kurzbeschreibung" )]
        [System.ComponentModel.Browsable( false )]
        public string ShortDescription
        {
            get
            {
                EMSimpleReport report= Report;

                if( report == null )
                    return Caption;

                return report.ShortDescription;
            }
        }

        public override void ReadXml( System.Xml.XmlReader reader )
        {
            LTXmlReaderHelper helper= new LTXmlReaderHelper( reader );

            // If the attribute is missing, the current value is kept. The attribute is read before
            // the base elements, mirroring WriteXml.
            AllowedContainerName= helper.GetAttribute( "AllowedContainerName", AllowedContainerName );

            helper.ReadElements( new XmlReaderDelegate( base.ReadXml ) );
        }

        public override void WriteXml( System.Xml.XmlWriter writer )
        {
            LTXmlWriterHelper helper= new LTXmlWriterHelper( writer );

            helper.WriteAttributeString( "AllowedContainerName", AllowedContainerName );

            helper.WriteBaseClass( base.WriteXml );
        }
        #endregion
    };
}
