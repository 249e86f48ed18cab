/*
 * Lets the user pick an HTML export design, a title and an output root folder, and writes the
 * choices into the shared HTMLExport object. On activation it fills the folder combo from the MRU
 * list and builds a two-level tree: one top node per available design, with child nodes for that
 * design's initialized saved variants. The select handlers swap the folder and title between a
 * design's saved values and the page defaults in m_DefaultPathRoot and m_DefaultPathName. Next and
 * Finish are both wired to the same handler, which creates the output folder and assigns the
 * chosen design.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Easymap.HTMLExport.Properties;
using Resources = BriveVik.Easymap.HTMLExport.Properties.Resources;

namespace BriveVik.Easymap.HTMLExport
{
  public partial class PageChooseDesign : BriveVik.Common.Controls.Wizard.WizardPage
  {
    /// <summary>
    /// Set only by the second constructor; most handlers read and write it without a null check.
    /// </summary>
    private HTMLExport m_Export;
    /// <summary>
    /// Folder shown for nodes without their own saved folder; taken on activation and updated by
    /// the folder dialog and BeforeSelect.
    /// </summary>
    private String m_DefaultPathRoot;
    private String m_DefaultPathName;

    public PageChooseDesign()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Chains to this() so all controls exist before the export is stored.
    /// </summary>
    public PageChooseDesign(HTMLExport export)
      : this()
    {
      m_Export = export;
    }

    #region Properties
    public HTMLExport Export { get => m_Export; }
    #endregion // Properties

    #region Methods
    void FillOutputPathCombo()
    {
      // Reloads the list first so entries added by AddFile are shown.
      mruList1.Load();
      cmbOutputPath.Items.Clear();
      foreach (IMRUItem item in mruList1.Items)
      {
        cmbOutputPath.Items.Add(item.Filename);
      }
      // If the cleared combo has no selection, the first MRU entry is selected so the folder box
      // is not left empty.
      if (cmbOutputPath.SelectedItem == null && cmbOutputPath.Items.Count > 0)
        cmbOutputPath.SelectedIndex = 0;
    }
    /// <summary>
    /// Treats the design's "Thumbnail" property as a file name relative to DesignPath and returns
    /// null if it is unset or missing.
    /// </summary>
    Image GetDesignThumbnail(HTMLExportDesign design)
    {
      String thumbnail = design.Properties["Thumbnail"];
      if (!String.IsNullOrEmpty(thumbnail) && File.Exists(Path.Combine(design.DesignPath, thumbnail)))
      {
        // Copies into a new Bitmap and disposes the source, because Image.FromFile keeps the file
        // locked while the image lives.
        using (Image src = Image.FromFile(Path.Combine(design.DesignPath, thumbnail)))
          return new Bitmap(src);
      }
      return null;
    }
    void FillTreeview()
    {
      HTMLExportDesign[] designs = HTMLExport.GetAvailableDesigns(m_Export);
      treeVorlagen.Nodes.Clear();
      foreach (HTMLExportDesign design in designs)
      {
        // The Name key is what Nodes.Find matches later; Tag carries the design to every handler.
        TreeNode node = new TreeNode(design.Caption);
        node.Name = design.Name;
        node.Tag = design;
        Image img = GetDesignThumbnail(design);
        if (img != null)
        {
          imageList1.Images.Add(img);
          node.ImageIndex = imageList1.Images.Count - 1;
          node.SelectedImageIndex = node.ImageIndex;
        }
        treeVorlagen.Nodes.Add(node);

        // Saved designs become children of the design with the same Name; uninitialized ones are
        // skipped.
        foreach (HTMLExportDesign savedDesign in m_Export.SavedDesigns)
        {
          if (savedDesign.Name != design.Name)
            continue;

          if (!savedDesign.Initialized)
            continue;

          // The saved variant takes its files from the current location of its parent design.
          savedDesign.DesignPath = design.DesignPath;

          // If output folder for this template was deleted, reset it
          if (!Directory.Exists(savedDesign.SavedOutputPathRoot))
          {
            savedDesign.SavedOutputPathRoot = "";
          }

          TreeNode node2 = new TreeNode(savedDesign.Caption);
          node2.Tag = savedDesign;

          // Children reuse the parent's thumbnail index.
          node2.ImageIndex = node.ImageIndex;
          node2.SelectedImageIndex = node2.ImageIndex;

          node.Nodes.Add(node2);
        }
      }

      // Setting SelectedNode here raises BeforeSelect and AfterSelect. Child nodes get no Name, so
      // Find matches only top-level nodes, and with no match nothing is selected and Next stays
      // disabled.
      if (treeVorlagen.SelectedNode == null && treeVorlagen.Nodes.Count > 0)
      {
        if (m_Export.Design == null)
          treeVorlagen.SelectedNode = treeVorlagen.Nodes[0];
        else
        {
          TreeNode[] nodes = treeVorlagen.Nodes.Find(m_Export.Design.Name, true);
          if (nodes.GetLength(0) > 0)
            treeVorlagen.SelectedNode = nodes[0];
        }
      }
      treeVorlagen.ExpandAll();
    }

    #endregion // Methods
    #region Events
    private void PageChooseDesign_PageActivating(object sender, EventArgs e)
    {

      // Fill errors are traced and swallowed so the page still opens.
      try
      {
        FillOutputPathCombo();
        FillTreeview();
      }
      catch (Exception ex)
      {
        TraceHelper.TraceError(ex);
      }

      // Runs after filling, so the export's title overrides any title AfterSelect set during the
      // automatic selection.
      txtTitle.Text = m_Export.Title;
      if (String.IsNullOrEmpty(cmbOutputPath.Text))
        cmbOutputPath.Text = m_Export.OutputPathRoot;

      // Defaults are taken from what is now shown.
      m_DefaultPathRoot = cmbOutputPath.Text;
      m_DefaultPathName = m_Export.Title;
      ValidatePage(false);
    }

    private void btnChooseOutputFolder_Click(object sender, EventArgs e)
    {
      using (FolderBrowserDialog fb = new FolderBrowserDialog())
      {
        // The dialog starts at the current folder text.
        fb.SelectedPath = cmbOutputPath.Text;
        if (fb.ShowDialog(this) == DialogResult.OK)
        {
          mruList1.AddFile(fb.SelectedPath);
          FillOutputPathCombo();

          if (treeVorlagen.SelectedNode != null)
          {
            HTMLExportDesign design = (HTMLExportDesign)treeVorlagen.SelectedNode.Tag;
            // Only a design that already has its own folder gets the new one; the others follow
            // the default set below.
            if (!String.IsNullOrEmpty(design.SavedOutputPathRoot))
              design.SavedOutputPathRoot = fb.SelectedPath;
          }
          m_DefaultPathRoot = fb.SelectedPath;
          m_DefaultPathName = txtTitle.Text;
        }
      }
    }

    /// <summary>
    /// Set output path for all templates
    /// </summary>
    /// <param name="path"></param>
    private void UpdateOutputPath(String path)
    {
      cmbOutputPath.Text = path;
      try
      {
        // Walks every top-level node recursively and ignores any exception.
        foreach (TreeNode node in treeVorlagen.Nodes)
          UpdateOutputPath(node, path);
      }
      catch { }
    }
    /// <summary>
    /// Depth-first; sets the folder on every node whose Tag is an HTMLExportDesign, and returns on
    /// a null node.
    /// </summary>
    private void UpdateOutputPath(TreeNode node, String path)
    {
      if (node == null)
        return;
      HTMLExportDesign design = node.Tag as HTMLExportDesign;
      if (design != null)
        design.SavedOutputPathRoot = path;
      foreach (TreeNode childNode in node.Nodes)
        UpdateOutputPath(childNode, path);
    }

    private void treeVorlagen_AfterSelect(object sender, TreeViewEventArgs e)
    {

      if (treeVorlagen.SelectedNode != null)
      {
        HTMLExportDesign design = (HTMLExportDesign)treeVorlagen.SelectedNode.Tag;
        // A design with its own folder puts it into the MRU list and refills the combo; otherwise
        // the default folder is shown if there is one.
        if (!String.IsNullOrEmpty(design.SavedOutputPathRoot))
        {
          mruList1.AddFile(design.SavedOutputPathRoot);
          FillOutputPathCombo();
        }
        else if (!String.IsNullOrEmpty(m_DefaultPathRoot))
        {
          cmbOutputPath.Text = m_DefaultPathRoot;
        }

        // The title likewise comes from the saved name, or else from the default.
        if (!String.IsNullOrEmpty(design.SavedOutputPathName))
          txtTitle.Text = design.SavedOutputPathName;
        else
          txtTitle.Text = m_DefaultPathName;
      }
      ValidatePage(false);
    }

    /// <summary>
    /// Runs while the outgoing node is still selected, so edits made on it are stored before
    /// AfterSelect loads the next node. A node with no saved folder turns its title and folder into
    /// the defaults; a node with one writes back a changed folder, which also becomes the default.
    /// </summary>
    private void treeVorlagen_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
      if (treeVorlagen.SelectedNode == null)
        return;
      HTMLExportDesign design = (HTMLExportDesign)treeVorlagen.SelectedNode.Tag;

      if (String.IsNullOrEmpty(design.SavedOutputPathRoot))
      {
        m_DefaultPathName = txtTitle.Text;
        m_DefaultPathRoot = cmbOutputPath.Text;
      }
      else
      {
        if (design.SavedOutputPathRoot != cmbOutputPath.Text)
        {
          design.SavedOutputPathRoot = cmbOutputPath.Text;
          m_DefaultPathRoot = cmbOutputPath.Text;
        }
      }
    }

    private void PageChooseDesign_FinishPressed(object sender, CancelEventArgs e)
    {
      // Title and folder root are trimmed when non-empty.
      m_Export.Title = txtTitle.Text;
      if (!String.IsNullOrEmpty(m_Export.Title))
        m_Export.Title = m_Export.Title.Trim();

      mruList1.AddFile(cmbOutputPath.Text);
      FillOutputPathCombo();
      m_Export.OutputPathRoot = cmbOutputPath.Text;
      if (!String.IsNullOrEmpty(m_Export.OutputPathRoot))
        m_Export.OutputPathRoot = m_Export.OutputPathRoot.Trim();

      // CreateDirectory either returns info or throws; a null info means it failed, so the error
      // is shown and navigation is cancelled.
      if (!Directory.Exists(m_Export.OutputPath))
      {
        DirectoryInfo info = null;
        Exception ex = null;
        try
        {
          info = Directory.CreateDirectory(m_Export.OutputPath);
        }
        catch (Exception exc)
        {
          ex = exc;
        }
        if (info == null)
        {
          TraceHelper.DisplayError(this.ToIWindow(), ex, string.Format(Resources.ErrorCreateFolder, m_Export.OutputPath));
          e.Cancel = true;
          return;
        }
      }

      if (treeVorlagen.SelectedNode == null)
      {
        e.Cancel = true;
        return;
      }

      // A child node is a saved variant. It is cloned through serialization so later edits do not
      // touch the entry in SavedDesigns, and its DesignPath is carried over onto the clone before
      // Init.
      HTMLExportDesign design = (HTMLExportDesign)treeVorlagen.SelectedNode.Tag;
      if (treeVorlagen.SelectedNode.Parent != null)
      {
        String designPath = design.DesignPath;
        // Saved design
        design = (HTMLExportDesign)LTXmlReaderHelper.CloneSerializableObject(design);
        design.HTMLExport = Export;
        design.DesignPath = designPath;
        design.Init(true);
      }
      this.Export.Design = design;
      // After the design is loaded display design's title if none was defined while exporting
      if (String.IsNullOrEmpty(Export.Design.Title))
        Export.Design.Title = Export.Title;
    }

    private void PageChooseDesign_Load(object sender, EventArgs e)
    {
      // If the MRU list's first entry is absent or its folder is gone, the export's root folder is
      // added so activation has a usable entry.
      if (!String.IsNullOrEmpty(m_Export.OutputPathRoot))
      {
        mruList1.Load();
        IMRUItem item = mruList1.Items.FirstOrDefault();
        if (item == null || !Directory.Exists(item.Filename))
        {
          mruList1.AddFile(m_Export.OutputPathRoot);
        }
      }
    }

    private void lstVorlagen_DoubleClick(object sender, EventArgs e)
    {
      // Advances only when validation has enabled Next.
      if (CanNext)
        ParentWizard.GoNext();
    }


    private void txtTitle_TextChanged(object sender, EventArgs e)
    {
      // Each title edit re-validates so Next follows the title.
      ValidatePage(false);
    }

    private void PageChooseDesign_ValidatingPage(object sender, CancelEventArgs e)
    {
      // Clears the old error first. Next needs a selected node and a non-empty title with no
      // invalid path characters.
      errorProvider1.SetError(txtTitle, null);
      CanNext = treeVorlagen.SelectedNode != null;
      if (String.IsNullOrEmpty(txtTitle.Text))
      {
        CanNext = false;
        errorProvider1.SetError(txtTitle, Resources.ErrorEnterFolderName);
        return;
      }
      if (txtTitle.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
      {
        CanNext = false;
        errorProvider1.SetError(txtTitle, Resources.ErrorFolderName);
        return;
      }
    }

    private void treeVorlagen_KeyDown(object sender, KeyEventArgs e)
    {
      // Delete behaves like the context menu's delete item.
      if (e.KeyCode != Keys.Delete)
        return;
      DeleteSelectedNode();
    }

    private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
    {
      // The menu opens only on child nodes, so built-in designs cannot be deleted.
      if (treeVorlagen.SelectedNode == null || treeVorlagen.SelectedNode.Parent == null)
        e.Cancel = true;
    }

    private void löschenToolStripMenuItem_Click(object sender, EventArgs e)
    {
      DeleteSelectedNode();
    }
    private void DeleteSelectedNode()
    {
      // Only saved-variant child nodes can be deleted, after a Yes in the confirmation box.
      if (treeVorlagen.SelectedNode == null || treeVorlagen.SelectedNode.Parent == null)
        return;
      HTMLExportDesign design = (HTMLExportDesign)treeVorlagen.SelectedNode.Tag;
      DialogResult res = MessageBox.Show(this, string.Format(Resources.QDeleteTemplate, design.Caption), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
      if (res != DialogResult.Yes)
        return;

      // The node is removed from the tree only if the design is still in SavedDesigns.
      if (m_Export.SavedDesigns.Contains(design))
      {
        m_Export.SavedDesigns.Remove(design);

        treeVorlagen.SelectedNode.Remove();
      }
    }

    private void treeVorlagen_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      // Only saved-variant child nodes can be renamed.
      if (treeVorlagen.SelectedNode == null || treeVorlagen.SelectedNode.Parent == null)
      {
        e.CancelEdit = true;
        return;
      }
    }

    private void treeVorlagen_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      // Prüfen, ob Name bereits vorhanden
      HTMLExportDesign design = (HTMLExportDesign)e.Node.Tag;
      // e.Label is null when the edit ends without a change, so that case is cancelled too.
      if (String.IsNullOrEmpty(e.Label))
      {
        e.CancelEdit = true;
        return;
      }
      foreach (HTMLExportDesign item in m_Export.SavedDesigns)
      {
        // Captions are compared case-insensitively among saved variants of the same design. The
        // renamed variant is itself in the list, so changing "Blue" to "blue" is rejected.
        if (item.Name == design.Name && item.Caption.ToLower() == e.Label.ToLower())
        {
          e.CancelEdit = true;
          return;
        }
      }
      design.Caption = e.Label;
    }

    private void treeVorlagen_DoubleClick(object sender, EventArgs e)
    {
      // MousePosition is in screen coordinates; it is converted to client coordinates for HitTest.
      System.Drawing.Point mousePos = treeVorlagen.PointToClient(Control.MousePosition);
      TreeViewHitTestInfo hitTestInfo = treeVorlagen.HitTest(mousePos);
      // Advances only when the double-click hit the already selected node. A double-click on empty
      // space or the expander does nothing.
      // GoNext does not ask the page: Next takes over the design, title and folder first, as for Weiter.
      if (hitTestInfo.Node != null && treeVorlagen.SelectedNode == hitTestInfo.Node && Next())
        ParentWizard.GoNext();
    }
    #endregion // Events

    /// <summary>
    /// Wired to label1's Click; does nothing.
    /// </summary>
    private void label1_Click(object sender, EventArgs e)
    {

    }
  }
}
