/*
 * Converts a DMP project file into a new Easymap document with district hierarchy structures.
 * OpenFileHandler drives the whole conversion. It first reads the file's metadata into instance
 * fields. It then loads every Daten and Standorte stream table as a data source and builds the
 * geography and aggregation structures from the embedded district geography. Finally it deletes
 * the tables the structures no longer need. Order matters: ReadDmpProperties sets the
 * customer-project flag and building-block name used by later steps, and InitStructures sets the
 * level count read by the cleanup and lookup helpers. Any failure closes the half-built document.
 */
using System.Threading.Tasks;
using BriveVik.BrinoVik;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.DMPDataProvider;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Controls;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Services;
using BriveVik.Projection;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using GeographicLayerCommands = BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands;

namespace BriveVik.Easymap.Aggregation.Conversion {
   class DmpConversion {
      #region private

      /// <summary>
      /// True when the metadata's Kundenprojekt value is greater than zero. It switches the map
      /// source, the base layer, the root structure and the name source in the later steps.
      /// </summary>
      bool m_bKundenprojekt;
      /// <summary>
      /// Value that DM84 writes into key and GehoertZu columns for entries with no assignment.
      /// ConvertAIDUnassignedToDBNull turns it into DBNull.
      /// </summary>
      const string AID_UNASSIGNED_DM84 = "-2";

      #endregion // private

      /// <summary>
      /// Handles opening a DMP file. The document is created empty first, so every failure path
      /// must close it again. On success e.Document holds it. On failure e.Document is reset to
      /// null. An InvalidDmpExcpetion is rethrown unchanged, while any other exception is wrapped
      /// in a new Exception with the same message.
      /// </summary>
      public void OpenFileHandler(object sender, FileFormatArgs e) {
         // Anlegen eines leeren Knotenbaums
         EMDocument doc = EMApplication.Current.CreateEmptyDoc(false, true);

         // Everything, including the download, runs under a wait indicator tied to the new
         // document's form.
         using (new PleaseWait(doc.Form)) {
            FileProviderArgs fpa = new FileProviderArgs(e.Filename, doc.Form.ToIWindow());
            fpa.Name = e.Name;
            // Blocks modally until the file provider has a local copy. The provider may change the
            // display name, which is then copied back to e.Name, and all later steps read from the
            // local file name.
            var fp = FileManager.Instance.DownloadLocalCopyAsync(fpa).WaitModal().Result;
            if (e.Name != fpa.Name) e.Name = fpa.Name;
            e.Filename = fp.LocalFilename;

            // A missing file is checked before the try block, so the document is closed here
            // explicitly and a FileNotFoundException reports the user-facing name.
            if (!fp.Exists.GetValueOrDefault()) {
               EMApplication.Current.CloseDocument(doc, false);
               throw new FileNotFoundException(string.Format(Conversion_Resources.FileNotFound, e.Name), e.Name, fp.Exception);
            }

            e.Document = doc;
            doc.Caption = Path.GetFileNameWithoutExtension(e.Name);
            try {
               // Must run first, because it fills m_bKundenprojekt and m_bausteinePlurName.
               // IsInvalidSystemColumn and InitStructures depend on both.
               ReadDmpProperties(e.Filename);

               bool bKonvertiereEbenenNamen = true;  // in neueren Versionen von DM 84 wird der Caption-Wert richtig aus dem Header geladen
               if (m_bKundenprojekt && !bKonvertiereEbenenNamen)
                  throw new Exception(Conversion_Resources.MeldungKeineKonversionKundenprojekt);

               // Tabellen hinzufügen
               AddTables(doc, e.Filename);

               // Systemspalten in den Tabellen verstecken
               HideDMSystemColumns(doc);

               // InitPages and InitStructures must precede CleanupTables. InitStructures sets
               // m_nDistriktEbenenCount and hands the level tables to the structure factories
               // before CleanupTables deletes the intermediate ones.
               InitPages(doc, e.Filename);
               InitStructures(doc, e.Filename);
               CleanupTables(doc, m_nDistriktEbenenCount);
               // Runs last among the table steps because InsertAndereStandorte, called inside
               // InitStructures, fills the set of tables that need a view.
               AddTableViews(doc);
               AggregationPluginState.ShowDistriktverwaltung(doc, true);

               // Nun store excluded values
               AggregationPluginState.GetAggregationPluginState(doc).DocumentWideProperties.ActivateAggregationOps(doc, null);

               // The conversion itself must not be undoable, so the undo history gathered while
               // building is dropped along with the last-modified markers.
               doc.UndoManager.Clear();
               BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.ClearLastModified(doc);
            } catch (Exception ex) {
               e.Document = null;
               EMApplication.Current.CloseDocument(doc, false);
               if (ex is InvalidDmpExcpetion)
                  throw;
               throw new Exception(ex.Message, ex);
            }
         }
      }


      /// <summary>
      /// Creates one persisted data source over a single table of the given stream. The caption
      /// comes from the schema's "Caption" extended property when present and is then made unique
      /// within the document. For example, a second table whose caption is already taken receives
      /// the next free caption. AddTables calls this for every Daten and Standorte table.
      /// </summary>
      void AddTable(EMDocument doc, string filename, string streamname, string tablename) {
         var provider = new DMPDataProvider();
         provider.Filename = filename;
         provider.StreamName = streamname;
         provider.TableName = tablename;
         EMDataSource ds = new EMDataSource(doc.DataManager, provider);
         ds.PersistData = true;

         // Prüfen, ob es eine Caption für den Datensatz gibt
         DataTable dt = provider.Schema;
         // Columns are generated from the provider before the caption is applied, and the schema
         // is read first so that an invalid schema fails before anything is added to the document.
         ds.AutoGenerateColumns();
         if (dt.ExtendedProperties["Caption"] != null)
            ds.Caption = (string)dt.ExtendedProperties["Caption"];

         ds.Caption = LTComponentHelper.GetNextCaption(doc.DataManager, ds.Caption);

         doc.DataManager.DataSources.Add(ds);

         if (ds.DataProvider is null) {
            throw new Exception("ds.DataProvider == null");
         }
      }

      /// <summary>
      /// Loads every table of the "Daten" stream, then every table of the "Standorte" stream, into
      /// the document. Both streams can hold tables with the same name, such as Ebene_2, which
      /// GetDataSource later tells apart by stream name.
      /// </summary>
      void AddTables(EMDocument doc, string filename) {
         try {
            var provider = new DMPDataProvider();
            provider.Filename = filename;
            foreach (var tablename in provider.TableNames) {
               AddTable(doc, filename, "Daten", tablename);
            }

            foreach (var tablename in provider.StandortTableNames) {
               AddTable(doc, filename, "Standorte", tablename);
            }
         } catch (XmlSchemaException ex) {
            XmlSchemaElement e = ex.SourceSchemaObject as XmlSchemaElement;
            string strName = e is null ? string.Empty : e.Name;
            string message = string.Format(Conversion_Resources.Fmt_Meldung_DoppelteSpaltennamen, filename, strName);
            var exx = new InvalidDmpExcpetion(message, ex);
            throw exx;
         }
      }

      /// <summary>
      /// Walks Ebene_0 through Ebene_{m_nDistriktEbenenCount} inclusive, in both streams, and
      /// blanks empty strings to DBNull. It depends on m_nDistriktEbenenCount, so it is only
      /// meaningful after InitStructures has set it.
      /// </summary>
      void ConvertEmptyStringToDBNull(EMDocument doc) {
         for (int i = 0; i <= m_nDistriktEbenenCount; i++) {
            EMDataSource ds1 = GetDataSource(doc, string.Format("Ebene_{0}", i), DMPDataSourceType.Daten);
            if (ds1 != null) {
               ConvertEmptyStringToDBNull(ds1);
            }

            EMDataSource ds2 = GetDataSource(doc, string.Format("Ebene_{0}", i), DMPDataSourceType.Standorte);
            if (ds2 != null) {
               ConvertEmptyStringToDBNull(ds2);
            }
         }
      }

      /// <summary>
      /// Returns the Daten table of the highest level number, Ebene_{m_nDistriktEbenenCount}. This
      /// is the table used as Sachdaten for the join and the count column. It returns null if that
      /// table does not exist, including while the count is still -1.
      /// </summary>
      DataSource GetSachdaten(EMDocument doc) {
         DataSource ds = GetDataSource(doc, string.Format("Ebene_{0}", m_nDistriktEbenenCount), DMPDataSourceType.Daten);
         return ds;
      }

      /// <summary>
      /// Data sources that get a table view at the end of the conversion. A set is used so that a
      /// table registered twice gets only one view.
      /// </summary>
      private HashSet<DataSource> m_benoetigteTabellenansichten = new HashSet<DataSource>();


      /// <summary>
      /// Renames the Sachdaten table to its resource caption, then creates one table view per table
      /// collected by InsertAndereStandorte.
      /// </summary>
      void AddTableViews(EMDocument doc) {
         var sachdatenDs = GetSachdaten(doc);
         if (sachdatenDs != null) {
            sachdatenDs.Caption = Conversion_Resources.Sachdaten;
         }

         foreach (DataSource ds in m_benoetigteTabellenansichten) {
            DocumentHelper.CreateTableView(doc, ds.Name);
         }
      }

      /// <summary>
      /// Number of area levels in the embedded geography. It stays -1 until InitStructures sets it,
      /// and Ebene_{n} with this n is the finest-level table.
      /// </summary>
      private int m_nDistriktEbenenCount = -1;
      private string m_kundenprojektMelrania = string.Empty;
      /// <summary>
      /// Map path read from a type 15 drawing layer whose prov_type is "300". It stays empty
      /// otherwise.
      /// </summary>
      private string m_ptvMapServerMap = string.Empty;
      /// <summary>
      /// Plural name of the building blocks, taken from the metadata. IsInvalidSystemColumn treats
      /// a column named "Anzahl " plus this name as a system column.
      /// </summary>
      private string m_bausteinePlurName = string.Empty;
      /// <summary>
      /// Symbol sizes keyed by level id, with -1 used for the type 11 drawing layer. Each stored
      /// value is twice the metadata "size". For example, a size of 4.5 is stored as 9.0.
      /// </summary>
      private Dictionary<int, float> m_standortgroessen = new Dictionary<int, float>();

      /// <summary>
      /// Reads the XML in the "Metadaten" stream and fills the instance fields used by later
      /// conversion steps. It works on a file copy. Failure to open the stream, with
      /// InvalidOperationException or COMException, is reported as a DMP version that is too old. A
      /// missing Kundenprojekt node is an error. The optional drawing-layer entries are parsed
      /// inside empty catch blocks, so a malformed one simply leaves its field at its default.
      /// </summary>
      void ReadDmpProperties(string filename) {
         Stream st = null;
         string tempFile = null;
         filename = FileCopyManager.GetFileCopy(filename);

         try {
            st = DMPDataProvider.OpenStream(filename, "Metadaten");
         } catch (InvalidOperationException ex) {
            throw new InvalidDmpExcpetion(Conversion_Resources.ErrDmpVersionZuAlt, ex);
         } catch (System.Runtime.InteropServices.COMException ex) {
            throw new InvalidDmpExcpetion(Conversion_Resources.ErrDmpVersionZuAlt, ex);
         }

         XmlDocument xDoc = new XmlDocument();
         try {
            // The stream is closed in finally so that an XML parse error does not leave the file
            // copy's stream open.
            xDoc.Load(st);
         } finally {
            st.Close();
         }

         XmlNode xMetadaten = xDoc.SelectSingleNode("Metadaten/Kundenprojekt");
         if (xMetadaten == null) {
            throw new Exception(Conversion_Resources.ErrKeineMetadatenGefunden);
         }

         // Parsed as a 16-bit integer, and any value above zero marks a customer project. For
         // example, "1" gives true and "0" gives false.
         short nKundenprojekt = XmlConvert.ToInt16(xMetadaten.InnerText);
         m_bKundenprojekt = nKundenprojekt > 0;

         // Umwege über Drive-Mapping vermeiden
         if (m_bKundenprojekt)
            m_kundenprojektMelrania = xMetadaten.Attributes["SourceMelrania"].Value;

         xMetadaten = xDoc.SelectSingleNode("Metadaten/Zeichenebenen/Zeichenebene[@type=15]");
         if (xMetadaten != null)
            try {
               if (xMetadaten.Attributes["prov_type"].Value == "300")
                  m_ptvMapServerMap = xMetadaten.Attributes["mappath"].Value;
            } catch { }


         // Every type 8 drawing layer contributes one entry keyed by its "ebene" attribute. A
         // later layer with the same id overwrites the earlier one, and entries that fail to parse
         // are skipped individually.
         var pointLayer = xDoc.SelectNodes("Metadaten/Zeichenebenen/Zeichenebene[@type=8]");
         foreach (XmlNode point in pointLayer) {
            try {
               // 2015-04-07: Offensichtlich nimmt man einfach die Hälfte, sodass man auf den Radius kommt. Ich nehme einfach das doppelte. Interessierige Sachen werden in Z.99999 erzeugt.
               int ebid = XmlConvert.ToInt32(point.Attributes["ebene"].Value);
               m_standortgroessen[ebid] = 2.0f * XmlConvert.ToSingle(point.Attributes["size"].Value);
            } catch {
            }
         }
         xMetadaten = xDoc.SelectSingleNode("Metadaten/Zeichenebenen/Zeichenebene[@type=11]");
         if (xMetadaten != null)
            try {
               m_standortgroessen[-1] = 2.0f * XmlConvert.ToSingle(xMetadaten.Attributes["size"].Value);
            } catch { }

         // The building-block name comes from the type 1 layer. For customer projects it comes
         // from the type 11 layer instead.
         xMetadaten = xDoc.SelectSingleNode("Metadaten/Zeichenebenen/Zeichenebene[@type=1]");
         if (m_bKundenprojekt) {
            xMetadaten = xDoc.SelectSingleNode("Metadaten/Zeichenebenen/Zeichenebene[@type=11]");
         }
         if (xMetadaten != null)
            try {
               m_bausteinePlurName = xMetadaten.Attributes["name"].Value;
            } catch { }


         st.Close();
         st.Dispose();
         st = null;

         if (tempFile != null) {
            try {
               File.Delete(tempFile);
            } catch (Exception ex) {
               TraceHelper.TraceAndReportError(ex, true);
            }
         }
      }

      /// <summary>
      /// Chooses which DMP stream, "Daten" or "Standorte", a level table is looked up in.
      /// </summary>
      enum DMPDataSourceType {
         Daten,
         Standorte,
      }

      /// <summary>
      /// Removes tables that are no longer needed after the structures have been built. For each
      /// level 1 to nMaxEbene, a table of a level below nMaxEbene is deleted in both streams. For
      /// nMaxEbene itself, the Daten table loses its system columns and is deleted only if no
      /// non-infrastructure column remains. Its Standorte table is deleted only if it is empty. For
      /// example, with nMaxEbene 3, Ebene_1 and Ebene_2 are removed, and Ebene_3 is kept if it
      /// still has its own columns or rows.
      /// </summary>
      void CleanupTables(EMDocument doc, int nMaxEbene) {

         for (int i = 1; i <= nMaxEbene; i++) {
            string tableName = string.Format("Ebene_{0}", i);

            EMDataSource ds = GetDataSource(doc, tableName, DMPDataSourceType.Daten);
            if (ds != null && i != nMaxEbene)
               DocumentHelper.DeleteComponent(doc, ds);
            else if (ds != null) {
               // remove special fields
               int count = 0;
               // Iterates backwards so that removing column j does not shift columns not yet
               // visited. It stops at index 1, so column 0, the key, is never removed or counted.
               for (int j = ds.Columns.Count - 1; j >= 1; j--) {
                  if (IsInvalidSystemColumn(ds.Columns[j])) {
                     ds.Columns.Remove(ds.Columns[j]);
                  } else if (!ds.Columns[j].IsInfrastructureColumn)
                     count++;
               }
               if (count == 0)
                  DocumentHelper.DeleteComponent(doc, ds);
            }

            ds = GetDataSource(doc, tableName, DMPDataSourceType.Standorte);
            if (ds != null && i != nMaxEbene)
               DocumentHelper.DeleteComponent(doc, ds);
            else if (ds != null && ds.Rows.Count == 0)
               DocumentHelper.DeleteComponent(doc, ds);
         }
      }


      /// <summary>
      /// Column names that DM writes as system data. HideDMSystemColumns hides them, and
      /// IsInvalidSystemColumn uses them to decide which columns CleanupTables removes.
      /// </summary>
      static string[] s_DMSystemColumnNames = new string[] { "GehoertZu", "Farbe", "Nummer", "Fläche", "Lage", "Name", "AndereStandorteAnzahl", "Lat", "Lon" };


      /// <summary>
      /// Hides system columns in Ebene_1, Ebene_2 and so on, stopping at the first level number
      /// without a Daten table. A gap in the numbering therefore leaves every later level
      /// untouched. Standorte tables hide only the fixed system names and do not apply the Analyse_
      /// or Anzahl rules.
      /// </summary>
      void HideDMSystemColumns(EMDocument doc) {
         int i = 0;
         while (true) {
            i++;
            string tableName = string.Format("Ebene_{0}", i);
            var ds = GetDataSource(doc, tableName, DMPDataSourceType.Daten);
            if (ds is null) break;

            for (int j = ds.Columns.Count - 1; j >= 2; j--) {  // Spalten 0 (Nummer)  und 1 (Name) nicht verstecken
               var c = ds.Columns[j];
               if (IsInvalidSystemColumn(c)) {
                  ds.Columns[j].Hidden = true;
               }
            }

            var ads = GetDataSource(doc, tableName, DMPDataSourceType.Standorte);
            if (ads != null) {
               foreach (string colName in s_DMSystemColumnNames) {
                  var c = ads.Columns[colName];
                  if (c != null) c.Hidden = true;
               }
            }
         }
      }


      /// <summary>
      /// Keeps only the first map view of the new document and gives it, and its drawing surface,
      /// the district-view caption. It expects the empty document to contain at least one map view,
      /// because index 0 is accessed unconditionally.
      /// </summary>
      void InitPages(EMDocument doc, string filename) {
         var mapViews = LTComponentHelper.FindByType<MapView>(doc.NodeManager);

         for (int i = 1; i < mapViews.Count; i++) {
            DocumentHelper.DeleteComponent(doc, mapViews[i] as ILTComponent);
         }

         mapViews[0].Caption = Conversion_Resources.Distriktansicht;
         mapViews[0].MapContainer.Zeichenflaeche.Caption = Conversion_Resources.Distriktansicht;
      }


      /// <summary>
      /// Replaces the unassigned marker "-2" and empty strings in column c with DBNull. Before
      /// doing so, it allows nulls on the underlying DataColumn when the provider table has a
      /// column of that name. Errors are traced and reported but not thrown, so the conversion
      /// continues with the column partly or not at all converted.
      /// </summary>
      static void ConvertAIDUnassignedToDBNull(Column c) {
         try {
            ColumnPropertyDescriptor pd = c.PropertyDescriptor;
            ProviderBasedDataSource ds = c.DataSource as ProviderBasedDataSource;
            if (ds != null && ds.DataProvider != null && ds.DataProvider.Table != null && ds.DataProvider.Table.Columns[c.Name] != null) {
               // An dieser Stelle stellen wir die Spalte auf DBNull.Value. Dadurch wird die Spalte intern auf dem DataProviderLayer vom Typ integer.
               DataColumn dc = ((DataTable)ds.InnerDataSource).Columns[c.Name];
               dc.AllowDBNull = true;
            }

            for (int i = 0; i < c.DataSource.Rows.Count; i++) {
               object row = c.DataSource.Rows[i];
               object val = pd.GetValue(row);

               // object.Equals compares by value here, so only string cells equal to "-2" or ""
               // match. An integer -2 does not.
               if (object.Equals(val, AID_UNASSIGNED_DM84) || object.Equals(val, string.Empty)) {
                  pd.SetValue(row, DBNull.Value);
                  TraceHelper.Assert(pd.GetValue(row) is DBNull, false);
               }
            }
         } catch (Exception ex) {
            TraceHelper.TraceAndReportError(ex, true);
         }
      }


      /// <summary>
      /// Sets every string-typed cell that holds exactly "" to DBNull. Columns of other types and
      /// null cells are left unchanged.
      /// </summary>
      static void ConvertEmptyStringToDBNull(DataSource ds) {
         var props = ((ITypedList)ds).GetItemProperties(null).Cast<PropertyDescriptor>().Where((pd) => pd.PropertyType == typeof(string));
         foreach (object row in ds.Rows) {
            foreach (var p in props) {
               if (object.Equals(p.GetValue(row), string.Empty))
                  p.SetValue(row, DBNull.Value);
            }
         }
      }


      /// <summary>
      /// Hängt bei doppelten Vorkommen von Werten verlaufende Nummer an.
      /// Das Feld darf für neue Werte von DBNull.Value enthalten.
      /// </summary>
      static void MakeUnique(Column c, bool allowDBNull) {
         try {
            if (c.DataType != typeof(string)) {
               throw new Exception("Nur für String-Columns unterstützt.");
            }

            ColumnPropertyDescriptor pd = c.PropertyDescriptor;
            Dictionary<object, int> counter = new Dictionary<object, int>(c.DataSource.Rows.Count);

            for (int i = 0; i < c.DataSource.Rows.Count; i++) {
               object row = c.DataSource.Rows[i];
               object val = pd.GetValue(row);

               if (val is DBNull) {
                  if (allowDBNull)
                     continue;
                  else
                     val = "ID";
               }

               int current;
               // TryGetValue sets current to 0 when the value is new, so a first occurrence stores
               // 0, and the next repeat gets suffix 1.
               if (counter.TryGetValue(val, out current)) {
                  current++;
                  string s = string.Format("{0}_{1}", val, current);
                  pd.SetValue(row, s);
               }

               counter[val] = current;
            }
         } catch (Exception ex) {
            TraceHelper.TraceAndReportError(ex, true);
         }
      }

      /// <summary>
      /// Builds the document's geography and aggregation structures from the DMP district
      /// geography. It opens the embedded map to read the level count and level metadata. It
      /// inserts a geographic layer for the base geography and adds the other-locations analysis.
      /// It then creates one algorithmic district structure per level above the root, followed by
      /// one concrete location structure for each level whose Standorte table has rows.
      /// </summary>
      void InitStructures(EMDocument doc, string filename) {
         var mapView = LTComponentHelper.FindFirstByType<MapView>(doc.NodeManager);

         var melrania = new DmpPhysicalMap();
         string melraniaSource = string.Format("Provider=DMP;DSN={0};Stream={1}", filename, "Geographie (Distrikte)");
         if (m_bKundenprojekt) {
            // Customer projects open the embedded map in info mode.
            melraniaSource += ";Mode=Info";
         }
         try {
            melrania.Open(melraniaSource, System.Threading.CancellationToken.None);
         } catch (Exception ex) {
            throw new Exception(string.Format(Conversion_Resources.ErrKannMelrania_0_NichtOeffnen, filename), ex);
         }
         var geo = melrania.Geographie as MEmbeddedGeographie;
         m_nDistriktEbenenCount = geo.GetAreaEbenenCount();
         // Keys are hierarchical only when there are more than two area levels. For example, three
         // levels give KeyTypes.Hierarchical and two give NonHierarchical.
         bool hasHierarchicalKeys = m_nDistriktEbenenCount > 2;

         var creationInfo = new StructureCommonCreationInfo();
         creationInfo.KeyType = hasHierarchicalKeys ? KeyTypes.Hierarchical : KeyTypes.NonHierarchical;
         creationInfo.RootKeysAreHierarchical = false;
         creationInfo.RootLayerType = RootLayerTypes.LogicalLayer;

         MelraniaPhysicalMap melrania0 = new MelraniaPhysicalMap();
         // A customer project takes the base geography path from the SourceMelrania metadata. Otherwise
         // it comes from the embedded geography. If the path does not exist, it is resolved
         // relative to the project file.
         var filename1 = m_bKundenprojekt ? m_kundenprojektMelrania : geo.BaseGeographie.GetFileName();
         // A path that does not exist as given is resolved through the DMP map, relative to the
         // project file.
         if (!File.Exists(filename1)) {
            filename1 = melrania.ResolveFilename(filename1);
         }
         // For customer projects the base layer stays 0. Otherwise it is the id of the finest
         // restricted level of the base geography.
         int baseEbene = 0;
         if (!m_bKundenprojekt) {
            baseEbene = (int)geo.BaseGeographie.GetFeinsteEbeneRestricted().GetEbenenID();
         }
         var csv = new ConnectionStringBuilder("MELRANIA", filename1);
         csv.AdditionalSettings.Set("Base-Layer", baseEbene.ToString());
         var melraniaSource1 = csv.GetConnectionString();
         melrania0.Open(melraniaSource1, System.Threading.CancellationToken.None);

         var factory = new EMGeographicLayerFactory();
         factory.ConnectionString = melraniaSource1;
         factory.Document = doc;

         var paper = LTComponentHelper.FindFirstByType<Paper>(mapView.MapContainer.Root);
         // The geographic layer goes into the first Paper of the single remaining map view. The
         // GeographicArea found next is the one the structures and the analysis are attached to.
         factory.CreateAndInsert(paper);

         var gl = LTComponentHelper.FindFirstByType<GeographicArea>(doc.NodeManager);
         creationInfo.InsertIntoMaps.Add((gl as ILTComponent).Name);

         // Runs here because m_nDistriktEbenenCount has just been set, and the blanking must
         // happen before the tables are handed to the structure factories below.
         ConvertEmptyStringToDBNull(doc);

         var dataTable = GetSachdaten(doc);
         if (dataTable != null) {
            creationInfo.JoinSachdaten = dataTable;
            // The Sachdaten table is joined on its first column.
            creationInfo.JoinSachdatenKeyColumn = dataTable.Columns[0].Name;
         }

         string dataTableName = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
         InsertAndereStandorte(doc, dataTableName, gl);


         IGeographicStructure rootStructure = null;

         // A customer project uses a point structure as the root. It is built from the
         // finest-level Daten table using the Nummer and Name columns and Lat/Lon geocoding,
         // bounded by the geographic layer's viewport. If the factory leaves no PointStructure
         // behind, the conversion fails.
         if (m_bKundenprojekt) {
            // create POI-Layer with all PopPoints
            string dataTableName1 = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
            var dp = GetDataSource(doc, dataTableName1, DMPDataSourceType.Daten);

            var initProperties = new EMPointStructureFactory.InitProperties();
            initProperties.DataSourceProvider = dp;
            initProperties.KeyColumnName = "Nummer";
            initProperties.NameColumnName = "Name";
            initProperties.Geocoder = new LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
            initProperties.BegrenzungDefinition = GeographicLayerCommands.BegrenzungFestlegen.Helper.Create(gl.Viewport.Bounds, gl.ProjectionSettings, doc);
            initProperties.DataAccessMode = EMPointStructureFactory.InitProperties.DataAccessModes.CopyTable;
            var gn = geo.GetEbene(geo.GetAreaEbenenCount(), true);
            initProperties.SingularEntityName = gn.GetSingName();
            initProperties.PluralEntityName = gn.GetPlurName();
            initProperties.UpdateMode = EMPointStructureFactory.InitProperties.UpdateModes.NewTable;

            var pointStructureFactory = new EMPointStructureFactory();
            pointStructureFactory.Document = doc;
            pointStructureFactory.Properties = initProperties;
            pointStructureFactory.Create();

            var pointStructure = LTComponentHelper.FindByType<PointStructure>(doc.AggregationStructureManager).FirstOrDefault();
            if (pointStructure == null) {
               throw new Exception("348604286: Punktebene nicht korrekt angelegt");
            }
            rootStructure = pointStructure;
         } else {
            // Otherwise the root is an area logical layer of the base geography. Every layer is
            // visited and each match overwrites the previous one, so the last area layer found
            // becomes the root.
            foreach (MelraniaPhysicalLayer pl in melrania0.PhysicalLayers) {
               foreach (ILogicalLayer ll in pl.GetLogicalLayers(EnumerateLogicalLayerArgs.Default)) {
                  if (ll is ILogicalAreaLayer) {
                     rootStructure = ll;
                  }
               }
            }
         }

         creationInfo.RootStructure = rootStructure;
         creationInfo.StructureType = AggregationStructure.AggregationStructureTypes.Algorithmic;

         // Creates the district levels from the second-finest level down to level 1. Level i takes
         // its district data from Ebene_i and its reference, Nummer to GehoertZu, from
         // Ebene_{i+1}. For example, with 3 levels, i=2 uses Ebene_2 with reference Ebene_3, and
         // i=1 uses Ebene_1 with reference Ebene_2.
         for (int i = geo.GetAreaEbenenCount() - 1; i > 0; i--) {
            // Gruppen / Basisflächen Ebene
            var info = new StructureCreationInfo();

            string dataTableName1 = string.Format("Ebene_{0}", i + 1);
            var dp = GetDataSource(doc, dataTableName1, DMPDataSourceType.Daten);

            string dataTableName2 = string.Format("Ebene_{0}", i);
            var ag = GetDataSource(doc, dataTableName2, DMPDataSourceType.Daten);

            var gn = geo.GetEbene((ushort)i, true);

            info.HierarchicalKeyLen = hasHierarchicalKeys ? gn.GetStellenGesamt() : -1;
            info.SingularEntityName = gn.GetSingName();
            info.PluralEntityName = gn.GetPlurName();
            info.StructureName = info.PluralEntityName;
            info.UseInternalReference = false;
            info.ExternalReferenceAccessMode = CreateSelectedRefTableCopyOps.CreateCopy;
            info.ReferenceDataSource = dp;
            info.ReferenceFromColumn = "Nummer";
            info.ReferenceToColumn = "GehoertZu";

            info.UseInternalDistrictData = false;
            info.ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.CreateCopy;
            info.DistrictDataDataSource = ag;
            info.DistrictDataKeyColumn = "Nummer";
            info.DistrictDataNameColumn = "Name";
            info.DistrictDataFillColumn = "Farbe";
            // Unassigned "-2" markers in the district keys and in the GehoertZu links become
            // DBNull before the factory copies the tables.
            ConvertAIDUnassignedToDBNull(info.DistrictDataDataSource.Columns[info.DistrictDataKeyColumn]);
            ConvertAIDUnassignedToDBNull(dp.Columns["GehoertZu"]);

            creationInfo.StructureCreationInfos.Add(info);
         }
         var factory1 = new CreateFromStructureCreationInfoFactory();
         factory1.Document = doc;

         // All district levels are created inside one undo container, and EndContainer runs even
         // when creation fails.
         doc.UndoManager.BeginContainer(Conversion_Resources.EinfuegenNeuerDistriktebenen);
         try {
            factory1.Create(creationInfo);
         } finally {
            doc.UndoManager.EndContainer();
         }

         // nun die Standortebenen einfügen
         int nLowerLevelRootOffset = -1;
         for (int i = geo.GetAreaEbenenCount() - 2; i >= 0; i--) {
            nLowerLevelRootOffset++;

            string dataTableName2 = string.Format("Ebene_{0}", i + 1);
            var standorte = GetDataSource(doc, dataTableName2, DMPDataSourceType.Standorte);
            if (standorte == null || standorte.Rows.Count == 0)
               continue;

            creationInfo = new StructureCommonCreationInfo();
            creationInfo.KeyType = KeyTypes.NonHierarchical;
            creationInfo.RootKeysAreHierarchical = false;
            creationInfo.RootLayerType = RootLayerTypes.LogicalLayer;
            creationInfo.RootStructure = doc.AggregationStructureManager.Strukturen.ToArray()[nLowerLevelRootOffset];
            creationInfo.StructureType = AggregationStructure.AggregationStructureTypes.Concrete;
            creationInfo.InsertIntoMaps.Add((gl as ILTComponent).Name);

            var info = new StructureCreationInfo();
            info.HierarchicalKeyLen = -1;
            // Entity names are the root structure's names followed by "- Standorte".
            info.SingularEntityName = creationInfo.RootStructure.GetEntityName(EntityNameArgs.Singular) + "- Standorte";
            info.PluralEntityName = creationInfo.RootStructure.GetEntityName(EntityNameArgs.Plural) + "- Standorte";
            info.StructureName = info.PluralEntityName;
            info.UseInternalReference = false;
            info.ExternalReferenceAccessMode = CreateSelectedRefTableCopyOps.CreateCopy;
            info.ReferenceDataSource = standorte;
            info.ReferenceFromColumn = "Nummer";
            info.ReferenceToColumn = "ID";
            ConvertAIDUnassignedToDBNull(info.ReferenceDataSource.Columns[info.ReferenceFromColumn]);

            info.UseInternalDistrictData = false;
            info.ExternalPropertyStoreAccessMode = CreateSelectedPropertyStoreCopyOps.CreateCopy;
            info.DistrictDataDataSource = standorte;
            info.DistrictDataKeyColumn = "ID";
            // Locations are keyed by ID, which is first made unique because MakeUnique is called
            // with allowDBNull false. The name column falls back to ID when the table has no Name
            // column. Weights come from Gewicht.
            info.DistrictDataNameColumn = "ID";
            if (standorte.Columns.Contains("Name")) {
               info.DistrictDataNameColumn = "Name";
            }
            info.DistrictDataWeightColumn = "Gewicht";
            MakeUnique(info.DistrictDataDataSource.Columns[info.DistrictDataKeyColumn], false);

            info.LocationPositionGeocoder = new LatLonGeocoder { m_FieldLon = "Lon", m_FieldLat = "Lat" };

            creationInfo.StructureCreationInfos.Add(info);

            factory1 = new CreateFromStructureCreationInfoFactory();
            factory1.Document = doc;

            // Each location structure is created in its own undo container.
            doc.UndoManager.BeginContainer(Conversion_Resources.EinfuegenNeuerDistriktstandorte);
            try {
               factory1.Create(creationInfo);
            } finally {
               doc.UndoManager.EndContainer();
            }

         }
      }

      /// <summary>
      /// Returns the nLayer-th area layer, counted from 0, among the geographic layers of the
      /// nMapView-th map view. It returns null when either index is out of range.
      /// </summary>
      GeographicLayer GetAreaLayer(EMDocument doc, int nMapView, int nLayer) {
         var mapViews = LTComponentHelper.FindByType<MapView>(doc.NodeManager);
         if (nMapView >= mapViews.Count) {
            return null;
         }

         var gs = LTComponentHelper.FindByType<GeographicLayer>(mapViews[nMapView]);

         int count = 0;
         for (int i = 0; i < gs.Count; i++) {
            if (gs[i].LogicalLayer is ILogicalAreaLayer) {
               if (count == nLayer)
                  return gs[i];
               count++;
            }
         }

         return null;
      }

      /// <summary>
      /// Finds the data source for a level table in the given stream. Several data sources can
      /// share a table name, so the match also requires a DMP provider whose StreamName equals
      /// "Daten" or "Standorte". It returns null when none matches.
      /// </summary>
      EMDataSource GetDataSource(EMDocument doc, string dataTableName, DMPDataSourceType t) {
         var dss = doc.DataManager.DataSources.FindByTableName(dataTableName);
         string streamName = t == DMPDataSourceType.Daten ? "Daten" : "Standorte";
         foreach (var ds in dss) {
            if (ds.DataProvider is DMPDataProvider && (ds.DataProvider as DMPDataProvider).StreamName == streamName)
               return ds;
         }
         return null;
      }

      /// <summary>
      /// Returns the same bullet resource for every level id.
      /// </summary>
      Image GetStandortImage(int ebId) {
         return BriveVik.Easymap.Aggregation.Conversion.Conversion_Resources.bullet;
      }

      /// <summary>
      /// Builds a transparent symbol for a level. The bullet image is registered in the global
      /// image cache under a file name built from the level id and embedded in the document, and it
      /// is tinted with the combination colors.
      /// </summary>
      TransparentImage GetStandortTransparentImage(int ebId) {
         var t = new TransparentImage();
         t.ColorizeMode = ColorizeMode.TintToCombinationColors;
         t.EmbedPicture = true;
         t.FileName = string.Format("DMP-Import Standortsymbol {0}", ebId);
         t.LocalizedDescription = string.Format("{0} {1}", Conversion_Resources.DMPKonvertierungStandortsymbol, ebId);
         GlobalImageCache.PutImage(t.FileName, GetStandortImage(ebId).FromGDI());
         return t;
      }

      /// <summary>
      /// Returns the first geographic area layer that is not an aggregation base layer, which is
      /// the base geography layer inserted by InitStructures. It returns null if there is none.
      /// </summary>
      GeographicLayer GetBaseAreaLayer(EMDocument doc) {
         foreach (GeographicLayer gl in LTComponentHelper.FindByType<GeographicLayer>(doc.NodeManager)) {
            if (gl.LogicalLayer is ILogicalAreaLayer && !(gl.LogicalLayer is AggregationBaseLayer)) {
               return gl;
            }
         }
         return null;
      }

      /// <summary>
      /// Turns a column hidden by HideDMSystemColumns into an unhidden but not visible column.
      /// Columns that are missing or not hidden are left unchanged.
      /// </summary>
      void MacheWiederSichtbar(EMDataSource ds, string s) {
         Column c = ds.Columns[s];
         if (c != null && c.Hidden) {
            c.Hidden = false;
            c.Visible = false;
         }
      }

      /// <summary>
      /// Adds a symbol analysis for the finest level's locations to the geographic area, unless
      /// that Standorte table is missing or empty. Farbe, Lat and Lon are unhidden first, because
      /// the analysis binds to them. The table is recorded for a table view, and a count column is
      /// added to the Sachdaten table.
      /// </summary>
      void InsertAndereStandorte(EMDocument doc, string dataTableName, GeographicArea ga) {
         var standorte = GetDataSource(doc, dataTableName, DMPDataSourceType.Standorte);
         if (standorte == null || standorte.Rows.Count == 0) {
            return;
         }

         MacheWiederSichtbar(standorte, "Farbe");
         MacheWiederSichtbar(standorte, "Lat");
         MacheWiederSichtbar(standorte, "Lon");

         var analysis = new BriveVik.Maps.Analysis.Recordbased.Symbolanalyse();
         analysis.Map = ga;
         analysis.DataColumnNames[0] = "Farbe";
         analysis.DataColumnNames[1] = "Farbe";
         analysis.DataColumnNames[2] = "Farbe";
         analysis.Geocoder = new LatLonGeocoder { m_FieldLat = "Lat", m_FieldLon = "Lon" };
         analysis.DataSource = standorte;

         // init symbolanalyse
         Klassifizierung klaColor = analysis.SymbolanalyseImplementation.KlassifizierungFarbe;
         // Color is classless and transparent.
         klaColor.GenKlassenlos(null, null, KlassenlosModes.Transparent);

         Klassifizierung klaForm = analysis.SymbolanalyseImplementation.KlassifizierungForm;
         klaForm.GenerateOpenBounds = true;
         // Form uses a single open-bounded class carrying the level-0 location symbol.
         klaForm.GenAequidistant(1, 0, 1);
         klaForm[0].Tag = GetStandortTransparentImage(0);
         klaForm.SetDataBound(false, analysis.GetCustomTagType(), EditedFeature.Form);

         Klassifizierung klaSize = analysis.SymbolanalyseImplementation.KlassifizierungGroesse;
         // Size sets both bounds to half the first class's symbol size. For example, a size of 10
         // gives 5 to 5.
         klaSize.ApplySizes(klaSize[0].Symbolsize / 2, klaSize[0].Symbolsize / 2);
         klaSize.SetDataBound(false, analysis.GetCustomTagType(), EditedFeature.Size);

         analysis.Caption = Conversion_Resources.AndereStandorte;
         analysis.WindowlessComponentFactory = new EMAnalyseLayerFactory(doc);
         AnalyseFactory.InitWithAppDefaults(analysis);

         AnalysisInitializationProcess.AddAnalysisToDoc(analysis, doc);
         m_benoetigteTabellenansichten.Add(standorte);
         InsertAndereStandorteAnzahlColumn(doc, analysis);
      }

      /// <summary>
      /// Adds a column to the finest-level Daten table that counts the analysis layer's locations
      /// per district of the base area layer, keyed by Nummer. It returns without change when the
      /// analysis, that table, the base area layer or a symbol analysis layer is missing.
      /// </summary>
      void InsertAndereStandorteAnzahlColumn(EMDocument doc, BriveVik.Maps.Analysis.Analysis a) {
         if (a == null) {
            return;
         }
         string dataTableName = string.Format("Ebene_{0}", m_nDistriktEbenenCount);
         var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Daten);
         if (ds == null) {
            return;
         }
         var ba = GetBaseAreaLayer(doc);
         if (ba == null) {
            return;
         }
         var al = a.AnalyseLayer as BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer;
         if (al == null) {
            return;
         }
         var factory = new AnzahlInExpressionColumnFactory();
         factory.Document = doc;
         var c = factory.Create(ds, ba, "Nummer", al);
         c.Caption = Conversion_Resources.AnzahlAndereStandorte;
         factory.Insert(ds, c);
      }

      /// <summary>
      /// Returns the caption of the first column of Ebene_{nGLNumber} in the Daten stream. That
      /// table must exist, because the result of the lookup is used without a null check.
      /// </summary>
      string GetEntityName(int nGLNumber, EMDocument doc) {
         string dataTableName = string.Format("Ebene_{0}", nGLNumber);
         var ds = GetDataSource(doc, dataTableName, DMPDataSourceType.Daten);
         string s = ds.Columns[0].Caption;
         return s;
      }


      /// <summary>
      /// Treats a column as a system column when its name is in s_DMSystemColumnNames, starts with
      /// "Analyse_", or equals "Anzahl " followed by m_bausteinePlurName. For example, with the
      /// plural name X, the column "Anzahl X" matches.
      /// </summary>
      bool IsInvalidSystemColumn(Column c) {
         if (s_DMSystemColumnNames.Contains(c.Name)) {
            return true;
         }
         if (c.Name.StartsWith("Analyse_")) {
            return true;
         }
         if (c.Name == string.Format("Anzahl {0}", m_bausteinePlurName)) {
            return true;
         }
         return false;
      }
   }
}
