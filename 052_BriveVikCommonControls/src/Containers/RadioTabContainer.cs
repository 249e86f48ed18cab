namespace BriveVik.Common.Controls.Containers {

   using System;
   using System.Collections;
   using System.ComponentModel;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// Page container whose pages are chosen by a row of radio buttons above them (one button per
   /// page, showing the page's text). Only the current page is visible.
   /// </summary>
   public class RadioTabContainer : UserControl, IMinimumSizeEx {

      public delegate void CurrentPageChangedEventHandler(object sender, CurrentPageChangedArgs e);

      /// <summary>The page index before and after a change.</summary>
      public class CurrentPageChangedArgs : EventArgs {
         public CurrentPageChangedArgs(int oldPageIndex, int newPageIndex) {
            OldPageIndex = oldPageIndex;
            NewPageIndex = newPageIndex;
         }

         public int OldPageIndex { get; private set; }

         public int NewPageIndex { get; private set; }
      }

      private readonly ToolStrip m_bar;
      private readonly Panel m_content;
      private readonly RadioTabContainerPageCollection m_pages;
      private int m_currentPageIndex = -1;
      private bool m_updatingButtons;

      public RadioTabContainer() {
         m_content = new Panel();
         m_content.Dock = DockStyle.Fill;
         m_bar = new ToolStrip();
         m_bar.Dock = DockStyle.Top;
         m_bar.GripStyle = ToolStripGripStyle.Hidden;
         m_bar.CanOverflow = false;
         Controls.Add(m_content);
         Controls.Add(m_bar);
         m_pages = new RadioTabContainerPageCollection(this);
      }

      public event CurrentPageChangedEventHandler CurrentPageChanging;

      public event CurrentPageChangedEventHandler CurrentPageChanged;

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public RadioTabContainerPageCollection Pages {
         get { return m_pages; }
      }

      [DefaultValue(ToolStripRenderMode.ManagerRenderMode)]
      public ToolStripRenderMode ToolStripRenderMode {
         get { return m_bar.RenderMode; }
         set { m_bar.RenderMode = value; }
      }

      /// <summary>Whether the row of radio buttons is shown; without it pages are chosen by code.</summary>
      [DefaultValue(true)]
      public bool ShowRadioTabBar {
         get { return m_bar.Visible; }
         set { m_bar.Visible = value; }
      }

      /// <summary>Index of the visible page; -1 when there is none.</summary>
      [DefaultValue(-1)]
      public int CurrentPageIndex {
         get { return m_currentPageIndex; }
         set {
            if (value < -1 || value >= m_pages.Count)
               throw new ArgumentOutOfRangeException("value");
            if (value == m_currentPageIndex)
               return;
            int old = m_currentPageIndex;
            CurrentPageChangedArgs args = new CurrentPageChangedArgs(old, value);
            // The index names the new page while the change runs, before the page is shown: the classification
            // control realizes the page in CurrentPageChanging and asks for the current page's classification there.
            m_currentPageIndex = value;
            if (CurrentPageChanging != null)
               CurrentPageChanging(this, args);
            ShowCurrentPage();
            if (CurrentPageChanged != null)
               CurrentPageChanged(this, args);
         }
      }

      public string GetButtonText(int index) {
         return Button(index).Text;
      }

      /// <summary>Shows or hides the button of a page; a hidden page can still be made current by code.</summary>
      public void ShowPage(int index, bool show) {
         Button(index).Visible = show;
      }

      public bool IsPageShown(int index) {
         // Available, as Visible is false for every button while the bar is hidden.
         return Button(index).Available;
      }

      public void EnablePage(int index, bool enable) {
         Button(index).Enabled = enable;
      }

      public bool IsPageEnabled(int index) {
         return Button(index).Enabled;
      }

      private RadioButtonToolstripItem Button(int index) {
         return (RadioButtonToolstripItem)m_bar.Items[index];
      }

      internal void OnPageInserted(int index, Control page, string text) {
         RadioButtonToolstripItem button = new RadioButtonToolstripItem();
         button.Text = text ?? page.Text;
         button.CheckStateChanged += Button_CheckStateChanged;
         m_bar.Items.Insert(index, button);
         page.Visible = false;
         page.Dock = DockStyle.Fill;
         m_content.Controls.Add(page);
         // The first page becomes current without the change events, as a tab control selects
         // its first tab.
         if (m_currentPageIndex >= index || m_currentPageIndex < 0)
            m_currentPageIndex++;
         ShowCurrentPage();
      }

      internal void OnPageRemoved(int index, Control page) {
         RadioButtonToolstripItem button = Button(index);
         button.CheckStateChanged -= Button_CheckStateChanged;
         m_bar.Items.RemoveAt(index);
         button.Dispose();
         m_content.Controls.Remove(page);
         if (m_currentPageIndex == index) {
            m_currentPageIndex = -1;
            if (m_pages.Count > 0)
               CurrentPageIndex = Math.Min(index, m_pages.Count - 1);
         } else if (m_currentPageIndex > index) {
            m_currentPageIndex--;
            ShowCurrentPage();
         }
      }

      private void ShowCurrentPage() {
         m_updatingButtons = true;
         try {
            for (int i = 0; i < m_pages.Count; i++) {
               bool current = i == m_currentPageIndex;
               Button(i).CheckState = current ? CheckState.Checked : CheckState.Unchecked;
               m_pages[i].Visible = current;
            }
         } finally {
            m_updatingButtons = false;
         }
      }

      private void Button_CheckStateChanged(object sender, EventArgs e) {
         if (m_updatingButtons)
            return;
         RadioButtonToolstripItem button = (RadioButtonToolstripItem)sender;
         if (button.CheckState != CheckState.Checked)
            return;
         CurrentPageIndex = m_bar.Items.IndexOf(button);
      }

      public override Size GetPreferredSize(Size proposedSize) {
         Size pageSize = Size.Empty;
         foreach (Control page in m_pages) {
            Size s = page.GetPreferredSize(proposedSize);
            pageSize = new Size(Math.Max(pageSize.Width, s.Width), Math.Max(pageSize.Height, s.Height));
         }
         int barHeight = m_bar.Visible ? m_bar.PreferredSize.Height : 0;
         return new Size(Math.Max(pageSize.Width, m_bar.Visible ? m_bar.PreferredSize.Width : 0), pageSize.Height + barHeight);
      }

      /// <summary>The current page's scroll-free minimum size (else its minimum size) below the button row.</summary>
      Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
         Control page = m_currentPageIndex < 0 ? null : m_pages[m_currentPageIndex];
         Size s = page == null ? Size.Empty : (page as IMinimumSizeEx)?.GetScrollFreeMinimumSize() ?? page.MinimumSize;
         return new Size(s.Width, s.Height + (m_bar.Visible ? m_bar.PreferredSize.Height : 0));
      }
   }

   /// <summary>The pages of a <see cref="RadioTabContainer"/>, in button order.</summary>
   public class RadioTabContainerPageCollection : CollectionBase {

      private readonly RadioTabContainer m_owner;
      private string m_pendingText;

      internal RadioTabContainerPageCollection(RadioTabContainer owner) {
         m_owner = owner;
      }

      public Control this[int index] {
         get { return (Control)List[index]; }
      }

      /// <summary>Adds a page whose button shows the page's own Text.</summary>
      public int Add(Control page) {
         return Add(page, null);
      }

      /// <summary>Adds a page whose button shows <paramref name="text"/>.</summary>
      public int Add(Control page, string text) {
         m_pendingText = text;
         try {
            return List.Add(page);
         } finally {
            m_pendingText = null;
         }
      }

      public int IndexOf(Control page) {
         return List.IndexOf(page);
      }

      public bool Contains(Control page) {
         return List.Contains(page);
      }

      public void Remove(Control page) {
         List.Remove(page);
      }

      protected override void OnValidate(object value) {
         if (!(value is Control))
            throw new ArgumentException("value");
      }

      protected override void OnInsertComplete(int index, object value) {
         m_owner.OnPageInserted(index, (Control)value, m_pendingText);
      }

      protected override void OnRemoveComplete(int index, object value) {
         m_owner.OnPageRemoved(index, (Control)value);
      }

      protected override void OnClear() {
         while (Count > 0)
            RemoveAt(Count - 1);
      }
   }
}
