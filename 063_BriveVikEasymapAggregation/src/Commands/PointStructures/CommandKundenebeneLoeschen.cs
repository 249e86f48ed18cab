/*
 * Deletes a point structure from the document as one undoable step.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;

using WO = BriveVik.Common.ComponentModel;
using R = BriveVik.Common.Resources;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures {
  [Category("CopyPasteDelete")]
  [CommandOrdinalAttribute(10)]
  [HideInMainMenu]
  public class CommandKundenebeneLoeschen : PointStructureCommand {

    public CommandKundenebeneLoeschen(
      EMDocument doc,
      PointStructure ps)
      : base(ps, doc, PointStructureCommand_Resources.CommandKundenebeneLoeschenCaption) {
    }

    /// <summary>
    /// Always allows deletion, so the decision rests on DocumentHelper.CanDeleteComponent.
    /// </summary>
    private bool PretestCanDelete() {
      return true;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
      if (CancelExecution(commandExecuteArgs))
        return;
      // The deletion check runs only when a parent window is supplied; without one, the structure
      // is deleted without the check.
      if (commandExecuteArgs.GetParentWindow() != null) {
        if (!PretestCanDelete()
          || !DocumentHelper.CanDeleteComponent(Document, Struktur, "Punktebene")
        ) {
          return;
        }
      }
      // The container is named from the structure's caption and is closed in the finally block
      // even if the deletion throws.
      Document.UndoManager.BeginContainer(string.Format(PointStructureCommand_Resources.Fmt_XLoeschen, Struktur.Caption));
      try {
        DocumentHelper.DeleteComponent(Document, Struktur);
      } finally {
        Document.UndoManager.EndContainer();
      }
    }
  }
}
