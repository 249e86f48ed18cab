using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Connectors
{
	/// <summary>
	/// Ties a label to the control it describes: the label follows the control's Enabled and
	/// Visible state, and clicking the label acts on the control (checks a check box or radio
	/// button, otherwise moves the focus to it).
	/// </summary>
	public class ControlLabelConnector : Component
	{
		private Control m_control;
		private Control m_label;

		public ControlLabelConnector()
		{
		}

		public ControlLabelConnector(IContainer container)
			: this()
		{
			if (container != null)
				container.Add(this);
		}

		/// <summary>The control the label describes.</summary>
		[DefaultValue(null)]
		public Control Control
		{
			get { return m_control; }
			set
			{
				if (m_control == value)
					return;
				if (m_control != null)
				{
					m_control.EnabledChanged -= Control_StateChanged;
					m_control.VisibleChanged -= Control_StateChanged;
				}
				m_control = value;
				if (m_control != null)
				{
					m_control.EnabledChanged += Control_StateChanged;
					m_control.VisibleChanged += Control_StateChanged;
				}
				SyncLabel();
			}
		}

		/// <summary>The label describing the control.</summary>
		[DefaultValue(null)]
		public Control Label
		{
			get { return m_label; }
			set
			{
				if (m_label == value)
					return;
				if (m_label != null)
					m_label.Click -= Label_Click;
				m_label = value;
				if (m_label != null)
					m_label.Click += Label_Click;
				SyncLabel();
			}
		}

		private void Control_StateChanged(object sender, EventArgs e)
		{
			SyncLabel();
		}

		private void SyncLabel()
		{
			if (m_control == null || m_label == null)
				return;
			m_label.Enabled = m_control.Enabled;
			// Visible reads false while a parent is hidden, so the label is only hidden when the
			// control itself was hidden.
			if (m_control.Parent == null || m_control.Parent.Visible)
				m_label.Visible = m_control.Visible;
		}

		private void Label_Click(object sender, EventArgs e)
		{
			if (m_control == null || !m_control.Enabled)
				return;
			CheckBox checkBox = m_control as CheckBox;
			RadioButton radioButton = m_control as RadioButton;
			if (checkBox != null && checkBox.AutoCheck)
				checkBox.Checked = !checkBox.Checked;
			else if (radioButton != null && radioButton.AutoCheck)
				radioButton.Checked = true;
			m_control.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Control = null;
				Label = null;
			}
			base.Dispose(disposing);
		}
	}
}
