/*
 * Builds a new map document from a district project file. OpenFileHandler runs a fixed sequence:
 * it reads the metadata flags and sizes, adds one data source per table, opens the embedded
 * geography to learn the level count and to fill the map views with layers, then adds lookup
 * columns and analyses, all while painting is paused. The fields act as shared state between these
 * steps. m_nDistriktEbenenCount and the layer lists are set only by InitPages, so every later step
 * that builds "Ebene_{n}" names or picks layers by index depends on that call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using BriveVik.Data.Providers.DMPDataProvider;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Projection;
using BriveVik.Data.Common.Columns.Reference;
using System.Xml;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Analysis.Mapbased;
using Symbolanalyse = BriveVik.Maps.Analysis.Recordbased.Symbolanalyse;
using TextuelleSymbolanalyse = BriveVik.Maps.Analysis.Recordbased.TextuelleSymbolanalyse;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.DMPReader
{
    public class DMPProjectReader
    {
        /// <summary>
        /// Picks one map view or two in InitPages. It also decides whether the analysis view is set
        /// up and whether InsertFlächenfärbung runs.
        /// </summary>
        bool m_bInsertPageForAnalysis = false;
        /// <summary>
        /// Chooses which stream of the file a data source must read. GetDataSource compares it with
        /// the provider's StreamName "Daten" or "Standorte".
        /// </summary>
        private enum DMPDataSourceType {Daten, Standorte};

        /// <summary>
        /// Number of area levels in the embedded geography, which includes the site level. It stays
        /// -1 until InitPages reads it. Level n's tables are named "Ebene_{n}" for n from 1 up to
        /// this count.
        /// </summary>
        int m_nDistriktEbenenCount = -1;
        /// <summary>
        /// Path of the separate base map for customer-site projects. It is read from the
        /// SourceMelrania attribute, and InitPagesKP may replace it with a resolved path.
        /// </summary>
        string m_kundenprojektMelrania = string.Empty;
        /// <summary>
        /// Map path for the optional raster layer. It stays empty unless the metadata names one,
        /// and InsertPtvMapServerLayer then adds nothing.
        /// </summary>
        string m_ptvMapServerMap = string.Empty;
        /// <summary>
        /// Symbol sizes keyed by level number, already doubled on read. Key -1 holds the size for
        /// the customer-site symbol used by InsertKundenprojektSymbolanalyse.
        /// </summary>
        Dictionary<int, float> m_standortgroessen = new Dictionary<int, float>();

        /// <summary>
        /// Handles an open request. On success e.Document holds the finished document. On any
        /// failure e.Document is set back to null and the half-built document is closed without
        /// saving before the exception is rethrown.
        /// </summary>
        public void OpenFileHandler(object sender, BriveVik.Easymap.App.FileFormatArgs e)
        {
            var emDoc = App.EMApplication.Current.CreateEmptyDoc(false, true);
            e.Document = emDoc;
            emDoc.Caption = System.IO.Path.GetFileNameWithoutExtension(e.Filename);
            using (System.Windows.Forms.PleaseWait pw = new System.Windows.Forms.PleaseWait(emDoc.Form))
            {
                try
                {
                    // ReadDmpProperties must run first. It sets the customer-project flag, the MELRANIA
                    // path, the PTV map path and the site sizes that every later step reads.
                    ReadDmpProperties(e.Filename);
                    // AddTables and InitPages must come before the lookup columns. InitPages sets
                    // the level count that the "Ebene_{n}" names below depend on, and the lookup
                    // columns need the data sources that AddTables creates.
                    AddTables(emDoc, e.Filename);
                    InitPages(emDoc, e.Filename);
                    // The site table of the last level gets its GehoertZu column here for both
                    // project kinds. The customer-site join chain is added afterwards, only when
                    // the flag is set.
                    AddLookupColumns(emDoc);
                    if (m_bKundenprojekt)
                    {
                        AddLookupColumnsKP(emDoc);
                    }
                    // Painting stays off while the analyses are added. The finally block turns it
                    // back on even when an analysis throws, so no map view is left unable to
                    // paint.
                    BeginInitAllMapviews(emDoc);
                    try
                    {
                        if (m_bKundenprojekt)
                        {
                            InitAnalysenKP(emDoc);
                        }
                        else
                        {
                            InitAnalysen(emDoc);
                            if (m_bInsertPageForAnalysis)
                            {
                                InsertFlächenfärbung(emDoc, e.Filename);
                            }
                        }
                    }
                    finally
                    {
                        EndInitAllMapViews(emDoc);
                    }

                    // Runs after all lookup columns exist, so the reference column named GehoertZu
                    // also gets its key handler.
                    UpdateTableViews(emDoc);
                    App.Doc.DocumentHelper.ShowTabellenauswahl(emDoc, true);
                    App.Doc.DocumentHelper.ShowInhalt(emDoc);
                    // Clearing the undo history here means that none of the setup steps above can
                    // be undone by the user.
                    emDoc.UndoManager.Clear();
                }
                catch (Exception ex)
                {
                    // InvalidDmpExcpetion passes through with its own user-facing message. Any
                    // other exception is wrapped in a plain Exception that keeps the same message
                    // and the original as its inner exception.
                    e.Document = null;
                    App.EMApplication.Current.CloseDocument(emDoc, false);
                    if (ex is InvalidDmpExcpetion)
                        throw ex;
                    else
                        throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Creates one data source for a single table of one stream, each with its own provider.
        /// Its columns come from the provider schema. Its caption comes from the schema's "Caption"
        /// extended property when one exists, otherwise it is left as generated, and in both cases
        /// it passes through GetNextCaption against the existing sources before the source and its
        /// table view are added.
        /// </summary>
        private void AddTable(App.Doc.EMDocument doc, string filename, string streamname, string tablename)
        {
            var provider = new DMPDataProvider();
            provider.Filename = filename;
            provider.StreamName = streamname;
            provider.TableName = tablename;

            var ds = new App.DataManager.EMDataSource(doc.DataManager, provider);
            ds.PersistData = false;

            // The schema is fetched before AutoGenerateColumns, and its extended properties supply
            // the caption below.
            var s = provider.Schema;
            ds.AutoGenerateColumns();
            if (s.ExtendedProperties["Caption"] != null)
                ds.Caption = (string)s.ExtendedProperties["Caption"];
            ds.Caption = LTComponentHelper.GetNextCaption(doc.DataManager, ds.Caption, false);
            doc.DataManager.DataSources.Add(ds);
            BriveVik.Easymap.App.Doc.DocumentHelper.CreateTableView(doc, ds.Name);
        }

        /// <summary>
        /// Uses one provider only to list the table names. Tables from "Daten" are added first and
        /// tables from "Standorte" after them, so for each level there can be two sources with the
        /// same table name that differ only in stream.
        /// </summary>
        private void AddTables(App.Doc.EMDocument doc, string filename)
        {
            try
            {
                var provider = new DMPDataProvider();
                provider.Filename = filename;
                foreach (string tableName in provider.TableNames)
                {
                    AddTable(doc, filename, "Daten", tableName);
                }
                foreach (var tableName in provider.StandortTableNames)
                {
                    AddTable(doc, filename, "Standorte", tableName);
                }
            }
            catch (System.Xml.Schema.XmlSchemaException ex)
            {
                // The schema error names the offending element when it is an XmlSchemaElement.
                // Otherwise the name in the message is left empty.
                var elem = ex.SourceSchemaObject as System.Xml.Schema.XmlSchemaElement;
                var err = elem == null ? string.Empty : elem.Name;
                throw new InvalidDmpExcpetion(string.Format(
                    "Die Datei {0} kann nicht verarbeitet werden, weil das DistrictManager-Projekt mehrere Spalten mit gleichem Namen enthält (z.B. \"{1}\"). Bitte korrigieren Sie dies durch Umbenennen der Spalten im DistrictManager und öffnen Sie das Projekt erneut."
                    , filename, err)
                    , ex);
            }
        }
        /// <summary>
        /// Assigns cell handlers by column name in every grid of the document. "Farbe" columns get
        /// the color handler, and "Nummer" and "GehoertZu" columns get the key handler. Columns
        /// with other names keep whatever handler they have.
        /// </summary>
        private void UpdateTableViews(App.Doc.EMDocument doc)
        {
            foreach (var gc in doc.FindTypedObject(typeof(GridControl), false))
            {
                foreach (var c in ((GridControl)gc).GridColumns)
                {
                    if (c.Name == "Farbe")
                    {
                        c.ColumnHandler = new FarbColumnHandler();
                    }
                    if (c.Name == "Nummer" || c.Name == "GehoertZu")
                    {
                        c.ColumnHandler = new DistManKeyColumnHandler();
                    }
                }
            }
        }

        /// <summary>
        /// For customer-site projects, adds to the last level's data table a chain of joins that
        /// walks up through every parent level. Example with four levels: i=3 joins GehoertZu to
        /// Ebene_3.Nummer and yields JoinedFarbeGehoertZu_3, JoinedNameGehoertZu_3 and
        /// JoinedGehoertZu_2. i=2 then keys on JoinedGehoertZu_2 into Ebene_2, and i=1 keys on
        /// JoinedGehoertZu_1 into Ebene_1. The loop must count down so that each key column exists
        /// before it is used. With one level it adds nothing.
        /// </summary>
        private void AddLookupColumnsKP(App.Doc.EMDocument doc)
        {
            var ebName = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
            var ds = GetDataSource(doc, ebName, DMPDataSourceType.Daten);
            EMReferenceColumn rc1 = null;
            for (int i = m_nDistriktEbenenCount - 1; i > 0; i--)
            {
                var dName = string.Format("Ebene_{0}", i);
                var ds2 = GetDataSource(doc, dName, DMPDataSourceType.Daten);
                // The caption of a level table's first column serves as that level's display name
                // in the captions of the joined columns.
                var levelName = ds2.Columns[0].Caption;

                rc1 = new EMReferenceColumn(ds);
                rc1.Name = string.Format("JoinedFarbeGehoertZu_{0}", i);
                rc1.Caption = string.Format(Properties.Resources.FmtFarbe_0_, levelName);
                rc1.ForeignTableName = ds2.Name;
                rc1.LocalKeyColumnName = (i == m_nDistriktEbenenCount - 1) ? "GehoertZu" : string.Format("JoinedGehoertZu_{0}", i);
                rc1.ForeignKeyColumnName = "Nummer";
                rc1.ForeignValueColumnName = "Farbe";
                ds.Columns.Add(rc1);

                rc1 = new EMReferenceColumn(ds);
                rc1.Name = string.Format("JoinedNameGehoertZu_{0}", i);
                rc1.Caption = string.Format(Properties.Resources.FmtName_0_, levelName);
                rc1.ForeignTableName = ds2.Name;
                rc1.LocalKeyColumnName = (i == m_nDistriktEbenenCount - 1) ? "GehoertZu" : string.Format("JoinedGehoertZu_{0}", i);
                rc1.ForeignKeyColumnName = "Nummer";
                rc1.ForeignValueColumnName = "Name";
                ds.Columns.Add(rc1);

                // Level 1 has no parent, so no further key column is built there.
                if (i > 1)
                {
                    rc1 = new EMReferenceColumn(ds);
                    rc1.Name = string.Format("JoinedGehoertZu_{0}", i - 1);
                    rc1.ForeignTableName = ds2.Name;
                    rc1.LocalKeyColumnName = (i == m_nDistriktEbenenCount - 1) ? "GehoertZu" : string.Format("JoinedGehoertZu_{0}", i);
                    rc1.Caption = ds2.Columns["GehoertZu"].Caption;
                    rc1.ForeignKeyColumnName = "Nummer";
                    rc1.ForeignValueColumnName = "GehoertZu";
                    ds.Columns.Add(rc1);
                }
            }
            ds.BeginBatchUpdate();
            ds.EndBatchUpdate(); 
        }
            
        /// <summary>
        /// Gives the site table of the last level a GehoertZu column. It joins the site's Nummer to
        /// Nummer in the data table of the same level and takes that row's GehoertZu. The new
        /// column takes its caption from the data table's own GehoertZu column.
        /// </summary>
        private void AddLookupColumns(App.Doc.EMDocument doc)
        {
            var emToUpdate = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
            var ebFrom = string.Format("Ebene_{0}", m_nDistriktEbenenCount);

            var dsTo = GetDataSource(doc, ebFrom, DMPDataSourceType.Standorte);

            EMReferenceColumn rc1 = null;
            var ds = GetDataSource(doc, emToUpdate, DMPDataSourceType.Daten);
            var levelName = ds.Columns["GehoertZu"].Caption;

            rc1 = new EMReferenceColumn(dsTo);
            rc1.Name = "GehoertZu";
            rc1.Caption = levelName;
            rc1.ForeignTableName = ds.Name;
            rc1.LocalKeyColumnName = "Nummer";
            rc1.ForeignKeyColumnName = "Nummer";
            rc1.ForeignValueColumnName = "GehoertZu";
            dsTo.Columns.Add(rc1);

            dsTo.BeginBatchUpdate();
            dsTo.EndBatchUpdate();
        }

        /// <summary>
        /// Fills one map view with layers. First come the area layers 1 to nBaseLayer-1 from the
        /// geography stream, then the base layer 0 from the MELRANIA file, then the optional raster
        /// layer. Each goes into the first GeographicArea under the drawing surface, or into the
        /// surface itself when there is none.
        /// </summary>
        private void InitPages(App.Doc.EMDocument doc, BriveVik.Easymap.Controls.MapView mv, string filenameDmp, string filenameMelrania, int nBaseLayer)
        {
            var emLayerFactory = new Easymap.App.Factories.EMGeographicLayerFactory();
            // Base layers 1 to N-1 come from the DMP stream; layer 0 comes from the MELRANIA file
            // below.
            for (int i = 1; i < nBaseLayer; i++) // GL 0 = GA (Gebiet)
            {
                emLayerFactory.ConnectionString = string.Format("Provider=DMP;DSN={0};Stream={1};Base-Layer={2}"
                    , filenameDmp, "Geographie (Distrikte)", i);
                emLayerFactory.Document = doc;
                try
                {
                    var gebiete = LTComponentHelper.FindByType<GeographicArea>(mv.MapContainer.Zeichenflaeche, false);
                    var c = gebiete.Count > 0 ? (WindowlessContainer)gebiete[0] : mv.MapContainer.Zeichenflaeche;
                    emLayerFactory.CreateAndInsert(c);
                }
                catch (Exception ex)
                {
                    // A failure on one level is reported and the loop goes on with the next level,
                    // so the view may end up with only some of its layers.
                    Common.Logging.TraceHelper.TraceAndReportError(ex);
                }
            }
            // Grundebene einfuegen:
            var basefac = new DMPBaseGeoLayerFactory();
            basefac.ConnectionString = string.Format("Provider=MELRANIA;DSN={0};Base-Layer={1}", filenameMelrania, 0);
            basefac.Document = doc;
            try
            {
                var gebiete = LTComponentHelper.FindByType<GeographicArea>(mv.MapContainer.Zeichenflaeche, false);
                var c = gebiete.Count > 0 ? (WindowlessContainer)gebiete[0] : mv.MapContainer.Zeichenflaeche;
                basefac.CreateAndInsert(c);
            }
            catch (BrinoVik.MMelraniaException ) // wenn die MELRANIA nicht geöffnet werden konnte, ignorieren
            {
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex);
            }

            // The raster layer is inserted last of all the layers of the view.
            InsertPtvMapServerLayer(doc, mv); 
        }
        /// <summary>
        /// Customer-site variant of the layer setup. It inserts the base map from
        /// m_kundenprojektMelrania and then the optional raster layer. Unlike InitPages, a failure
        /// here is turned into a FileLoadException that names the file and its reason, and it
        /// aborts the whole open through OpenFileHandler's handler.
        /// </summary>
        private void InitPagesKP(App.Doc.EMDocument doc, BriveVik.Easymap.Controls.MapView mv)
        {
            var emLayerFactory = new Easymap.App.Factories.EMGeographicLayerFactory();

            // When the file is not found as given, the path is resolved through the MELRANIA provider.
            if (!BriveVik.Common.IO.FileHelper.Exists(m_kundenprojektMelrania))
            {
                var provider = Maps.Providers.PhysicalMapFactory.GetProviderFromFilename(doc, m_kundenprojektMelrania)
                    as BriveVik.Maps.Providers.MELRANIA.Physical.MelraniaBasedPhysicalMap;
                // The resolved path overwrites the field, so the connection string and any error
                // message below use it.
                m_kundenprojektMelrania = provider.ResolveFilename(m_kundenprojektMelrania);
            }

            emLayerFactory.ConnectionString = string.Format("Provider=MELRANIA;DSN={0};Base-Layer={1}", m_kundenprojektMelrania, 0);
            emLayerFactory.Document = doc;

            try
            {
                var gebiete = LTComponentHelper.FindByType<GeographicArea>(mv.MapContainer.Zeichenflaeche, false);
                var c = gebiete.Count > 0 ? (WindowlessContainer)gebiete[0] : mv.MapContainer.Zeichenflaeche;
                emLayerFactory.CreateAndInsert(c);
            }
            catch (Exception ex)
            {
                throw new System.IO.FileLoadException(string.Format(
                    "Die benötigte Kartengrundlage \"{0}\" konnte nicht geöffnet werden.\nGrund:{1}"
                    , System.IO.Path.GetFileName(m_kundenprojektMelrania), ex.Message));
            }
            InsertPtvMapServerLayer(doc, mv);         
        }
        /// <summary>
        /// Adds the raster layer when the metadata named a map path; otherwise it does nothing. A
        /// failure while inserting is reported and does not stop the open.
        /// </summary>
        private void InsertPtvMapServerLayer(App.Doc.EMDocument doc, BriveVik.Easymap.Controls.MapView mv)
        {
            if (string.IsNullOrEmpty(m_ptvMapServerMap))
            {
                return;
            }
            var emLayerFactory = new BriveVik.PTVConnector.EM.PTVMapserverRasterLayerFactory();
            emLayerFactory.ConnectionString = string.Format("Provider=PTV;DSN={0}", m_ptvMapServerMap);
            emLayerFactory.Document = doc;
            try
            {
                var gebiete = LTComponentHelper.FindByType<GeographicArea>(mv.MapContainer.Zeichenflaeche, false);
                var c = gebiete.Count > 0 ? (WindowlessContainer)gebiete[0] : mv.MapContainer.Zeichenflaeche;
                emLayerFactory.CreateAndInsert(c);
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex);
            } 
        }

        /// <summary>
        /// Replaces the referenced list with a new one that holds only the area layers of the view,
        /// kept in the order FindByType returns them. Index k in this list is the layer used for
        /// level k+1 by InsertDistriktflaechen and InitAnalysen, and for level n at index n-1 by
        /// InsertFlächenfärbung.
        /// </summary>
        private void InitLayerList(ref List<GeographicLayer> liste, BriveVik.Easymap.Controls.MapView mv)
        {
            liste = new List<GeographicLayer>();
            var layers = mv.FindByType<GeographicLayer>();
            for (int i = 0; i < layers.Count; i++)
            {
                if (layers[i].LogicalLayer is Maps.Providers.ILogicalAreaLayer)
                {
                    liste.Add(layers[i]);
                }
            }
        }

        /// <summary>
        /// Reads the "Metadaten" stream of a file copy into the fields for the project kind, the
        /// customer base map, the raster map path and the site sizes. A missing "Kundenprojekt"
        /// node fails the open. Each optional node is read inside its own empty catch, so a missing
        /// or malformed attribute only leaves that value unset.
        /// </summary>
        private void ReadDmpProperties(string filename)
        {
            System.IO.Stream s = null;
            string tmpfilename = null;
            // From here on, only the copy returned by FileCopyManager is read. The other steps
            // still open the path given by the caller.
            filename = BriveVik.Common.IO.FileCopyManager.GetFileCopy(filename);
            try
            {
                s = DMPDataProvider.OpenStream(filename, "Metadaten");
            }
            catch (InvalidOperationException ex)
            {
                // Dies ist der Fehler "Invalid generic parameter 'Metadaten'", 
                // diese Methode wurde ausgelöst in der Maps/Providers/MELRANIA/Writer/DMPTransferDataSource
                // einen DMP-File zu öffnen, der aus DM v9 abgespeichert wurde. 
                throw new InvalidDmpExcpetion(Properties.Resources.ErrDmpVersionZuAlt, ex);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // A COM failure while opening the metadata stream is reported with the same
                // too-old-version message as the case above.
                throw new InvalidDmpExcpetion(Properties.Resources.ErrDmpVersionZuAlt, ex); 
            }
            XmlDocument xmldoc = new XmlDocument();
            try
            {
            xmldoc.Load(s);
            var node = xmldoc.SelectSingleNode("Metadaten/Kundenprojekt");
            if (node == null)
                throw new Exception(Properties.Resources.ErrKeineMetadatenGefunden);
            // The value is parsed as a 16-bit integer, so text that is not an integer makes
            // XmlConvert throw and fails the open.
            var nKP = XmlConvert.ToInt16(node.InnerText);
            // Any value above zero marks a customer-site project, which then requires the
            // SourceMelrania attribute.
            m_bKundenprojekt = nKP > 0;
            if (m_bKundenprojekt)
            {
                // A customer-site project without a SourceMelrania attribute throws here, because
                // the indexer returns null.
                m_kundenprojektMelrania = node.Attributes["SourceMelrania"].Value;
            }

            // Only the first drawing level of type 15 is read, and it sets the map path only when
            // prov_type is "300". A missing attribute falls into the empty catch and leaves the
            // path empty.
            node = xmldoc.SelectSingleNode("Metadaten/Zeichenebenen/Zeichenebene[@type=15]");
            if (node != null)
            {
                try
                {
                    if (node.Attributes["prov_type"].Value == "300")
                    {
                        m_ptvMapServerMap = node.Attributes["mappath"].Value;
                    }
                }
                catch
                {
                }
            }

            // Each drawing level of type 8 gives the site size for its "ebene" number, doubled.
            // Example: size 1.5 on level 2 stores 3.0 under key 2. A later node with the same
            // level overwrites an earlier one.
            foreach (XmlNode zE in xmldoc.SelectNodes("Metadaten/Zeichenebenen/Zeichenebene[@type=8]"))
            {
                try
                {
                    int ebene = XmlConvert.ToInt32(zE.Attributes["ebene"].Value);
                    m_standortgroessen[ebene] = XmlConvert.ToSingle(zE.Attributes["size"].Value) * 2.0f;
                }
                catch
                {
                }
            }
            // The type 11 size is stored under key -1, which only the customer-site symbol
            // analysis reads.
            node = xmldoc.SelectSingleNode("Metadaten/Zeichenebenen/Zeichenebene[@type=11]");
            if (node != null)
            {
                try
                {
                    m_standortgroessen[-1] = XmlConvert.ToSingle(node.Attributes["size"].Value) * 2.0f;
                }
                catch
                {
                }
            }
            }
            finally
            {
                // The stream is closed in the finally block, so it is released even when the
                // metadata is rejected above.
                s.Close();
                s.Dispose();
            }
            if (tmpfilename != null)
            {
                try
                {
                    System.IO.File.Delete(tmpfilename);
                }
                catch (Exception ex)
                {
                    Common.Logging.TraceHelper.TraceAndReportError(ex);
                }
            }
        }

        /// <summary>
        /// Opens the embedded geography to read the level count, and trims the document to the map
        /// views it needs: one, or two when the analysis page is enabled. It then fills the first
        /// view with layers through the customer-site or the normal path and records its area
        /// layers. When enabled, it does the same for the second view. Any failure to open the
        /// geography is rethrown with the file name.
        /// </summary>
        private void InitPages(App.Doc.EMDocument doc, string filename)
        {
            BrinoVik.MEmbeddedGeographie theGeographie;
            Maps.Providers.MELRANIA.Physical.DmpPhysicalMap pm = new Maps.Providers.MELRANIA.Physical.DmpPhysicalMap();
            string connectionString = string.Format("Provider=DMP;DSN={0};Stream={1}", filename, "Geographie (Distrikte)");

            if (m_bKundenprojekt)
            {
                // Customer-site projects open the embedded geography in Info mode; their base map
                // comes from the separate MELRANIA file.
                connectionString += ";Mode=Info";
            }

            try
            {
                pm.Open(connectionString, System.Threading.CancellationToken.None);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Properties.Resources.ErrKannMelrania_0_NichtOeffnen, filename), ex);
            }
            theGeographie = pm.Geographie as BrinoVik.MEmbeddedGeographie;
            // From this point on, the level count is valid for every later step.
            m_nDistriktEbenenCount = theGeographie.GetAreaEbenenCount();
            // Im eMap-EM gibt es am Anfang eine MapView, im DM2.40 aber zwei

            var mapViews = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>(false);
            // Views from index nStart onward are deleted. The list is then fetched again, and
            // anything other than exactly nStart views fails the open.
            int nStart = (m_bInsertPageForAnalysis) ? 2 : 1;
            // Überzählige MapViews löschen:
            for (int i = nStart; i < mapViews.Count; i++)
            {
                App.Doc.DocumentHelper.DeleteComponent(doc, mapViews[i]);
            }
            // Neue MapView zurückholen:
            mapViews = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>(false);

            if (mapViews.Count != nStart)
            {
                throw new Exception("Dokument enthält nicht 2 MapViews");
            }

            mapViews[0].Caption = Properties.Resources.Distriktansicht;
            mapViews[0].MapContainer.Zeichenflaeche.Caption = Properties.Resources.Distriktansicht;
            if (m_bKundenprojekt)
            {
                InitPagesKP(doc, mapViews[0]);
            }
            else
            {
                InitPages(doc, mapViews[0], filename, theGeographie.BaseGeographie.GetFileName(), m_nDistriktEbenenCount);
            }
            InitLayerList(ref gebietsebenenDistView, mapViews[0]);

            if (m_bInsertPageForAnalysis)
            {
                mapViews[1].Caption = Properties.Resources.Analyseansicht;
                mapViews[1].MapContainer.Zeichenflaeche.Caption = Properties.Resources.Analyseansicht;
                InitPages(doc, mapViews[1], filename, theGeographie.BaseGeographie.GetFileName(), m_nDistriktEbenenCount);
                InitLayerList(ref gebietsebenenAnalyseView, mapViews[1]);
            }
        }

        /// <summary>
        /// Returns the nLayer-th area layer, counted from 0, in the given map view. It returns null
        /// when the view index is past the end or the view has fewer area layers than that. Layers
        /// that are not area layers are skipped and not counted.
        /// </summary>
        private GeographicLayer GetAreaLayer(App.Doc.EMDocument doc, int nMapView, int nLayer)
        {
            var mapViews = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>(false);
            if (nMapView >= mapViews.Count)
            {
                return null;
            }
            var gls = mapViews[nMapView].FindByType<GeographicLayer>();
            int cnt = 0;
            for (int i = 0; i < gls.Count; i++)
            {
                if (gls[i].LogicalLayer is Maps.Providers.ILogicalAreaLayer)
                {
                    if (cnt == nLayer)
                    {
                        return gls[i];
                    }
                    else
                    {
                        cnt++;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the data source for a table name that reads from the requested stream. It is
        /// needed because a level can have both a "Daten" and a "Standorte" source with the same
        /// table name. It returns null when no DMP-backed source matches.
        /// </summary>
        private EMDataSource GetDataSource(App.Doc.EMDocument doc, string dataTableName, DMPDataSourceType t)
        {
            // Wir setzen voraus, dass EMDataSources nicht umbenannt werden, sonst kann diese Methode versagen
            var dss = doc.DataManager.DataSources.FindByTableName(dataTableName);
            var streamName = t == DMPDataSourceType.Daten ? "Daten" : "Standorte";
            foreach (EMDataSource ds in dss)
            {
                if (ds.DataProvider is DMPDataProvider && ((DMPDataProvider)ds.DataProvider).StreamName == streamName)
                {
                    return ds;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a fill coloring of one district level, built from the level's own Farbe column and
        /// grouped by Nummer. The layer is looked up by index in the district view's area-layer
        /// list, so nGLNumber is zero-based.
        /// </summary>
        private void InsertDistriktflaechen(App.Doc.EMDocument doc, string dataTableName, int nGLNumber)
        {
            EinfacheFlaechenfarbung DistriktKlassen = new EinfacheFlaechenfarbung();
            DistriktKlassen.Layer = gebietsebenenDistView[nGLNumber];
            DistriktKlassen.GroupByColumnName = "Nummer";
            // The column and aggregation changes are bracketed by Begin/EndSetDataSettings. The
            // finally block ends the bracket even when a change throws.
            DistriktKlassen.BeginSetDataSettings();
            try
            {
                DistriktKlassen.DataColumnNames[0] = "Farbe";
                // The aggregation mode at index 1 is set only when that slot exists.
                if (DistriktKlassen.AgrregationModes.Count > 1)
                {
                    DistriktKlassen.AgrregationModes[1] = BriveVik.Data.Aggregation.AggregationMode.First;
                }
            }
            finally
            {
                DistriktKlassen.EndSetDataSettings();
            }
            // The data source is attached only after the data settings are closed.
            var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Daten);
            DistriktKlassen.DataSource = ds;
            DistriktKlassen.Klassifizierung.GenKlassenlos(null, null, KlassenlosModes.WinSpecialColorValues);
            DistriktKlassen.Caption = DistriktKlassen.Layer.LogicalLayer.GetEntityName(Maps.Providers.EntityNameArgs.Plural);
            DistriktKlassen.WindowlessComponentFactory = new Easymap.App.Analysen.Factory.EMAnalyseLayerFactory(doc);
            Easymap.App.Analysen.AnalysisInitializationProcess.InitWithAppDefaults(DistriktKlassen);
            Easymap.App.Analysen.AnalysisInitializationProcess.AddAnalysisToDoc(DistriktKlassen, doc);
        }

        /// <summary>
        /// Decodes the embedded rounded-diamond resource into an image for customer-site symbols.
        /// </summary>
        private BriveVik.Drawing.IImage GetKundenstandortImage()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(Properties.Resources.RauteAbgerundet);
            var res = BriveVik.Drawing.Factories.Instance.CreateImage(ms);
            return res;
        }

        /// <summary>
        /// Chooses the site symbol by level. With four levels: level 4 gets the bullet, level 3 the
        /// triangle, and levels 1 and 2 the rectangle.
        /// </summary>
        private BriveVik.Drawing.IImage GetStandortImage(int ebId)
        {
            if (ebId == m_nDistriktEbenenCount)
            {   // Bullet
                return Properties.Resources.bullet.FromGDI();
            }
            else if (ebId == m_nDistriktEbenenCount - 1)
            {   // Dreieck
                return Properties.Resources.dreieck_3d.FromGDI();
            }
            else
            {
                return Properties.Resources.Rechteck_3D.FromGDI();
            }
        }

        /// <summary>
        /// Wraps the level's symbol as an embedded, recolorable image. The picture is put into the
        /// global image cache under a per-level file name, and the returned object refers to it by
        /// that name.
        /// </summary>
        private BriveVik.Common.Graphics.TransparentImage.TransparentImage GetStandortTransparentImage(int ebId)
        {
            var res = new BriveVik.Common.Graphics.TransparentImage.TransparentImage();
            res.ColorizeMode = BriveVik.Common.Graphics.TransparentImage.ColorizeMode.NonTransparentArea;
            res.EmbedPicture = true;
            res.FileName = string.Format("DMP-Import Standortsymbol {0}", ebId);
            res.LocalizedDescription = string.Format("{0} {1}",Properties.Resources.DMPImportStandortsymbol,ebId);
            BriveVik.Common.Graphics.TransparentImage.GlobalImageCache.PutImage(res.FileName, this.GetStandortImage(ebId));
            return res;
        }

        /// <summary>
        /// Adds a point-symbol analysis for the sites of one level, placed by the Lat and Lon
        /// columns. Every classification reads the Farbe column. The shape classification is a
        /// single class, 0 to 1 with open bounds, that carries the level's symbol image.
        /// </summary>
        private void InsertStandortanalyse(App.Doc.EMDocument doc, string dataTableName, GeographicArea ga, int ebId)
        {
            Symbolanalyse StandortKlassen = new Symbolanalyse();
            StandortKlassen.Map = ga;
            StandortKlassen.DataColumnNames[0] = "Farbe"; // Klassifizierung (Farbe)
            StandortKlassen.DataColumnNames[1] = "Farbe"; // Klassifizierung (Größe)
            StandortKlassen.DataColumnNames[2] = "Farbe"; // Klassifizierung (Form)
            LatLonGeocoder geocoder = new LatLonGeocoder();
            geocoder.ProjectionSettings = ga.ProjectionSettings;
            geocoder.m_FieldLat = "Lat";
            geocoder.m_FieldLon = "Lon";
            StandortKlassen.Geocoder = geocoder;
            var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Standorte);
            StandortKlassen.DataSource = ds;
            BriveVik.Classify.Klassifizierung colorKlassifizierung = StandortKlassen.SymbolanalyseImplementation.KlassifizierungFarbe;
            colorKlassifizierung.GenKlassenlos(null, null, KlassenlosModes.WinSpecialColorValues);
            colorKlassifizierung = StandortKlassen.SymbolanalyseImplementation.KlassifizierungForm;
            colorKlassifizierung.GenerateOpenBounds = true;
            colorKlassifizierung.GenAequidistant(1, 0.0, 1.0);
            colorKlassifizierung[0].Tag = this.GetStandortTransparentImage(ebId); 
            BriveVik.Classify.KlassifizierungHelper.SetDataBound(colorKlassifizierung, false, StandortKlassen.GetCustomTagType(), BriveVik.Classify.EditedFeature.Classes);

            colorKlassifizierung = StandortKlassen.SymbolanalyseImplementation.KlassifizierungGroesse;
            // The last level's default symbol is halved first. A size from the metadata, if
            // present, is applied afterwards and replaces it. Example: a stored 3.0 at
            // MeasurementScale 2 gives a size of 6.
            if (ebId == m_nDistriktEbenenCount)
            {
                colorKlassifizierung.ApplySizes(colorKlassifizierung[0].Symbolsize / 2.0, colorKlassifizierung[0].Symbolsize / 2.0);
            }
            if (m_standortgroessen.ContainsKey(ebId))
            {
                var sz = m_standortgroessen[ebId] * ga.MeasurementScale;
                colorKlassifizierung.ApplySizes(sz, sz);
            }
            BriveVik.Classify.KlassifizierungHelper.SetDataBound(colorKlassifizierung, false, StandortKlassen.GetCustomTagType(), BriveVik.Classify.EditedFeature.Size);

            StandortKlassen.Caption = ds.Caption;
            // The last level's sites are captioned with the "other sites" resource instead of the
            // data source caption.
            if (ebId == m_nDistriktEbenenCount)
            {
                StandortKlassen.Caption = Properties.Resources.AndereStandorte;
            }

            StandortKlassen.WindowlessComponentFactory = new Easymap.App.Analysen.Factory.EMAnalyseLayerFactory(doc);
            Easymap.App.Analysen.AnalysisInitializationProcess.InitWithAppDefaults(StandortKlassen);
            Easymap.App.Analysen.AnalysisInitializationProcess.AddAnalysisToDoc(StandortKlassen, doc);
        }

        /// <summary>
        /// Adds the fill coloring that the file's "Flaechenfaerbung" stream describes to the
        /// analysis view. It reads the column from the first SPALTE node and the level table from
        /// the first EBENE node under DATASOURCE. Any failure is only reported, so the open goes on
        /// without this analysis.
        /// </summary>
        private void InsertFlächenfärbung(App.Doc.EMDocument doc, string filename)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                using (var s = DMPDataProvider.OpenStream(filename, "Flaechenfaerbung"))
                    xmldoc.Load(s);
                XmlNode columnNode = xmldoc.SelectSingleNode("//DATASOURCE//SPALTE");
                XmlNode levelNode = xmldoc.SelectSingleNode("//DATASOURCE//EBENE");
                EinfacheFlaechenfarbung analyse = new EinfacheFlaechenfarbung();
                // The digits after the six-character prefix give the level. Example: "Ebene_3"
                // yields 3, which selects the analysis view's area layer at index 2 and the data
                // table "Ebene_3".
                int n = Convert.ToInt32(levelNode.InnerText.Substring(6)); // abh. von der Schreibart des DMP-Files -> AKTUALISEREN bei DM-Schema-Aenderung
                analyse.Layer = gebietsebenenAnalyseView[n - 1];
                analyse.GroupByColumnName = "Nummer";
                analyse.DataColumnNames[0] = columnNode.InnerText;
                var ds = GetDataSource(doc, levelNode.InnerText, DMPDataSourceType.Daten);
                analyse.DataSource = ds;
                // The class boundaries and styling are read from the same XML document into the
                // analysis's classification.
                EM80Klassifizierung.ReadKlassifizierung(xmldoc, analyse.Klassifizierung);
                analyse.Caption = String.Format(Properties.Resources.FmtFlaechenfaerbungNach_0_, columnNode.InnerText);
                analyse.WindowlessComponentFactory = new Easymap.App.Analysen.Factory.EMAnalyseLayerFactory(doc);
                Easymap.App.Analysen.AnalysisInitializationProcess.InitWithAppDefaults(analyse);
                Easymap.App.Analysen.AnalysisInitializationProcess.AddAnalysisToDoc(analyse, doc);
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex);
            }
        }

        /// <summary>
        /// Sets up the analyses of a normal project. Every level except the last gets an area
        /// coloring and a row-state registration that links its Nummer to its area layer in the
        /// district view. After that, every level gets a site analysis on the first GeographicArea
        /// of the first map view. Example with three levels: Ebene_1 and Ebene_2 are colored on
        /// layers 0 and 1, and sites are added for Ebene_1 to Ebene_3.
        /// </summary>
        private void InitAnalysen(App.Doc.EMDocument doc)
        {
            for (int i = 0; i < m_nDistriktEbenenCount - 1; i++) // distriktebenen count beinhaltet auch StandortEbene
            {
                string dataTableName = string.Format("Ebene_{0}", i + 1);
                if (i < m_nDistriktEbenenCount - 1)
                {
                    InsertDistriktflaechen(doc, dataTableName, i);
                }
                doc.RowStateManager.AddRegEntry(GetDataSource(doc, dataTableName, DMPDataSourceType.Daten), "Nummer", gebietsebenenDistView[i].Key(), false);
            }

            var baseLayer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.Easymap.Controls.MapView>(doc.NodeManager, false)[0];
            var ga = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>(baseLayer, false)[0];

            for (int i = 0; i < m_nDistriktEbenenCount; i++)
            {
                string dataTableName = string.Format("Ebene_{0}", i + 1);
                InsertStandortanalyse(doc, dataTableName, ga, i + 1);
            }
        }

        /// <summary>
        /// Returns a level's display name as the caption of the first column of its "Daten" table.
        /// </summary>
        private string GetEntityName(int nGLNumber, App.Doc.EMDocument doc)
        {
            string dataTableName = string.Format("Ebene_{0}", nGLNumber);
            return GetDataSource(doc, dataTableName, DMPDataSourceType.Daten).Columns[0].Caption;
        }

        /// <summary>
        /// Adds a symbol analysis of the last level's rows, colored by the color of the ancestor at
        /// level nGLNumber. It relies on the JoinedFarbeGehoertZu_{n} column that
        /// AddLookupColumnsKP created. The shape class carries the customer-site image, and the
        /// size stored under key -1 is applied when present.
        /// </summary>
        private void InsertKundenprojektSymbolanalyse(App.Doc.EMDocument doc, string dataTableName, GeographicArea ga, int 
            nGLNumber)
        {
            Symbolanalyse StandortKlassen = new Symbolanalyse();
            StandortKlassen.Map = ga;
            string colName = string.Format("JoinedFarbeGehoertZu_{0}", nGLNumber);
            StandortKlassen.DataColumnNames[0] = colName; // Klassifizierung (Farbe)
            StandortKlassen.DataColumnNames[1] = colName; // Klassifizierung (Größe)
            StandortKlassen.DataColumnNames[2] = colName; // Klassifizierung (Form)
            LatLonGeocoder geocoder = new LatLonGeocoder();
            geocoder.ProjectionSettings = ga.ProjectionSettings;
            geocoder.m_FieldLat = "Lat";
            geocoder.m_FieldLon = "Lon";
            StandortKlassen.Geocoder = geocoder;
            Klassifizierung Klassifizierung = StandortKlassen.SymbolanalyseImplementation.KlassifizierungFarbe;
            Klassifizierung.GenKlassenlos(null, null, KlassenlosModes.WinSpecialColorValues);
            Klassifizierung = StandortKlassen.SymbolanalyseImplementation.KlassifizierungForm;
            Klassifizierung[0].Tag = GetKundenstandortTransparentImage();
            BriveVik.Classify.KlassifizierungHelper.SetDataBound(Klassifizierung, false, StandortKlassen.GetCustomTagType(), BriveVik.Classify.EditedFeature.Classes);
            Klassifizierung = StandortKlassen.SymbolanalyseImplementation.KlassifizierungGroesse;
            BriveVik.Classify.KlassifizierungHelper.SetDataBound(Klassifizierung, false, StandortKlassen.GetCustomTagType(), BriveVik.Classify.EditedFeature.Size);
            if (m_standortgroessen.ContainsKey(-1))
            {
                var sz = m_standortgroessen[-1] * ga.MeasurementScale;
                Klassifizierung.ApplySizes(sz, sz);
            } 
            var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Daten);
            StandortKlassen.DataSource = ds;
            StandortKlassen.Caption = String.Format(Properties.Resources.Fmt_0_GefaerbtNach_1_, GetEntityName(m_nDistriktEbenenCount, doc), GetEntityName(nGLNumber, doc));
            StandortKlassen.WindowlessComponentFactory = new Easymap.App.Analysen.Factory.EMAnalyseLayerFactory(doc);
            Easymap.App.Analysen.AnalysisInitializationProcess.InitWithAppDefaults(StandortKlassen);
            Easymap.App.Analysen.AnalysisInitializationProcess.AddAnalysisToDoc(StandortKlassen, doc);
        }

        /// <summary>
        /// Labels the districts of one level with their Name, in brown, for customer-site projects.
        /// Higher levels get larger symbols and fonts. Example with four levels: the symbol size is
        /// 0.3 + (4 - n - 1) * 0.4, which gives 1.1 for level 1 and 0.3 for level 3, and the font
        /// is scaled by (4 - n) * 3, which gives 9 and 3.
        /// </summary>
        private void InsertKundenprojektDistriktnamen(App.Doc.EMDocument doc, GeographicArea ga, int nGLNumber)
        {
            var fd = new TextuelleSymbolanalyse();
            BriveVik.Maps.Analysis.Common.KlassifizierteAnalyseImplementationHelper.SetUnivariat(fd, true);
            fd.Map = ga;
            LatLonGeocoder geocoder = new LatLonGeocoder();
            geocoder.ProjectionSettings = ga.ProjectionSettings;
            geocoder.m_FieldLat = "Lat";
            geocoder.m_FieldLon = "Lon";
            fd.Geocoder = geocoder;
            var klassifizierung = fd.SymbolanalyseImplementation.KlassifizierungFarbe;
            float symbolsize = 0.3f + (m_nDistriktEbenenCount - nGLNumber - 1) * 0.4f;
            klassifizierung.ApplySizes(symbolsize, symbolsize);
            klassifizierung.ApplyColors(BriveVik.Drawing.Color.Brown, BriveVik.Drawing.Color.Brown);
            fd.LabellingAnchor = BriveVik.Drawing.AnchorStyles.None;
            fd.LabellingStyle.Brush = BriveVik.Drawing.Brushes.Brown; 
            fd.TextFormat = "[Name]";
            fd.LabellingStyle.Font = new BriveVik.Drawing.Font(fd.LabellingStyle.Font.Name, fd.LabellingStyle.Font.Size * (m_nDistriktEbenenCount - nGLNumber) * 3.0f, BriveVik.Drawing.FontStyle.Regular, BriveVik.Drawing.GraphicsUnit.Point);
            string dataTableName = string.Format("Ebene_{0}", nGLNumber);
            var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Daten);
            fd.DataSource = ds;
            fd.DataColumnNames[0] = "Nummer";
            fd.Caption = String.Format(Properties.Resources.Fmt_0_Namen, GetEntityName(nGLNumber, doc));
            fd.WindowlessComponentFactory = new Easymap.App.Analysen.Factory.EMAnalyseLayerFactory(doc);
            Easymap.App.Analysen.AnalysisInitializationProcess.InitWithAppDefaults(fd);
            Easymap.App.Analysen.AnalysisInitializationProcess.AddAnalysisToDoc(fd, doc);
        }

        /// <summary>
        /// Draws the district borders of one level as a Voronoi analysis over the last level's
        /// rows. Every data column reads the key that links each row to its ancestor at that level.
        /// The level directly above the last reads GehoertZu itself; higher levels read the
        /// JoinedGehoertZu_{n} columns built by AddLookupColumnsKP.
        /// </summary>
        private void InsertKundenprojektVoronoianalyse(App.Doc.EMDocument doc, string dataTableName, GeographicArea ga, int nGLNumber)
        {
            var fd = new DifferentialVoronoiAnalyse();
            fd.Map = ga;
            var columnName = nGLNumber == m_nDistriktEbenenCount - 1 ? "GehoertZu" 
                : string.Format("JoinedGehoertZu_{0}", nGLNumber);
            for (int i = 0; i < fd.DataColumnNames.Count; i++)
            {
                fd.DataColumnNames[i] = columnName;
            }

            LatLonGeocoder geocoder = new LatLonGeocoder();
            geocoder.ProjectionSettings = ga.ProjectionSettings;
            geocoder.m_FieldLat = "Lat";
            geocoder.m_FieldLon = "Lon";
            fd.Geocoder = geocoder;

            var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Daten);
            fd.DataSource = ds;
            fd.Caption = String.Format(Properties.Resources.Fmt_0_Grenzen, GetEntityName(nGLNumber, doc));
            fd.WindowlessComponentFactory = new Easymap.App.Analysen.Factory.EMAnalyseLayerFactory(doc);
            Easymap.App.Analysen.AnalysisInitializationProcess.InitWithAppDefaults(fd);
            Easymap.App.Analysen.AnalysisInitializationProcess.AddAnalysisToDoc(fd, doc);

            // The border width is set only when an analysis layer exists after the analysis is
            // added. Example with four levels: (4 - n - 1) * 3 gives level 1 a width of 6, level 2
            // a width of 3 and level 3 a width of 0.
            if (fd.AnalyseLayer != null)
            {
                (fd.AnalyseLayer as Maps.Analysis.Layers.VoronoiLayer).VoronoiLayerImplementation.BorderWidth = (m_nDistriktEbenenCount - nGLNumber - 1) * 3.0f;
            }
        }

        /// <summary>
        /// Registers the customer-site image in the global cache under a fixed name and returns a
        /// reference to it. It uses AlwaysReplaceColor, unlike the per-level site images.
        /// </summary>
        private Common.Graphics.TransparentImage.TransparentImage GetKundenstandortTransparentImage()
        {
            var res = new BriveVik.Common.Graphics.TransparentImage.TransparentImage();
            res.ColorizeMode = BriveVik.Common.Graphics.TransparentImage.ColorizeMode.AlwaysReplaceColor;
            res.EmbedPicture = true;
            res.FileName = "DMP-Import Kundenstandort";
            res.LocalizedDescription = Properties.Resources.DMPImportKundenstandort;
            BriveVik.Common.Graphics.TransparentImage.GlobalImageCache.PutImage(res.FileName, GetKundenstandortImage());
            return res;
        }

        /// <summary>
        /// Sets up the analyses of a customer-site project on the first GeographicArea of the first
        /// map view. Every ancestor-colored symbol analysis is added first. Then, level by level,
        /// the border analysis and the name labels are added, and finally a site analysis for every
        /// level. The first two loops always read the last level's table "Ebene_{N}".
        /// </summary>
        private void InitAnalysenKP(App.Doc.EMDocument doc)
        {
            var baseLayer = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.Easymap.Controls.MapView>(doc.NodeManager, false)[0];
            var ga = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.WindowlessComponents.Special.Predefined.GeographicArea>(baseLayer, false)[0];
            for (int i = 1; i < m_nDistriktEbenenCount; i++)
            {
                string dataTableName = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
                InsertKundenprojektSymbolanalyse(doc, dataTableName, ga, i);
            }
            for (int i = 1; i < m_nDistriktEbenenCount; i++)
            {
                string dataTableName = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
                InsertKundenprojektVoronoianalyse(doc, dataTableName, ga, i);
                InsertKundenprojektDistriktnamen(doc, ga, i);
            }

            for (int i = 0; i < m_nDistriktEbenenCount; i++)
            {
                string dataTableName = string.Format("Ebene_{0}", i + 1);
                InsertStandortanalyse(doc, dataTableName, ga, i + 1);
            }
        }

        /// <summary>
        /// Turns painting off in every map view, so the layers and analyses can be added without a
        /// redraw each time. EndInitAllMapViews turns it back on.
        /// </summary>
        private void BeginInitAllMapviews(App.Doc.EMDocument doc)
        {
            var l = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>(false);
            foreach (var mv in l)
            {
                mv.MapContainer.EnablePaint = false;
            }
        }

        /// <summary>
        /// Turns painting back on in every map view and refreshes each one, so the added content is
        /// drawn once.
        /// </summary>
        private void EndInitAllMapViews(App.Doc.EMDocument doc)
        {
            var l = doc.NodeManager.FindByType<BriveVik.Easymap.Controls.MapView>(false);
            foreach (var mv in l)
            {
                mv.MapContainer.EnablePaint = true;
                mv.MapContainer.Refresh();
            }
        }

        /// <summary>
        /// Set by ReadDmpProperties from the "Kundenprojekt" metadata. It chooses between the
        /// customer-site and the normal setup in every later step.
        /// </summary>
        bool m_bKundenprojekt = false;
        /// <summary>
        /// Area layers of the district view, set by InitPages through InitLayerList and indexed by
        /// level minus one.
        /// </summary>
        List<GeographicLayer> gebietsebenenDistView;
        /// <summary>
        /// Area layers of the analysis view. This list is filled only when the analysis page is
        /// enabled.
        /// </summary>
        List<GeographicLayer> gebietsebenenAnalyseView;

        /// <summary>
        /// Factory for the base map layers. It overrides only the visibility decision made for each
        /// inserted layer.
        /// </summary>
        private class DMPBaseGeoLayerFactory : Easymap.App.Factories.EMGeographicLayerFactory
        {
            protected override bool SetVisible(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.Maps.Providers.IPhysicalMap map, bool singleLayer)
            {
                // Bei der Grundebene sind nur die Gebietsebenen sichtbar
                var gl = wc as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
                if(gl!=null && gl.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
