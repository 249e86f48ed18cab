/*
 * Copies map content to the clipboard from one map view: the one pinned in FixedMapView or, if
 * none is pinned, the main form's active page. The command is enabled exactly when such a view
 * exists. With nothing selected the whole Zeichenflaeche is copied. Otherwise the selected
 * components are copied in order of their index among their parent's children, not in the order
 * they were selected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Edit;

[CommandOrdinal(110)]
[Category("Edit\\CopyPaste")]
internal class EditCopyCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.EditCopyCommand)
{
    protected override string GetXamlImageContent() => Resources.Copy;

    /// <summary>
    /// A component without a parent sorts as 0. Components under different parents are compared by
    /// index alone. Example: selected siblings at indices 3 and 1 are copied as 1 then 3. OrderBy
    /// is stable, so equal keys keep selection order.
    /// </summary>
    private static int GetWcOrder(WindowlessComponent wc)
    {
        return wc.Parent == null ? 0 : wc.Parent.Childs.IndexOf(wc);
    }

    public MapView? FixedMapView { get; set; }

    /// <summary>
    /// A pinned view wins over the active page, which lets a caller bind the command to one
    /// specific view.
    /// </summary>
    private MapView? GetMapView()
    {
        if (FixedMapView != null)
            return FixedMapView;
        return MainForm?.ActivePage;
    }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
        base.OnUpdate(updateArgs);
        var mapView = GetMapView();
        Enabled = mapView != null;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var mapView = GetMapView();
        if (mapView == null)
            return;
        var ctrl = mapView.MapContainer;
        // A view that has lost its MapContainer is treated as disposed, and the exception carries
        // the view's name.
        if (ctrl == null)
            throw new ObjectDisposedException(mapView.Name);

        // An empty selection means copying the whole Zeichenflaeche, not nothing.
        if (ctrl.SelectedObjects.Count == 0)
        {
            Trace.TraceInformation("Kopiere Zeichenfläche");
            ClipboardHelper.CopyWindowlessComponent(Document, ctrl.Zeichenflaeche);
        }
        else
        {
            var components = ctrl.SelectedObjects.OrderBy(GetWcOrder).ToArray();
            Trace.TraceInformation("Kopiere...");
            ClipboardHelper.CopyWindowlessComponent(Document, components);
        }
    }
}
