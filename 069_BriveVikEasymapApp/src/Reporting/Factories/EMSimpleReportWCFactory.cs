/*
 * Creates the report component on a paper page and walks it through the setup needed before the
 * user sees it. After base creation, Finish stretches the component over its parent's viewport,
 * builds the report, binds report and component in the document, inserts a header at the
 * component's center and runs the report wizard. The order matters: the binding needs m_report,
 * and FinishInitTextHeader reads the header that CreateTextHeader put in as the first child. If
 * the wizard returns no result, Finish sets Canceled, and the point-based CreateAndInsert then
 * undoes the insertion and reports failure.
 */
using System;
using System.Drawing;

using BriveVik.Common.Geometry;
using BriveVik.Common.PropertyGrid;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.Maps.Providers;

using BriveVik.Easymap.App.Factories;

using BriveVik.Easymap.Controls.WindowlessComponents;

using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.App.Reporting.ControlUI;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Reporting.DataBindings;


using BriveVik.Common.Controls.Forms;
using BriveVik.Easymap.App.Resources;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.App.Reporting.Factories
{
    internal class EMSimpleReportWCFactory :
        EMElementFactory<EMSimpleReportWC, EMSimpleReportWCControlUI>
    {
        /// <summary>
        /// Both helper factories live as long as this factory and are reused for each creation;
        /// their Document is set just before each use.
        /// </summary>
        EMSimpleReportFactory repFak= new EMSimpleReportFactory();
        EMReportHeaderFactory hdrFak= new EMReportHeaderFactory();

        public EMSimpleReportWCFactory()
        {
            ;
        }

        /// <summary>
        /// Bit gesetzt, wenn der Reportwizard doch abgebrochen wurde
        /// </summary>
        private bool Canceled
        {
            get;
            set;
        }

        /// <summary>
        /// Hand the created component and report from Finish to the private helpers, so those
        /// helpers only work after Finish has set them.
        /// </summary>
        private EMSimpleReportWC m_wc;
        private EMSimpleReport m_report;

        #region Allow checking
        /// <summary>
        /// Accepts only a Paper that already holds a GeographicArea; any other container is refused
        /// before the base rules are asked.
        /// </summary>
        public override bool CanInsertInto( WindowlessContainer ce )
        {
            // der hier muß zwingend ein Paper sein
            Paper page= ce as Paper;

            if( page == null )
                return false;

            if( page.FindFirstByType<GeographicArea>( false ) == null )
                return false;

            return base.CanInsertInto( ce );
        }
        #endregion

        #region Finish Creation
        public override void Finish( object[] createdObjects )
        {
            base.Finish( createdObjects );

            if( this.Document == null )
                throw new InvalidOperationException( "Document == null" );

            if( createdObjects.Length == 1 )
                m_wc= createdObjects[ 0 ] as EMSimpleReportWC;

            // The component always covers the whole viewport of its parent page; BeginDraw on the
            // component keeps it that way later.
            m_wc.Location= m_wc.Parent.Viewport;

            CreateReport();

            CreateReportToWcBinding();

            CreateTextHeader();

            BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl pbcc= m_wc.Control as BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl;
            
            // The report edits on the drawing surface of the paper control that hosts the
            // component.
            m_report.EditMaster= pbcc.Zeichenflaeche;
            
            EMSimpleReportWCControlUI ui= ( EMSimpleReportWCControlUI ) m_ControlUI;

            EMSimpleReportControlUI.ReportEditEventArgs args= new EMSimpleReportControlUI.ReportEditEventArgs();
            
            args.UseWizard= true;
            
            Canceled= false;

            // The dialog runs in wizard mode; a false Result counts as a cancel.
            ui.DoEdit( this, args );

            if( !args.Result )
                Canceled= true;

            // The header is placed after the dialog so that it starts from the default macro text
            // and a position at the top of the page.
            FinishInitTextHeader();
        }
        #endregion

        #region Insert

        public override bool Insert( BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce )
        {
            return base.Insert( wc, ce );
        }

        /// <summary>
        /// The invalidate sits in finally, so the component repaints whether the base insert
        /// succeeds, fails or throws, as long as wc is not null.
        /// </summary>
        public override bool Insert( BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par )
        {
            try
            {
                return base.Insert( wc, ce, par );
            }
            finally
            {
                if( wc != null )
                    wc.Invalidate();
            }
        }

        public override bool Insert( BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce, System.Drawing.PointF Origin )
        {
            return base.Insert( wc, ce, Origin );
        }

        public override bool CreateAndInsert( WindowlessContainer ce )
        {
            return base.CreateAndInsert(ce);
        }
          
        public override bool CreateAndInsert( WindowlessContainer ce, ParallelogramF par )
        {
            return base.CreateAndInsert( ce, par );
        }
		
		public override bool CreateAndInsert( WindowlessContainer ce, PointF Origin )
		{
			// When the wizard was cancelled, the insert is taken back with the undo manager, and
			// the caller receives false even though the base insert succeeded.
			bool bRet= base.CreateAndInsert( ce, Origin );

			if( bRet && Canceled )
			{
				bRet= false;
				Document.UndoManager.Undo(true);
			}
			
			return bRet;
		}
        #endregion
        #region Private Methods

        private void CreateReport()
        {
            repFak.Document= Document;
            
            m_report= repFak.Create();
        }

        private void CreateReportToWcBinding()
        {
            // The binding is added to the document's binding manager before Bind is called.
            ReportToReportWCBinding bind= new ReportToReportWCBinding( Document, m_report, m_wc );

            Document.DataBindingManager.Items.Add( bind );

            bind.Bind();
        }
		
		private void CreateTextHeader()
        {
            hdrFak.Document= Document;
			
			// Center of the viewport parallelogram, found from its origin plus half of each span.
			// With origin (0,0) and spans (100,0) and (0,50), this gives (50,25).
			PointF createPoint= m_wc.Viewport.Origin + 0.5f * m_wc.Viewport.SpanClockwise  + 0.5f * m_wc.Viewport.SpanAntiClockwise;
			
            hdrFak.CreateAndInsert( m_wc, createPoint );

            EMReportHeader header= m_wc.Childs[ 0 ] as EMReportHeader;
		}
		
		/// <summary>
		/// Expects the header as first child and does nothing when that child is not an
		/// EMReportHeader. It centers the header horizontally on the parent's usable area, with its
		/// top edge on that area's top. With bounds Left 10, Top 20, Width 200 and a header height
		/// of 30, the pivot becomes (110, 35). Without a parent, the pivot stays where it was.
		/// </summary>
		private void FinishInitTextHeader()
		{
            EMReportHeader header= m_wc.Childs[ 0 ] as EMReportHeader;

            if( header != null )
            {
	            header.SetMacroTextToDefault();

	            header.Invalidate();
	
	            ParallelogramF loc= header.Location;
				PointF pivot= loc.Pivot;

				
				if( m_wc.Parent != null )
				{
                    RectangleF usableAreaWorkArea1= m_wc.Parent.UsableArea.Bounds;

                    pivot.Y = usableAreaWorkArea1.Top + header.Location.Height / 2;

                    RectangleF usableAreaWorkArea= m_wc.Parent.UsableArea.Bounds;

                    pivot.X = usableAreaWorkArea.Left + m_wc.Parent.UsableArea.Bounds.Width / 2;
                }

	            // The changed pivot takes effect only when written back through the header's
	            // Location setter.
	            loc.Pivot= pivot;
	
	            header.Location= loc;
            }
		}

        #endregion

        /// <summary>
        /// A 16 by 16 icon taken from the report class.
        /// </summary>
        public static Bitmap Icon
        {
            get
            {
                return ( Bitmap ) EMSimpleReport.StcGetIcon( new Size( 16, 16 ) );
            }
        }
    }
}
