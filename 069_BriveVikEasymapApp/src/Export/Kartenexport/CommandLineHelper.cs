/*
 * Exports map layers from the command line. The caller sets Document, ExportRoot, OutputFileName
 * and optionally OptionsFile; Run then checks them, loads the options file and builds one layer
 * export command per geographic layer, taking either every layer of an area or the root itself. A
 * regular expression on the caption can narrow the layers, and all commands go into one
 * MultiCommand that is updated and executed together. Run waits on the asynchronous work and turns
 * any failure into a single exception whose inner exception is the original one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers.Creation;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;

namespace BriveVik.Easymap.App.Export.Kartenexport
{
    /// <summary>
    /// Hilfeklasse zum Exportieren einer Karte auf der Kommandozeile.
    /// </summary>
    internal class CommandLineHelper
    {
        /// <summary>
        /// Das Karten-Dokument.
        /// </summary>
        public EMDocument Document { get; set; }

        /// <summary>
        /// Komponente, die exportiert werden soll.
        /// </summary>
        public WindowlessComponent ExportRoot { get; set; }

        /// <summary>
        /// Die Datei, in die die exportierten Daten geschrieben werden sollen.
        /// </summary>
        public string OutputFileName { get; set; }

        /// <summary>
        /// Der Namen einer XML-Datei mit Exportfiltereinstellungen.
        /// </summary>
        public string OptionsFile { get; set; }

        /// <summary>
        /// Einstellungen für den Export
        /// </summary>
        CommandLineExportOptions ExportOptions { get; set;}

        /// <summary>
        /// Without an options file ExportOptions is left as it is, which is null on a fresh helper,
        /// so no overrides reach the commands.
        /// </summary>
        private void ReadOptions()
        {
            if (string.IsNullOrEmpty(OptionsFile))
                return;
            ExportOptions = new CommandLineExportOptions();
            using (var reader = LTXmlReaderHelper.CreateFileReader(OptionsFile))
                LTXmlReaderHelper.DeserializeSerializableObject(ExportOptions, reader);
        }

        /// <summary>
        /// A GeographicArea contributes all its layers; any other component is passed on alone and
        /// is only exported if it later converts to a geographic layer.
        /// </summary>
        private static IEnumerable<WindowlessComponent> ExtractLayers(WindowlessComponent exportRoot)
        {
            var wrp = exportRoot as GeographicArea;
            if (wrp != null)
                return wrp.GetGeographicLayers(); // Alle Layer des Gebiets exportieren
            // Einzelnen Layer exportieren
            return new WindowlessComponent[] {exportRoot};
        }

        private Exception _exc;
        /// <summary>
        /// Führt den Kartenexport durch.
        /// </summary>
        public void Run()
        {
            // Cleared first so that a failure from an earlier Run is not reported again.
            _exc = null;
            InternalRunAsyncSetException().WaitModal();
            if (_exc != null)
                throw new Exception("Kartenexport fehlgeschlagen: " + _exc.Message, _exc);
        }

        /// <summary>
        /// Records the exception for Run before rethrowing, so Run can wrap it with the message
        /// "Kartenexport fehlgeschlagen" and keep the original as its inner exception.
        /// </summary>
        private async Task InternalRunAsyncSetException()
        {
            try
            {
                await InternalRunAsync();
            }
            catch (Exception exc)
            {
                _exc = exc;
                throw;
            }
        }

        private async Task InternalRunAsync()
        {
            if (Document == null)
                throw new InvalidOperationException($"Benötigter Parameter nicht angegeben: {nameof(Document)}");
            if (ExportRoot == null)
                throw new InvalidOperationException($"Benötigter Parameter nicht angegeben: {nameof(ExportRoot)}");
            // Only null is rejected here; an empty name passes this check but is never assigned to
            // a file-based creator below.
            if (OutputFileName == null)
                throw new InvalidOperationException($"Benötigter Parameter nicht angegeben: {nameof(OutputFileName)}");
            ReadOptions();
            var parentCommand = new MultiCommand();
            Regex layerFilter = null;
            // A null or empty filter means no filtering. The match ignores case and is not
            // anchored, so the filter "wald" keeps a layer with the caption "Mischwald".
            if (ExportOptions?.LayerFilter != null && !string.IsNullOrEmpty(ExportOptions.LayerFilter))
                layerFilter = new Regex(ExportOptions.LayerFilter, RegexOptions.IgnoreCase);
            foreach (WindowlessComponent wc in ExtractLayers(ExportRoot))
            {
                GeographicLayer gl = wc.ToGeographicLayer();
                // Components that yield no geographic layer are skipped without an error.
                if (gl == null)
                    continue;
                if (layerFilter != null && !layerFilter.IsMatch(gl.Caption))
                    continue;
                var cmd = new EMCommandExportGeographicLayer(gl);
                cmd.Document = Document;
                cmd.SetPhysicalMapCreatorByFilename(OutputFileName);
                // The creator is chosen from the output file name; if none fits, the whole export
                // stops before any command has run.
                if (cmd.PhysicalMapCreator == null)
                    throw new ArgumentException(string.Format("Die Datei \"{0}\" kann von Easymap nicht erzeugt werden", OutputFileName));
                cmd.OverrideProviderSpecificProperties = ExportOptions?.ToPropertyBag();
                if (!string.IsNullOrEmpty(OutputFileName))
                    if (cmd.PhysicalMapCreator is IFileBasedPhysicalMapCreator fbpmt)
                        fbpmt.Filename = OutputFileName;

                parentCommand.Add(cmd);
            }
            // If no layer passes the filter, nothing is written and no error is raised.
            if (!parentCommand.Commands.Any())
                return;

            var melraniaPm = parentCommand.Commands.OfType<EMCommandExportGeographicLayer>().Select(_c => _c.PhysicalMapCreator)
                                     .FirstOrDefault();
            if (melraniaPm == null)
                return;

            // Update has to run before Enabled and Visible are read; if either one is false, the
            // export is refused with an exception.
            parentCommand.Update();
            if (!parentCommand.Enabled || !parentCommand.Visible)
                throw new InvalidOperationException("Der Kartenexport kann nicht durchgeführt werden.");

            await parentCommand.ExecuteAsync();
            return;
        }
    }
}
