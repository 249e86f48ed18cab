/*
 * Adds a tile-export command to the Export menu, shown only when the feature is licensed or debug
 * features are on, and enabled only when the document contains a GeographicArea. Initialize
 * registers the command with the plugin manager, UnInitialize removes it, and Dispose detaches its
 * event handlers. A click builds a MercatorTileExportDocument for the document's maps and restores
 * the last-used options from the document's property bag. It then shows the dialog and writes the
 * options back whatever the dialog returned. The export runs only after OK, and its progress is
 * passed to the document with throttling.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document.Licenses;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Export.TileExport
{
    /// <summary>
    /// Plugin für Exportieren von Kacheln aus Karten
    /// </summary>
    public class TileExportPlugin : IEMPlugin, IDisposable
    {
        /// <summary>
        /// Darf für diesen lizensierten Benutzer der Exportbereich angezeigt werden?
        /// </summary>
        public static bool CheckAvailable()
        {
            // Debug features skip the license check entirely.
            if (GlobalConfig.DebugFeatures) return true;
            return FeatureLicenses.Current.IsFeatureLicensed(FeatureTileExportKey);
        }

        /// <summary>
        /// Beschreibung der Features
        /// </summary>
        public static readonly string FeatureTileExportKey = "Kachelexport";

        private EMRegisteredCommand m_Command;
        private EMPluginManager m_Manager;
        /// <summary>
        /// Set on each click and read by OnProgressChanged, so progress goes to the document whose
        /// export was started last.
        /// </summary>
        private EMDocument m_doc;

        /// <summary>
        /// Neue Instanz anlegen
        /// </summary>
        public TileExportPlugin()
        {
            // The command's label is the localized resource text followed by an ellipsis.
            m_Command = new EMRegisteredCommand(EMRegisteredCommandType.Export, TileExport_Resources.Kacheln + @"...");
            m_Command.Category = @"30";
            m_Command.Ordinal = 1;
            m_Command.Click += m_Command_Click;
            m_Command.Update += m_Command_Update;
            // The icon is produced on request at the size and background colour the caller passes
            // in.
            m_Command.IconProvider = new StaticImageIconProvider((args) => XamlImageCache.Instance.GetBitmap("kachelexport", TileExport_Resources.kachelexport, args.Size, args.BackColor));
        }

        /// <summary>
        /// Beschreibung der Features
        /// </summary>
        public static string FeatureTileExportKeyDescription
        {
            get { return TileExport_Resources.FeatureTileExportKeyDescription; }
        }

        /// <summary>
        /// Initialisieren.
        /// </summary>
        public void Initialize(EMPluginManager manager)
        {
            m_Manager = manager;
            // Visibility is set here and checked again on every Update, so a license change shows
            // up without re-registering the command.
            m_Command.Visible = CheckAvailable();
            manager.RegisteredCommands.Add(m_Command);
        }

        /// <summary>
        /// Deinitialisieren.
        /// </summary>
        public void UnInitialize(EMPluginManager manager)
        {
            manager.RegisteredCommands.Remove(m_Command);
            m_Manager = null;
        }

        void m_Command_Update(object sender, EMRegisteredCommandArgs e)
        {
            if (m_Command == null) return;
            // The command is enabled as soon as at least one map exists; the maps are not
            // otherwise used here.
            var maps = e.Document.FindTypedObject(typeof(GeographicArea), false).Cast<GeographicArea>();
            m_Command.Visible = CheckAvailable();
            m_Command.Enabled = maps.FirstOrDefault() != null;
        }

        void m_Command_Click(object sender, EMRegisteredCommandArgs e)
        {
            //Nur exportieren, wenn eine Lizenz besteht.
            if (!CheckAvailable()) return;

            m_doc = e.Document;
            var maps = m_doc.FindTypedObject(typeof(GeographicArea), false);

            // The export uses the drawing factory of the first map's control, and that map is the
            // default target until a saved map name selects another.
            var export = new MercatorTileExportDocument(((IHasDrawingFactory) maps.Cast<GeographicArea>().First().Control).DrawingFactory);
            export.MasterEnumerator = maps.Cast<GeographicArea>();
            export.Map = maps.Cast<GeographicArea>().First();
            try
            {
                // If reading the saved output directory fails, the error is logged and reported,
                // and the export keeps its own default directory.
                export.OutDir = m_doc.DocumentProperties.PropertyBag["TileExportPlugin.OutDir", export.OutDir];
            }
            catch (Exception exception)
            {
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(exception, true, true);
            }

            // Each read passes the export's current value as the fallback, so missing keys leave
            // the defaults unchanged.
            export.OutFileNaming = m_doc.DocumentProperties.PropertyBag["TileExportPlugin.OutFileNaming", export.OutFileNaming];
            export.ZoomlevelMin = m_doc.DocumentProperties.PropertyBag["TileExportPlugin.ZoomlevelMin", export.ZoomlevelMin];
            export.ZoomlevelMax = m_doc.DocumentProperties.PropertyBag["TileExportPlugin.ZoomlevelMax", export.ZoomlevelMax];
            // OptimizedProcessing is stored as an integer, where any value above 0 means true.
            export.OptimizedProcessing = m_doc.DocumentProperties.PropertyBag["TileExportPlugin.OptimizedProcessing", 0] > 0;

            //Tile-Format
            var tileFormat = TileExportFormats.Png;
            // Only text that parses as a TileExportFormats name, for example "Pbf", replaces the
            // format; anything else keeps the export's existing format.
            if (Enum.TryParse(m_doc.DocumentProperties.PropertyBag[@"TileExportPlugin.TileExportFormat"], out tileFormat))
                export.TileExportFormat = tileFormat;

            // Meta JSON
            export.WriteMetaJson = m_doc.DocumentProperties.PropertyBag[@"TileExportPlugin.WriteMetaJson", export.WriteMetaJson];


            var mapname = m_doc.DocumentProperties.PropertyBag["TileExportPlugin.MapName"];
            // If no object has the saved name, or it is not a GeographicArea, the first map stays
            // selected.
            var selectedMap = m_doc.FindNamedObject(mapname) as GeographicArea;
            if (selectedMap != null)
                export.Map = selectedMap;

            using (var dlg = new DlgTileExport(export))
            {
                var res = dlg.ShowDialog();
                // The options are saved to the registry and the document before the result is
                // checked, so even a cancelled dialog keeps what the user entered.
                export.SaveToRegistry();
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.OutDir"] = export.OutDir;
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.MapName"] = export.Map.Name;
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.OutFileNaming"] = export.OutFileNaming;
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.ZoomlevelMin", 0] = export.ZoomlevelMin;
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.ZoomlevelMax", 0] = export.ZoomlevelMax;
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.OptimizedProcessing", 0] = Convert.ToInt32(export.OptimizedProcessing);
                m_doc.DocumentProperties.PropertyBag["TileExportPlugin.TileExportFormat"] = export.TileExportFormat.ToString();
                m_doc.DocumentProperties.PropertyBag[@"TileExportPlugin.WriteMetaJson", false] = export.WriteMetaJson;
                if (res != DialogResult.OK)
                    return;
            }

            // The handler is attached only for this run and detached once DoExport returns.
            export.ProgressChanged += OnProgressChanged;
            export.DoExport();
            export.ProgressChanged -= this.OnProgressChanged;
        }

        //Fortschrittsmeldungen anzeigen
        private int m_nLastMsg = int.MinValue;
        /// <summary>
        /// Throttles progress messages to roughly one per 1000 ms unless the event is Finished. For
        /// example, after a message at 5000 ms, an event at 5600 ms is dropped and one at 6100 ms
        /// is passed on.
        /// </summary>
        void OnProgressChanged(object sender, ProgressEventArgs args)
        {
            if (m_doc == null) return;
            //Meldungen im Abstand von mindestens 1s (außer 100%-Meldungen)
            if (Math.Abs(Environment.TickCount - m_nLastMsg) < 1000 && !args.Finished)
                return;

            m_doc.SomeProgressChanged(sender, args);
            m_nLastMsg = Environment.TickCount;
        }

        /// <summary>
        /// Deregistrierung des Commands
        /// </summary>
        public void Dispose()
        {
            // Detaching both handlers and clearing the command makes m_Command_Update return early
            // if it is still called afterwards.
            if (m_Command != null)
            {
                m_Command.Click -= m_Command_Click;
                m_Command.Update -= m_Command_Update;
            }
            m_Command = null;
        }
    }
}
