using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Connectors
{
	/// <summary>
	/// Keeps the values of a numeric field, a track bar and a scroll bar equal: a change in one is
	/// copied to the others, clipped to each one's range. Any of the three may be null.
	/// </summary>
	public class ControlValueSynchronizer : Component
	{
		private NumericUpDown m_numericUpDown;
		private TrackBar m_trackBar;
		private ScrollBar m_scrollBar;
		private bool m_synchronizing;

		public ControlValueSynchronizer()
		{
		}

		public ControlValueSynchronizer(IContainer container)
			: this()
		{
			if (container != null)
				container.Add(this);
		}

		[DefaultValue(null)]
		public NumericUpDown NumericUpDown
		{
			get { return m_numericUpDown; }
			set
			{
				if (m_numericUpDown == value)
					return;
				if (m_numericUpDown != null)
					m_numericUpDown.ValueChanged -= Control_ValueChanged;
				m_numericUpDown = value;
				if (m_numericUpDown != null)
				{
					m_numericUpDown.ValueChanged += Control_ValueChanged;
					Synchronize(m_numericUpDown);
				}
			}
		}

		[DefaultValue(null)]
		public TrackBar TrackBar
		{
			get { return m_trackBar; }
			set
			{
				if (m_trackBar == value)
					return;
				if (m_trackBar != null)
					m_trackBar.ValueChanged -= Control_ValueChanged;
				m_trackBar = value;
				if (m_trackBar != null)
				{
					m_trackBar.ValueChanged += Control_ValueChanged;
					Synchronize(m_trackBar);
				}
			}
		}

		[DefaultValue(null)]
		public ScrollBar ScrollBar
		{
			get { return m_scrollBar; }
			set
			{
				if (m_scrollBar == value)
					return;
				if (m_scrollBar != null)
					m_scrollBar.ValueChanged -= Control_ValueChanged;
				m_scrollBar = value;
				if (m_scrollBar != null)
				{
					m_scrollBar.ValueChanged += Control_ValueChanged;
					Synchronize(m_scrollBar);
				}
			}
		}

		private void Control_ValueChanged(object sender, EventArgs e)
		{
			Synchronize(sender);
		}

		/// <summary>
		/// Copies the value of <paramref name="source"/> to the other controls. The first control
		/// set is taken as the source when the synchronizer is wired up.
		/// </summary>
		private void Synchronize(object source)
		{
			if (m_synchronizing)
				return;
			decimal value;
			if (source == m_numericUpDown && m_numericUpDown != null)
				value = m_numericUpDown.Value;
			else if (source == m_trackBar && m_trackBar != null)
				value = m_trackBar.Value;
			else if (source == m_scrollBar && m_scrollBar != null)
				value = m_scrollBar.Value;
			else
				return;

			m_synchronizing = true;
			try
			{
				if (m_numericUpDown != null && source != m_numericUpDown)
					m_numericUpDown.Value = Math.Max(m_numericUpDown.Minimum, Math.Min(m_numericUpDown.Maximum, value));
				int intValue = (int)Math.Round(value);
				if (m_trackBar != null && source != m_trackBar)
					m_trackBar.Value = Math.Max(m_trackBar.Minimum, Math.Min(m_trackBar.Maximum, intValue));
				if (m_scrollBar != null && source != m_scrollBar)
					m_scrollBar.Value = Math.Max(m_scrollBar.Minimum, Math.Min(m_scrollBar.Maximum - m_scrollBar.LargeChange + 1, intValue));
			}
			finally
			{
				m_synchronizing = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				NumericUpDown = null;
				TrackBar = null;
				ScrollBar = null;
			}
			base.Dispose(disposing);
		}
	}
}
