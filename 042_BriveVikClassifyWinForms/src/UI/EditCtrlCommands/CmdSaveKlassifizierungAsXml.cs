/*
 * Writes the edit control's classification to an XML file the user picks in a save dialog. The
 * data goes into a SavedKlassifizierung root element whose one child, named Klassifizierung, is
 * written by LTXmlWriterHelper. The classification is first copied, and the copy gets its
 * Klassenlos bounds computed from the control's data. Write errors are traced and shown to the
 * user instead of being thrown.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    /// <summary>Kommando, um eine Klassifizierung in eine XML-Datei zu schreiben.</summary>
    public class CmdSaveKlassifizierungAsXml : EditCtrlCommand
    {
        /// <inheritdoc cref="CmdSaveAsPal(EditCtrl)" />
        public CmdSaveKlassifizierungAsXml(EditCtrl editCtrl) :
            base(editCtrl) => InitializeComponent();

        /// <inheritdoc cref="CmdSaveAsPal(IContainer)" />
        public CmdSaveKlassifizierungAsXml(IContainer c) :
            base(c) => InitializeComponent();

        /// <inheritdoc />
        protected override string CommandText => Command_Resources.CmdNameKlassifizierungInDateiSpeichern;


        protected override string GetXamlImageContent() =>
            Common.Resources.speichern;

        /// <inheritdoc />
        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            if (EditCtrl == null)
                return Task.CompletedTask;

            if (!string.IsNullOrEmpty(EditCtrl.Description))
                saveFileDialogXml.FileName = EditCtrl.Description.ReplaceInvalidCharactersFilenameWithoutPathOnly("_") + ".xml";

            // Only Cancel aborts. Any other dialog result goes on to write the file.
            if (saveFileDialogXml.ShowDialog(EditCtrl) == DialogResult.Cancel)
                return Task.CompletedTask;

            // The bounds are computed on a fresh copy and not on EditCtrl.Klassifizierung itself.
            var _k = new Klassifizierung();
            Klassifizierung.CopyInto(EditCtrl.Klassifizierung, _k);
            _k.CalcAndSetKlassenlosBounds(EditCtrl.Daten);
            try
            {
                // FileMode.Create overwrites an existing file of that name.
                using var fs = new FileStream(saveFileDialogXml.FileName, System.IO.FileMode.Create);
                var sw = new StreamWriter(fs);
                var xw = new XmlTextWriter(sw);
                xw.Formatting = System.Xml.Formatting.Indented;
                xw.WriteStartDocument();
                var xh = new Common.Xml.LTXmlWriterHelper(xw);
                xw.WriteStartElement("SavedKlassifizierung");

                xh.Write("Klassifizierung", _k);
                xw.WriteEndElement();
                xw.WriteEndDocument();
                // Flush moves the text buffered in the writers into the file stream before it is
                // closed. The StreamWriter and XmlTextWriter are never disposed, so this is what
                // gets the output written.
                xw.Flush();
                fs.Close();
            }
            catch (Exception exc)
            {
                // The error is traced and displayed, and the command still completes normally.
                TraceHelper.TraceError(exc);
                // The inner exception, if any, is shown to the user, while the outer one is traced.
                TraceHelper.DisplayError(EditCtrl.ToIWindow(), exc.InnerException ?? exc);
            }
            return Task.CompletedTask;
        }


        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSaveKlassifizierungAsXml));
            this.saveFileDialogXml = new System.Windows.Forms.SaveFileDialog();
            // 
            // saveFileDialogXml
            // 
            resources.ApplyResources(this.saveFileDialogXml, "saveFileDialogXml");
            this.saveFileDialogXml.RestoreDirectory = true;
        }

        SaveFileDialog saveFileDialogXml;
    }
}
