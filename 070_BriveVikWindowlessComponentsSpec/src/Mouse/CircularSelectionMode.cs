using System;
using System.Windows.Forms;
using System.IO;

using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
	/// <summary>
	/// On finish, selects objects within either a dragged circle or a radius asked through
	/// RadiusRequested.
	/// </summary>
	public class CircularSelectionMode : DragCircleMode
	{
		#region nested classes
		public class RadiusRequestedEventArgs : EventArgs
		{
			#region public Members
			/// <summary>
			/// zu setzender Befehls-Radius
			/// </summary>
			public float Radius;

			/// <summary>
			/// Umkreisbefehl wird nicht ausgeführt
			/// </summary>
			public bool Cancel=true;
			#endregion
		}

		public delegate void RadiusRequestedEventHandler(object sender, CircularSelectionMode.RadiusRequestedEventArgs e);
		#endregion

		#region ctor
		/// <summary>
		/// Konstrukor
		/// </summary>
		/// <param name="c"></param>
		public CircularSelectionMode(WindowlessHostControl c) : base(c)
        {
		}
        #endregion
        #region members
        /// <summary>
        /// Defaults to the shared current polygon handler; it can be replaced through
        /// GetInPolygonHandler.
        /// </summary>
        WindowlessComponent.GetInPolygonHandler m_getInPolygonHandler = new WindowlessComponent.GetInPolygonHandler(WindowlessComponent.CurrentPolygonHandler);
		#endregion

		#region IDisposable
		/// <summary>
		/// MouseHandler abmelden
		/// </summary>
		public override void Dispose()
		{
			this.RadiusRequested = null;
			base.Dispose();
		}
		#endregion

		#region public events
        /// <summary>
		/// Wird ausgelöst, wenn der Radius für die Umkreissuche abgefragt werden soll.
		/// Empfänger müssen den Radius setzen und RadiusRequestedEventArgs.Cancel
		/// auf false setzen, andernfalls wird keine Suche durchgeführt.
        /// </summary>
		public event RadiusRequestedEventHandler RadiusRequested;
		#endregion
        #region public methods

        public WindowlessComponent.GetInPolygonHandler GetInPolygonHandler
        {
            get { return m_getInPolygonHandler; }
            set { m_getInPolygonHandler = value; }
        }
        #endregion
        #region protected methods

        /// <summary>
		/// RadiusRequestedEventHandler aufrufen
		/// (von abgeleiteten Klassen wird aufgerufen wenn der Umfang abgefragt
		/// werden soll )
		/// </summary>
		protected void RaiseRadiusRequested(RadiusRequestedEventArgs rrea)
		{
			// With no subscriber, the request counts as cancelled.
			if (this.RadiusRequested != null)
				RadiusRequested(this, rrea);
			else
				rrea.Cancel = true;
		}

        protected PolygonF GetUmkreisPolygon(GeographicArea ga, PointF fptMitte, float radius)
        {
            // The centre is taken back into the area's own coordinates, the polygon is built
            // there, and then it is transformed back to screen space.
            PointF fpt = ga.InverseCompositeTransform.TransformPoint(fptMitte);

            float distance = radius;
            PolygonF polygon = ga.GetPolygon(fpt, distance);
            polygon = polygon.Transform(ga.CompositeTransform);
            return polygon;
        }

		/// <summary>
		/// Radius zum Suchen in einem virtuellen Umkreis
		/// vom Benutzer abfragen, gibt null zurück falls
		/// der Benutzer keine Suche wünscht
		/// </summary>
		protected virtual PolygonF AskSelectionPolygon(GeographicArea ga, PointF fptMitte)
		{
			// Returns null when no one is listening or no geographic area exists, so no search
			// takes place.
			if (this.RadiusRequested == null || ga == null)
				return null;

			RadiusRequestedEventArgs e = new RadiusRequestedEventArgs();
			
			// Benutzer fragen, welche Sache
			RaiseRadiusRequested(e);

			if (e.Cancel)
				// Benutzer wünscht Dialogabbruch
				return null;

            // The radius entered is multiplied by 1000; for example, 2.5 becomes 2500 units for
            // GetPolygon.
            PolygonF polygon = this.GetUmkreisPolygon(ga, fptMitte, e.Radius*1000);
			return polygon;
		}

        #endregion
        #region MouseMode
		protected override void Finish(Point pt, int radius)
		{
			PointF fptMitte = new PointF(pt);

			PolygonF poly = null;

			// A radius of 0 means no circle was dragged, so the radius is asked for instead.
			if (radius == 0)
			{
				// Radius ist 0, also frei Hand
                // GeodSuche zur Radiusabfrage bemühen
                WindowlessComponent sel = this.Host.SelectionTarget;
                // The area is looked up from the parents of the selection target; with no target,
                // ga stays null and AskSelectionPolygon returns null.
                GeographicArea ga = sel == null ? default(GeographicArea) : sel.FindTypedParent<GeographicArea>();
                poly = AskSelectionPolygon(ga, fptMitte);
			}
			else
                poly = new PolygonF(fptMitte, radius, 360);

			if (poly != null)
			{

                SelectionHelper.SelectionHelper.SelectInPolygon(this.Host, poly, this.GetInPolygonHandler, this.ProgressReporterEx);
			}

			// Finished is raised even when nothing was selected because of a cancel.
			FireFinished();
		}
		#endregion
		#region cursor
		public static Cursor DefaultCursor { get; set; }

        static CircularSelectionMode()
        {
            // The cursor is loaded once for all instances; Cursor reads it from the stream when it
            // is constructed, so closing the stream afterwards is fine.
            System.IO.MemoryStream memStream = new System.IO.MemoryStream(BriveVik.WindowlessComponents.Special.Properties.Resources.FolieFromObj);
            CircularSelectionMode.DefaultCursor = new Cursor(memStream);
            memStream.Close();
        }
        public override Cursor Cursor
        {
            get
            {
                return CircularSelectionMode.DefaultCursor;
            }
        }
		#endregion
	}
}
