using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers
{
	/// <summary>
	/// Split container whose first panel can be collapsed (<see cref="SplitState"/>), with an
	/// optional title above each panel and a splitter bar that can be hidden.
	/// </summary>
	public class ExpandableSplitter : SplitContainer
	{
		private readonly Label m_title1;
		private readonly Label m_title2;
		private SplitState m_splitState = SplitState.Normal;
		private bool m_splitBarsVisible = true;
		private int m_splitterWidth;

		public ExpandableSplitter()
		{
			m_title1 = CreateTitle();
			m_title2 = CreateTitle();
			Panel1.Controls.Add(m_title1);
			Panel2.Controls.Add(m_title2);
			m_splitterWidth = SplitterWidth;
		}

		private static Label CreateTitle()
		{
			Label label = new Label();
			label.Dock = DockStyle.Top;
			label.AutoSize = false;
			label.Height = 20;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			label.Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold);
			label.Visible = false;
			return label;
		}

		[DefaultValue(SplitState.Normal)]
		public SplitState SplitState
		{
			get { return m_splitState; }
			set
			{
				m_splitState = value;
				Panel1Collapsed = value == SplitState.Panel2Only;
			}
		}

		/// <summary>When false, the splitter bar is fixed and thin so it cannot be dragged.</summary>
		[DefaultValue(true)]
		public bool SplitBarsVisible
		{
			get { return m_splitBarsVisible; }
			set
			{
				if (m_splitBarsVisible == value)
					return;
				m_splitBarsVisible = value;
				IsSplitterFixed = !value;
				if (value)
				{
					SplitterWidth = m_splitterWidth;
				}
				else
				{
					m_splitterWidth = SplitterWidth;
					SplitterWidth = 1;
				}
			}
		}

		/// <summary>How the titles are drawn; kept for the designer.</summary>
		[DefaultValue(ToolStripRenderMode.ManagerRenderMode)]
		public ToolStripRenderMode RenderMode { get; set; } = ToolStripRenderMode.ManagerRenderMode;

		/// <summary>Title above the first panel; none when empty.</summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string Title1
		{
			get { return m_title1.Text; }
			set { SetTitle(m_title1, value); }
		}

		/// <summary>Title above the second panel; none when empty.</summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string Title2
		{
			get { return m_title2.Text; }
			set { SetTitle(m_title2, value); }
		}

		private static void SetTitle(Label label, string value)
		{
			label.Text = value ?? string.Empty;
			label.Visible = !string.IsNullOrEmpty(label.Text);
			// The title docks above the panel's other docked controls.
			if (label.Parent != null)
				label.Parent.Controls.SetChildIndex(label, label.Parent.Controls.Count - 1);
		}
	}
}
