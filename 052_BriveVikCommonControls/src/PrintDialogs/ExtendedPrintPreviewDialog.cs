/*
 * Hosts a print preview control under a tool strip. Its buttons set a one-page or two-by-two
 * layout, its combo box sets the zoom from a typed or chosen percentage, and its page box and
 * arrow buttons move the first shown page. The print button only records a flag and closes, so the
 * caller shows the dialog and then reads ShouldContinueWithPrint. m_bIgnoreEvents is raised around
 * programmatic writes to the page box and combo box so their handlers do not treat that text as
 * user input.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Common.Controls.PrintDialogs;

/// <summary>
/// Print preview form with commands to print directly from the preview,
/// to switch between one and four pages, to zoom and to move between pages.
/// </summary>
public class ExtendedPrintPreviewDialog : Form {
    #region Private members
   /// <summary>
   /// While true, cbPercents_TextUpdate and tfPage_Validated return at once; it is set only around
   /// the dialog's own text writes.
   /// </summary>
   bool m_bIgnoreEvents;
   /// <summary>
   /// Becomes true only in btnPrint_Click and is not reset anywhere in this class.
   /// </summary>
   bool m_bShouldContinueWithPrint;
   /// <summary>
   /// Stays false until a paint has read a real page count, so printPreviewControl1_Paint keeps
   /// filling the toolbar until then.
   /// </summary>
   bool m_bInitializedStartValues;
   private IContainer components;
   private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
   private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnPrint;
   private ToolStripSeparator toolStripSeparatorPrintBtn;
   private ToolStripButton btnOnePage;
   private ToolStripButton btn4Pages;
   private ToolStripSeparator toolStripSeparator2;
   private ToolStripComboBox cbPercents;
   private ToolStripSeparator toolStripSeparator3;
   private ToolStripButton btnClose;
   private ExtendedPagePreviewControl printPreviewControl1;
   private XamlToolStripButton btnPrevPage;
   private ToolStripTextBox tfPage;
   private XamlToolStripButton btnNextPage;
   private ToolStripLabel labelMaxPages;
   private string labelVon1Org = "1";
   #endregion
   #region Constructor
   //------------------------------------------------------------------------
   // Constructor
   //------------------------------------------------------------------------
   public ExtendedPrintPreviewDialog() {
      InitializeComponent();
      this.WindowState = FormWindowState.Maximized;
      // Keeps the label's resource text before any page count overwrites it, because GetTextVonN
      // builds every later label from this template.
      this.labelVon1Org = this.labelMaxPages.Text;
      // Mono sizes a tool strip's text box by its text (the page box was a pixel wide); its width
      // from the resources is the least.
      this.tfPage.TextBox.MinimumSize = new System.Drawing.Size(this.tfPage.Width, 0);
      // Keeps the arrow buttons' enabled state and the page box in step whichever command changed
      // the start page.
      this.printPreviewControl1.StartPageChanged += printPreviewControl1_StartPageChanged;
      this.Load += ExtendedPrintPreviewDialog_Load;
   }
   #endregion

   #region Public members

   //------------------------------------------------------------------------
   // Public members
   //------------------------------------------------------------------------

   public PrintPreviewControl PrintPreviewControl =>
         printPreviewControl1;

   public PrintDocument Document {
      get => printPreviewControl1.Document;
      set => printPreviewControl1.Document = value;
   }

   /// <summary>
   /// The getter reads Available while the setter writes Visible; the separator is hidden together
   /// with the button so no stray divider remains.
   /// </summary>
   public bool EnablePrint {
      get => btnPrint.Available;
      set {
         btnPrint.Visible = value;
         toolStripSeparatorPrintBtn.Visible = value;
      }
   }

   public bool ShouldContinueWithPrint =>
                  m_bShouldContinueWithPrint;
   #endregion

   #region Event handlers

   //------------------------------------------------------------------------
   // Event handlers
   //------------------------------------------------------------------------

   private void btnPrint_Click(object sender, EventArgs e) {
      m_bShouldContinueWithPrint = true;
      this.Close();
   }

   private void btnOnePage_Click(object sender, EventArgs e) {
      printPreviewControl1.Rows = 1;
      printPreviewControl1.Columns = 1;
   }

   private void btn4Pages_Click(object sender, EventArgs e) {
      printPreviewControl1.Rows = 2;
      printPreviewControl1.Columns = 2;
   }

   /// <summary>
   /// Wired to both SelectedIndexChanged and TextUpdate. For example, "150%" loses its percent
   /// sign, parses to 150 and sets Zoom to 1.5. Values outside 5 to 500 and text that does not
   /// parse leave the zoom unchanged.
   /// </summary>
   private void cbPercents_TextUpdate(object sender, EventArgs e) {
      if (m_bIgnoreEvents)
         return;

      try {
         string Text1 = cbPercents.Text.Replace("%", "");
         float fPercents = Convert.ToSingle(Text1);
         if (fPercents > 500 || fPercents < 5)
            return;

         printPreviewControl1.Zoom = fPercents / 100;
      } catch {
      }
   }

   private void btnClose_Click(object sender, EventArgs e) {
      Close();
   }


   private void btnPrevPage_Click(object sender, EventArgs e) {
      if (printPreviewControl1.StartPage > 0) {
         printPreviewControl1.StartPage = printPreviewControl1.StartPage - 1;
      }
   }

   /// <summary>
   /// Reads the preview's per-page info array from the base type by reflection and returns its
   /// length. 9999 is returned whenever that array cannot be reached or is still null, and callers
   /// treat that value as an unknown count.
   /// </summary>
   private int MaxPage {
      get {
         try {
            // Mono's PrintPreviewControl names the field "page_infos".
            System.Reflection.FieldInfo? pageInfoField = printPreviewControl1.GetType().BaseType?.GetField("pageInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                  ?? printPreviewControl1.GetType().BaseType?.GetField("page_infos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            PreviewPageInfo[]? pageInfo = (PreviewPageInfo[]?)(pageInfoField?.GetValue(printPreviewControl1));
            if (pageInfo == null)
               return 9999;

            return pageInfo.Length;
         } catch {
            return 9999;
         }
      }
   }
   /// <summary>
   /// A MaximumPage of 0 means no limit. Otherwise, with MaximumPage 3, StartPage stops at 2, which
   /// is the third page.
   /// </summary>
   private void btnNextPage_Click(object sender, EventArgs e) {
      if (Document.PrinterSettings.MaximumPage != 0
                                       &&
          printPreviewControl1.StartPage == Document.PrinterSettings.MaximumPage - 1)
         return;

      printPreviewControl1.StartPage = printPreviewControl1.StartPage + 1;
   }

   /// <summary>
   /// With an unknown count of 9999 the next button stays enabled. The page box shows StartPage
   /// plus one under m_bIgnoreEvents, so tfPage_Validated ignores the write.
   /// </summary>
   private void printPreviewControl1_StartPageChanged(object? sender, EventArgs e) {
      this.btnPrevPage.Enabled =
            this.printPreviewControl1.StartPage > 0;
      this.btnNextPage.Enabled =
            this.printPreviewControl1.StartPage < this.MaxPage - 1;
      m_bIgnoreEvents = true;
      tfPage.Text = (printPreviewControl1.StartPage + 1).ToString();
      m_bIgnoreEvents = false;
   }

   /// <summary>
   /// Typing 3 asks for StartPage 2. If the control holds a different value afterwards, the box is
   /// rewritten to show the page actually displayed. Non-numeric text is ignored.
   /// </summary>
   private void tfPage_Validated(object sender, EventArgs e) {
      if (m_bIgnoreEvents)
         return;
      try {
         int lPage = Convert.ToInt32(this.tfPage.Text);
         printPreviewControl1.StartPage = lPage - 1;
         if (printPreviewControl1.StartPage != lPage - 1)
            this.tfPage.Text = (printPreviewControl1.StartPage + 1).ToString();
      } catch {
      }
   }

   private void ExtendedPrintPreviewDialog_Load(object? sender, EventArgs e) {
      this.Refresh();
   }

   /// <summary>
   /// Gets "von n" with the proper n.
   /// </summary>
   /// <param name="n">Page number</param>
   /// <returns>The "von n" string.</returns>
   string GetTextVonN(int n) {
      // Every character 1 in the template is replaced, so a template of "von 1" with n 12 gives
      // "von 12".
      return labelVon1Org.Replace("1", n.ToString());
   }

   /// <summary>
   /// Fills the zoom text, the page box and the page-count label from the control's current state.
   /// The flag is set only once MaxPage returns a real count, so while it returns 9999 this work
   /// repeats on every paint.
   /// </summary>
   private void printPreviewControl1_Paint(object sender, PaintEventArgs e) {
      if (m_bInitializedStartValues)
         return;
      m_bIgnoreEvents = true;
      cbPercents.Text = ((int)(printPreviewControl1.Zoom * 100)).ToString() + "%";
      tfPage.Text = (printPreviewControl1.StartPage + 1).ToString();
      int maxPage = MaxPage;
      labelMaxPages.Text = GetTextVonN(maxPage);

      m_bIgnoreEvents = false;
      btnPrevPage.Enabled =
            printPreviewControl1.StartPage > 0;
      btnNextPage.Enabled =
            printPreviewControl1.StartPage < MaxPage - 1;
      m_bInitializedStartValues = maxPage != 9999;
   }
   #endregion

   protected override void Dispose(bool disposing) {
      if (disposing) {
         if (components != null) {
            components.Dispose();
         }
      }
      base.Dispose(disposing);
   }

   #region Windows Form Designer generated code

   /// <summary>
   /// Right-aligned items are laid out from the strip's right edge in collection order. The next
   /// button, count label, page box and previous button therefore appear on screen in reverse
   /// order.
   /// </summary>
   private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedPrintPreviewDialog));
      this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
      this.btnPrint = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripSeparatorPrintBtn = new System.Windows.Forms.ToolStripSeparator();
      this.btnOnePage = new System.Windows.Forms.ToolStripButton();
      this.btn4Pages = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.cbPercents = new System.Windows.Forms.ToolStripComboBox();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.btnClose = new System.Windows.Forms.ToolStripButton();
      this.btnNextPage = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.labelMaxPages = new System.Windows.Forms.ToolStripLabel();
      this.tfPage = new System.Windows.Forms.ToolStripTextBox();
      this.btnPrevPage = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.printPreviewControl1 = new BriveVik.Common.Controls.PrintDialogs.ExtendedPagePreviewControl();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPrint,
            this.toolStripSeparatorPrintBtn,
            this.btnOnePage,
            this.btn4Pages,
            this.toolStripSeparator2,
            this.cbPercents,
            this.toolStripSeparator3,
            this.btnClose,
            this.btnNextPage,
            this.labelMaxPages,
            this.tfPage,
            this.btnPrevPage});
      this.toolStrip1.Name = "toolStrip1";
      resources.ApplyResources(this.btnPrint, "btnPrint");
      this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnPrint.XamlImageDefinition = BriveVik.Common.Controls.Resources.Print;
      this.btnPrint.Name = "btnPrint";
      this.btnPrint.Padding = new System.Windows.Forms.Padding(1);
      this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
      resources.ApplyResources(this.toolStripSeparatorPrintBtn, "toolStripSeparatorPrintBtn");
      this.toolStripSeparatorPrintBtn.Name = "toolStripSeparatorPrintBtn";
      this.toolStripSeparatorPrintBtn.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.btnOnePage, "btnOnePage");
      this.btnOnePage.CheckOnClick = true;
      this.btnOnePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnOnePage.Image = global::BriveVik.Common.Controls.Properties.Resources.PrintPreview_OnePage;
      this.btnOnePage.Name = "btnOnePage";
      this.btnOnePage.Padding = new System.Windows.Forms.Padding(1);
      this.btnOnePage.Click += new System.EventHandler(this.btnOnePage_Click);
      resources.ApplyResources(this.btn4Pages, "btn4Pages");
      this.btn4Pages.CheckOnClick = true;
      this.btn4Pages.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btn4Pages.Image = global::BriveVik.Common.Controls.Properties.Resources.PrintPreview_FourPages;
      this.btn4Pages.Name = "btn4Pages";
      this.btn4Pages.Padding = new System.Windows.Forms.Padding(1);
      this.btn4Pages.Click += new System.EventHandler(this.btn4Pages_Click);
      resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.cbPercents, "cbPercents");
      this.cbPercents.Items.AddRange(new object[] {
            resources.GetString("cbPercents.Items"),
            resources.GetString("cbPercents.Items1"),
            resources.GetString("cbPercents.Items2"),
            resources.GetString("cbPercents.Items3"),
            resources.GetString("cbPercents.Items4"),
            resources.GetString("cbPercents.Items5"),
            resources.GetString("cbPercents.Items6"),
            resources.GetString("cbPercents.Items7")});
      this.cbPercents.Name = "cbPercents";
      this.cbPercents.Padding = new System.Windows.Forms.Padding(1);
      this.cbPercents.SelectedIndexChanged += new System.EventHandler(this.cbPercents_TextUpdate);
      this.cbPercents.TextUpdate += new System.EventHandler(this.cbPercents_TextUpdate);
      resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.btnClose.Name = "btnClose";
      this.btnClose.Padding = new System.Windows.Forms.Padding(1);
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      resources.ApplyResources(this.btnNextPage, "btnNextPage");
      this.btnNextPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.btnNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnNextPage.XamlImageDefinition = BriveVik.Common.Controls.Resources.RecordNext;
      this.btnNextPage.Name = "btnNextPage";
      this.btnNextPage.Padding = new System.Windows.Forms.Padding(1);
      this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
      resources.ApplyResources(this.labelMaxPages, "labelMaxPages");
      this.labelMaxPages.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.labelMaxPages.Name = "labelMaxPages";
      this.labelMaxPages.Padding = new System.Windows.Forms.Padding(1);
      resources.ApplyResources(this.tfPage, "tfPage");
      this.tfPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.tfPage.Name = "tfPage";
      this.tfPage.Padding = new System.Windows.Forms.Padding(1);
      this.tfPage.Validated += new System.EventHandler(this.tfPage_Validated);
      resources.ApplyResources(this.btnPrevPage, "btnPrevPage");
      this.btnPrevPage.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.btnPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.btnPrevPage.XamlImageDefinition = BriveVik.Common.Controls.Resources.RecordPrevious;
      this.btnPrevPage.Name = "btnPrevPage";
      this.btnPrevPage.Padding = new System.Windows.Forms.Padding(1);
      this.btnPrevPage.Click += new System.EventHandler(this.btnPrevPage_Click);
      resources.ApplyResources(this.printPreviewControl1, "printPreviewControl1");
      this.printPreviewControl1.AutoZoom = false;
      this.printPreviewControl1.Name = "printPreviewControl1";
      this.printPreviewControl1.UseAntiAlias = true;
      this.printPreviewControl1.Zoom = 1D;
      this.printPreviewControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.printPreviewControl1_Paint);
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.printPreviewControl1);
      this.Controls.Add(this.toolStrip1);
      this.Name = "ExtendedPrintPreviewDialog";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.ExtendedPrintPreviewDialog_Load);
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

   }

   #endregion
}
