using System;
using System.Windows.Forms;
using System.Drawing;
using System.Dynamic;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;
using BriveVik.Common.Logging;
//
namespace BriveVik.Common.Controls.Containers
{
	using PropertyGrid = System.Windows.Forms.PropertyGrid;

	/// <summary>
	/// Stellt eine AccordionSeite unter Verwendung eines Inhalts-Controls dar welches innerhalb dieses Controllsdargestellt wird.
	/// </summary>
	[DebuggerDisplay("PanelContent Text={Header.Text}, IsOpened={IsOpened}, Height={Height}")]
	internal class PanelContent : Panel, IMinimumSizeEx
	{
		public PanelContent()
		{
		}
		//
		public void SetContent(Control c, Font fontInitialize, bool initialClosed)
		{
			// Thrown before any state is changed.
			if (c == null) {
				throw new ArgumentNullException(nameof(c));
			}
			//
			var watch = DebugWatch.StartPerformanceWatch("PanelContent ctor");
			//
			this.SuspendLayout();
			//
			if (fontInitialize != null) {
				this.Font = fontInitialize;
			}
			//
			m_header = new AccordionHeader();
			m_header.Name = nameof(PanelContent) + "_Header";
			m_header.Text = c.Text;
			m_header.Margin = new Padding(0, 3, 0, 3);
			//
			m_contentHolder = new ScrollablePanelEx(SystemColors.ControlDark);
			if (fontInitialize != null) {
				m_contentHolder.Font = this.Font;
			}
			m_contentHolder.Name = nameof(PanelContent) + "_ContentHolder";
			// The holder draws its own single border only when LayoutHelper.HasBorder(c) is false.
			m_contentHolder.BorderStyle = BriveVik.Common.Controls.Containers.AccordionClasses.Internal.LayoutHelper.HasBorder(c) ? BorderStyle.None : BorderStyle.FixedSingle;
			m_contentHolder.Dock = DockStyle.Fill;
			// Um ScrollFreeMinSize ableiten zu können AutoScroll aktivieren!
			m_contentHolder.AutoScroll = true;
			m_contentHolder.BorderRequiresScrollbars = true;
			//
			if (initialClosed) {
				// m_header.IsOpened wird im Konstruktor auf false gesetzt und muss hier bei der initialen Erstellung nicht extra gesetzt werden!
				// Controls ausblenden, die m_contentHolder.visible = false ist zum initialen Erstellungszeitpunkt unkritisch.
				InternalSetClosedRaw();
			}
			// Hooked before the content is added, so scrolling to a focused field uses the custom
			// handler.
			m_contentHolder.AutoScrollToControl += contentHolder_AutoScrollToControl;
			//
			m_content = c;
			//
			UpdateAutoScroll();
			//
			UpdateAutoSize();
			//
			m_content.Dock = DockStyle.Fill;
			m_content.Location = Point.Empty;
			m_contentHolder.Controls.Add(m_content);
			//
			this.Controls.Add(m_contentHolder);
			this.Controls.Add(m_header);
			//
			this.MinimumSize = new Size(this.GetDpiAware(50), m_header.Height);
			//
			this.ResumeLayout(/*performLayout=*/ false);
			//
			this.Header.Opened += Header_Opened;
			this.Header.Closed += Header_Closed;
			this.Header.Closing += Header_Closing;
			//
			if (!initialClosed) {
				// Seite ist standardmäßig geöffnet.
				Header.IsOpened = true;
				this._IsOpen = true;
				// Wizard Spezial-Funktionalität.
				BriveVik.Common.Controls.Containers.AccordionClasses.Internal.WizardPageSpecific.OpenWizardPageContent(m_content);
			} else {
				// Wizard Spezial-Funktionalität ist im close deaktiviert (egal ob Wizard oder nicht).
				TraceHelper.Assert(!Header.IsOpened, false);
				// InternalSetClosedRaw already cleared the flag, which starts out true.
				TraceHelper.Assert(!this._IsOpen, false);
			}
			//
			this.Dock = DockStyle.Fill;
			//
			DebugWatch.EndPerformanceWatch(watch);
		}


		internal void DisposeDetachContent()
		{
			// Set before the content is removed, so the layout raised by Remove skips the holder.
			// Removing the content first also keeps it out of this panel's disposal.
			_PartiallyDisposing = true;
			if (m_contentHolder != null) {
				m_contentHolder.Controls.Remove(m_content);
			}
			base.Dispose();
		}

		private bool _PartiallyDisposing = false;

		private void M_contentHolder_Layout(object sender, LayoutEventArgs e)
		{
		}

		private void M_contentHolder_Scroll(object sender, ScrollEventArgs e)
		{
		}

		//
		protected override void OnLayout(LayoutEventArgs levent)
		{
			var watch = DebugWatch.StartPerformanceWatch("PanelContent.OnLayout()");
			//
			if (this._PartiallyDisposing || this.IsDisposed || m_contentHolder == null) {
				// Dispose hat bereits begonnen.
				base.OnLayout(levent);
			} else {
				// Model-Wert speichern.
				var oldModelAutoScrollPosition = m_contentHolder.AutoScrollPosition;
				//
				base.OnLayout(levent);
				//
				// Model-Wert ggf. neu setzen, damit nichts verrutscht, falls m_contentHolder.AutoScrollPosition vermurkst wurde.
				// Aber nur aufrufen (AutoScrollPosition setzen) wenn sich der Wert ändert, ansonsten kommt es zu weiteren automatischen Layout-Aufrufen!!!
				if (oldModelAutoScrollPosition.IsEmpty) {
					// Only an unscrolled holder that the base layout moved is put back. A scroll
					// position that was already set before the layout is left alone.
					if (!m_contentHolder.AutoScrollPosition.IsEmpty) {
						m_contentHolder.AutoScrollPosition = oldModelAutoScrollPosition;
					}
				}
				//
				UpdateAutoScroll();
			}
			//
			DebugWatch.EndPerformanceWatch(watch);
		}
		//
		internal static Size GetAutoScrollMinSize(Control c)
		{
			// A MinimumSize of Size.Empty means none was set.
			var autoScrollMinSize = c.MinimumSize;
			if (c is IMinimumSizeEx ex) {
				// Spezialklasse löst Problem, dass eigentlich noch ProgresBar und Status breiter sein sollten,
				//   aber MinimumSize zu klein ist und die Logik in den Spezialklassen bereits vorhanden ist.
				var exAutoScrollMinSize = ex.GetScrollFreeMinimumSize();
				// Each dimension takes the larger of the control's own minimum and MinimumSize.
				exAutoScrollMinSize = SizeOps.Max(exAutoScrollMinSize, autoScrollMinSize);
				return exAutoScrollMinSize;
			}
			if (autoScrollMinSize == Size.Empty) {
				// Für ältere Portal-Controls existierten noch keine MinimumSize im Konstruktor-Initialisierer und die Programmierer addieren die Höhe nicht korrekt auf (vergessen Padding und liefern nur die Höhe ihrer untergeordneten Controls ab.)
				TraceHelper.Assert(false, "Seite vom Typ " + c.GetType().Name + " hat weder MinimumSize gesetzt noch IMinimumSizeEx implementiert.", false);
				TraceHelper.Assert(false, "Seite vom Typ " + c.GetType().Name + " hat weder MinimumSize gesetzt noch IMinimumSizeEx implementiert noch eine PreferredSize gesetzt.", false);
				// Without any minimum, the current size is used as the scroll minimum.
				autoScrollMinSize = c.Size;
				return autoScrollMinSize;
			}
			return autoScrollMinSize;
		}

		private void UpdateAutoScroll()
		{
			// UpdateAutoScroll can run from layout or scaling before SetContent has supplied a
			// holder and content.
			if (m_contentHolder == null || Content == null) {
				// noch nicht dynamisch geladen
				return;
			}
			//
			var watch = DebugWatch.StartPerformanceWatch("PanelContent.UpdateAutoScroll()");
			//
			var autoScrollMinSize = PanelContent.GetAutoScrollMinSize(Content);
			//
			// AutoScrollMinSize des Holders muss auf die MinimumSize des Inhalts gesetzt werden, damit zumindest irgendwann die sinnvolle Mindestgrösse erreicht wird.
			if (m_contentHolder.AutoScrollMinSize != autoScrollMinSize) {
				// Assigned only on change, to avoid triggering another layout pass.
				m_contentHolder.AutoScrollMinSize = autoScrollMinSize;
			}
			//
			// Nur anpassen, wenn der Inhalt nicht bereits kleiner als das Minimum ist.
			if (Content.Size.Height > m_contentHolder.AutoScrollMinSize.Height || Content.Size.Width > m_contentHolder.AutoScrollMinSize.Width) {
				// The content is only ever shrunk here, never grown past its current size.
				var calcSize = SizeOps.Min(Content.Size, m_contentHolder.AutoScrollMinSize);
				//
				if (this.Dock == DockStyle.Top) {
					// Für Wizard-Seiten & Co, damit sich die Seite beim Scrollen gleichmäßig verkleinert.
					calcSize.Width = Math.Max(calcSize.Width, m_contentHolder.ClientSize.Width);
				}
				//
				// content auf ScrollMinimum setzen (für bereits Größer gescrollt)
				Content.Size = calcSize;
			}
			//
			// Control in MinimumSize überführen, falls nicht bereits geschehen.
			Content.SetSplitterToFitScrollFreeMinimumSize();
			//
			DebugWatch.EndPerformanceWatch(watch);
		}

		private void contentHolder_AutoScrollToControl(object sender, AutoScrollToControlEventArgs e)
		{
			PanelContent.AutoScrollToControlSpecialHandler(sender as Panel, e);
		}

		private static bool IsInPropertyGrid(Control c)
		{
			if (c == null) {
				return false;
			}
			if (c is PropertyGrid) {
				return true;
			}
			if (c is BriveVik.Common.Controls.PropertyEditors.SettingsGrid) {
				return true;
			}
			// Walks up the parents until one matches or the top is reached.
			return IsInPropertyGrid(c.Parent);
		}
		//
		public static void AutoScrollToControlSpecialHandler(Panel p, AutoScrollToControlEventArgs e)
		{
			// Only text boxes inside a PropertyGrid or SettingsGrid get a custom position. X moves
			// back by 24 scaled pixels and Y stays put, so focusing a value does not jump
			// vertically.
			if (e.ActiveControl is TextBoxBase && IsInPropertyGrid(e.ActiveControl)) {
				e.Behaviour = AutoScrollToControlBehaviours.Custom;
				// The new scroll position relative to the current position. Ignored if Behaviour is not Custom.
				var newPositionWithoutValueCol = Point.Empty;
				// Bei Valuefeldern soll die ValueCol noch vollständig zu sehen sein.
				// Der Offset ergibt sich aus der Breite der Label-Spalte, die der DefaultScrollPosition+Offset entspricht.
				newPositionWithoutValueCol.X = e.DefaultScrollPosition.X - e.ActiveControl.GetDpiAware(24/*Label-Spaltenoffset*/);
				// Vertikale Scroll-Position aus aktuell gültiger AutoScrollPosition übernehmen.
				newPositionWithoutValueCol.Y = e.CurrentAutoScrollPosition.Y;
				//
				e.CustomAutoScrollPosition = newPositionWithoutValueCol;
			} else {
				// Every other control gets the None behaviour.
				e.Behaviour = AutoScrollToControlBehaviours.None;
			}
		}

		//
		protected override void OnAutoSizeChanged(EventArgs e)
		{
			// The new AutoSize is pushed to the content and holder, then the scroll minimum is
			// recomputed.
			base.OnAutoSizeChanged(e);
			//
			UpdateAutoSize();
			UpdateAutoScroll();
		}
		//
		private void UpdateAutoSize()
		{
			if (m_contentHolder == null || Content == null) {
				// noch nicht dynamisch geladen
				return;
			}
			//
			var watch = DebugWatch.StartPerformanceWatch("PanelContent.UpdateAutoSize()");
			//
			if (this.AutoSize) {
				// UserControl explizit auf AutoSize setzen.
				if (Content is UserControl ucContent) {
					// A UserControl defaults to GrowOnly, so without this it could not shrink
					// back.
					ucContent.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				}
				Content.AutoSize = true;
				//
				m_contentHolder.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				m_contentHolder.AutoSize = true;
			} else {
				m_contentHolder.AutoSize = false;
				Content.AutoSize = false;
			}
			//
			DebugWatch.EndPerformanceWatch(watch);
		}

		//
		protected override void Dispose(bool disposing)
		{
			if (Header != null) {
				// Handlers are detached and event lists cleared, so the header and subscribers no
				// longer reference this page.
				Header.Opened -= Header_Opened;
				Header.Closed -= Header_Closed;
				Header.Closing -= Header_Closing;
			}
			//
			Opened = null;
			Closed = null;
			Closing = null;
			//
			Tooltip = null;
			//
			base.Dispose(disposing);
		}
		//
		public override Size GetPreferredSize(Size proposedSize)
		{
			// The sizing mode follows the content's visibility, not _IsOpen. A missing content is
			// sized as closed.
			var retval = CalcPreferredSize(proposedSize, /*contentVisible*/ Content?.Visible ?? false);
			return retval;
		}
		//
		internal Size CalcPreferredSize(Size proposedSize, bool contentVisible)
		{
			if (!contentVisible) {
				// Block-Status, gibt MinimumSize zurück.
				int prefHeight = this.Header.PreferredHeight;
				// A closed page is the header height plus both paddings, and at least 50 scaled
				// pixels wide.
				int prefWidth = Math.Max(proposedSize.Width, this.GetDpiAware(50));
				prefHeight += this.Padding.Vertical;
				prefWidth += this.Padding.Horizontal;
				prefHeight += m_contentHolder.Padding.Vertical;
				prefWidth += m_contentHolder.Padding.Horizontal;
				//
				return new Size(prefWidth, prefHeight);
			}
			if (this.AutoSize) {
				// Automatische Berechnung der Größe
				Size calcPreferredSizeFromChilds = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
				Size contentPrefSize = this.Content.PreferredSize;
				Size contentAutoScrollMinSize = GetAutoScrollMinSize(this.Content);
				//
				if (contentPrefSize == Size.Empty && contentAutoScrollMinSize == Size.Empty && this.Content.MinimumSize != Size.Empty) {
					if (!_GeneratedError) {
						TraceHelper.TraceAndReportError(new Exception("Die Klasse " + Content.GetType().FullName + " hat eine MinimumSize festgelegt, liefert aber keine korrekten Größen für PreferredSize!"), true, true);
						_GeneratedError = true;
					}
					// The MinimumSize replaces both the child total and the scroll minimum for
					// this calculation.
					calcPreferredSizeFromChilds = this.Content.MinimumSize;
					contentAutoScrollMinSize = this.Content.MinimumSize;
				}
				if (contentPrefSize == Size.Empty && contentAutoScrollMinSize == Size.Empty) {
					if (!_GeneratedError) {
						_GeneratedError = true;
					}
					// With no usable sizes at all, the page falls back to 200 by 200 scaled
					// pixels.
					calcPreferredSizeFromChilds = new Size(this.GetDpiAware(200), this.GetDpiAware(200));
				}
				//
				// Content.PreferredSize liefert unter Umständen bei Controls, die einen Teil per Dock in den freien Platz ziehen,
				//   einen zu kleinen Wert - daher wird in diesem Fall die MaximumSize als Höhe benutzt.
				calcPreferredSizeFromChilds.Width -= contentPrefSize.Width;
				// The content's preferred width is swapped for its scroll-free minimum. For
				// example, 400 from the children, a content preference of 350 and a minimum of 300
				// give 400 - 350 + 300 = 350.
				calcPreferredSizeFromChilds.Width += contentAutoScrollMinSize.Width;
				// Only when a MaximumSize height above 20 is set and the content wants more height
				// than the children report does the page take its maximum height. Otherwise the
				// same swap as for the width applies to the height.
				if (contentPrefSize.Height > calcPreferredSizeFromChilds.Height && this.MaximumSize.Height > 20) {
					TraceHelper.Assert(contentPrefSize.Height > this.MaximumSize.Height, false);
					calcPreferredSizeFromChilds.Height = MaximumSize.Height;
				} else {
					calcPreferredSizeFromChilds.Height -= contentPrefSize.Height;
					calcPreferredSizeFromChilds.Height += contentAutoScrollMinSize.Height;
				}
				//
				if ((this.Dock == DockStyle.Top || this.Dock == DockStyle.Fill) && this.Parent != null) {
					// Falls eine horinzontable ScrollBar nötig ist, hat die ScrollBar per Default keine Höhe/Breite (sfc!) und wird nicht zu einer Vergrößerung
					// des Accordion führen. Manuell hier setzen. Berichtigung gilt hier nur für alle Docks die eine AutoSize der Seite für das Accordion hat. (Top oder Fill)
					// Fill nur wegen internem Wizard - nicht für Accordion erlaubt!
					if (calcPreferredSizeFromChilds.Width > this.Parent.ClientSize.Width - SystemInformation.VerticalScrollBarWidth) {
						// If the width would not fit beside a vertical scrollbar, room for the
						// horizontal bar is added. For example, with a parent client width of 500
						// and a 17 pixel bar, any width over 483 adds the bar height.
						calcPreferredSizeFromChilds.Height += SystemInformation.HorizontalScrollBarHeight;
					}
				}
				//
				TraceHelper.Assert(calcPreferredSizeFromChilds.Height > 25, false);
				//
				return calcPreferredSizeFromChilds;
			} else {
				var scrollFreeMinimumSize = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
				//
				return scrollFreeMinimumSize;
			}
		}
		/// <summary>
		/// Static, so the report above is made at most once for all pages in the process.
		/// </summary>
		private static bool _GeneratedError = false;

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			//
			if (this.IsResettingFont()) {
				return; // Abbruch, hier wird in der Base-Klasse nur reagiert (ignoriert) um weiteren Aufwand zu vermeiden; Aufraeumen im finalen Aufruf
			}
			//
			var watch = DebugWatch.StartPerformanceWatch("PanelContent.OnFontChanged()");
			//
			if (this.Parent != null) {
				// Without a parent there is nothing to size against yet.
				UpdateAutoSize();
				UpdateAutoScroll();
			}
			//
			DebugWatch.EndPerformanceWatch(watch);
		}
		//
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// Scaled sizes change the minimum, so the holder's scroll minimum is recomputed.
			base.ScaleControl(factor, specified);
			//
			UpdateAutoScroll();
		}

		//
		public System.Windows.Forms.Control Content
		{
			get
			{
				return m_content;
			}
			set
			{
				m_content = value;
			}
		}


		private System.Windows.Forms.Control m_content;
		public AccordionHeader Header
		{
			get
			{
				return m_header;
			}
			set
			{
				m_header = value;
			}
		}


		private AccordionHeader m_header;
		//
		private ScrollablePanelEx m_contentHolder;
		//
		private Accordion Accordion
		{
			get
			{
				// The nearest Accordion ancestor, or null when the page is not inside one. Begin
				// and End then skip it.
				for (Control c = Parent; c != null; c = c.Parent) {
					if (c is Accordion currentpanel) {
						return currentpanel;
					}
				}
				return null;
			}
		}


		public bool IsOpened
		{
			get
			{
				return this._IsOpen;
			}
		}
		//
		public event EventHandler Opened;
		public event EventHandler Closed;
		public event CancelEventHandler Closing;


		public void Open()
		{
			// Wizard Spezial-Funktionalität.
			BriveVik.Common.Controls.Containers.AccordionClasses.Internal.WizardPageSpecific.OpenWizardPageContent(m_content);
			//
			this._IsOpen = true;
			m_contentHolder.Visible = true;
			// Scrolling is turned back on only when a scroll minimum exists. Closing always turns
			// it off.
			if (m_contentHolder.AutoScrollMinSize != Size.Empty) {
				m_contentHolder.AutoScroll = true;
			}
			this.Header.IsOpened = true;
			this.Opened?.Invoke(this, EventArgs.Empty);
			if (this.Visible) {
				TraceHelper.Assert(m_contentHolder.Visible, false);
			}
		}
		//
		private bool CanClose()
		{
			// With no subscribers, closing is always allowed. Any subscriber setting Cancel blocks
			// it.
			if (Closing == null) {
				return true;
			}
			CancelEventArgs e = new CancelEventArgs();
			Closing(this, e);
			return !e.Cancel;
		}
		//
		public void Close()
		{
			if (!CanClose()) {
				return;
			}
			// Wizard Spezial-Funktionalität.
			BriveVik.Common.Controls.Containers.AccordionClasses.Internal.WizardPageSpecific.CloseWizardPageContent(m_content);
			//
			this.InternalSetClosedRaw();
			Closed?.Invoke(this, EventArgs.Empty);
		}


		private void InternalSetClosedRaw()
		{
			_IsOpen = false;
			m_contentHolder.Visible = false;
			m_contentHolder.AutoScroll = false;
			m_header.IsOpened = false;
		}
		//
		private void Header_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = !CanClose();
		}
		//
		private void Header_Closed(object sender, EventArgs e)
		{
			// The accordion and both layouts stay suspended during the switch, so everything is
			// laid out once at the end.
			BeginOpenClose();
			try {
				// Closing was already raised and accepted in Header_Closing.
				BriveVik.Common.Controls.Containers.AccordionClasses.Internal.WizardPageSpecific.CloseWizardPageContent(m_content);
				this.InternalSetClosedRaw();
				Closed?.Invoke(this, EventArgs.Empty);
			} finally {
				EndOpenClose();
			}
		}

		//
		private void Header_Opened(object sender, EventArgs e)
		{
			BeginOpenClose();
			try {
				Open();
			} finally {
				EndOpenClose();
			}
		}

		//
		private void BeginOpenClose()
		{
			var acc = this.Accordion;
			if (acc != null) {
				acc.BeginInit();
			}
			this.SuspendLayout();
			//
			if (this.Content != null) {
				Content.SuspendLayout();
			}
		}


		private void EndOpenClose()
		{
			// Resumed in reverse order: the content first, then this panel with a layout pass,
			// then the accordion.
			var acc = this.Accordion;
			//
			if (this.Content != null) {
				this.Content.ResumeLayout();
			}
			this.ResumeLayout(true);
			//
			if (acc != null) {
				acc.EndInit();
			}
		}
		//
		public Size GetScrollFreeMinimumSize()
		{
			return PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
		}

		//
		public string Tooltip
		{
			get
			{
				// Null when no ToolTip exists.
				string str = _ToolTipCtrl?.GetToolTip(m_header);
				return str;
			}
			set
			{
				// A null or empty text disposes the ToolTip. Any other text creates it on first
				// use.
				if (string.IsNullOrEmpty(value)) {
					if (_ToolTipCtrl != null) {
						_ToolTipCtrl.Dispose();
						_ToolTipCtrl = null;
					}
				} else {
					if (_ToolTipCtrl == null) {
						_ToolTipCtrl = new ToolTip();
					}
					_ToolTipCtrl.SetToolTip(m_header, value);
				}
			}
		}


		private ToolTip _ToolTipCtrl = null;
		/// <summary>
		/// Starts out true. Only InternalSetClosedRaw clears it.
		/// </summary>
		private bool _IsOpen = true;
	}
}
//
namespace BriveVik.Common.Controls.Containers
{
	[ToolboxBitmap(typeof(CardLayoutPanel), "Resources.CardLayoutIcon.png")]
	public class CardLayoutPanel : TabControl
	{
		public CardLayoutPanel()
		{
			InitializeComponent();
		}

		//
		private Region GetRgn()
		{
			Rectangle r;
			if (TabPages.Count > 0) {
				// Clips the control to the page area taken from the first page's location, which
				// cuts off the tab strip. The width loses the left margin on both sides and the
				// height loses the top offset plus 4.
				r = new Rectangle(TabPages[0].Location, new Size(Width - 2 * TabPages[0].Location.X, Height - TabPages[0].Location.Y - 4));
			} else {
				// With no pages, only a strip of ItemSize height minus one at the bottom stays
				// visible.
				r = new Rectangle(0, Height - ItemSize.Height, Width, ItemSize.Height - 1);
			}
			return new Region(r);
		}

		//
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			this.ControlAdded += CardLayoutPanel_ControlAdded;
			this.ParentChanged += CardLayoutPanel_ParentChanged;
			this.Resize += CardLayoutPanel_Resize;
			//
			this.ResumeLayout(false);
		}
		//
		private void CardLayoutPanel_ControlAdded(object sender, ControlEventArgs e)
		{
			// Only the first added page changes where the page area starts, so later pages leave
			// the region as it is.
			if (!DesignMode && TabPages.Count == 1) {
				Region = GetRgn();
			}
		}

		private void CardLayoutPanel_Resize(object sender, EventArgs e)
		{
			if (!DesignMode) {
				Region = GetRgn();
			}
		}

		private void CardLayoutPanel_ParentChanged(object sender, EventArgs e)
		{
			if (!DesignMode) {
				Region = GetRgn();
			}
		}

		//
		public void HideTabs()
		{
			// Fixed 0 by 1 items shrink the tab strip. The pages are then moved up to Y 5 after
			// the forced layout.
			SizeMode = TabSizeMode.Fixed;
			ItemSize = new Size(0, 1);
			PerformLayout();
			//
			foreach (TabPage ti in TabPages) {
				ti.Location = new Point(ti.Location.X, 5);
			}
			//
			if (!DesignMode) {
				Region = GetRgn();
			}
		}
	}
}
