/*
 * Adds drag-and-drop helpers to a WinForms TreeView. While something is dragged over the attached
 * tree, it scrolls one line when the cursor is within 20 pixels of the top or bottom edge. It also
 * expands a collapsed node whose plus/minus box the cursor has rested on for AutoExpandDelay
 * milliseconds. Setting TreeView moves the DragOver handler from the previous tree to the new one,
 * and Dispose unhooks it. Each DragOver event runs scrolling first, then expansion, which keeps
 * the point and tick count where the current wait began in fields shared across events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TreeViews
{
  [ToolboxBitmap(typeof(TreeViewAutoScrollExtender), "Resources.TreeViewAutoScrollExtender.png")]
  public class TreeViewAutoScrollExtender : Component
  {
    #region fields
    TreeView m_treeView;
    #endregion

    #region constants message id
    const int SB_LINEUP = 0;
    const int SB_LINEDOWN = 1;
    #endregion

    #region construction and destruction

    //
    // Constructors
    //
    public TreeViewAutoScrollExtender()
    {
      InitializeComponent();
      Init();
    }


    public TreeViewAutoScrollExtender(System.ComponentModel.IContainer container)
    {
      ///
      /// Required for Windows.Forms Class Composition Designer support
      ///
      container.Add(this);
      InitializeComponent();

      Init();
    }

    protected override void Dispose(bool disposing)
    {
      // Unhooking first stops the tree from calling into this component after it is disposed.
      Detach();

      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    void Init()
    {
      // By default a hovered collapsed node waits 1000 ms before it is expanded.
      AutoExpandDelay = 1000;
    } 
    #endregion

    #region properties
    public TreeView TreeView
    {
      get
      {
        return this.m_treeView;
      }
      set
      {
        // Unhooking from the old tree before replacing it stops that tree from still driving this
        // extender, and assigning null only detaches.
        Detach();

        m_treeView = value;

        Attach();

      }
    }
    #endregion
    #region attach and detach
    void Attach()
    {
      if (TreeView != null)
      {
        TreeView.DragOver += new DragEventHandler(TreeView_DragOver);
      }
    }

    void Detach()
    {
      if (TreeView != null)
      {
        // Removing a fresh delegate instance works because delegates for the same method and
        // target compare equal.
        TreeView.DragOver -= new DragEventHandler(TreeView_DragOver);
      }
    } 
    #endregion
    #region event handlers
    private void TreeView_DragOver(object sender, DragEventArgs e)
    {
      DoAutoScroll();
      DoAutoExpand();
    }

    void DoAutoScroll()
    {
      Point pt = this.TreeView.PointToClient(Cursor.Position);
      // Example: with a tree 300 pixels high, a cursor at Y 285 scrolls down because 285 + 20 >
      // 300, and one at Y 10 scrolls up. Each DragOver scrolls one line, so scrolling repeats
      // while the drag stays near an edge.
      if (pt.Y + 20 > TreeView.Height)
      {
        BriveVik.WinApi.Win32.SendMessage(TreeView.Handle, (uint)0x115, new IntPtr(SB_LINEDOWN), new IntPtr(0));
      }
      else if (pt.Y < 20)
      {
        BriveVik.WinApi.Win32.SendMessage(TreeView.Handle, (uint)0x115, new IntPtr(SB_LINEUP), new IntPtr(0));
      }
    }
    #endregion
    #region public properties
    public int AutoExpandDelay { get; set; }
    #endregion
    #region expand
    Point m_ptAtTimerStart = Point.Empty;

    int m_nLastMillis = int.MinValue;

    void DoAutoExpand()
    {
      Point pt = this.TreeView.PointToClient(Cursor.Position);
      // Moving farther than the system drag size from the start point restarts the wait at the new
      // point, so only a nearly still cursor leads to expansion.
      if (Math.Abs(pt.X - m_ptAtTimerStart.X) > HighDPIExtensionMethods.DragSize.Width
        || Math.Abs(pt.Y - m_ptAtTimerStart.Y) > HighDPIExtensionMethods.DragSize.Width)
      {
        m_nLastMillis = Environment.TickCount; // restart timer
        m_ptAtTimerStart = pt;
      }
      else
      {
        // Returns until AutoExpandDelay milliseconds have passed since the wait began.
        if (Math.Abs(m_nLastMillis - Environment.TickCount) < AutoExpandDelay)
          return; // do nothing wait till time passed 

        // time passed
        // see what node we are hitting
        TreeViewHitTestInfo hti = TreeView.HitTest(pt);
        // Only a hit on the plus/minus glyph of a collapsed node expands it.
        if (hti.Location == TreeViewHitTestLocations.PlusMinus
          && hti.Node != null
          && !hti.Node.IsExpanded)
        {
          // expand nodes
          hti.Node.Expand();
        }
        // Clearing the start point and time makes the next DragOver begin a fresh wait, unless the
        // cursor is near the client origin.
        m_nLastMillis = int.MinValue;
        m_ptAtTimerStart = Point.Empty;

      }
    } 
    #endregion
    #region Component Designer generated code
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
