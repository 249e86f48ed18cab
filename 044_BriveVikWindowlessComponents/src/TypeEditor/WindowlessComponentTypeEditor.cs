/*
 * Offers a resizable drop-down editor that picks a component from the property's standard values,
 * shown as a category tree. EditValue fills a TypeDescriptionTreeView with the converter's
 * standard values, preselects the current value and blocks in DropDownControl.
 * tree_SelectedItemChanged closes the drop-down as soon as the selection changes, using the
 * service kept in m_edSvc. After closing, the tree's SelectedItem is the result, and the original
 * value is used when it is null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Drawing.Design;
using System.Windows.Forms.Design;

namespace BriveVik.WindowlessComponents.TypeEditor
{
  public class WindowlessComponentTypeEditor : BriveVik.Common.Controls.TypeEditors.LTComponentTypeEditor
  {
    #region Private Felder

    private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSvc;
    #endregion

    public WindowlessComponentTypeEditor()
    {
      // The editor itself uses the default descriptor, while the drop-down tree uses a variant
      // that skips one category level.
      this.Descriptor = WindowlessComponentTypeDescriptor.Default;
    }
    
    public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return LTTypeEditorEditStyle.DropDown;
    }
    
    public override bool IsDropDownResizable
    {
      get
      {
        return true;
      }
    }
    /// <summary>
    /// <see cref="Type Editor"/>
    /// </summary>
    /// <param name="context">Der Typ-Kontext</param>
    /// <param name="provider">Der Service-Provider</param>
    /// <param name="value">Der Typ-Wert zum Editieren</param>
    /// <returns>Ergebniswert zum Abspeichern</returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
      if (m_edSvc == null)
        return null;

      // Without standard values there is nothing to choose from, so the value comes back unchanged
      // and no drop-down opens.
      if (!context.PropertyDescriptor.Converter.GetStandardValuesSupported(context))
        return value;


      var colPossibleValues = context.PropertyDescriptor.Converter.GetStandardValues(context);
      var treeShitList = new TypeDescriptionTreeView();
      treeShitList.Descriptor = WindowlessComponentTypeDescriptor.Default.SkipCategories(1);
      treeShitList.Expand = TypeDescriptionTreeView.ExpandStyle.CategoryFirstLevel;
      treeShitList.SelectedItem = value;
      treeShitList.DataSource = colPossibleValues;
      treeShitList.PrepareShow();
      // Set after PrepareShow, from the width the tree reports for the drop-down.
      treeShitList.Width = treeShitList.DropDownWidth;
      treeShitList.SelectedItemChanged += tree_SelectedItemChanged;

      // The finally block detaches the handler even if DropDownControl throws.
      try
      {
        m_edSvc.DropDownControl(treeShitList);
      }
      finally
      {
        treeShitList.SelectedItemChanged -= tree_SelectedItemChanged;
      }

      // Read before Dispose, because the tree is no longer used after that.
      var selectedItem = treeShitList.SelectedItem;
      treeShitList.Dispose();
      // A null selection falls back to the value passed in.
      if (selectedItem != null)
        return selectedItem;

      return value;
    }

    /// <summary>
    /// Ereignisbehandlungsroutine, wenn ein neues Element ausgewählt wurde.
    /// </summary>
    private void tree_SelectedItemChanged(object sender, EventArgs e)
    {
      // Any change of selection ends the edit, so a single pick closes the drop-down.
      if (m_edSvc!=null)
        m_edSvc.CloseDropDown();
    }
  }
}
