/*
 * Saves the current document as a template. It makes sure the template folder exists, asks for a
 * file name there, and writes the document as a zip archive with IsTemplate set. The file name,
 * modified flag and file format are captured first and restored in finally, with IsTemplate
 * cleared, so the open document is left as it was even if the save fails.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Dialogs.DocInfo;
using BriveVik.Easymap.App.Properties;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.File;

[CommandOrdinal(13)]
[Category("File\\Basic")]
internal class FileSaveTemplateCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.FileSaveTemplateCommand)
{
    protected override string? GetXamlImageContent() => null;

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var doc = MainForm.Document;
        var templatePath = GlobalSettings.Current.TemplatePath;

        // CreateDirectory does nothing when the folder already exists, so this is safe to call on
        // every run.
        _ = Directory.CreateDirectory(templatePath);
        // The suggested name is the document's file name, or its title when it has never been
        // saved.
        SaveFileDialog dlg = new()
        {
            InitialDirectory = templatePath,
            Filter = Resources.DefaultDocumentFileFilter2,

            //Properties
            FileName = string.IsNullOrEmpty(doc.Filename) ? doc.Title : Path.GetFileName(doc.Filename),
            DefaultExt = Resources.DefaultExtension,
            AddExtension = true,
            DereferenceLinks = true,
            CheckPathExists = true,
            CheckFileExists = false,
            OverwritePrompt = true,
            RestoreDirectory = true,
            SupportMultiDottedExtensions = true,
        };
        // Any result other than OK ends the command before the document is changed.
        if (dlg.ShowDialog(doc.Form) != DialogResult.OK)
            return;

        // Captured so finally can put them back whatever Save does to them.
        var origFileName = doc.Filename;
        var origModified = doc.Modified;
        var origFileFormat = doc.DocumentFileFormat;
        try
        {
            doc.IsTemplate = true;
            doc.DocumentFileFormat = EMDocumentFileFormat.ZipArchive;

            // The stream is disposed at the end of the try block, before finally resets the
            // document.
            using var stream = EMZipArchiveDocumentStreamWriter.Create(dlg.FileName);
            doc.Save(stream);
        }
        finally
        {
            // IsTemplate is reset to false rather than to its earlier value.
            doc.IsTemplate = false;
            doc.Filename = origFileName;
            doc.Modified = origModified;
            doc.DocumentFileFormat = origFileFormat;
        }
    }
}
