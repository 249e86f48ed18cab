using System.Drawing;
using System.Drawing.Drawing2D;
using Matrix = System.Drawing.Drawing2D.Matrix;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Klasse um die Skalierung von Transformationsmatrizen zu erleichtern.
	/// </summary>
	/// <postulate name="Ein Aufruf von BeginScale muss immer einen Aufruf von EndScale im gleichen Scope nach sich ziehen. Andernfalls werden alle abhängigen Transformationen unwiederruflich falsch im Graphicsobjekt stehen."/>
	/// <postulate name="BeginScale und EndScale müssen auf das Zeichenobjekt aufgerufen werden in dem vorher die Transformation erstellt wurde"/>
	public class Scaling
	{
		/// <summary>
		/// Holds a single saved transform, so nested BeginScale calls on one instance overwrite the
		/// earlier state.
		/// </summary>
		private System.Drawing.Drawing2D.Matrix m_transform;

		/// <summary>
		/// Skaliert um einen beliebigen Bezugspunkt.
		/// </summary>
		public void BeginScale(Graphics g, System.Drawing.PointF fptPivot, float fScale)
		{
			// Graphics.Transform returns a copy, so this snapshot is unaffected by the calls
			// below.
			m_transform = g.Transform;
			
			// Translate, scale, translate back keeps the pivot fixed: pivot (10,10), scale 2 maps
			// (12,10) to (14,10) while (10,10) stays put.
			g.TranslateTransform(fptPivot.X,fptPivot.Y);
			g.ScaleTransform(fScale,fScale);
			g.TranslateTransform(-fptPivot.X,-fptPivot.Y);
		}

		public static System.Drawing.Drawing2D.Matrix GetScaleMatrix(System.Drawing.PointF fptPivot, float fScale)
		{
			return GetScaleMatrix(fptPivot,fScale,fScale);
		}

		public static System.Drawing.Drawing2D.Matrix GetScaleMatrix(System.Drawing.PointF fptPivot, float fScaleX,float fScaleY)
		{
			// Same pivot construction as BeginScale, built on a fresh matrix instead of the
			// current transform.
			Matrix m = new Matrix();
			m.Translate(fptPivot.X,fptPivot.Y);
			m.Scale(fScaleX,fScaleY);
			m.Translate(-fptPivot.X,-fptPivot.Y);
			return m;
		}


		/// <summary>
		/// Reale Skalierung beenden
		/// </summary>
		public void EndScale(Graphics g)
		{
			g.Transform = m_transform;
		}
	}
}
