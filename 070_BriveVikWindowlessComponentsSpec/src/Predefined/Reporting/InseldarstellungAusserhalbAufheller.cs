using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	#region InseldarstellungAusserhalbAufheller

	/// <summary>
	/// Dient dem Aufhelle von an einandergrenzenden Flächen (Pro Seite auf einem Atlas/Stadtplan).
	/// </summary>
	public class InseldarstellungAusserhalbAufheller : WindowlessComponent, IUseMirroredCoordinates
	{
		/// <summary>
		/// Shared by all instances and never disposed; alpha 128 lays white at half strength over
		/// whatever lies outside the hole.
		/// </summary>
		private static Brush s_brush = new SolidBrush(Color.FromArgb(128,Color.White));

		/// <summary>
		/// Searches from the last child backwards, so the result is one past the topmost layer
		/// whose logical layer is an area layer; with none found it appends at the end.
		/// </summary>
		public static int GetInsertionIndex(GeographicArea ga)
		{
			for(int n = ga.Childs.Count-1;n>=0;n--) {
				if (ga.Childs[n] is GeographicLayer) {
					GeographicLayer gl = (GeographicLayer)ga.Childs[n];
					if (gl.LogicalLayer is ILogicalAreaLayer) {
						//Da ein n verwendeter geographischer Layer gefunden wurde muss der einzufügende unter diesem liegen.
						return n+1;
					}
				}
			}
			//Es wurde kein logischer geographischer Layer gefunden, also hinten einfügen.
			return ga.Childs.Count;
		}

		public override ParallelogramF Location
		{
			get
			{
				// Inside a parent the component always spans the parent's whole viewport, so the
				// lightening covers everything the parent shows.
				if (Parent!=null) {
					return ((WindowlessComponent)Parent).Viewport;
				}
				return base.Location;
			}
		}
		public PolyPolygonF Loch {get;set;}

		protected override void internalDrawContent(PaintArgs e)
		{
			// The clip is saved before the null check so the finally block can restore it; with no
			// hole nothing is drawn at all.
			IRegion backupedClipRegion = (IRegion)e.Graphics.Clip.Clone();
			if (Loch == null) return;
			try {
				// Excluding the hole from the clip leaves it at full strength while the fill
				// lightens only the surroundings.
				using (IGraphicsPath path = Loch.GetPath(e.Graphics.DrawingFactory))
				using (IRegion hole = e.Graphics.DrawingFactory.CreateRegion(path))
					e.Graphics.ExcludeClip(hole);
				e.Graphics.FillPolygon(s_brush, this.Viewport.Corners);
			}finally{
				e.Graphics.Clip=backupedClipRegion;
			}
		}
	}
	#endregion
}
