/*
 * Draws an error text in red, centred in the element's viewport, on a transparent fill with a red
 * border. Its size comes from the font: GetCorrectedLocation sets width and height to multiples of
 * Font.Size, and both a Font change and a resize call AdaptLocation so the box follows. The text
 * is painted only for the Draw action; any other draw action treats the element as invisible.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls
{
	internal class LegendErrorElement : WindowlessComponent, ISubordinateComponent, ITextualElement
	{
		/// <summary>
		/// Re-entrancy guard, because AdaptLocation inside OnResize can raise another resize, which
		/// then returns early while this flag is set.
		/// </summary>
		private bool m_bInResize;
		static StringFormat _stringFormat;
		
		static LegendErrorElement()
		{
			_stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
			_stringFormat.Alignment = StringAlignment.Center;
			_stringFormat.LineAlignment = StringAlignment.Center;
		}

		public LegendErrorElement()
		{
			Fill = PredefinedBrushes.Transparent;
			Border = new Pen(Color.Red, 0);
		}

		protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			base.OnResize(sizeOld, sizeNew);

			if (m_bInResize) return;
			m_bInResize = true;

			AdaptLocation();

			m_bInResize = false;
		}

		private string _errorText = "Fehler";
		public string ErrorText
		{
			get { return _errorText; }
			set
			{
				if (value == ErrorText) return;

				_errorText = value;

				Invalidate();
			}
		}

		protected override bool IsInvisible(PaintArgs e)
		{
			if (e.DrawAction != DrawAction.Draw) return true;

			return base.IsInvisible(e);
		}

		protected override void internalDrawContent(PaintArgs e)
		{
			TextPaint.Draw(e.Graphics, ErrorText, Font, TextBrush, Viewport.Bounds, _stringFormat);
		}

		private Brush _TextBrush = Brushes.Red;
		public Brush TextBrush
		{
			get { return _TextBrush; }
			set
			{
				if (value == TextBrush) return;

				_TextBrush = value;

				Invalidate();
			}
		}

		private Font _Font = SystemFonts.DefaultFont;
		public Font Font
		{
			get { return _Font; }
			set
			{
				if (value == Font) return;

				_Font = value;

				AdaptLocation();

				Invalidate();
			}
		}

		public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
		{
			if (Font == null) return base.GetCorrectedLocation(par);

			ParallelogramF res = (ParallelogramF)par.Clone();

			// Example: a 10-point font gives a 200 by 70 box whatever size was requested; the
			// other geometry comes from the clone of par.
			res.Width = Font.Size * 20;
			res.Height = Font.Size * 7;

			return res;
		}
	}
}
