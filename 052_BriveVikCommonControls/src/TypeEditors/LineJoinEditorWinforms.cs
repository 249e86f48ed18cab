/*
 * Shows a LineJoinList drop-down under the property, preselecting the current join, and returns
 * whatever item is selected when the drop-down closes. Picking an item triggers the handler, which
 * closes the drop-down through the stored editor service.
 */
namespace BriveVik.Common.Controls.TypeEditors
{

using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

///<summary>
/// Type editor for Winforms LineJoin enum selection
///</summary>
///
[BaseTypeEditor(typeof(global::BriveVik.Common.Graphics.TypeEditors.LineJoinEditor))]
public class LineJoinEditorWinforms : global::BriveVik.Common.Graphics.TypeEditors.LineJoinEditor
{
  /// <summary>
  /// Set by each EditValue call so that the selection handler can reach the service for the current
  /// edit.
  /// </summary>
  private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;
  public LineJoinEditorWinforms()
  {

  }

  public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
  { 
    return LTTypeEditorEditStyle.DropDown;
  }

  public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
  {
    edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

    // Without an editor service the result is null rather than the original value.
    if (edSvc == null)
      return null;

    var lcc = new LineJoinList();

    if (value is BriveVik.Drawing.Drawing2D.LineJoin)
      lcc.SelectedItem = (BriveVik.Drawing.Drawing2D.LineJoin)value;

    // Subscribed after the preselection, so the initial assignment does not close the drop-down at
    // once.
    lcc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
    
    // Blocks until the drop-down closes, either through a selection or when the user dismisses it.
    // SelectedItem then holds the final choice.
    edSvc.DropDownControl(lcc);

    return lcc.SelectedItem;
  }

  private void lcc_SelectedIndexChanged(object sender, EventArgs e)
  {
    if (edSvc ==null)
      return;

    edSvc.CloseDropDown();
  }
}
}
