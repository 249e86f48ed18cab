using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Data.Common.Matching.MatchCalculator;

namespace BriveVik.Maps.Analysis.PropertyPages.Internal
{
	/// <summary>
	/// Traffic light with a short text, used on editor pages to show how fast the current settings
	/// can be drawn (green fast, yellow slow, red very slow).
	/// </summary>
	[ToolboxItem(false)]
	public class PerformanceAmpel : UserControl
	{
		private AmpelValues m_ampelValue = AmpelValues.Invalid;
		private readonly Label m_label;
		private const int LightSize = 14;

		public PerformanceAmpel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			m_label = new Label();
			m_label.AutoSize = false;
			m_label.Dock = DockStyle.Fill;
			m_label.TextAlign = ContentAlignment.MiddleLeft;
			m_label.Padding = new Padding(LightSize + 8, 0, 0, 0);
			m_label.BackColor = Color.Transparent;
			m_label.Paint += m_label_Paint;
			Controls.Add(m_label);
			Height = 24;
		}

		/// <summary>The colour of the light.</summary>
		[DefaultValue(AmpelValues.Invalid)]
		public AmpelValues AmpelValue
		{
			get { return m_ampelValue; }
			set
			{
				m_ampelValue = value;
				m_label.Invalidate();
			}
		}

		/// <summary>The text next to the light.</summary>
		[Browsable(true)]
		public override string Text
		{
			get { return m_label.Text; }
			set { m_label.Text = value; }
		}

		private void m_label_Paint(object sender, PaintEventArgs e)
		{
			Color color;
			switch (m_ampelValue)
			{
				case AmpelValues.Green: color = Color.LimeGreen; break;
				case AmpelValues.Yellow: color = Color.Gold; break;
				case AmpelValues.Red: color = Color.Red; break;
				default: color = Color.LightGray; break;
			}
			var rect = new Rectangle(4, (m_label.Height - LightSize) / 2, LightSize, LightSize);
			using (var brush = new SolidBrush(color))
				e.Graphics.FillEllipse(brush, rect);
			e.Graphics.DrawEllipse(Pens.DimGray, rect);
		}
	}
}
