/*
 * Plain holder for the current graphics object, pen, brushes, font, device context and original
 * smoothing mode, plus a text format built once per instance.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Drawing2D;

class LTManagedDrawingGraphicsState
{
	public IGraphics m_pGraphics;
	public Pen m_pCurrentPen;
	public Brush m_pCurrentBrush;
	public Font m_pCurrentFont;
	public StringFormat TextStringFormat;
	public SmoothingMode m_origSmoothingMode;
	public Brush m_pCurrentTextBrush;
	public IGdiDeviceContext m_currentGdiDeviceContext;

	public LTManagedDrawingGraphicsState()
	{
		m_pGraphics = null;
		m_pCurrentPen = null;
		m_pCurrentBrush = null;
		m_pCurrentFont = null;
		m_pCurrentTextBrush = null;
		// Typographic format with wrapping, clipping and trimming turned off, so each string is
		// laid out on one unclipped line.
		TextStringFormat = new StringFormat(StringFormat.GenericTypographic)
		{
			FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip,
			Trimming = StringTrimming.None
		};
		m_origSmoothingMode = SmoothingMode.Default;
	}
}
