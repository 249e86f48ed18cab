/*
 * Static helpers that rename, copy and paste data sources and views of a document. A rename first
 * finds a caption that no other component of the same collection holds, then applies it inside one
 * undo container, and after that raises the document-changed notification. Copying places the
 * components' names on the clipboard, and pasting runs inside its own undo container. Each action
 * except the data-source rename also logs a telemetry action.
 */
using System;
using System.Collections.Generic;



using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Services;

namespace BriveVik.Easymap.App.Dialogs.TableSettings;

public  static class TableSettingsHelper
{


    
    /// <summary>
    /// Throws ArgumentNullException when the document or source is null, or when the caption is
    /// null or empty. The loop keeps generating the next name until no data source holds the
    /// caption, or only ds itself holds it. For example, renaming ds to its current caption ends
    /// the loop at once because c == ds.
    /// </summary>
    public static void RenameEMDataSource(Doc.EMDocument doc, DataSource ds, string newCaption)
    {
        if (doc == null || ds == null || string.IsNullOrEmpty(newCaption))
            throw new ArgumentNullException();

        // Layer mit neuem Namen suchen
        // soll ein anderer datasource sie schon haben, denn neuen Namen suchen
        ILTComponent c = doc.DataManager.DataSources.FindByCaption(newCaption);
        while (c != null && c != ds)
        {
            newCaption = LTComponentHelper.GetNextName( newCaption, false);
            c = doc.DataManager.DataSources.FindByCaption(newCaption);
        } 

        // The undo title uses the caption ds has before the rename.
        doc.UndoManager.BeginContainer(string.Format(Properties.Resources.UndoTextDatasourceChanged, ds.Caption));
        try
        {
            DocumentHelper.RecaptionDataSource(doc, ds, newCaption);
        }
        finally
        {
            doc.UndoManager.EndContainer();
        }

        // Raised only after the undo container is closed; if the re-caption throws, it is not
        // raised.
        doc.FireDocumentChanged();
    }

    /// <summary>
    /// Follows the same validation, unique-caption search and undo grouping as RenameEMDataSource,
    /// but searches the view collection for conflicts.
    /// </summary>
    public static void RenameEMView(Doc.EMDocument doc, Easymap.App.DataManager.EMView view, string newCaption)
    {
        if (doc == null || view == null || string.IsNullOrEmpty(newCaption))
            throw new ArgumentNullException();


        // View mit neuem Namen suchen
        // soll ein anderer view schon haben, denn neuen Namen suchen
        ILTComponent c = doc.ViewManager.Views.FindByCaption(newCaption);
        while (c != null && c != view)
        {
            newCaption = LTComponentHelper.GetNextName(newCaption, false);
            c = doc.ViewManager.Views.FindByCaption(newCaption);
        }

        doc.UndoManager.BeginContainer(string.Format(Properties.Resources.UndoTextDatasourceChanged, view.Caption));
        try
        {

            DocumentHelper.RecaptionDataSource(doc, view, newCaption);

            Telemetry.LogAction("Rename: View");
        }
        finally
        {
            doc.UndoManager.EndContainer();
        }

        doc.FireDocumentChanged();
    }

    public static void CopyEMDataSource(Doc.EMDocument doc, IEnumerable<EMDataSource> ds)
    {
        // Components are put on the clipboard by name; the sequence is enumerated during this
        // call.
        ClipboardFormats.ClipboardHelper.CopyComponents(doc, ds.Select(d => d.Name));

        Telemetry.LogAction("Copy: EMDataSource");
    }

    public static bool CanPasteEMDataSource(Doc.EMDocument doc, IDataObject data)
    {
        return ClipboardFormats.ClipboardHelper.ClipboardComponentsAreOfType<EMDataSource>(data);
    }

    /// <summary>
    /// The paste runs in one undo container, so everything it inserts can be undone in a single
    /// step.
    /// </summary>
    public static void PasteEMDataSource(Doc.EMDocument doc, IDataObject data)
    {
        doc.UndoManager.BeginContainer(ClipboardFormats.ClipboardFormats_Resources.UndoTextEinfügen);
        try
        {
            ClipboardFormats.ClipboardHelper.PasteComponent(doc, data);

            Telemetry.LogAction("Paste: EMDataSource");
        }
        finally
        {
            doc.UndoManager.EndContainer();
        }
    }

    public static void CopyEMView(Doc.EMDocument doc, IEnumerable<EMView> ds)
    {
        ClipboardFormats.ClipboardHelper.CopyComponents(doc, ds.Select(d => d.Name));

        Telemetry.LogAction("Copy: View");
    }

    public static bool CanPasteEMView(Doc.EMDocument doc, IDataObject data)
    {
        return ClipboardFormats.ClipboardHelper.ClipboardComponentsAreOfType<EMView>(data);
    }

    public static void PasteEMView(Doc.EMDocument doc, IDataObject data)
    {
        doc.UndoManager.BeginContainer(ClipboardFormats.ClipboardFormats_Resources.UndoTextEinfügen);
        try
        {
            ClipboardFormats.ClipboardHelper.PasteComponent(doc, data);

            Telemetry.LogAction("Paste: View");
        }
        finally
        {
            doc.UndoManager.EndContainer();
        }
    }
}
