/*
 * Pastes clipboard content into the pinned or active map view. OnUpdate enables the command when a
 * view exists and EasymapDragDropHelper finds a usable format for a copy. On execute, the
 * clipboard either becomes a new page or goes into a container. That container is found by walking
 * up from the single selected object to the first container that accepts a MultiComponent, with
 * the Zeichenflaeche as fallback. The names of the components being pasted steer that search, and
 * paste errors are shown over the map view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.MainFormCommands.Edit;

[CommandOrdinal(115)]
[Category("Edit\\CopyPaste")]
internal class EditPasteCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.EditPasteCommand)
{
    protected override string GetXamlImageContent() => Resources.Paste;

    public MapView? FixedMapView { get; set; }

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
        var enabled = mapView != null;
        if (enabled)
        {
            // Clipboard access can throw.
            try
            {
                var bestFormat = EasymapDragDropHelper.GetBestFormat(Document, Clipboard.GetDataObject(), DragDropEffects.Copy);
                enabled &= bestFormat != null;
            }
            catch (Exception exc)
            {
                // The exception is only traced, and enabled keeps its true value, so a clipboard
                // error leaves the command enabled while a view exists.
                exc.TraceError();
            }
        }
        Enabled = enabled;
    }

    /// <summary>
    /// Probes with a throwaway MultiComponent and takes the container's willingness to insert it as
    /// the test for pasting into it.
    /// </summary>
    private static bool CanPasteInto(WindowlessContainer c)
    {
        var dummyComponent = new MultiComponent();
        return c.CanInsertObject(dummyComponent);
    }

    /// <summary>
    /// If the single selected object has a parent and carries one of the pasted names, the search
    /// starts at its parent. Example: copy container G with G still selected, then paste; the names
    /// contain G, so the copy is not placed inside G itself.
    /// </summary>
    private WindowlessContainer? GetPasteIntoContainer(MapView mapView, IEnumerable<string>? pastedComponentNames)
    {
        // With no unique selection this is null, the loop is skipped, and the Zeichenflaeche is
        // the target.
        WindowlessComponent? component = mapView.MapContainer!.UniqueSelectedObject;
        if (pastedComponentNames != null && component != null && component.Parent != null)
        {
            if (pastedComponentNames.Contains(component.Name))
                component = component.Parent;
        }
        // Walks parent links upward and returns the first container that passes CanPasteInto.
        // Running out of parents falls through to the Zeichenflaeche.
        while (component != null)
        {
            if (component is WindowlessContainer container && CanPasteInto(container))
                return container;
            component = component.Parent;
        }
        return mapView.MapContainer!.Zeichenflaeche;
    }

    /// <summary>
    /// Returns the ComponentNames of the first EMCopyElementFactory built from the clipboard. It
    /// returns null when there is no clipboard data or no such factory, and null makes
    /// GetPasteIntoContainer skip the name check.
    /// </summary>
    private static IEnumerable<string>? GetPastedComponentNames()
    {
        IDataObject? dataObject = Clipboard.GetDataObject();
        if (dataObject == null)
            return null;
        foreach (ElementFactory factory in EasymapDragDropHelper.GetFactoryFromDataObject(null, dataObject, DragDropEffects.Copy))
        {
            EMCopyElementFactory? copyFactory = factory as EMCopyElementFactory;
            if (copyFactory != null)
                return copyFactory.ComponentNames;
        }
        return null;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var mapView = GetMapView();
        if (mapView == null)
            return;
        var ctrl = mapView.MapContainer;
        if (ctrl == null)
            throw new ObjectDisposedException(mapView.Name);

        try
        {
            // The clipboard helper decides between the new-page path and pasting into a container.
            if (ClipboardHelper.ShouldPasteAsNewPage)
            {
                Trace.TraceInformation("Pase as New Page");
                ClipboardHelper.PasteAsNewPage(Document);
            }
            else
            {
                Trace.TraceInformation("Paste in Zeichenfläche");
                // These names are read before the target is chosen because they can move the
                // target up one level.
                var pastedComponentNames = GetPastedComponentNames();     //Namen der Objekte, die eingefügt werden sollen
                var pasteInto = GetPasteIntoContainer(mapView, pastedComponentNames);
                if (pasteInto != null)
                    ClipboardHelper.Paste(Document, pasteInto);
            }
        }
        catch (Exception exc)
        {
            // The error is shown over the map view with a message from ControlUI_Resources.
            exc.DisplayError(((Control)mapView).ToIWindow(), ControlUI_Resources.BeimKopierenIstEinFehlerAufgetreten);
        }
    }
}
