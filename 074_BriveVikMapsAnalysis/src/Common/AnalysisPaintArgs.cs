/*
 * Carries the graphics target for analysis painting, taken either from an IGraphics or from a
 * windowless-component PaintArgs, and caches per instance whether that target renders to a bitmap.
 * NoGraphics is a shared instance whose Graphics is null.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.Common
{
	public class AnalysisPaintArgs
	{
		public AnalysisPaintArgs(IGraphics g)
		{
			Graphics = g;
		}

		static AnalysisPaintArgs()
		{
			NoGraphics = new AnalysisPaintArgs((IGraphics)null);
		}

		public AnalysisPaintArgs(PaintArgs wcpa)
		{
			Graphics = wcpa.Graphics;
		}

		public IGraphics Graphics { get; internal set; }

		public static AnalysisPaintArgs NoGraphics { get; internal set; }

		#region Bitmap Graphics

		private bool? m_bIsBitmapGraphics;

		public bool IsBitmapGraphics()
		{
			// A null Graphics reports false even when a flag was forced through
			// SetIsBitmapGraphics; otherwise the first query stores the technology check and later
			// calls reuse it.
			if(Graphics == null) return false;
			if(m_bIsBitmapGraphics.HasValue) return m_bIsBitmapGraphics.Value;
			m_bIsBitmapGraphics = IsBitmapGraphics(Graphics);
			return m_bIsBitmapGraphics.Value;
		}

		public void SetIsBitmapGraphics(bool b)
		{
			m_bIsBitmapGraphics = b;
		}

		public static bool IsBitmapGraphics(IGraphics g)
		{
			var technology = g.GetTechnology();
			return technology == GraphicsTechnology.Bitmap;
		}

		#endregion
	}
}
