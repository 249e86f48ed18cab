using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Drawing.Winforms;
using Drawing = BriveVik.Drawing;

namespace BriveVik.Classify.WinForms.Legends
{
	/// <summary>
	/// Legende für eine Klassifizierung.
	/// </summary>
	public partial class Legend : UserControl, IRectDraweable
	{
		private Klassifizierung m_klassifizierung;
		/// <summary>
		/// Painter used unless another is set.
		/// </summary>
		private ILegendPainter m_legendePainter = new ClassicLegendPainter();
		private string m_caption = "Legende";

		public Legend()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Anzuzeigende Klassifizierung.
		/// </summary>
		public Klassifizierung Klassifizierung
		{
			get { return m_klassifizierung; }
			// Setting a classification repaints the control.
			set { m_klassifizierung = value; this.Invalidate(); }
		}

		/// <summary>
		/// Der Kopftext wird im oberen Bereich unserer Legende angezeigt.
		/// </summary>
		[Description("Title text.")]
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; }
		}

		/// <summary>
		/// Der LegendPainter ist für das Rendern der Legende zuständig.
		/// <note type="tip">Wird in der Standardeinstellungen nichts anderes eingeprägt, so wird immer die <see cref="ClassicLegendPainter"/>-Klasse verwendet.</note>
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILegendPainter LegendPainter
		{
			get { return m_legendePainter; }
			// Null is allowed; the control then draws nothing.
			set { m_legendePainter = value; }
		}

		private void Legend_Paint(object sender, PaintEventArgs e)
		{
			// Draws from the origin using the control's full bounds size.
			Draw(e.Graphics.FromGDI(),
				new Drawing.RectangleF(Drawing.PointF.Empty, (Drawing.SizeF)this.Bounds.Size.FromGDI()));
		}

		#region IRectDraweable Member

		/// <summary>
		/// Zeichnen der Legende in einen angebenen Bereich.
		/// </summary>
		/// <param name="g">Grafikfläche</param>
		/// <param name="rt">zugewiesener Bereich</param>
		public void Draw(Drawing.IGraphics g, Drawing.RectangleF rt)
		{
			if (m_legendePainter == null)
				return;
			if (m_klassifizierung == null)
				return;
			// Without a painter or a classification, nothing is drawn.
			m_legendePainter.DrawLegend(m_klassifizierung, m_caption, rt, g);
		}

		#endregion

		private void Legend_Resize(object sender, EventArgs e)
		{
			// Repaints at once, because the painter's layout depends on the size.
			this.Refresh();
		}

	}
}
