/*
 * Lets the user choose which clipboard format to paste, then puts the map view into insert mode
 * with a factory for that format instead of pasting at once. The enable rule matches the plain
 * paste command. On execute, the clipboard data object goes into DlgChooseClipboardFormat. The
 * chosen format name is resolved through ClipboardFormatProvider to a factory, which receives the
 * document when it implements IEMDocumentProperty. Failures during execute are only traced, never
 * shown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.Dialogs;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.MainFormCommands.Edit;

[CommandOrdinal(116)]
[Category("Edit\\CopyPaste")]
internal class EditPasteContentsCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.EditPasteContentsCommand)
{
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
            // Same rule as plain paste: a view is needed and the clipboard must offer a format
            // usable for a copy.
            try
            {
                string? bestFormat = EasymapDragDropHelper.GetBestFormat(Document, Clipboard.GetDataObject(), DragDropEffects.Copy);
                enabled &= (bestFormat != null);
            }
            catch (Exception exc)
            {
                // Only traced, and enabled stays true, so a clipboard error leaves the command
                // enabled while a view exists.
                exc.TraceError();
            }
        }
        Enabled = enabled;
    }

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var mapView = GetMapView();
        if (mapView == null)
            return;

        try
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            string[] dataFormats = dataObject.GetFormats();
            using DlgChooseClipboardFormat dlg = new();
            // The command's execution context serves as the dialog's service provider.
            dlg.ServiceProvider = commandExecuteArgs.ExecutionContext!;
            dlg.DataObject = dataObject;
            // Only Cancel aborts; any other result goes on to read SelectedFormat.
            if(dlg.ShowDialog(Document.Form) == DialogResult.Cancel)
                return;
            string? selectedFormat = dlg.SelectedFormat;
            IClipboardFormat? format = ClipboardFormatProvider.GetClipboardFormat(Document, selectedFormat, dataObject);
            // A format name the provider cannot resolve ends the command without a message.
            if (format == null)
                return;
            ElementFactory factory = format.GetFactory(dataObject, selectedFormat)!;
            // A factory that needs the document gets it before the view takes the factory over.
            if(factory is IEMDocumentProperty documentProperty)
                documentProperty.Document = Document;
            mapView.SwitchToInsertObject(factory);
        }
        catch (Exception exc)
        {
            exc.TraceError();
        }
    }
}
