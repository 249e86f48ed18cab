/*
 * Shows a LineCapsList drop-down under the property and returns the selected cap. The editor
 * service is kept in a field so that the list's SelectedIndexChanged handler can close the
 * drop-down as soon as the user picks an item. Closing the drop-down ends the blocking
 * DropDownControl call in EditValue.
 */
namespace BriveVik.Common.Controls.TypeEditors
{

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;

///<summary>
/// Type editor for LineCap enum selection
///</summary>
///
[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.LineCapEditor))]
public class LineCapEditorWinforms : BriveVik.Common.TypeEditors.LineCapEditor
{
  private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;
  public LineCapEditorWinforms()
  {

  }

  public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
  { 
    return LTTypeEditorEditStyle.DropDown;
  }

  public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
  {
    edSvc = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));

    // Returns null, not the incoming value, when there is no editor service.
    if (edSvc == null)
      return null;

    var lcc = new LineCapsList();

    if (value is BriveVik.Drawing.Drawing2D.LineCap)
      lcc.SelectedItem = (BriveVik.Drawing.Drawing2D.LineCap)value;

    // The handler is subscribed only after the preselection, so setting SelectedItem does not
    // close the drop-down before it opens.
    lcc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
    
    edSvc.DropDownControl(lcc);

    // The selection is read before the list is disposed.
    object result = lcc.SelectedItem;
    lcc.Dispose();
    return result;
  }

  private void lcc_SelectedIndexChanged(object sender, EventArgs e)
  {
    if (edSvc ==null)
      return;

    edSvc.CloseDropDown();
  }
}
}
