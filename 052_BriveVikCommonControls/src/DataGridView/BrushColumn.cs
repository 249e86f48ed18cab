/*
 * Defines a DataGridView column whose cells edit brushes. The constructor hands a BrushCell
 * template to the base column, and Init then installs a KlassenlisteBrushEditor as the column's
 * editor, sets the value type to DX.Brush and sets red as the default value. AllowedBrushTypes
 * forwards to that editor instance, so any restriction on brush kinds takes effect through the
 * editor created in Init.
 */
using System;
using System.ComponentModel;
using CT = System.ComponentModel;
using DX = BriveVik.Drawing;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
  /// <summary>
  /// Eine Spalte, die dafür da ist, Pinsel einzugeben
  /// </summary>
  public class BrushColumn : TypeEditorColumn
  {
    /// <summary>
    /// Ctor
    /// </summary>
    public BrushColumn()
      : base(new BrushCell())
    {
      // Runs after the base constructor. AllowedBrushTypes reads m_brushEditor, which stays null
      // until Init has run.
      Init();
    }

    private KlassenlisteBrushEditor m_brushEditor;
    private void Init()
    {
      m_brushEditor = new KlassenlisteBrushEditor();
      ValueType = typeof(DX.Brush);
      SetEditorDirect(m_brushEditor);

      DefaultValue = DX.Brushes.Red;
    }

    private void DataGridView_Sorted(object sender, EventArgs e)
    {
      if (DataGridView == null || DataGridView.SortedColumn != this)
        return;

      DataGridView.Sort(new BrushCellComparer(this));
    }

    public override int GetPreferredWidth(DataGridViewAutoSizeColumnMode autoSizeColumnMode, bool fixedHeight)
    {

      return base.GetPreferredWidth(autoSizeColumnMode, fixedHeight);
    }
    /// <summary>
    /// The designer serializer never writes this property, because the value is held only in
    /// m_brushEditor.
    /// </summary>
    [CT.DesignerSerializationVisibilityAttribute(CT.DesignerSerializationVisibility.Hidden)]
    public BrushTypes AllowedBrushTypes
    {
      get
      {
        return m_brushEditor.AllowedBrushTypes;
      }
      set
      {
        m_brushEditor.AllowedBrushTypes = value;
      }
    }

    protected override Type RequiredCellType()
    {
      return typeof(BrushCell);
    }
  }
}
