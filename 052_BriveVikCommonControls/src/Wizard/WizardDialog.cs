using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.Wizard
{
	/// <summary>
	/// Dialog that shows <see cref="WizardPage"/>s either one after the other with Back, Next,
	/// Finish and Cancel (<see cref="WizardModes.Wizard"/>), or side by side as tabs with OK,
	/// Cancel and Apply (<see cref="WizardModes.Tabbed"/>). A title bar on top shows caption,
	/// description and image of the dialog or of the active page.
	/// </summary>
	public class WizardDialog : Form
	{
		public const string DefaultOkButtonText = "OK";
		private const string DefaultFinishButtonText = "Fertig stellen";

		private readonly WizardPageCollection m_pages;
		private readonly Stack<WizardPage> m_history = new Stack<WizardPage>();
		private WizardModes m_wizardMode = WizardModes.Wizard;
		private WizardPage m_activePage;
		private WizardPage m_nextPage;
		private bool m_nextPageSet;
		private TabControl m_tabControl;
		private bool m_closeHandled;
		private bool m_closeOnly;

		private string m_title = string.Empty;
		private string m_caption = string.Empty;
		private string m_description = string.Empty;
		private Image m_captionImage;
		private string m_captionXaml;
		private IIconProvider m_captionIconProvider;
		private string m_okButtonText = DefaultOkButtonText;
		private string m_finishButtonText = DefaultFinishButtonText;
		private string m_helpKeyword;

		private bool m_usePageCaptionAsTitle;
		private bool m_autoFillCaption = true;
		private bool m_constantHeader;
		private bool m_applyPageCaption = true;
		private bool m_applyPageDescription = true;
		private bool m_applyPageImage = true;
		private bool m_showCancelButton = true;
		private bool m_showBackButton = true;
		private bool m_showNextButton = true;
		private bool m_showFinishButton = true;
		private bool m_showOkButton = true;
		private bool m_showApplyButton;

		private Panel m_panelTitle;
		private Label m_labelCaption;
		private Label m_labelDescription;
		private PictureBox m_pictureCaption;
		private Panel m_panelContent;
		private Panel m_panelBottom;
		private FlowLayoutPanel m_buttonFlow;
		protected Button btnBack;
		protected Button btnNext;
		protected Button btnFinish;
		protected Button btnCancel;
		protected Button btnApply;

		public WizardDialog()
		{
			m_pages = new WizardPageCollection(this);
			InitializeComponent();
			AutoScaleMode = DefaultAutoScaleMode;
			ShowInTaskbar = DefaultShowInTaskbar;
			ShowIcon = DefaultShowIcon;
			UpdateButtons();
		}

		#region layout

		private void InitializeComponent()
		{
			SuspendLayout();

			m_panelTitle = new Panel();
			m_panelTitle.Name = "PanelTitle";
			m_panelTitle.Dock = DockStyle.Top;
			m_panelTitle.Height = 58;
			m_panelTitle.BackColor = SystemColors.Window;
			m_panelTitle.ForeColor = SystemColors.WindowText;

			m_pictureCaption = new PictureBox();
			m_pictureCaption.Dock = DockStyle.Right;
			m_pictureCaption.Width = 58;
			m_pictureCaption.SizeMode = PictureBoxSizeMode.CenterImage;

			m_labelCaption = new Label();
			m_labelCaption.Dock = DockStyle.Top;
			m_labelCaption.AutoSize = false;
			m_labelCaption.Height = 22;
			m_labelCaption.Padding = new Padding(8, 6, 0, 0);
			m_labelCaption.Font = WizardTitle.DefaultFontCaption ?? new Font(Control.DefaultFont, FontStyle.Bold);
			if (!WizardTitle.DefaultColorCaption.IsEmpty)
				m_labelCaption.ForeColor = WizardTitle.DefaultColorCaption;
			if (WizardTitle.DefaultBackgroundImage != null)
			{
				m_panelTitle.BackgroundImage = WizardTitle.DefaultBackgroundImage;
				m_panelTitle.BackgroundImageLayout = ImageLayout.Stretch;
			}

			m_labelDescription = new Label();
			m_labelDescription.Dock = DockStyle.Fill;
			m_labelDescription.AutoSize = false;
			m_labelDescription.Padding = new Padding(20, 2, 0, 0);

			m_panelTitle.Controls.Add(m_labelDescription);
			m_panelTitle.Controls.Add(m_labelCaption);
			m_panelTitle.Controls.Add(m_pictureCaption);

			m_panelBottom = new Panel();
			m_panelBottom.Name = "PanelBottom";
			m_panelBottom.Dock = DockStyle.Bottom;
			m_panelBottom.Height = 42;

			m_buttonFlow = new FlowLayoutPanel();
			m_buttonFlow.Dock = DockStyle.Right;
			m_buttonFlow.FlowDirection = FlowDirection.RightToLeft;
			m_buttonFlow.AutoSize = true;
			m_buttonFlow.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_buttonFlow.WrapContents = false;
			m_buttonFlow.Padding = new Padding(4, 8, 4, 4);

			btnApply = CreateButton("btnApply", "Übernehmen", BtnApply_Click);
			btnCancel = CreateButton("btnCancel", "Abbrechen", BtnCancel_Click);
			btnFinish = CreateButton("btnFinish", m_finishButtonText, BtnFinish_Click);
			btnNext = CreateButton("btnNext", "Weiter >", BtnNext_Click);
			btnBack = CreateButton("btnBack", "< Zurück", BtnBack_Click);
			m_buttonFlow.Controls.AddRange(new Control[] { btnApply, btnCancel, btnFinish, btnNext, btnBack });
			m_panelBottom.Controls.Add(m_buttonFlow);

			m_panelContent = new Panel();
			m_panelContent.Name = "PanelContent";
			m_panelContent.Dock = DockStyle.Fill;
			m_panelContent.Padding = new Padding(6);

			Controls.Add(m_panelContent);
			Controls.Add(m_panelBottom);
			Controls.Add(m_panelTitle);

			AutoScaleDimensions = new SizeF(6F, 13F);
			ClientSize = new Size(520, 400);
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			CancelButton = btnCancel;
			AcceptButton = btnNext;
			Name = "WizardDialog";
			ResumeLayout(false);
		}

		private static Button CreateButton(string name, string text, EventHandler click)
		{
			Button b = new Button();
			b.Name = name;
			b.Text = text;
			b.AutoSize = true;
			// A button fits its present text: the finish button's "Fertig stellen" is renamed "OK" in tabbed mode.
			b.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			b.MinimumSize = new Size(80, 24);
			b.Margin = new Padding(4, 0, 0, 0);
			b.UseVisualStyleBackColor = true;
			b.Click += click;
			return b;
		}

		protected virtual AutoScaleMode DefaultAutoScaleMode
		{
			get { return AutoScaleMode.Font; }
		}

		protected virtual bool DefaultShowInTaskbar
		{
			get { return false; }
		}

		protected virtual bool DefaultShowIcon
		{
			get { return false; }
		}

		/// <summary>The title bar with caption, description and image.</summary>
		[Browsable(false)]
		public Panel PanelTitle { get { return m_panelTitle; } }

		/// <summary>The bar with the navigation buttons; callers may add own buttons.</summary>
		[Browsable(false)]
		public Panel PanelBottom { get { return m_panelBottom; } }

		[Browsable(false)]
		public Button NextButton { get { return btnNext; } }

		[Browsable(false)]
		public Button AbbrechenButton { get { return btnCancel; } }

		[Browsable(false)]
		public Button FinishButton { get { return btnFinish; } }

		[Browsable(false)]
		public Button ApplyButton { get { return btnApply; } }

		/// <summary>Extra room given to the page area when the dialog sizes itself to its pages.</summary>
		public Size AdditionalPanelEnlargement { get; set; } = new Size(0, 0);

		/// <summary>When true, pages are added without laying out the visible dialog each time.</summary>
		[DefaultValue(false)]
		public bool PreventVisibleLayouting { get; set; }

		/// <summary>
		/// Grows the dialog so the largest page fits (never shrinks it). The page gets the content
		/// panel less its padding and, in tabbed mode, the tab headers.
		/// </summary>
		public void RecalcPanelSizes()
		{
			Size need = GetPagesSize();
			int tabs = (m_tabControl != null) ? m_tabControl.ItemSize.Height + 8 : 0;
			Size have = new Size(
				m_panelContent.ClientSize.Width - m_panelContent.Padding.Horizontal - ((m_tabControl != null) ? 8 : 0),
				m_panelContent.ClientSize.Height - m_panelContent.Padding.Vertical - tabs);
			if (need.Width > have.Width || need.Height > have.Height)
			{
				ClientSize = FitOnScreen(new Size(
					ClientSize.Width + Math.Max(0, need.Width - have.Width),
					ClientSize.Height + Math.Max(0, need.Height - have.Height)));
			}
		}

		/// <summary>
		/// Sizes the dialog to the preferred size of its largest page.
		/// </summary>
		public void ResizeToPreferredSize()
		{
			Size need = GetPagesSize();
			// Before the dialog is shown Visible reads false for every panel: their own setting counts.
			int header = m_panelTitle.IsSetVisible() ? m_panelTitle.Height : 0;
			int bottom = m_panelBottom.IsSetVisible() ? m_panelBottom.Height : 0;
			int tabs = (m_tabControl != null) ? m_tabControl.ItemSize.Height + 8 : 0;
			Size s = new Size(
				need.Width + m_panelContent.Padding.Horizontal,
				need.Height + m_panelContent.Padding.Vertical + header + bottom + tabs);
			s.Width = Math.Max(s.Width, m_buttonFlow.PreferredSize.Width + 20);
			ClientSize = FitOnScreen(s);
		}

		/// <summary>
		/// A dialog stays on the screen: its client area grows no larger than the working area of
		/// its screen holds, with its frame.
		/// </summary>
		private Size FitOnScreen(Size client)
		{
			Rectangle area = Screen.FromControl(this).WorkingArea;
			return new Size(
				Math.Min(client.Width, area.Width - (Width - ClientSize.Width)),
				Math.Min(client.Height, area.Height - (Height - ClientSize.Height)));
		}

		private Size GetPagesSize()
		{
			Size need = Size.Empty;
			foreach (WizardPage p in m_pages)
			{
				Size ps = p.GetPreferredSize(Size.Empty);
				if (ps.Width <= 0 || ps.Height <= 0)
					ps = p.Size;
				ps.Width = Math.Max(ps.Width, p.MinimumSize.Width);
				ps.Height = Math.Max(ps.Height, p.MinimumSize.Height);
				need.Width = Math.Max(need.Width, ps.Width);
				need.Height = Math.Max(need.Height, ps.Height);
			}
			need.Width += AdditionalPanelEnlargement.Width;
			need.Height += AdditionalPanelEnlargement.Height;
			return need;
		}

		/// <summary>
		/// Applies the ambient colour scheme to a control shown inside a wizard.
		/// </summary>
		public static void ApplyTheme(Control c)
		{
			if (c == null)
				return;
			AmbientColorTheming.ApplyColorScheme(c, ApplyColorSchemeArgs.UnthemedDialogDefault(c));
		}

		#endregion

		#region pages

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardPageCollection Pages { get { return m_pages; } }

		public int PageCount { get { return m_pages.Count; } }

		public void AddPage(WizardPage page)
		{
			m_pages.Add(page);
		}

		public void InsertPage(WizardPage page, int index)
		{
			m_pages.Insert(index, page);
		}

		public void RemovePage(WizardPage page)
		{
			m_pages.Remove(page);
		}

		public int GetPageIndex(WizardPage page)
		{
			return m_pages.IndexOf(page);
		}

		internal void InternalAddPage(WizardPage page)
		{
			InternalInsertPage(page, m_pages.IndexOf(page));
		}

		internal void InternalInsertPage(WizardPage page, int index)
		{
			page.Changed += Page_Changed;
			if (m_wizardMode == WizardModes.Tabbed)
			{
				EnsureTabControl();
				TabPage tp = CreateTabPage(page);
				m_tabControl.TabPages.Insert(Math.Min(Math.Max(index, 0), m_tabControl.TabPages.Count), tp);
			}
			else
			{
				page.Visible = false;
				page.Dock = DockStyle.Fill;
				m_panelContent.Controls.Add(page);
			}
			if (!PreventVisibleLayouting && IsHandleCreated)
				RecalcPanelSizes();
			UpdateButtons();
		}

		internal void InternalRemovePage(WizardPage page)
		{
			page.Changed -= Page_Changed;
			if (page == m_activePage)
			{
				page.Deactivate();
				m_activePage = null;
			}
			if (m_nextPage == page)
			{
				m_nextPage = null;
				m_nextPageSet = false;
			}
			if (m_history.Contains(page))
			{
				WizardPage[] rest = m_history.ToArray();
				m_history.Clear();
				for (int i = rest.Length - 1; i >= 0; i--)
					if (rest[i] != page)
						m_history.Push(rest[i]);
			}
			if (m_tabControl != null)
			{
				foreach (TabPage tp in m_tabControl.TabPages)
				{
					if (tp.Tag == page)
					{
						tp.Controls.Remove(page);
						m_tabControl.TabPages.Remove(tp);
						tp.Dispose();
						break;
					}
				}
			}
			else
			{
				m_panelContent.Controls.Remove(page);
			}
			if (m_activePage == null && IsHandleCreated && !IsDisposed)
			{
				WizardPage first = FirstVisiblePage();
				if (first != null && !Disposing)
					SetActivePage(first);
			}
			UpdateButtons();
		}

		private TabPage CreateTabPage(WizardPage page)
		{
			TabPage tp = new TabPage(page.Caption);
			tp.Tag = page;
			tp.UseVisualStyleBackColor = true;
			// The tab control sizes its tabs only once it is shown: until then the page keeps its own size, as a hidden
			// page in wizard mode does, so that the dialog can be sized to its pages.
			tp.Size = page.Size;
			page.Dock = DockStyle.Fill;
			page.Visible = true;
			tp.Controls.Add(page);
			return tp;
		}

		private void EnsureTabControl()
		{
			if (m_tabControl != null)
				return;
			m_tabControl = new TabControl();
			m_tabControl.Dock = DockStyle.Fill;
			m_tabControl.Selecting += TabControl_Selecting;
			m_tabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;
			m_panelContent.Controls.Add(m_tabControl);
		}

		private void ArrangePages()
		{
			SuspendLayout();
			if (m_wizardMode == WizardModes.Tabbed)
			{
				EnsureTabControl();
				foreach (WizardPage p in m_pages)
				{
					m_panelContent.Controls.Remove(p);
					m_tabControl.TabPages.Add(CreateTabPage(p));
				}
			}
			else if (m_tabControl != null)
			{
				foreach (TabPage tp in m_tabControl.TabPages)
					tp.Controls.Clear();
				m_tabControl.TabPages.Clear();
				m_panelContent.Controls.Remove(m_tabControl);
				m_tabControl.Dispose();
				m_tabControl = null;
				foreach (WizardPage p in m_pages)
				{
					p.Visible = (p == m_activePage);
					p.Dock = DockStyle.Fill;
					m_panelContent.Controls.Add(p);
				}
			}
			ResumeLayout(true);
		}

		private void TabControl_Selecting(object sender, TabControlCancelEventArgs e)
		{
			// A page that does not validate keeps its tab.
			if (m_activePage != null && e.TabPage != null && e.TabPage.Tag != m_activePage && !m_activePage.ValidatePage(true))
				e.Cancel = true;
		}

		private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			WizardPage p = m_tabControl.SelectedTab != null ? m_tabControl.SelectedTab.Tag as WizardPage : null;
			if (p != null && p != m_activePage)
				SetActivePage(p);
		}

		private void Page_Changed(object sender, EventArgs e)
		{
			if (m_tabControl != null)
			{
				foreach (TabPage tp in m_tabControl.TabPages)
				{
					if (tp.Tag == sender)
						tp.Text = ((WizardPage)sender).Caption;
				}
			}
			if (sender == m_activePage)
				UpdateHeader();
			UpdateButtons();
		}

		#endregion

		#region active page and navigation

		public event EventHandler ActivePageChanged;

		/// <summary>Raised when a page stops being the active page; sender is that page.</summary>
		public event EventHandler PageDeactivating;

		/// <summary>Raised before the dialog closes with OK; handlers may cancel.</summary>
		public event CancelEventHandler Finish;

		/// <summary>Raised after all pages took over their settings through the Apply button.</summary>
		public event EventHandler Apply;

		/// <summary>
		/// Raised when the user presses Back on the first page: the caller may return to the UI
		/// that opened this dialog.
		/// </summary>
		public event EventHandler PreviousUIRequested;

		/// <summary>The page shown first; the first not skipped page when null.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardPage InitialPage { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardPage ActivePage
		{
			get { return m_activePage; }
			set { SetActivePage(value); }
		}

		public int ActiveIndex
		{
			get { return m_activePage != null ? m_pages.IndexOf(m_activePage) : -1; }
		}

		/// <summary>
		/// The page Next goes to: the one set by a page, otherwise the next page not skipped.
		/// Null means the active page is the last one.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WizardPage NextPage
		{
			get
			{
				if (m_nextPageSet)
					return m_nextPage;
				for (int i = ActiveIndex + 1; i < m_pages.Count; i++)
				{
					if (!m_pages[i].Skip)
						return m_pages[i];
				}
				return null;
			}
			set
			{
				m_nextPage = value;
				m_nextPageSet = true;
				UpdateButtons();
			}
		}

		/// <summary>
		/// The page Back goes to: the last one the user came from that is not skipped, otherwise the previous page not skipped.
		/// </summary>
		[Browsable(false)]
		public WizardPage BackPage
		{
			get
			{
				if (m_history.Count > 0)
					return m_history.FirstOrDefault(p => !p.Skip);
				for (int i = ActiveIndex - 1; i >= 0; i--)
				{
					if (!m_pages[i].Skip)
						return m_pages[i];
				}
				return null;
			}
		}

		private WizardPage FirstVisiblePage()
		{
			foreach (WizardPage p in m_pages)
			{
				if (!p.Skip)
					return p;
			}
			return m_pages.Count > 0 ? m_pages[0] : null;
		}

		private void SetActivePage(WizardPage page)
		{
			if (page == m_activePage)
				return;
			m_nextPageSet = false;
			m_nextPage = null;
			WizardPage old = m_activePage;
			if (old != null)
			{
				old.Deactivate();
				if (PageDeactivating != null)
					PageDeactivating(old, EventArgs.Empty);
			}
			m_activePage = page;
			if (m_wizardMode == WizardModes.Tabbed)
			{
				if (m_tabControl != null && page != null)
				{
					foreach (TabPage tp in m_tabControl.TabPages)
					{
						if (tp.Tag == page && m_tabControl.SelectedTab != tp)
							m_tabControl.SelectedTab = tp;
					}
				}
			}
			else
			{
				if (page != null)
				{
					page.Visible = true;
					page.BringToFront();
				}
				if (old != null && old != page)
					old.Visible = false;
			}
			if (page != null)
				page.Activate();
			UpdateHeader();
			UpdateButtons();
			if (ActivePageChanged != null)
				ActivePageChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Goes to <see cref="NextPage"/> without the active page's checks; the page takes over its settings first, as
		/// with the Next button (a page's own link or double click goes on by this).
		/// </summary>
		public bool GoNext()
		{
			if (NextPage == null || m_activePage != null && !m_activePage.ApplyNext())
				return false;
			return MoveNext();
		}

		private bool MoveNext()
		{
			WizardPage next = NextPage;
			if (next == null)
				return false;
			if (m_activePage != null)
				m_history.Push(m_activePage);
			SetActivePage(next);
			return true;
		}

		/// <summary>
		/// Goes to <see cref="BackPage"/> without asking the active page.
		/// </summary>
		public bool GoBack()
		{
			WizardPage back = BackPage;
			if (back == null)
				return false;
			// Takes the skipped pages above it off the history as well.
			while (m_history.Count > 0 && m_history.Pop() != back)
			{
			}
			SetActivePage(back);
			return true;
		}

		/// <summary>
		/// Closes the dialog with OK after the Finish event; false when a handler cancelled.
		/// </summary>
		public bool GoFinish()
		{
			if (Finish != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				Finish(this, e);
				if (e.Cancel)
					return false;
			}
			DeactivateOnClose();
			m_closeHandled = true;
			DialogResult = DialogResult.OK;
			if (!Modal)
				Close();
			return true;
		}

		/// <summary>
		/// Closes the dialog with Cancel; false when a page refuses.
		/// </summary>
		public bool GoCancel()
		{
			if (!CancelPages())
				return false;
			DeactivateOnClose();
			m_closeHandled = true;
			DialogResult = DialogResult.Cancel;
			if (!Modal)
				Close();
			return true;
		}

		private bool CancelPages()
		{
			if (m_wizardMode == WizardModes.Tabbed)
			{
				foreach (WizardPage p in m_pages)
				{
					if (!p.Cancel())
						return false;
				}
				return true;
			}
			return m_activePage == null || m_activePage.Cancel();
		}

		private void DeactivateOnClose()
		{
			if (m_activePage != null)
			{
				m_activePage.Deactivate();
				if (PageDeactivating != null)
					PageDeactivating(m_activePage, EventArgs.Empty);
			}
		}

		private void BtnNext_Click(object sender, EventArgs e)
		{
			if (m_activePage != null && !m_activePage.Next())
				return;
			MoveNext();
		}

		private void BtnBack_Click(object sender, EventArgs e)
		{
			if (m_activePage != null && !m_activePage.Back())
				return;
			if (BackPage == null && PreviousUIRequested != null)
			{
				PreviousUIRequested(this, EventArgs.Empty);
				return;
			}
			GoBack();
		}

		private void BtnFinish_Click(object sender, EventArgs e)
		{
			if (m_closeOnly)
			{
				GoFinish();
				return;
			}
			if (m_wizardMode == WizardModes.Tabbed)
			{
				foreach (WizardPage p in m_pages)
				{
					if (!p.Finish())
					{
						SetActivePage(p);
						return;
					}
				}
			}
			else if (m_activePage != null && !m_activePage.Finish())
			{
				return;
			}
			GoFinish();
		}

		private void BtnCancel_Click(object sender, EventArgs e)
		{
			GoCancel();
		}

		private void BtnApply_Click(object sender, EventArgs e)
		{
			foreach (WizardPage p in m_pages)
			{
				if (!p.Apply())
				{
					SetActivePage(p);
					return;
				}
			}
			if (Apply != null)
				Apply(this, EventArgs.Empty);
			UpdateButtons();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_activePage == null)
			{
				WizardPage first = InitialPage != null && m_pages.Contains(InitialPage) ? InitialPage : FirstVisiblePage();
				if (first != null)
					SetActivePage(first);
			}
			else
			{
				UpdateHeader();
				UpdateButtons();
			}
			// The docked panels are measured after they are laid out (under Mono the docking is still pending at Load).
			PerformLayout();
			RecalcPanelSizes();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing by the window's X button counts as Cancel; the pages may refuse.
			if (!m_closeHandled && e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.OK)
			{
				if (!CancelPages())
				{
					e.Cancel = true;
					DialogResult = DialogResult.None;
				}
				else
				{
					DeactivateOnClose();
				}
			}
			m_closeHandled = false;
			base.OnFormClosing(e);
		}

		#endregion

		#region header

		/// <summary>Window title.</summary>
		[Localizable(true)]
		public string Title
		{
			get { return m_title; }
			set
			{
				m_title = value ?? string.Empty;
				UpdateHeader();
			}
		}

		/// <summary>Caption shown in the title bar.</summary>
		[Localizable(true)]
		public string Caption
		{
			get { return m_caption; }
			set
			{
				m_caption = value ?? string.Empty;
				UpdateHeader();
			}
		}

		/// <summary>Description shown below the caption.</summary>
		[Localizable(true)]
		public string Description
		{
			get { return m_description; }
			set
			{
				m_description = value ?? string.Empty;
				UpdateHeader();
			}
		}

		[DefaultValue(null)]
		public Image CaptionImage
		{
			get { return m_captionImage; }
			set
			{
				m_captionImage = value;
				UpdateHeader();
			}
		}

		[Localizable(false), DefaultValue(null)]
		public string CaptionXamlImageDefinition
		{
			get { return m_captionXaml; }
			set
			{
				m_captionXaml = value;
				UpdateHeader();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IIconProvider CaptionImageIconProvider
		{
			get { return m_captionIconProvider; }
			set
			{
				m_captionIconProvider = value;
				UpdateHeader();
			}
		}

		/// <summary>When true the window title is the caption of the active page.</summary>
		[DefaultValue(false)]
		public bool UsePageCaptionAsTitle
		{
			get { return m_usePageCaptionAsTitle; }
			set { m_usePageCaptionAsTitle = value; UpdateHeader(); }
		}

		/// <summary>When true an empty dialog caption is filled from the window title.</summary>
		[DefaultValue(true)]
		public bool AutoFillCaption
		{
			get { return m_autoFillCaption; }
			set { m_autoFillCaption = value; UpdateHeader(); }
		}

		/// <summary>When true the title bar keeps the dialog's texts and image for every page.</summary>
		[DefaultValue(false)]
		public bool ConstantHeader
		{
			get { return m_constantHeader; }
			set { m_constantHeader = value; UpdateHeader(); }
		}

		[DefaultValue(true)]
		public bool ApplyPageCaption
		{
			get { return m_applyPageCaption; }
			set { m_applyPageCaption = value; UpdateHeader(); }
		}

		[DefaultValue(true)]
		public bool ApplyPageDescription
		{
			get { return m_applyPageDescription; }
			set { m_applyPageDescription = value; UpdateHeader(); }
		}

		[DefaultValue(true)]
		public bool ApplyPageImage
		{
			get { return m_applyPageImage; }
			set { m_applyPageImage = value; UpdateHeader(); }
		}

		[DefaultValue(true)]
		public bool ShowCaptionBar
		{
			get { return m_panelTitle.Visible; }
			set { m_panelTitle.Visible = value; }
		}

		private void UpdateHeader()
		{
			if (m_panelTitle == null)
				return;
			WizardPage p = m_constantHeader ? null : m_activePage;

			string pageCaption = p != null ? p.Caption : string.Empty;
			// A dialog without a title keeps the window text its caller gave it.
			if (m_usePageCaptionAsTitle && !string.IsNullOrEmpty(pageCaption))
				Text = pageCaption;
			else if (m_title.Length > 0)
				Text = m_title;

			string caption = m_caption;
			if (m_applyPageCaption && !string.IsNullOrEmpty(pageCaption))
				caption = pageCaption;
			if (string.IsNullOrEmpty(caption) && m_autoFillCaption)
				caption = string.IsNullOrEmpty(m_title) && m_activePage != null ? m_activePage.Caption : m_title;
			m_labelCaption.Text = caption;

			string description = m_description;
			if (m_applyPageDescription && p != null && !string.IsNullOrEmpty(p.Description))
				description = p.Description;
			m_labelDescription.Text = description;

			Image img = null;
			Size imgSize = new Size(Math.Max(16, m_panelTitle.Height - 16), Math.Max(16, m_panelTitle.Height - 16));
			if (m_applyPageImage && p != null)
				img = GetImage(p.CaptionImage, p.CaptionXamlImageDefinition, p.CaptionImageIconProvider, imgSize);
			if (img == null)
				img = GetImage(m_captionImage, m_captionXaml, m_captionIconProvider, imgSize);
			m_pictureCaption.Image = img;
		}

		private Image GetImage(Image image, string xaml, IIconProvider provider, Size size)
		{
			if (image != null)
				return image;
			if (!string.IsNullOrEmpty(xaml))
				return XamlToolStripButtonCodeDomSerializer.LoadImageFromResourceDef(xaml, size);
			if (provider != null)
			{
				var icon = provider.GetIcon(new IconProviderArgs(size.FromGDI(), m_panelTitle.BackColor.FromGDI(), WinformsFactory.Default));
				return icon != null ? icon.ToGDI() : null;
			}
			return null;
		}

		#endregion

		#region buttons

		/// <summary>Text of the finish button in tabbed mode and after <see cref="SetShowCloseOnly"/>.</summary>
		[Localizable(true)]
		public string OkButtonText
		{
			get { return m_okButtonText; }
			set { m_okButtonText = value; UpdateButtons(); }
		}

		/// <summary>Text of the finish button in wizard mode.</summary>
		[Localizable(true)]
		public string FinishButtonText
		{
			get { return m_finishButtonText; }
			set { m_finishButtonText = value; UpdateButtons(); }
		}

		[DefaultValue(true)]
		public bool ShowCancelButton
		{
			get { return m_showCancelButton; }
			set { m_showCancelButton = value; UpdateButtons(); }
		}

		[DefaultValue(true)]
		public bool ShowBackButton
		{
			get { return m_showBackButton; }
			set { m_showBackButton = value; UpdateButtons(); }
		}

		[DefaultValue(true)]
		public bool ShowNextButton
		{
			get { return m_showNextButton; }
			set { m_showNextButton = value; UpdateButtons(); }
		}

		[DefaultValue(true)]
		public bool ShowFinishButton
		{
			get { return m_showFinishButton; }
			set { m_showFinishButton = value; UpdateButtons(); }
		}

		[DefaultValue(true)]
		public bool ShowOkButton
		{
			get { return m_showOkButton; }
			set { m_showOkButton = value; UpdateButtons(); }
		}

		[DefaultValue(false)]
		public bool ShowApplyButton
		{
			get { return m_showApplyButton; }
			set { m_showApplyButton = value; UpdateButtons(); }
		}

		/// <summary>
		/// Leaves only one button that closes the dialog (for dialogs that just show something).
		/// </summary>
		public void SetShowCloseOnly()
		{
			m_closeOnly = true;
			m_okButtonText = "Schließen";
			UpdateButtons();
			CancelButton = btnFinish;
			AcceptButton = btnFinish;
		}

		[DefaultValue(WizardModes.Wizard)]
		public WizardModes WizardMode
		{
			get { return m_wizardMode; }
			set
			{
				if (m_wizardMode == value)
					return;
				m_wizardMode = value;
				ArrangePages();
				if (m_activePage != null && m_wizardMode == WizardModes.Tabbed && m_tabControl != null)
				{
					foreach (TabPage tp in m_tabControl.TabPages)
						if (tp.Tag == m_activePage)
							m_tabControl.SelectedTab = tp;
				}
				UpdateButtons();
			}
		}

		private void UpdateButtons()
		{
			if (btnNext == null)
				return;
			WizardPage p = m_activePage;
			bool tabbed = m_wizardMode == WizardModes.Tabbed;

			if (m_closeOnly)
			{
				btnBack.Visible = btnNext.Visible = btnCancel.Visible = btnApply.Visible = false;
				btnFinish.Visible = true;
				btnFinish.Enabled = true;
				btnFinish.Text = m_okButtonText;
				return;
			}

			btnBack.Visible = !tabbed && m_showBackButton && (p == null || p.ShowBack);
			btnBack.Enabled = p != null && p.CanBack && (BackPage != null || PreviousUIRequested != null);

			btnNext.Visible = !tabbed && m_showNextButton && (p == null || p.ShowNext);
			btnNext.Enabled = p != null && p.CanNext && NextPage != null;

			btnFinish.Text = tabbed ? m_okButtonText : m_finishButtonText;
			btnFinish.Visible = (tabbed ? m_showOkButton : m_showFinishButton) && (p == null || p.ShowFinish);
			btnFinish.Enabled = p == null || p.CanFinish;

			btnCancel.Visible = m_showCancelButton && (p == null || p.ShowCancel);
			btnCancel.Enabled = p == null || p.CanCancel;

			btnApply.Visible = tabbed && m_showApplyButton && (p == null || p.ShowApply);
			btnApply.Enabled = p == null || p.CanApply;

			if (AcceptButton == btnNext || AcceptButton == btnFinish)
				AcceptButton = (btnNext.Visible && btnNext.Enabled) ? btnNext : btnFinish;
		}

		#endregion

		#region help

		private LTHelpProvider m_helpProvider;

		/// <summary>The help provider the dialog's help keyword is registered with.</summary>
		[Browsable(false)]
		public HelpProvider HelpProvider
		{
			get { return m_helpProvider; }
		}

		/// <summary>
		/// Sets the help keyword of the dialog; F1 and the help button show it.
		/// </summary>
		public void SetHelpProvider(string helpKeyword)
		{
			m_helpKeyword = helpKeyword;
			if (m_helpProvider == null)
				m_helpProvider = new LTHelpProvider();
			m_helpProvider.SetHelpKeyword(this, helpKeyword);
			m_helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			m_helpProvider.SetShowHelp(this, !string.IsNullOrEmpty(helpKeyword));
		}

		/// <summary>The help keyword set last with <see cref="SetHelpProvider"/>.</summary>
		public string GetHelpProvider()
		{
			return m_helpKeyword;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_helpProvider != null)
				{
					m_helpProvider.Dispose();
					m_helpProvider = null;
				}
			}
			base.Dispose(disposing);
		}
	}
}
