/*
 * Lays out one child TableControl per source item on a scrollable surface and paints the join
 * relations between them as lines, letting the user select, add, edit and delete relations.
 * Assigning Host rebuilds everything: existing children are disposed, selected and available
 * source items are merged, the host builds its relations, then one control is placed per item.
 * Relations live in Host.Relations and are matched to controls by SourceItem reference. Painting
 * and hit-testing both use GetRelationLine, so a click lands on what was drawn. Table and relation
 * selection exclude each other: setting either one to a non-null value clears the other.
 */
using Keys = System.Windows.Forms.Keys;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Extensions;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Common.Views.Editors
{
  [ToolboxItem(false)]
  public class JoinedTableControl : UserControl
  {
    private IViewEditorHost m_Host = null;
    private IContainer components = null;

    /// <summary>
    /// The Selectable style and TabStop let the control take focus, which the Delete handling in
    /// PreviewKeyDown needs because it checks Focused; double buffering limits flicker when
    /// relation lines are repainted.
    /// </summary>
    public JoinedTableControl()
    {
      SetStyle(ControlStyles.Selectable, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      TabStop = true;
      InitializeComponent();

      Descriptor = UITypeDescriptor.Default;
      EnableEdit = true;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public UITypeDescriptor Descriptor { get; set; }

    /// <summary>
    /// List of all source items.
    /// </summary>
    public List<SourceItem> SourceItems { get; private set; }
    
    public IViewEditorHost Host
    {
      get
      {
        return m_Host;
      }
      set
      {
        if (m_Host == value) return;
        m_Host = value;

        // Children are copied to a list before Clear so that each one can still be disposed after
        // removal, without touching the live collection while looping.
        var oldControls = this.Controls.Cast<Control>().ToList();
        this.Controls.Clear();
        foreach (var oldControl in oldControls)
          oldControl.Dispose();
        // A null host, or a host without a view, leaves the surface empty and keeps the previous
        // SourceItems.
        if (Host == null || Host.View == null) return;
        // SourceItems starts from the host's selected items with the available items appended, and
        // BuildRelations runs before any TableControl is created.
        SourceItems = Host.SelectedSourceItems;
        SourceItems.AddRange(Host.AvailableSourceItems);
        Host.BuildRelations();
        foreach (var item in SourceItems)
          AddTableControl(item);
      }
    }

    public bool EnableEdit { get; set; }

    private void JoinedTableControl_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Takes the largest Right and the largest Top among existing children. The first table goes to
    /// (10,10); later tables go 50 px right of the rightmost edge and 5 px below the largest top.
    /// Example: children with Right 200/Top 10 and Right 350/Top 40 give (400,45).
    /// </summary>
    private Point CalcNextTablePosition()
    {
      Point pt = new Point(0, 0);
      foreach (Control c in this.Controls)
      {
        if (c.Right > pt.X) pt.X = c.Right;
        if (c.Top > pt.Y) pt.Y = c.Top;
      }

      pt.X = pt.X + (this.Controls.Count == 0 ? 10 : 50);
      pt.Y = pt.Y + (this.Controls.Count == 0 ? 10 : 5);
      return pt;
    }

    /// <summary>
    /// Places the control at the item's saved position, or at the next computed position when that
    /// is empty, and applies a stored size if there is one. The final position and size are written
    /// back to the item, so computed values persist too.
    /// </summary>
    private TableControl AddTableControl(SourceItem itm)
    {
      TableControl c = new TableControl();
      c.Descriptor = this.Descriptor;
      c.SourceItem = itm;

      Point pt = itm.Position;
      if (pt.IsEmpty)
      {
        pt = CalcNextTablePosition();
      }

      c.Left = pt.X;
      c.Top = pt.Y;

      if (!itm.Size.IsEmpty)
        c.Size = itm.Size.ToGDI();

      itm.Position = pt;
      itm.Size = c.Size.FromGDI();

      this.Controls.Add(c);

      return c;
    }

    /// <summary>
    /// This will scroll the specified control into view. If ctl is null then this method
    /// will scroll to the begining of this controls list.
    /// </summary>
    /// <param name="ctl">ctl to scroll into view.</param>
    public void ScrollTableControlIntoview(TableControl ctl)
    {
      if (ctl == null)
      {
        this.AutoScrollPosition = new System.Drawing.Point(0, 0);
        return;
      }
      this.ScrollControlIntoView(ctl);
    }

    /// <summary>
    /// Sets the caption from the type description, then makes an alias unique among SourceItems. An
    /// item counts as a clash when its alias equals the candidate, or, if its alias is empty, when
    /// its caption does; GetNextName is called until nothing clashes. The new item is then added,
    /// given a control and selected.
    /// </summary>
    public TableControl AddTable(SourceItem itm)
    {
      TypeDescription td = Descriptor.GetTypeDescription(itm.GetDataSource());
      itm.DataSourceCaption = td.GenerateFullCaption(1);

      string baseAlias = itm.DataSourceCaption;
      // A null caption skips the uniqueness loop and leaves the alias null.
      if (baseAlias != null)
      {
        baseAlias = baseAlias.Trim();
        while (SourceItems.Where(a => 
          (!string.IsNullOrEmpty(a.DataSourceAlias) && a.DataSourceAlias == baseAlias) || 
          (string.IsNullOrEmpty(a.DataSourceAlias) && a.DataSourceCaption == baseAlias)).FirstOrDefault() != null)
          // We have a duplicated alias
          baseAlias = LTComponentHelper.GetNextName(baseAlias, false);
      }

      // An alias is stored only when it had to differ from the caption; otherwise the item is
      // identified by its caption alone.
      if (baseAlias != itm.DataSourceCaption)
        itm.DataSourceAlias = baseAlias;
      else
        itm.DataSourceAlias = null;

      SourceItems.Add(itm);
      SelectedTable = AddTableControl(itm);
      return SelectedTable;
    }

    /// <summary>
    /// This function removes a Tablecontrol from the list. If this control is resposible for a join
    /// then this join will also be removed from the view.
    /// </summary>
    /// <param name="itm"></param>
    public void RemoveTable(SourceItem itm)
    {
      // Does nothing while editing is disabled. For each control showing the item, it drops every
      // relation with the item on either side, removes the control, tells the host and disposes
      // the control.
      if (!this.EnableEdit) return;
      foreach (var t in TableControls.Where(t => t.SourceItem == itm))
      {
        // Remove any relation which is related to this source item.
        Host.Relations.RemoveAll(r => r.Left == itm || r.Right == itm);
        this.Controls.Remove(t);
        Host.RemoveSelectedSourceItem(itm);
        t.Dispose();
      }
      // Running the click handler refocuses the control, clears the table selection and selects
      // whatever relation lies under the current mouse position.
      JoinedTableControl_Click(null, EventArgs.Empty);
      this.Invalidate();
    }

    public IEnumerable<TableControl> TableControls
    {
      get
      {
        return this.Controls.OfType<TableControl>();
      }
    }

    /// <summary>
    /// Skipped in design mode or when there are no relations. A relation is drawn only if controls
    /// for both of its items exist. A left join puts the arrow at the end, on the right table's
    /// side; a right join puts it at the start; every other mode uses round caps at both ends. The
    /// one pen is shared by all relations, so its caps are reset on each pass.
    /// </summary>
    private void JoinedTableControl_Paint(object sender, PaintEventArgs e)
    {
      if (this.DesignMode || Host == null || Host.Relations == null) return;
      e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
      e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

      Pen p = new Pen(BriveVik.Drawing.SystemBrushes.WindowText, 2);
      foreach (Relation join in Host.Relations)
      {
        TableControl left = null, right = null;
        // If several controls show the same item, the last one in Controls is used.
        foreach (Control c in this.Controls)
        {
          if (c is TableControl && ((TableControl)c).SourceItem == join.Left)
            left = (TableControl)c;
          if (c is TableControl && ((TableControl)c).SourceItem == join.Right)
            right = (TableControl)c;
        }

        if (left != null && right != null)
        {
          switch (join.Type)
          {
            case JoinMode.LeftJoin:
              p.StartCap = BriveVik.Drawing.Drawing2D.LineCap.Round;
              p.EndCap = BriveVik.Drawing.Drawing2D.LineCap.ArrowAnchor;
              break;
            case JoinMode.RightJoin:
              p.StartCap = BriveVik.Drawing.Drawing2D.LineCap.ArrowAnchor;
              p.EndCap = BriveVik.Drawing.Drawing2D.LineCap.Round;
              break;
            default:
              p.StartCap = BriveVik.Drawing.Drawing2D.LineCap.Round;
              p.EndCap = BriveVik.Drawing.Drawing2D.LineCap.Round;
              break;
          }
          var pts = GetRelationLine(join, left, right);
          DrawRelationLine(e.Graphics.FromGDI(), join, p, pts, (join == SelectedRelation));
        }
      }
      p.Dispose();
    }

    private void DrawRelationLine(BriveVik.Drawing.IGraphics g, Relation rel, BriveVik.Drawing.Pen p, BriveVik.Drawing.Point[] points, bool selected)
    {
      // A clone is used so the width and custom caps do not carry over to the shared pen. A
      // selected relation is drawn 3 wide instead of 2.
      var pen = (BriveVik.Drawing.Pen)p.Clone();
      if (selected) pen.Width = 3;
      var cap = new BriveVik.Drawing.Drawing2D.AdjustableArrowCap(4,4,true);
      // Any cap that is not Round, meaning the ArrowAnchor set in Paint, is replaced by a 4 by 4
      // adjustable arrow cap.
      if (pen.StartCap != BriveVik.Drawing.Drawing2D.LineCap.Round)
        pen.CustomStartCap = cap;
      if (pen.EndCap != BriveVik.Drawing.Drawing2D.LineCap.Round)
        pen.CustomEndCap = cap;
      // The dash style shows the index kind: solid when there is no relation or no left index
      // type, dashes for spatial joins, dots for any other index type.
      pen.DashStyle = rel == null || rel.LeftIndexType == null 
        ? BriveVik.Drawing.Drawing2D.DashStyle.Solid
        : rel.IsSpatialJoin() 
          ? BriveVik.Drawing.Drawing2D.DashStyle.Dash
          : BriveVik.Drawing.Drawing2D.DashStyle.Dot;
      g.DrawLines(pen, points);
      pen.Dispose();
      cap.Dispose();
    }

    /// <summary>
    /// The y values come from each control's key column location. The x value is the edge facing
    /// the other table. Example: cleft spans 10..110 and cright starts at 300, giving (110,l1.Y) to
    /// (300,l2.Y). When both Left values are equal, both points use Left edges. An empty column
    /// location triggers an assertion, but the line is still returned.
    /// </summary>
    private BriveVik.Drawing.Point[] GetRelationLine(Relation rel, TableControl cleft, TableControl cright)
    {
      System.Drawing.Point l1 = cleft.GetColumnLocation(rel.LeftKeyColumnName);
      System.Drawing.Point l2 = cright.GetColumnLocation(rel.RightKeyColumnName);
      if (l1.IsEmpty || l2.IsEmpty)
      {
        TraceHelper.Assert();
      }

      BriveVik.Drawing.Point p1 = (cright.Left > cleft.Left)
      ? new BriveVik.Drawing.Point(cleft.Right, l1.Y)
      : new BriveVik.Drawing.Point(cleft.Left, l1.Y);
      BriveVik.Drawing.Point p2 = (cleft.Left > cright.Left)
      ? new BriveVik.Drawing.Point(cright.Right, l2.Y)
      : new BriveVik.Drawing.Point(cright.Left, l2.Y);

      return new BriveVik.Drawing.Point[] { p1, p2 };
    }

    /// <summary>
    /// Dragging one column onto another creates a simple join with the dragged column on the left
    /// side. When ShouldDefaultToLTKeyComparer approves the two data types, while the index types
    /// are still unset, both sides get LTKeyComparerIndex. AddRelation then merges the result.
    /// </summary>
    public void DropTableRef(TableColumnItem dropTarget, TableColumnItem dropSource)
    {
      if (!this.EnableEdit) return;
      Relation rel = new Relation
                       {
                         Left = dropSource.SourceItem,
                         LeftKeyColumnName = dropSource.ColumnName,

                         Right = dropTarget.SourceItem,
                         RightKeyColumnName = dropTarget.ColumnName,

                         Type = JoinMode.SimpleJoin
                       };
      if (JoinedDataSource.ShouldDefaultToLTKeyComparer(dropSource.DataType, dropTarget.DataType, rel.LeftIndexType, rel.RightIndexType))
      {
        rel.LeftIndexType = typeof (LTKeyComparerIndex);
        rel.RightIndexType = rel.LeftIndexType;
      }
      AddRelation(rel);
    }

    /// <summary>
    /// Any existing relation between the same two items, in either orientation, is overwritten
    /// instead of duplicated; only a newly created relation becomes selected. Both items must be
    /// present in SourceItems by reference, otherwise the method returns false. Each side takes r's
    /// right key column if its name equals r.Right.Name, else the left one. Example: A with key
    /// "id" joined to B with key "aid" gives Left A/"id" and Right B/"aid".
    /// </summary>
    public bool AddRelation(Relation r)
    {
      Relation rel = null;
      // Check if we already have a relation created between to items.
      rel = Host.Relations.Where(rel1 => (rel1.Left == r.Right || rel1.Right == r.Right) && 
        (rel1.Left == r.Left || rel1.Right == r.Left)).FirstOrDefault();

      // Check if we have this sourceitem really there. In some cases it may happen, that
      // we have in the list of relations a source item which isn't there. This we need to check first.
      SourceItem l = SourceItems.Where(sItem => sItem == r.Left).FirstOrDefault();
      SourceItem right = SourceItems.Where(sItem => sItem == r.Right).FirstOrDefault();

      // src or destination sourceitem not exists, so we cannot use this join.
      if (l == null || right == null) return false; 

      // The source items are matched by their names.
      if ((l.Name != r.Right.Name && l.Name != r.Left.Name) || (right.Name != r.Right.Name && right.Name != r.Left.Name)) return false;

      if (rel == null)
      {
        rel = new Relation();
        Host.Relations.Add(rel);
        SelectedRelation = rel;
      }

      rel.Left = l;
      rel.Right = right;
      rel.Type = r.Type;
      rel.LeftKeyColumnName = l.Name == r.Right.Name ? r.RightKeyColumnName : r.LeftKeyColumnName;
      rel.RightKeyColumnName = right.Name == r.Right.Name ? r.RightKeyColumnName : r.LeftKeyColumnName;
      rel.LeftIndexType = r.LeftIndexType;
      rel.RightIndexType = r.RightIndexType;

      this.Invalidate();
      return true;
    }

    /// <summary>
    /// Uses the same control lookup as Paint and tests each segment of the drawn line for the point
    /// within 10 units. Returns the first match in Host.Relations order, or null when nothing is
    /// hit.
    /// </summary>
    public Relation FindRelation(BriveVik.Drawing.Point pt)
    {
      Relation relation = null;
      foreach (Relation join in Host.Relations)
      {
        TableControl left = null, right = null;
        foreach (Control c in this.Controls)
        {
          if (c is TableControl && ((TableControl)c).SourceItem == join.Left)
            left = (TableControl)c;
          if (c is TableControl && ((TableControl)c).SourceItem == join.Right)
            right = (TableControl)c;
        }

        if (left != null && right != null)
        {
          var pts = GetRelationLine(join, left, right);
          for (int i = 0; i < pts.Length - 1; i++)
          {
            var l = new BriveVik.Geometry.LineF(pts[i], pts[i + 1]);
            if (l.PointNearLine(pt, 10))
            {
              relation = join;
              break;
            }
          }
        }
        if (relation != null) break;
      }
      return relation;
    }

    private void JoinedTableControl_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (this.DesignMode || Host == null || Host.Relations == null || !EnableEdit) return;

      Relation rel = FindRelation(e.Location.FromGDI());
      if (rel != null)
        EditRelation(rel);
    }

    /// <summary>
    /// A null relation is replaced by a new one flagged New. The editor must be a WizardPage,
    /// otherwise an ArgumentException is thrown. On OK the editor's relation is returned; a
    /// cancelled new relation yields null. The result becomes SelectedRelation, but this method
    /// does not add a new relation to Host.Relations.
    /// </summary>
    private Relation EditRelation(Relation selectedRel, IRelationEditor editor)
    {
      bool isNew = false;
      if (selectedRel == null)
      {
        selectedRel = new Relation();
        isNew = true;
      }
      var wiz = new BriveVik.Common.Controls.Wizard.WizardDialog();
      wiz.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Tabbed;
      wiz.SetHelpProvider("Dialog_Join");

      var edit = editor;
      if (edit == null || !(edit is BriveVik.Common.Controls.Wizard.WizardPage))
        throw new ArgumentException("editor");

      var p = (BriveVik.Common.Controls.Wizard.WizardPage)edit;
      wiz.Title = p.Caption;
      edit.Descriptor = Descriptor;
      edit.Relation = selectedRel;
      edit.New = isNew;
      wiz.Pages.Add(p);
      if (wiz.ShowDialog(this) == DialogResult.OK)
      {
        selectedRel = edit.Relation;
      }
      else if (isNew)
      {
        selectedRel = null;
      }
      wiz.Dispose();
      SelectedRelation = selectedRel;
      this.Invalidate();
      return selectedRel;
    }

    public Relation EditRelation(Relation selectedRel)
    {
      // The spatial editor is chosen only when either index type is exactly SpatialIndex; a null
      // relation or any other type opens the regular editor.
      if (selectedRel != null)
      {
        if (selectedRel.LeftIndexType == typeof(SpatialIndex) ||
            selectedRel.RightIndexType == typeof(SpatialIndex))
        {
          return EditRelation(selectedRel, Host.CreateSpatialRelationEditor());
        }
      }
      return EditRelation(selectedRel, Host.CreateRelationEditor());
    }

    public Relation EditSpatialRelation(Relation selectedRel)
    {
      return EditRelation(selectedRel, Host.CreateSpatialRelationEditor());
    }

    public event EventHandler SelectedTableChanged;
    public event EventHandler SelectedRelationChanged;

    public TableControl SelectedTable
    {
      get
      {
        return m_SelectedTable;
      }
      // Raises SelectedTableChanged and deselects the previous table on every assignment, even
      // when the value is unchanged; a non-null table clears SelectedRelation.
      set
      {
        TableControl oldVal = m_SelectedTable;
        m_SelectedTable = value;
        if (value != null)
          SelectedRelation = null;
        if (oldVal != null)
          oldVal.DeselectTable();
        if (SelectedTableChanged != null)
          SelectedTableChanged(this, EventArgs.Empty);
      }
    }

    public Relation SelectedRelation
    {
      get
      {
        return m_SelectedRelation;
      }
      // Repeated values are ignored. The repaint redraws the selected line at its wider width.
      set
      {
        if (value == m_SelectedRelation) return;
        if (value != null)
          SelectedTable = null;
        m_SelectedRelation = value;
        if (SelectedRelationChanged != null)
          SelectedRelationChanged(this, EventArgs.Empty);

        this.Invalidate();
      }
    }

    private TableControl m_SelectedTable = null;
    private Relation m_SelectedRelation = null;

    public void RemoveRelation(Relation rel)
    {
      if (!EnableEdit) return;
      Host.Relations.Remove(rel);
      SelectedRelation = null;
    }

    /// <summary>
    /// Focusing makes the Delete key effective. Because EventArgs carries no location, the cursor
    /// is read from Control.MousePosition and mapped to client coordinates.
    /// </summary>
    private void JoinedTableControl_Click(object sender, EventArgs e)
    {
      this.Focus();
      SelectedTable = null;
      Relation rel = FindRelation(PointToClient(Control.MousePosition).FromGDI());
      SelectedRelation = rel;
    }

    private void JoinedTableControl_Leave(object sender, EventArgs e)
    {
    }

    private void JoinedTableControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      // Only a bare Delete key, with editing enabled and focus on this control, removes the
      // selected relation; clearing the selection then triggers a repaint.
      if (EnableEdit && e.KeyCode == Keys.Delete && e.Modifiers == Keys.None && this.Focused && SelectedRelation != null)
      {
        // Delete a Relation from this view.
        Host.Relations.Remove(SelectedRelation);
        SelectedRelation = null;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(JoinedTableControl));
      this.SuspendLayout();
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "JoinedTableControl";
      this.Load += new EventHandler(this.JoinedTableControl_Load);
      this.Click += new EventHandler(this.JoinedTableControl_Click);
      this.Paint += new PaintEventHandler(this.JoinedTableControl_Paint);
      this.Leave += new EventHandler(this.JoinedTableControl_Leave);
      this.MouseDoubleClick += new MouseEventHandler(this.JoinedTableControl_MouseDoubleClick);
      this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.JoinedTableControl_PreviewKeyDown);
      this.ResumeLayout(false);
    }
  }
}
