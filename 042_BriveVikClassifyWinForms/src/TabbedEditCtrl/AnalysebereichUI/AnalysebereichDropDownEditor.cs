/*
 * Shows an AnalysebereichControl as a drop-down under a property entry and returns the edited
 * range. EditValue blocks in DropDownControl until the drop-down closes. Return closes it and
 * keeps the edit; Escape sets Cancel first, so the incoming value is returned unchanged. The
 * converter in ComparableConverter is passed to the control and decides how the ends are parsed
 * and shown.
 */
using System;
using BriveVik.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Common.TypeEditors.Attributes;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.AnalysebereichUI
{
  // Make this Preferably larger than our usual size, as the AnalysebereichControl needs this.
  [PreferredDisplaySize( 32, 16 )]
  internal class AnalysebereichDropDownEditor : LTTypeEditor
  {
    public AnalysebereichDropDownEditor()
      : base()
    {
    }


    private IWindowsFormsEditorService m_edSvc;
    // wird beim Escape gesetzt
    private bool Cancel;


    public override LTTypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
    {
      return LTTypeEditorEditStyle.DropDown;
    }


    // eingereichter TC wird an den Editor weitergereicht.
    public TypeConverter ComparableConverter
    {
      get;
      set;
    }


    public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
    {
      this.m_edSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );
      // Without the editor service no drop-down can be shown, and null is returned in place of the
      // original value.
      if (this.m_edSvc == null)
        return null;

      var abc = new AnalysebereichControl();
      abc.Converter = ComparableConverter;
      // A value of any other type leaves both boxes empty.
      if (value is Analysebereich)
        abc.Analysebereich = (Analysebereich)value;

      abc.Converter = ComparableConverter;
      this.Cancel = false;
      abc.ReturnPressed += abc_ReturnPressed;
      abc.EscapePressed += abc_EscapePressed;
      this.m_edSvc.DropDownControl( abc );
      // Detached before disposal, so the control no longer refers back to this editor.
      abc.ReturnPressed -= abc_ReturnPressed;
      abc.EscapePressed -= abc_EscapePressed;
      // Closing the drop-down any other way leaves Cancel false, so the edited range is taken over
      // just as with Return.
      var result = Cancel ? value : abc.Analysebereich;
      abc.Dispose();

      return result;
    }


    private void abc_ReturnPressed( object sender, EventArgs e )
    {
      if (m_edSvc == null)
        return;
      this.m_edSvc.CloseDropDown();
    }

    private void abc_EscapePressed( object sender, EventArgs e )
    {
      if (m_edSvc == null)
        return;
      this.Cancel = true;
      this.m_edSvc.CloseDropDown();
    }
  }
}
