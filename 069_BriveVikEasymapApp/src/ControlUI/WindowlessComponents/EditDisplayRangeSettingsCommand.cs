/*
 * Command that lets the user edit a component's display range settings in a properties-style
 * wizard dialog, with undo support. The constructor hooks up Click and QueryUpdate. Click
 * snapshots the settings before showing the dialog. It restores them unless the user confirms with
 * OK; on OK it records the snapshot in the document's undo manager. The component is repainted
 * after the dialog closes and on each Apply.
 */
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Undo;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using System.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	public class EditDisplayRangeSettingsCommand : Command
	{
    public static readonly string Key = "EditDisplayRangeSettings";

    //
    // Data
    //
    private IDisplayRangeSettings _Component = null;
    private EMDocument _Document = null;

    //
    // Construction
    //
    public EditDisplayRangeSettingsCommand(EMDocument doc, IDisplayRangeSettings component)
      : base(Key, "Anzeigebereich festlegen...")
    {
      _Component = component;
      _Document = doc;
      // Both handlers stay attached for the command's lifetime; Dispose does not detach them.
      Click += new System.EventHandler(EditDisplayRangeSettingsCommand_Click);
      QueryUpdate += new System.EventHandler(EditDisplayRangeSettingsCommand_QueryUpdate);
    }

    void EditDisplayRangeSettingsCommand_QueryUpdate(object sender, System.EventArgs e)
    {
      // Hier können Extra-Einstellungen abgefragt werden bzw. Zwischendialoge angezeigt werden.
      Extras.Check();
      // Visibility follows Extras.Show, refreshed by Extras.Check each time the command is
      // queried.
      this.Visible = Extras.Show;
    }
    //
    // EditDisplayRangeSettingsCommand_Click() - Anzeigebereich bearbeiten
    //
    private void EditDisplayRangeSettingsCommand_Click(object sender, System.EventArgs e)
    {
      WizardDialog dialog = new WizardDialog();
      dialog.AutoFillCaption = true;
      dialog.ShowApplyButton = true;
      dialog.WizardMode = WizardModes.Properties;
      PageEditDisplayRangeSettings page = new PageEditDisplayRangeSettings();
      // Apply repaints the component so changes show while the dialog is still open.
      page.ApplyPressed +=new CancelEventHandler(page_ApplyPressed);
      page.Component = _Component;
      dialog.Pages.Add(page);
      // Settings are created first so the undo snapshot below always has an object to serialize.
      if(_Component.DisplayRangeSettings==null) _Component.DisplayRangeSettings = new DisplayRangeSettings();
      DialogResult result = DialogResult.Cancel;
      // The snapshot must be taken before ShowDialog, since the page edits the live settings
      // object.
      SerializationUndo undo = new SerializationUndo(_Component.DisplayRangeSettings);
      undo.SaveUndoState();
      try
      {
        result = dialog.ShowDialog(ParentWindow);
      }
      finally
      {
        // Because result starts as Cancel and this runs in finally, an exception from ShowDialog
        // also restores the saved state.
        if (result != DialogResult.OK) undo.RestoreUndoState(); else _Document.UndoManager.AddUndo("Anzeigebereich festlegen...", undo);
        dialog.Dispose();
      }
      ((WindowlessComponent)_Component).Invalidate();
    }

    void page_ApplyPressed(object sender, CancelEventArgs e)
    {
      ((WindowlessComponent)_Component).Invalidate();
    }
    protected override void Dispose(bool disposing)
    {
      // Only the reference is dropped; the component is not disposed here.
      _Component = null; // kein Eigentümer
      base.Dispose (disposing);
    }
  }
}
