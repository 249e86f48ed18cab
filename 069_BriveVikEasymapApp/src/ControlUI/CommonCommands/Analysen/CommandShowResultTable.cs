/*
 * Commands that open, close and rebuild the result table view of an analysis. Open and close each
 * wrap their work in an undo container, so one undo reverses it. The close command is always
 * hidden. The rebuild command creates and runs it itself, then resets the analysis result table.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
[CommandOrdinal(20)]
class CommandShowResultTable : BaseAnalyseCommand
{
  /// <summary>
  /// Type.ToString gives the namespace-qualified type name, which becomes this command's Name.
  /// </summary>
  public static string CommandName = typeof(CommandShowResultTable).ToString();
  
  public CommandShowResultTable(EMDocument doc, object boundInstance) : base(doc, ControlUI_AnalyseLayer_Resources.ErgebnistabelleAnzeigen, boundInstance)
  {
    Name = CommandName;
    
  }

  protected override void OnUpdate(CommandUpdateArgs updateArgs)
  {
    base.OnUpdate(updateArgs);
  }
  
  protected override void DoCommand(Analysis a, IExecutionContext executionContext)
  {
    // Begin and end must pair up. Creating the table view between them records it as one undo step
    // with the open caption.
    Document.UndoManager.BeginContainer(ControlUI_AnalyseLayer_Resources.UndoOeffnen);
    DocumentHelper.CreateAnalysisTableViewAsync(Document, a).AssertCompleted();
    Document.UndoManager.EndContainer();
  }
}

[CommandOrdinal(21)]
class CommandCloseResultTable : BaseAnalyseCommand
{
  public CommandCloseResultTable(EMDocument doc, object boundInstance) : base(doc, ControlUI_AnalyseLayer_Resources.ErgebnistabelleSchliessen, boundInstance)
  {
  }
  
  protected override void OnUpdate(CommandUpdateArgs updateArgs)
  {
    // Always hidden, without consulting the base. It is run directly by CommandRebuildResultTable.
    Visible = false;
  }
  
  protected override void DoCommand(Analysis a, IExecutionContext executionContext)
  {
    Document.UndoManager.BeginContainer(ControlUI_AnalyseLayer_Resources.UndoSchliessen);
    // Collects every component bound to the analysis through the table-view binder and grid
    // control types, so each open table for it is removed.
    BriveVik.Common.ComponentModel.ILTComponent[] list1 = Document.FindBoundComponents(a, typeof(Easymap.App.DataBinding.AnalysisTableViewBinder), typeof(BriveVik.Easymap.Controls.GridControl.GridControl));
    // GetUpperBound(0) is -1 for an empty array, so this tests for at least one entry.
    if(list1.GetUpperBound(0) >= 0)
    {
      foreach(BriveVik.Common.ComponentModel.ILTComponent lcd in list1)
      {
        DocumentHelper.DeleteComponent(Document, lcd);
      }
    }
    Document.UndoManager.EndContainer();
  }
}

[CommandOrdinal(22)]
internal class CommandRebuildResultTable : BaseAnalyseCommand
{
  public static string CommandName = typeof(CommandRebuildResultTable).ToString();

  public CommandRebuildResultTable(EMDocument doc, object boundInstance) : base(doc, ControlUI_AnalyseLayer_Resources.CommandRebuildResultTableCaption, boundInstance)
  {
    Name = CommandName;
  }

  protected override void OnUpdate(CommandUpdateArgs updateArgs)
  {
    base.OnUpdate(updateArgs);
    // Visible only while Shift is held. For example, Shift plus Control masks to Shift and shows
    // the command; Control alone hides it.
    Visible = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
  }

  protected override async void DoCommand(Analysis a, IExecutionContext executionContext)
  {
    CommandCloseResultTable cmd = new(Document, BoundInstance);
    // Existing tables are closed before the reset, with the same bound instance, so no open view
    // remains tied to the old result table.
    await cmd.ExecuteAsync(executionContext);
    a.ResetResultTable();
  }
}
