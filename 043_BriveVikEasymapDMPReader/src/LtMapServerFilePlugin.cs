/*
 * Registers an open handler for .ltms XML files and, when one is opened, builds a new document
 * from it. The handler loads the XML once into m_xdoc, keeps a single map view with base
 * geography, turns the XML sections into data tables, then adds the island mask, area colouring,
 * pie and bar diagrams, pushpin and image symbol layers and legends, and finally arranges the
 * legends. InitPages must run first: it fills m_gebietsebenenDistView, whose element [0] the table
 * linking and every analysis bind to. Map painting is off between BeginInitAllMapviews and
 * EndInitAllMapViews. Any escaping failure closes the half-built document and rethrows.
 */
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.LegendElements;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using GridColumn = BriveVik.Easymap.Controls.GridControl.GridColumn;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using PleaseWait = System.Windows.Forms.PleaseWait;

namespace BriveVik.Easymap.DMPReader
{
    public partial class LtMapServerFilePlugin : IEMPlugin, IDisposable
    {
        /// <summary>
        /// Format descriptor that points back to OpenFileHandler; Initialize adds this same
        /// instance to the application's open formats, UnInitialize removes it and Dispose drops
        /// the reference.
        /// </summary>
        FileFormatInfo m_FormatInfo;
        /// <summary>
        /// Invariant culture used when parsing decimal values from the file, so a value such as
        /// "3.5" reads the same under every user locale.
        /// </summary>
        internal System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
        /// <summary>
        /// Parsed file of the current open call, replaced on each OpenFileHandler call and read by
        /// all helper methods, so they may only run after it has been loaded.
        /// </summary>
        XmlDocument m_xdoc;
        private Dictionary<int, float> m_standortgroessen = new Dictionary<int, float>();

        public LtMapServerFilePlugin()
        {
            // The filter text comes from the resources, followed by the wildcard pattern, the
            // extension and the handler the application calls for a chosen file.
            m_FormatInfo = new FileFormatInfo(BriveVik.Easymap.DMPReader.Properties.Resources.LtmsFilefilter, "*.ltms", ".ltms", this.OpenFileHandler);
            m_FormatInfo.IsDefaultFileFormat = true;
        }

        public void Initialize(EMPluginManager manager)
        {
            manager.Application.OpenFileFormats.Add(m_FormatInfo);
        }

        public void UnInitialize(EMPluginManager manager)
        {
            manager.Application.OpenFileFormats.Remove(m_FormatInfo);
        }

        public void Dispose()
        {
            m_FormatInfo = null;
        }

        /// <summary>
        /// Runs the whole import in a fixed order. InitPages comes before AddTables because the
        /// Daten table is linked to the first area layer that InitPages finds. The inserts come
        /// before ArrangeLegends because that method positions whatever legends they created.
        /// </summary>
        public void OpenFileHandler(object sender, FileFormatArgs e)
        {
            EMDocument doc = EMApplication.Current.CreateEmptyDoc(false, true);
            // The result is set before loading starts and reset to null in the catch block, so a
            // failed import never hands a half-built document back to the caller.
            e.Document = doc;
            doc.Caption = System.IO.Path.GetFileNameWithoutExtension(e.Filename);

            // The try sits inside the using, so the wait indicator is disposed even when the catch
            // block rethrows.
            using (PleaseWait pw = new PleaseWait(doc.Form))
                try
                {
                    m_xdoc = new XmlDocument();
                    m_xdoc.Load(e.Filename);
                    InitPages(doc);
                    AddTables(doc);
                    // Painting stays off while layers and analyses are added; the inner finally
                    // turns it back on even if an insert throws, before the outer catch closes the
                    // document.
                    BeginInitAllMapviews(doc);
                    try
                    {
                        // Inseldarstellung muss zuerst erstellt werden, damit die Objekte der folgenden
                        // Layer bereits korrekt gezeichnet werden.
                        CreateInseldarstellung(m_xdoc.SelectSingleNode("//GEBIETSLISTE"), doc);
                        InsertFlächenfärbung(doc);
                        InsertDiagrams(doc);
                        // Pushpins are skipped for server documents and when no PUSHPIN element
                        // exists; images need at least one BILD element. AddTables still creates
                        // the Pushpins and Bilder tables whenever those elements exist.
                        if (!(m_xdoc.SelectSingleNode("//DEKORATION/PUSHPIN") == null || doc.AmIServerDoc)) InsertPushpins(doc);
                        if (!(m_xdoc.SelectSingleNode("//DEKORATION/BILD") == null)) InsertImages(doc);
                        ArrangeLegends(doc);
                    }
                    finally
                    {
                        EndInitAllMapViews(doc);
                    }
                    // Runs after the map views are re-enabled; the grid controls it walks were
                    // created by AddTable through CreateTableView.
                    UpdateTableViews(doc);
                }
                catch (Exception ex)
                {
                    // An InvalidLtmsException from AddTables keeps its type; any other exception
                    // is wrapped in a plain Exception with the same message and the original as
                    // inner exception.
                    e.Document = null;
                    EMApplication.Current.CloseDocument(doc, false);
                    if (ex is InvalidLtmsException) throw;
                    throw new Exception(ex.Message, ex);
                }
        }

        /// <summary>
        /// Wraps a filled DataTable in a persisted data source whose columns are generated from the
        /// table, registers it and opens a table view for it. The caption set here is the name
        /// GetDataSource later looks up ("Daten", "Pushpins", "Bilder").
        /// </summary>
        private EMDataSource AddTable(EMDocument doc, DataTable dt, string tablename)
        {
            EMDataSource ds = new EMDataSource(doc.DataManager);
            ds.PersistData = true;
            ds.SetInnerDataSource(dt);
            ds.AutoGenerateColumns(dt);
            ds.Caption = tablename;
            doc.DataManager.DataSources.Add(ds);
            DocumentHelper.CreateTableView(doc, ds.Name);
            return ds;
        }

        /// <summary>
        /// Builds up to five tables (Daten, Pushpins, Bilder, Referenz, Farben), each only when its
        /// XML section exists. A schema error while reading is turned into an InvalidLtmsException.
        /// </summary>
        private void AddTables(EMDocument doc)
        {
            try
            {
                XmlNode node;
                if ((node = m_xdoc.SelectSingleNode("//DATEN")) != null)
                {
                    // Grunddatentabelle bauen
                    DataTable dt;
                    // Column order is KEY, WERT, then TORTEN1..t and BALKEN1..b; each row array
                    // built below must follow exactly this order.
                    dt = new DataTable("Daten");
                    DataColumn col;
                    dt.Columns.Add(col = new DataColumn("KEY", typeof(string)));
                    col.Caption = "Nummer";
                    dt.Columns.Add(col = new DataColumn("WERT", typeof(double)));
                    XmlNode n;
                    // Display-Präzision einstellen
                    n = m_xdoc.SelectSingleNode("//FLAECHENBEREICH/DEZSTELLEN");
                    if (n == null) n = m_xdoc.SelectSingleNode("//FLAECHENFAERBUNG/DEZSTELLEN");
                    if (n != null)
                        FormatSettingsProvider.Current.ToDataColumn(col, new EMZahlFormatSetting(Convert.ToInt32(n.InnerText.Trim()), true));
                    // Display-Namen einstellen
                    n = m_xdoc.SelectSingleNode("//FLAECHENBEREICH/LEGENDENTITEL");
                    if (n == null) n = m_xdoc.SelectSingleNode("//FLAECHENFAERBUNG/LEGENDENTITEL");
                    if (n != null)
                        col.Caption = n.InnerText.Trim();

                    // t and b stay 0 when a diagram section is missing, so the row loops below
                    // then add no diagram values.
                    int t = 0;
                    int b = 0;
                    // Zusätzliche Spalten für Diagramme
                    if ((n = node.SelectSingleNode("//TORTEN/ANZAHL")) != null)
                    {
                        t = Convert.ToInt32(n.InnerText.Trim());
                        n = node.SelectSingleNode("//TORTEN/DEZSTELLEN");
                        // Without DEZSTELLEN fs is null and the diagram columns keep the default
                        // number format.
                        EMZahlFormatSetting fs = n == null ? null : new EMZahlFormatSetting(Convert.ToInt32(n.InnerText.Trim()), true);
                        for (int i = 1; i <= t; i++)
                        {
                            dt.Columns.Add(col = new DataColumn("TORTEN" + i.ToString(), typeof(double)));
                            if (fs != null) FormatSettingsProvider.Current.ToDataColumn(col, fs);
                            if ((n = m_xdoc.SelectSingleNode("//TORTEN/BEZEICHNUNG" + i.ToString())) != null)
                                col.Caption = n.InnerText.Trim();
                        }
                    }
                    if ((n = node.SelectSingleNode("//BALKEN/ANZAHL")) != null)
                    {
                        b = Convert.ToInt32(n.InnerText.Trim());
                        n = node.SelectSingleNode("//BALKEN/DEZSTELLEN");
                        EMZahlFormatSetting fs = n == null ? null : new EMZahlFormatSetting(Convert.ToInt32(n.InnerText.Trim()), true);
                        for (int i = 1; i <= b; i++)
                        {
                            dt.Columns.Add(col = new DataColumn("BALKEN" + i.ToString(), typeof(double)));
                            if (fs != null) FormatSettingsProvider.Current.ToDataColumn(col, fs);
                            if ((n = m_xdoc.SelectSingleNode("//BALKEN/BEZEICHNUNG" + i.ToString())) != null)
                                col.Caption = n.InnerText.Trim();
                        }
                    }

                    // Datenzeilen aufbauen
                    foreach (XmlNode nDaten in node.SelectNodes("GEBIET"))
                    {
                        // Each GEBIET becomes one row. A missing KEY, WERT or TORTEN/Di, BALKEN/Di
                        // element gives a null value; present values are trimmed and parsed with
                        // the invariant culture.
                        List<object> rowdata = new List<object>();
                        rowdata.Add((n = nDaten.SelectSingleNode("KEY")) == null ? null : n.InnerText.Trim());
                        rowdata.Add((n = nDaten.SelectSingleNode("WERT")) == null ? (double?)null : Convert.ToDouble(n.InnerText.Trim(), ci));
                        for (int i = 1; i <= t; i++)
                            rowdata.Add((n = nDaten.SelectSingleNode("TORTEN/D" + i.ToString())) == null ? (double?)null : Convert.ToDouble(n.InnerText.Trim(), ci));
                        for (int i = 1; i <= b; i++)
                            rowdata.Add((n = nDaten.SelectSingleNode("BALKEN/D" + i.ToString())) == null ? (double?)null : Convert.ToDouble(n.InnerText.Trim(), ci));
                        dt.Rows.Add(rowdata.ToArray());
                    }
                    // The KEY column is registered against the first area layer; this needs
                    // InitPages to have found at least one area layer.
                    EMDataSource ds = AddTable(doc, dt, dt.TableName);
                    // Flächenebenen verbinden
                    doc.RowStateManager.AddRegEntry(ds, "KEY", m_gebietsebenenDistView[0].Key(), false);
                }

                // Pushpins
                if ((node = m_xdoc.SelectSingleNode("//DEKORATION")) != null)
                {
                    // Pushpin-Tabelle bauen
                    var nPushpins = node.SelectNodes("PUSHPIN").Cast<XmlNode>().Select(n => new object[]
                    {
                        n.SelectSingleNode("ID") == null ? "": n.SelectSingleNode("ID").InnerText,
                        n.SelectSingleNode("FORM") == null ? 0: Convert.ToInt32(n.SelectSingleNode("FORM").InnerText, ci),
                        n.SelectSingleNode("TITLE") == null ? "": n.SelectSingleNode("TITLE").InnerXml,
                        n.SelectSingleNode("TEXT") == null ? "": n.SelectSingleNode("TEXT").InnerXml,
                        n.SelectSingleNode("SRC") == null ? "": n.SelectSingleNode("SRC").InnerXml,
                        n.SelectSingleNode("POSITION/KEY") == null ? "": n.SelectSingleNode("POSITION/KEY").InnerText,
                        n.SelectSingleNode("POSITION/LAT") == null ? (double?)null: Convert.ToDouble(n.SelectSingleNode("POSITION/LAT").InnerText, ci),
                        n.SelectSingleNode("POSITION/LON") == null ? (double?)null: Convert.ToDouble(n.SelectSingleNode("POSITION/LON").InnerText, ci)
                    });
                    // The query is deferred. MoveNext only checks for a first PUSHPIN, and the
                    // foreach below runs the projection again over all nodes. TITLE, TEXT and SRC
                    // use InnerXml, so markup inside them is kept as text; missing strings become
                    // "", a missing FORM becomes 0.
                    if (nPushpins.GetEnumerator().MoveNext())
                    {
                        DataTable dt = new DataTable("Pushpins");
                        DataColumn col;
                        dt.Columns.Add(col = new DataColumn("ID", typeof(string)));
                        dt.Columns.Add(new DataColumn("FORM", typeof(int)));
                        dt.Columns.Add(new DataColumn("TITLE", typeof(string)));
                        dt.Columns.Add(new DataColumn("TEXT", typeof(string)));
                        dt.Columns.Add(new DataColumn("SRC", typeof(string)));
                        dt.Columns.Add(new DataColumn("KEY", typeof(string)));
                        dt.Columns.Add(col = new DataColumn("LAT", typeof(double)));
                        // Latitude and longitude are shown with five decimal places.
                        var koordPrec = new EMZahlFormatSetting(5, true);
                        FormatSettingsProvider.Current.ToDataColumn(col, koordPrec);
                        dt.Columns.Add(col = new DataColumn("LON", typeof(double)));
                        FormatSettingsProvider.Current.ToDataColumn(col, koordPrec);
                        // Each object array becomes a row, so its element order must match the
                        // columns ID, FORM, TITLE, TEXT, SRC, KEY, LAT, LON.
                        foreach (var n in nPushpins) dt.Rows.Add(n);
                        EMDataSource ds = AddTable(doc, dt, dt.TableName);
                    }

                    var nBilder = node.SelectNodes("BILD").Cast<XmlNode>().Select(n => new object[]
                    {
                        n.SelectSingleNode("ID") == null ? "" : n.SelectSingleNode("ID").InnerText,
                        n.SelectSingleNode("SRC") == null ? "" : n.SelectSingleNode("SRC").InnerXml,
                        n.SelectSingleNode("POSITION/KEY") == null ? "" : n.SelectSingleNode("POSITION/KEY").InnerText,
                        n.SelectSingleNode("POSITION/LAT") == null ? (double?)null: Convert.ToDouble(n.SelectSingleNode("POSITION/LAT").InnerText, ci),
                        n.SelectSingleNode("POSITION/LON") == null ? (double?)null: Convert.ToDouble(n.SelectSingleNode("POSITION/LON").InnerText, ci),
                        n.SelectSingleNode("POSITION/BREITE") == null ? (double?)null: Convert.ToDouble(n.SelectSingleNode("POSITION/BREITE").InnerText, ci)
                    });
                    // Same pattern as the pushpins for the columns ID, SRC, KEY, LAT, LON, BREITE;
                    // only LAT and LON get the five-decimal format.
                    if (nBilder.GetEnumerator().MoveNext())
                    {
                        DataTable dt = new DataTable("Bilder");
                        DataColumn col;
                        dt.Columns.Add(col = new DataColumn("ID", typeof(string)));
                        dt.Columns.Add(new DataColumn("SRC", typeof(string)));
                        dt.Columns.Add(new DataColumn("KEY", typeof(string)));
                        dt.Columns.Add(col = new DataColumn("LAT", typeof(double)));
                        var koordPrec = new EMZahlFormatSetting(5, true);
                        FormatSettingsProvider.Current.ToDataColumn(col, koordPrec);
                        dt.Columns.Add(col = new DataColumn("LON", typeof(double)));
                        FormatSettingsProvider.Current.ToDataColumn(col, koordPrec);
                        dt.Columns.Add(col = new DataColumn("BREITE", typeof(double)));
                        foreach (var n in nBilder) dt.Rows.Add(n);
                        EMDataSource ds = AddTable(doc, dt, dt.TableName);
                    }
                }

                // Referenztabelle
                if ((node = m_xdoc.SelectSingleNode("//REFERENZ")) != null)
                {
                    // Stellenzahl auslesen
                    int stellen = node.SelectSingleNode("STELLEN") == null ? -1 : Convert.ToInt32(node.SelectSingleNode("STELLEN").InnerText.Trim(), ci);
                    // stellen is -1 when STELLEN is missing. Unlike Pushpins and Bilder, the
                    // Referenz table is created even when there is no BLOCK element.
                    var nReftab = node.SelectNodes("BLOCK").Cast<XmlNode>().Select(n => new string[]
                    {
                        n.SelectSingleNode("KEY") == null ? "" : n.SelectSingleNode("KEY").InnerText.Trim(),
                        n.SelectSingleNode("MAKEY") == null ? "" : n.SelectSingleNode("MAKEY").InnerText.Trim()
                    });
                    DataTable dt = new DataTable("Referenz");
                    dt.Columns.Add(new DataColumn("KEY", typeof(string)));
                    dt.Columns.Add(new DataColumn("MAKEY", typeof(string)));
                    // -1 is DataColumn's value for no length limit. With STELLEN 5, a MAKEY longer
                    // than five characters makes Rows.Add throw.
                    dt.Columns[1].MaxLength = stellen;
                    foreach (var n in nReftab) dt.Rows.Add(n);
                    AddTable(doc, dt, dt.TableName);
                }

                // Farben
                if ((node = m_xdoc.SelectSingleNode("//FARBEN")) != null)
                {
                    // Every AGGREGAT gives one row of MAKEY, FARBE and NAME, with "" for a missing
                    // element; the table is created even when it is empty.
                    var nFarben = node.SelectNodes("AGGREGAT").Cast<XmlNode>().Select(n => new string[]
                    {
                        n.SelectSingleNode("MAKEY") == null ? "" : n.SelectSingleNode("MAKEY").InnerText.Trim(),
                        n.SelectSingleNode("FARBE") == null ? "" : n.SelectSingleNode("FARBE").InnerText.Trim(),
                        n.SelectSingleNode("NAME") == null ? "" : n.SelectSingleNode("NAME").InnerText.Trim()
                    });
                    DataTable dt = new DataTable("Farben");
                    dt.Columns.Add(new DataColumn("MAKEY", typeof(string)));
                    dt.Columns.Add(new DataColumn("FARBE", typeof(string)));
                    dt.Columns.Add(new DataColumn("NAME", typeof(string)));
                    foreach (var n in nFarben) dt.Rows.Add(n);
                    AddTable(doc, dt, dt.TableName);
                }
            }
            catch (XmlSchemaException ex)
            {
                XmlSchemaElement xel = ex.SourceSchemaObject as XmlSchemaElement;
                string elementName = xel != null ? xel.Name : string.Empty;
                string msg = "Die Datei kann nicht verarbeitet werden, weil xxx".Fmt();
                // OpenFileHandler rethrows this exception type unchanged instead of wrapping it.
                throw new InvalidLtmsException(msg, ex);
            }
        }

        /// <summary>
        /// node is the GEBIETSLISTE element; without it nothing changes. Only when the first area
        /// layer's logical layer is a mask provider are the trimmed KEY texts turned into a mask,
        /// which is united with the mask of the document's first GeographicArea.
        /// </summary>
        private void CreateInseldarstellung(XmlNode node, EMDocument doc)
        {
            if (node == null) return;

            WindowlessComponents.Special.Predefined.GeographicLayer gebietsEbene = m_gebietsebenenDistView[0];
            if (gebietsEbene.LogicalLayer is BriveVik.Maps.Providers.Masks.IMaskProvider)
            {
                var keys = node.SelectNodes("KEY");
                var ga = doc.NodeManager.FindFirstByType<GeographicArea>();
                List<string> keyliste = new List<string>();
                foreach (XmlNode n in keys)
                    keyliste.Add(n.InnerText.Trim());
                InseldarstellungHelper.Map.AlterMask(ga, ((BriveVik.Maps.Providers.Masks.IMaskProvider)gebietsEbene.LogicalLayer).GetMask(keyliste), BriveVik.Maps.Providers.Masks.MaskAlterOp.AlterUnion);
            }
        }

        /// <summary>
        /// Walks every grid control of the document and swaps column handlers by column name:
        /// "Farbe" gets the colour handler, "Nummer" and "GehoertZu" get the key handler, and all
        /// other columns keep theirs.
        /// </summary>
        private void UpdateTableViews(EMDocument doc)
        {
            var l = doc.FindTypedObject(typeof(GridControl), false);
            foreach (GridControl g in l)
            {
                foreach (GridColumn gc in g.GridColumns)
                {
                    if (gc.Name == "Farbe")
                        gc.ColumnHandler = new FarbColumnHandler();
                    if (gc.Name == "Nummer" || gc.Name == "GehoertZu")
                        gc.ColumnHandler = new DistManKeyColumnHandler();
                }
            }
        }

        /// <summary>
        /// Inserts the base geography of the map file named in the project (KARTE/PATH) at the
        /// given base layer (KARTE/LAYER) into the map of the document; only its area layers are
        /// visible.
        /// </summary>
        private void InitPages(EMDocument doc, string layerpath, int layer)
        {
            // An empty KARTE/PATH leaves the map without base geography.
            if (string.IsNullOrEmpty(layerpath))
            {
                return;
            }

            // Only the first map view receives the base geography.
            var mapViews = doc.NodeManager.FindByType<MapView>(false);
            if (mapViews.Count == 0)
            {
                return;
            }
            var mv = mapViews[0];

            var basefac = new DMPBaseGeoLayerFactory();
            // Built from the file path and the base layer number; for example, layer 2 gives
            // "...;Base-Layer=2" after the path.
            basefac.ConnectionString = string.Format("Provider=MELRANIA;DSN={0};Base-Layer={1}", layerpath, layer);
            basefac.Document = doc;
            try
            {
                // Inserts into the first GeographicArea on the drawing surface if there is one,
                // otherwise directly into the drawing surface.
                var gebiete = LTComponentHelper.FindByType<GeographicArea>(mv.MapContainer.Zeichenflaeche, false);
                var c = gebiete.Count > 0 ? (BriveVik.WindowlessComponents.WindowlessContainer)gebiete[0] : mv.MapContainer.Zeichenflaeche;
                basefac.CreateAndInsert(c);
            }
            catch (Exception ex)
            {
                // Errors are reported, not rethrown, so the document still opens, only without
                // base geography.
                TraceHelper.TraceAndReportError(ex);
            }
        }

        /// <summary>
        /// Factory used for the base geography: SetVisible makes only area layers visible, so every
        /// other layer it inserts is hidden.
        /// </summary>
        private class DMPBaseGeoLayerFactory : EMGeographicLayerFactory
        {
            protected override bool SetVisible(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.Maps.Providers.IPhysicalMap map, bool singleLayer)
            {
                GeographicLayer g = wc as GeographicLayer;
                if (g != null && g.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Area layers of the first paper, in paper order, filled by InitLayerList. Element [0] is
        /// the layer the Daten link, the mask, the area colouring, the diagrams and the geocoders
        /// use. It is null until InitPages has run.
        /// </summary>
        private List<GeographicLayer> m_gebietsebenenDistView = null;

        /// <summary>
        /// Replaces the passed list with a new one holding only the GeographicLayers of the first
        /// EMPaper whose logical layer is an area layer.
        /// </summary>
        private void InitLayerList(ref List<GeographicLayer> liste, EMDocument doc)
        {
            liste = new List<GeographicLayer>();
            var l = doc.NodeManager.FindFirstByType<EMPaper>().FindByType<GeographicLayer>();
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer)
                    liste.Add(l[i]);
            }
        }

        /// <summary>
        /// Reads KARTE/PATH (default "") and KARTE/LAYER (default 0). It then keeps the first
        /// container whose first item is a windowless host as the map view, sets its caption from
        /// TITEL (default "Blatt 1") and copies it onto its paper. It loads the base geography and
        /// then collects the area layers.
        /// </summary>
        private void InitPages(EMDocument doc)
        {
            #region DMP Layers übernehmen
            XmlNode n;
            string layerpath = (n = m_xdoc.SelectSingleNode("//KARTE/PATH")) == null ? "" : n.InnerText;
            int layer = (n = m_xdoc.SelectSingleNode("//KARTE/LAYER")) == null ? 0 : Convert.ToInt32(n.InnerText);

            var l = doc.NodeManager.FindByType<ILTContainer>();
            int nMaxMapviews = 1;
            int nMeinMapview = 0;
            ILTComponent meinMapview = null;
            // nMaxMapviews is 1, so the first matching container is kept and later ones are
            // deleted; with three matches, the second and third are removed.
            for (int i = 0; i < doc.NodeManager.Items.Count; i++)
            {
                if (doc.NodeManager.Items[i] is ILTContainer && (doc.NodeManager.Items[i] as ILTContainer).Items.Count > 0 &&
                    (doc.NodeManager.Items[i] as ILTContainer).Items[0] is BriveVik.WindowlessComponents.IWindowlessHost)
                {
                    nMeinMapview++;
                    if (nMeinMapview > nMaxMapviews)
                        DocumentHelper.DeleteComponent(doc, doc.NodeManager.Items[i]);
                    else
                        meinMapview = doc.NodeManager.Items[i];
                }
            }
            // Thrown when no matching container exists; OpenFileHandler then closes the document
            // and wraps the error.
            if (meinMapview == null)
                throw new Exception("Dokument enthält nicht genau 1 MapView");
            else
            {
                n = m_xdoc.SelectSingleNode("//TITEL");
                meinMapview.Caption = n == null ? "Blatt 1" : n.InnerText;
                ((ILTContainer)meinMapview).FindFirstByType<BriveVik.Easymap.Controls.WindowlessComponents.EMPaper>().Caption = meinMapview.Caption;
            }

            // Runs before InitLayerList so that the area layers inserted here are part of the
            // collected list.
            InitPages(doc, layerpath, layer);
            #endregion
            #region Flächenebenen suchen
            InitLayerList(ref m_gebietsebenenDistView, doc);
            #endregion
        }

        // nMapView und nLayer sind 0-basiert!
        private GeographicLayer GetAreaLayer(EMDocument doc, int nMapView, int nLayer)
        {
            // Returns the nLayer-th area layer of the nMapView-th paper, counting only area
            // layers, or null when either index is out of range. Example: layers point, area, area
            // with nLayer 1 give the third layer.
            List<EMPaper> mapViews = doc.NodeManager.FindByType<EMPaper>();

            if (nMapView >= mapViews.Count)
                return null;

            List<GeographicLayer> mapLayers = mapViews[nMapView].FindByType<GeographicLayer>();
            int areaCount = 0;
            for (int i = 0; i < mapLayers.Count; i++)
            {
                if (mapLayers[i].LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer)
                {
                    if (areaCount == nLayer)
                        return mapLayers[i];
                    else
                        areaCount++;
                }
            }
            return null;
        }

        private EMDataSource GetDataSource(EMDocument doc, string dataTableName)
        {
            // Looks up by the caption AddTable set; the result is null when none matches or the
            // match is not an EMDataSource.
            return doc.DataManager.DataSources.FindByCaption(dataTableName) as EMDataSource;
        }

        /// <summary>
        /// Adds an area colouring on the first area layer: the Daten table is grouped by KEY, WERT
        /// is the value, and the classification is read from the XML. A colour-class legend is
        /// added as well. Errors are shown to the user and not rethrown, so loading continues.
        /// </summary>
        private void InsertFlächenfärbung(EMDocument doc)
        {
            try
            {
                XmlNode node = m_xdoc.SelectSingleNode("//FLAECHENBEREICH");
                if (node == null)
                    node = m_xdoc.SelectSingleNode("//FLAECHENFAERBUNG");
                if (node != null)
                {
                    BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfarbung analyse = new BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfarbung();
                    analyse.Layer = m_gebietsebenenDistView[0];
                    analyse.GroupByColumnName = "KEY";
                    analyse.DataColumnNames[0] = "WERT";

                    var ds = GetDataSource(doc, "Daten");
                    analyse.DataSource = ds;

                    Classify.Klassifizierung k = new BriveVik.Classify.Klassifizierung();
                    // The classes are read from the whole document; DataType is set to double to
                    // match the WERT column.
                    EM80Klassifizierung.ReadKlassifizierung(m_xdoc, k);
                    k.DataType = typeof(double);

                    analyse.Klassifizierung = k;
                    // This return comes before the analysis is added, so neither a layer nor a
                    // legend is created in that case.
                    if (k.Count == 1 && k.Klassen[0].von == null && k.Klassen[0].bis == null)
                        return; // wenn ein Bereich genau 1 Klasse hat, braucht man keine Fläche zu färben
                    XmlNode n = node.SelectSingleNode("LEGENDENTITEL");
                    // "???" stands in for a missing title in both the analysis caption and the
                    // legend header.
                    string token = n == null ? "???" : n.InnerText;
                    analyse.Caption = string.Format(BriveVik.Easymap.DMPReader.Properties.Resources.FmtFlaechenfaerbungNach_0_, token);
                    analyse.WindowlessComponentFactory = new EMAnalyseLayerFactory(doc);
                    AnalysisInitializationProcess.InitWithAppDefaults(analyse);
                    AnalysisInitializationProcess.AddAnalysisToDoc(analyse, doc);

                    // Legende
                    var legendenarea = ((ILTContainer)doc.NodeManager.FindFirstByType<BriveVik.WindowlessComponents.IWindowlessHost>()).FindFirstByType<EMPaper>();
                    // The legend is created at (0,0) on the paper of the first windowless host;
                    // ArrangeLegends moves it later.
                    Easymap.App.LegendElements.FarbklassenLegendeLegendFactory leg = new FarbklassenLegendeLegendFactory();
                    leg.Document = doc;
                    leg.Analyse = analyse;
                    BriveVik.WindowlessComponents.WindowlessComponent leg2 = leg.Create(legendenarea.Control.Factory) as BriveVik.WindowlessComponents.WindowlessComponent;
                    leg.Insert(leg2, legendenarea, new BriveVik.Drawing.PointF(0, 0));
                    // The caption reads as the legend type's generic name, ": " and the analysis
                    // caption. The "//BEZEICHNUNG" test searches the whole document; when any such
                    // element exists, class labels are shown instead of class bounds.
                    leg2.Caption = (leg2 as BriveVik.Maps.Analysis.LegendComponents.BaseLegendComponent).LegendGenericName + ": " + analyse.Caption;
                    (leg2 as BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung).ShowBezeichnung = (node.SelectSingleNode("//BEZEICHNUNG") != null);
                    (leg2 as BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung).ShowBelegung = false;
                    (leg2 as BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung).ShowKlassengrenzen =
                        !((leg2 as BriveVik.Maps.Analysis.LegendComponents.LegendKlassifizierung).ShowBezeichnung);
                    (leg2 as BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid).Header = token;
                }
            }
            catch (Exception ex)
            {
                // Shown to the user instead of propagated, so a failed colouring does not abort
                // the import.
                TraceHelper.DisplayError((IWindow)null, ex, true);
            }
        }

        private void InsertDiagrams(EMDocument doc)
        {
            // Pies are added before bars, so their legends come first in the row ArrangeLegends
            // builds.
            InsertDiagramsHelper(doc, "TORTEN");
            InsertDiagramsHelper(doc, "BALKEN");
        }

        /// <summary>
        /// Adds a symbol layer for the Pushpins table. The geocoder gets the map's projection, the
        /// first area layer and the KEY, LAT and LON column names. The symbol shape is classified
        /// by FORM, while colour and size are fixed.
        /// </summary>
        private void InsertPushpins(EMDocument doc)
        {
            XmlNodeList pushpins = m_xdoc.SelectNodes("//DEKORATION/PUSHPIN");
            if (pushpins != null && pushpins.Count > 0)
            {
                GeographicArea ga = doc.NodeManager.FindFirstByType<GeographicArea>();
                BriveVik.Maps.Analysis.Recordbased.Symbolanalyse analyse = (BriveVik.Maps.Analysis.Recordbased.Symbolanalyse)AnalysisInitializationProcess.CreateNewAnalysisInstance(typeof(BriveVik.Maps.Analysis.Recordbased.Symbolanalyse), null);
                var ds = GetDataSource(doc, "Pushpins");

                analyse.DataSource = ds;
                analyse.Map = ga;
                // All three data slots use FORM; only the shape classification below reads it,
                // while colour and size get fixed single classes.
                analyse.DataColumnNames[0] = "FORM";
                analyse.DataColumnNames[1] = "FORM";
                analyse.DataColumnNames[2] = "FORM";

                var g = new BriveVik.Maps.Analysis.Recordbased.Geocoder.CombinedMapObjectAndLatLonGeocoder();
                g.ProjectionSettings = ga.ProjectionSettings;
                g.Layer = m_gebietsebenenDistView[0];
                g.m_FieldKey = "KEY";
                g.m_FieldLat = "LAT";
                g.m_FieldLon = "LON";
                analyse.Geocoder = g;

                var k = analyse.SymbolanalyseImplementation.KlassifizierungForm;
                // The data column is taken from the geocodable table (as the analysis's own dynamic
                // classification does); the result table names its value columns by feature.
                var c = analyse.GeoReferencableSelectedTable.Columns[analyse.DataColumnNames[0]];
                // The column is taken from the analysis's geocodable table rather than from ds,
                // and discrete shape classes are generated from its FORM values.
                k.GenDiskret(c);

                k = analyse.SymbolanalyseImplementation.KlassifizierungFarbe;
                // One class from 0 to 1 is generated and its bounds are cleared; orange is then
                // applied to it, and below the size 0.1 is applied the same way.
                k.GenAequidistant(1, 0, 1);
                k.Klassen[0].von = k.Klassen[0].bis = null;
                k.ApplyColors(BriveVik.Drawing.Color.Orange, BriveVik.Drawing.Color.Orange);

                k = analyse.SymbolanalyseImplementation.KlassifizierungGroesse;
                k.GenAequidistant(1, 0, 1);
                k.Klassen[0].von = k.Klassen[0].bis = null;
                k.ApplySizes(0.1, 0.1);

                analyse.WindowlessComponentFactory = new EMAnalyseLayerFactory(doc);
                AnalysisInitializationProcess.InitWithAppDefaults(analyse);
                AnalysisInitializationProcess.AddAnalysisToDoc(analyse, doc);
            }
        }

        /// <summary>
        /// Adds a symbol layer for the Bilder table with the same geocoder setup as InsertPushpins.
        /// Size is unclassified over BREITE, shape is unclassified over the SRC strings, and colour
        /// is a fixed orange.
        /// </summary>
        private void InsertImages(EMDocument doc)
        {
            XmlNodeList images = m_xdoc.SelectNodes("//DEKORATION/BILD");
            if (images != null && images.Count > 0)
            {
                GeographicArea ga = doc.NodeManager.FindFirstByType<GeographicArea>();
                BriveVik.Maps.Analysis.Recordbased.Symbolanalyse analyse = (BriveVik.Maps.Analysis.Recordbased.Symbolanalyse)AnalysisInitializationProcess.CreateNewAnalysisInstance(typeof(BriveVik.Maps.Analysis.Recordbased.Symbolanalyse), null);
                var ds = GetDataSource(doc, "Bilder");

                analyse.DataSource = ds;
                analyse.Map = ga;
                // Slots 0 and 1 hold BREITE and slot 2 holds SRC; the size and shape
                // classifications below read their columns through slots 1 and 2.
                analyse.DataColumnNames[0] = "BREITE";
                analyse.DataColumnNames[1] = "BREITE";
                analyse.DataColumnNames[2] = "SRC";

                var g = new BriveVik.Maps.Analysis.Recordbased.Geocoder.CombinedMapObjectAndLatLonGeocoder();
                g.ProjectionSettings = ga.ProjectionSettings;
                g.Layer = m_gebietsebenenDistView[0];
                g.m_FieldKey = "KEY";
                g.m_FieldLat = "LAT";
                g.m_FieldLon = "LON";
                analyse.Geocoder = g;

                var k = analyse.SymbolanalyseImplementation.KlassifizierungFarbe;
                k.GenAequidistant(1, 0, 1);
                k.Klassen[0].von = k.Klassen[0].bis = null;
                k.ApplyColors(BriveVik.Drawing.Color.Orange, BriveVik.Drawing.Color.Orange);

                k = analyse.SymbolanalyseImplementation.KlassifizierungGroesse;
                var c = analyse.GeoReferencableSelectedTable.Columns[analyse.DataColumnNames[1]];
                k.GenKlassenlos(c, KlassenlosModes.Long);

                k = analyse.SymbolanalyseImplementation.KlassifizierungForm;
                var c2 = analyse.GeoReferencableSelectedTable.Columns[analyse.DataColumnNames[2]];
                // SRC is a text column, so the shape classification is switched to string before
                // its classes are generated.
                k.DataType = typeof(string);
                k.GenKlassenlos(c2, KlassenlosModes.Long);

                analyse.WindowlessComponentFactory = new EMAnalyseLayerFactory(doc);
                AnalysisInitializationProcess.InitWithAppDefaults(analyse);
                AnalysisInitializationProcess.AddAnalysisToDoc(analyse, doc);
            }
        }

        /// <summary>
        /// art is "TORTEN" or "BALKEN". The method reads that section, adds a diagram analysis over
        /// the art1..artN columns AddTables created in Daten, and then adds a size legend and a
        /// colour-class legend. Errors are traced and reported, so the other diagram type and the
        /// later steps still run.
        /// </summary>
        private void InsertDiagramsHelper(EMDocument doc, string art)
        {
            try
            {
                XmlNode node = m_xdoc.SelectSingleNode("//" + art);
                if (node != null)
                {
                    XmlNode n;
                    // "TORTEN" selects a pie chart; any other value selects a bar chart.
                    BriveVik.Maps.Analysis.Mapbased.Diagrammanalyse analyse = (BriveVik.Maps.Analysis.Mapbased.Diagrammanalyse)AnalysisInitializationProcess.CreateNewAnalysisInstance(typeof(BriveVik.Maps.Analysis.Mapbased.Diagrammanalyse), art.CompareTo("TORTEN") == 0 ? typeof(BriveVik.Charts.SimplePie) : typeof(BriveVik.Charts.SimpleBar));

                    analyse.Layer = m_gebietsebenenDistView[0];
                    var ds = GetDataSource(doc, "Daten");
                    analyse.DataSource = ds;
                    analyse.GroupByColumnName = "KEY";

                    n = node.SelectSingleNode("ANZAHL");
                    if (n == null) return;
                    {
                        // Example: ANZAHL 3 with art "BALKEN" adds BALKEN1, BALKEN2 and BALKEN3 as
                        // data columns.
                        int anz = Convert.ToInt32(n.InnerText.Trim());
                        for (int i = 1; i <= anz; i++)
                            analyse.DataColumnNames.Add(art + i.ToString());

                        if ((n = node.SelectSingleNode("LEGENDENTITEL")) != null)
                            analyse.Caption = n.InnerText.Trim();

                        BriveVik.Charts.BaseOneDimChart c = analyse.Chart as BriveVik.Charts.BaseOneDimChart;
                        XmlNode dn;
                        // Value labels are switched on only for DATENANZEIGE "yes", compared
                        // case-insensitively.
                        if ((dn = node.SelectSingleNode("DATENANZEIGE")) != null && dn.InnerText.ToLower().CompareTo("yes") == 0)
                            c.LabellingMode = BriveVik.Charts.ChartLabellingMode.Value;
                        // Pies use MAXSUM and bars use MAX as the reference value, with 1 when the
                        // element is missing.
                        n = node.SelectSingleNode(art.CompareTo("TORTEN") == 0 ? "MAXSUM" : "MAX");
                        c.ReferenceValue = n == null ? 1 : Convert.ToDouble(n.InnerText.Trim(), ci);
                        n = node.SelectSingleNode("HOEHE");
                        double höhe = n == null ? 10 : Convert.ToDouble(n.InnerText.Trim(), ci);
                        // The size is HOEHE (default 10) × 1000 × coordinates per metre ×
                        // measurement scale; for example, HOEHE 10, 0.001 coordinates per metre
                        // and scale 50000 give 500000.
                        c.ReferenceSize = analyse.Layer.GeographicArea.CoordinatesPerMeter * höhe * 1000 * analyse.Layer.GeographicArea.MeasurementScale;
                        if (art.CompareTo("BALKEN") == 0)
                        {
                            n = node.SelectSingleNode("BREITE");
                            // BREITE defaults to 2 and goes through the same formula as the height
                            // before being cast to float.
                            double breite = n == null ? 2 : Convert.ToDouble(n.InnerText.Trim(), ci);
                            (c as BriveVik.Charts.BaseBar).BarWidth = (float)(analyse.Layer.GeographicArea.CoordinatesPerMeter * breite * 1000 * analyse.Layer.GeographicArea.MeasurementScale);
                        }

                        for (int i = 1; i <= anz; i++)
                        {
                            // One chart part per data column, in the same order. The label is
                            // BEZEICHNUNGi or "SEKTOR"+i, and the colour is FARBEi as an HTML
                            // colour string or gray.
                            n = node.SelectSingleNode("BEZEICHNUNG" + i.ToString());
                            string bezeichnung = n == null ? "SEKTOR" + i.ToString() : n.InnerText.Trim();
                            n = node.SelectSingleNode("FARBE" + i.ToString());
                            var farbe = n == null ? BriveVik.Drawing.Color.Gray : BriveVik.Drawing.ColorTranslator.FromHtml(n.InnerText.Trim());
                            c.ChartParts.Add(
                                new BriveVik.Charts.ChartPart(
                                    new BriveVik.Drawing.SolidBrush(farbe), bezeichnung));
                        }

                        analyse.WindowlessComponentFactory = new EMAnalyseLayerFactory(doc);
                        AnalysisInitializationProcess.InitWithAppDefaults(analyse);
                        AnalysisInitializationProcess.AddAnalysisToDoc(analyse, doc);
                    }

                    // The legends are created only when ANZAHL is present, since otherwise the
                    // analysis is never added to the document.
                    var legendenarea = doc.NodeManager.FindFirstByType<EMPaper>();

                    // A size legend and a colour-class legend are both placed at (0,0) on the
                    // first paper; ArrangeLegends positions them.
                    BriveVik.WindowlessComponents.WindowlessComponent leg3, leg4;
                    BriveVik.Easymap.App.LegendElements.SizeLegendeLegendFactory leg = new SizeLegendeLegendFactory();
                    leg.Document = doc;
                    leg.Analyse = analyse;
                    leg3 = leg.Create(legendenarea.Control.Factory) as BriveVik.WindowlessComponents.WindowlessComponent;
                    leg.Insert(leg3, legendenarea, new BriveVik.Drawing.PointF(0, 0));
                    leg3.Caption = (leg3 as BriveVik.Maps.Analysis.LegendComponents.BaseLegendComponent).LegendGenericName + ": " + analyse.Caption;

                    BriveVik.Easymap.App.LegendElements.FarbklassenLegendeLegendFactory leg2 = new FarbklassenLegendeLegendFactory();
                    leg2.Document = doc;
                    leg2.Analyse = analyse;
                    leg4 = leg2.Create(legendenarea.Control.Factory) as BriveVik.WindowlessComponents.WindowlessComponent;
                    leg2.Insert(leg4, legendenarea, new BriveVik.Drawing.PointF(0, 0));
                    leg4.Caption = (leg4 as BriveVik.Maps.Analysis.LegendComponents.BaseLegendComponent).LegendGenericName + ": " + analyse.Caption;
                }
            }
            catch (Exception ex)
            {
                // Reported rather than rethrown, so OpenFileHandler carries on with the next step.
                TraceHelper.TraceAndReportError(ex);
            }
        }

        /// <summary>
        /// Scales all legends on the first paper so the tallest is 15% of the usable height,
        /// keeping each aspect ratio. They are placed left to right in a row whose top edge lies at
        /// 85% of that height, and the row is shrunk proportionally if it is wider than the area.
        /// </summary>
        private void ArrangeLegends(EMDocument doc)
        {
            var paper = doc.NodeManager.FindFirstByType<EMPaper>();
            var area = paper.UsableUserArea;
            var legList = paper.FindByType<BriveVik.Maps.Analysis.LegendComponents.BaseLegendComponent>();
            // Maximale Höhe bestimmen
            float maxh = 0;
            float hPos = 0;
            foreach (var leg in legList)
            {
                if (leg.Location.Height > maxh)
                    maxh = leg.Location.Height;
            }
            // Legenden skalieren und arrangieren
            foreach (var leg in legList)
            {
                // Height and width share the factor area.Height × 0.15 / maxh. Example: area
                // height 200 and legends of 40×60 and 20×100 (h×w) give 30×45 and 15×75, a row 120
                // wide.
                float neueH = area.Height * 0.15f * leg.Location.Height / maxh;
                float neueB = area.Height * 0.15f * leg.Location.Width / maxh;
                var neueLoc = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(
                    area.X + hPos, area.Y + area.Height * 0.85f, neueB, neueH));
                leg.Location = neueLoc;
                hPos += neueB;
            }
            // Falls nötig Legenden schrumpfen, Breite beachten
            if (hPos > area.Width)
            {
                // Example: a row 600 wide in an area 300 wide gives factor 0.5; each legend is
                // halved and x positions restart at area.X.
                float factor = (float)area.Width / hPos;
                hPos = 0;
                foreach (var leg in legList)
                {
                    float neueB = leg.Location.Width * factor;
                    float neueH = leg.Location.Height * factor;
                    leg.Location = new BriveVik.Drawing.Drawing2D.ParallelogramF(new BriveVik.Drawing.RectangleF(
                        area.X + hPos, area.Y + area.Height * 0.85f, neueB, neueH));
                    hPos += neueB;
                }
            }
        }

        /// <summary>
        /// Turns painting off on every map view so that layers and analyses added during the import
        /// do not trigger repaints; EndInitAllMapViews undoes this.
        /// </summary>
        private void BeginInitAllMapviews(EMDocument doc)
        {
            var l = doc.NodeManager.FindByType<MapView>();
            foreach (MapView mapview in l)
            {
                mapview.MapContainer.EnablePaint = false;
            }
        }

        private void EndInitAllMapViews(EMDocument doc)
        {
            // Re-enables painting and refreshes each map view once; it is called from a finally
            // block so the views never stay frozen.
            var l = doc.NodeManager.FindByType<MapView>();
            foreach (MapView mapview in l)
            {
                mapview.MapContainer.EnablePaint = true;
                mapview.MapContainer.Refresh();
            }
        }

        private enum LtmsType
        {
            A,
            B,
            C
        }
    }
}
