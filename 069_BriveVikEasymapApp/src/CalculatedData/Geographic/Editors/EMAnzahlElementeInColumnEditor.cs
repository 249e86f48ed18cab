/*
 * Opens and runs a two-page wizard that edits an EMAnzahlElementeInColumn: which area layer and
 * key column match the column's data source, and which analysis layer supplies the symbols. Edit
 * first checks that the document has area layers and analysis layers, and returns false if either
 * is missing. The first page edits a MapObjectGeocoder filled from the column's Layer and
 * KeyColumnName. The second page picks an IAnalysisLayer. Everything runs inside one undo
 * container. After OK, the values are written back to the column, the column is invalidated and
 * its caption is rebuilt. GetBestKeyColumn chooses a key column by matching the data source
 * against the layer.
 */
namespace BriveVik.Easymap.App.CalculatedData.Geographic.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Easymap.App.Analysen.PropertyPages;
    using BriveVik.Easymap.App.Dialogs;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Maps.Analysis;
    using BriveVik.Maps.Analysis.Layers;
    using BriveVik.Maps.Analysis.PropertyPages;
    using BriveVik.Maps.Analysis.Recordbased.Geocoder;
    using BriveVik.Maps.Providers;
    using BriveVik.Undo;
    using BriveVik.WindowlessComponents.Special.Predefined;


    /// <summary>
    /// Assistent zum Editieren des "Anzahl Elemente in"-Spalten-Typs.
    /// </summary>
    class EMAnzahlElementeInColumnEditor : EMCalculatedColumnEditor
    {
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        /// <param name="col"></param>
        public EMAnzahlElementeInColumnEditor(EMAnzahlElementeInColumn col)
            : base(col)
        {
        }

        /// <summary>
        /// Liefert alle einem Dokument angehörenden Flächenebenen.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal static IEnumerable<GeographicLayer> GetLayers(EMDocument doc)
        {
            // Searches the document's node manager for GeographicLayer components and keeps only
            // those whose logical layer is an area layer; when this yields nothing, Edit shows a
            // message and never opens the wizard.
            return from c in LTComponentHelper.FindByType<GeographicLayer>(doc.NodeManager, false)
                   where c.LogicalLayer is ILogicalAreaLayer
                   select c;
        }

        /// <summary>
        /// Liefert alle einem Dokument angehörenden Analyseebenen.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal static IEnumerable<IAnalysisLayer> GetAnalyseLayers(EMDocument doc)
        {
            // There is no area filter here: every IAnalysisLayer found in the node manager is
            // returned. The result feeds both the empty check in Edit and the choices on the
            // second wizard page.
            return LTComponentHelper.FindByType<IAnalysisLayer>(doc.NodeManager, false);
        }

        /// <summary>
        /// The caption combines the analysis caption with the singular entity name of the area
        /// layer; for example, an analysis captioned "Filialen" and an entity "Gemeinde" give
        /// "Anzahl Symbole (aus Filialen) je Gemeinde".
        /// </summary>
        void BuildCaption(EMAnzahlElementeInColumn col)
        {
            try
            {
                col.Caption = string.Format(
                    "Anzahl Symbole (aus {0}) je {1}",
                    col.Analyse.Caption,
                    col.Layer.LogicalLayer.GetEntityName(EntityNameArgs.Singular));
            }
            catch
            {
                // Any exception while reading Analyse, Layer or its logical layer, such as a null
                // reference when one of them is unset, falls back to the default caption from the
                // resources.
                col.Caption = CalculatedData_Geographic_Resources.AnzahlElementeInColumnDefCaption;
            }
        }

        /// <summary>
        /// Das dieser Spalte zugeordnete EM-Dokument.
        /// </summary>
        EMDocument Document
        {
            // Resolved through the column's data source on every access, so it always follows the
            // current data source.
            get { return this.m_Column.DataSource.EMDocument(); }
        }

        /// <summary>
        /// Öffnet den Editior.
        /// </summary>
        /// <param name="wnd"></param>
        /// <returns></returns>
        public override bool Edit(IWin32Window wnd)
        {
            var col = this.Column as EMAnzahlElementeInColumn;
            if (col == null) return false;

            var doc = Column.DataSource.EMDocument();
            if (doc == null) return false;

            IEnumerable<GeographicLayer> assertables = GetLayers(doc);
            // Count() runs the query; with zero area layers the user gets an information box and
            // the column stays unchanged.
            if (assertables.Count() == 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    doc.Form,
                    CalculatedData_Geographic_Resources.ErrAnzahlElementeIn,
                    CalculatedData_Geographic_Resources.ErrAnzahlElementeIn2,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return false;
            }

            // The same message texts are shown when the document has area layers but no analysis
            // layer.
            if (GetAnalyseLayers(doc).Count() == 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    doc.Form,
                    CalculatedData_Geographic_Resources.ErrAnzahlElementeIn,
                    CalculatedData_Geographic_Resources.ErrAnzahlElementeIn2,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return false;
            }

            WizardDialog dlg = new WizardDialog();
            dlg.Title = CalculatedData_Geographic_Resources.TitleAnzahlElemente;
            dlg.CaptionXamlImageDefinition = CalculatedData_Resources.AnzahlElementeInXaml;

            dlg.ConnectHelp(this.Column);

            PageGeocoder page1 = new PageGeocoder();

            // The geocoder is filled from the column's current layer and key column, so the page
            // opens with the existing settings.
            var geocoder = new MapObjectGeocoder();
            geocoder.Layer = col.Layer;
            geocoder.m_FieldKey = col.KeyColumnName;

            page1.AnalysisEditingController = new DefaultAnalysisEditingController(Document);
            // The starting map is chosen by the helper from the editing controller and the root of
            // the active page's map container.
            page1.Map = EditorPreselectionHelper.GetInitialMap(page1.AnalysisEditingController, Document.ActivePage.MapContainer.Root);
            page1.DataSource = this.m_Column.DataSource;
            page1.Geocoder = geocoder;
            page1.Caption = CalculatedData_Geographic_Resources.PageCaptionGebietsebene;
            page1.Description = CalculatedData_Geographic_Resources.EditAnzahlElemsPage1Descr;
            dlg.Pages.Add(page1);


            SelectTypedNodeObjectPage pageAnalyse =
                new SelectTypedNodeObjectPage(
                    typeof(IAnalysisLayer),
                    GetAnalyseLayers(Document).Cast<ILTComponent>());
            // If the current AnalyseLayer is not an ILTComponent, the cast gives null and nothing
            // is preselected.
            pageAnalyse.SelectedObject = col.AnalyseLayer as ILTComponent;
            pageAnalyse.Caption = CalculatedData_Geographic_Resources.Analyse;
            pageAnalyse.Description = CalculatedData_Geographic_Resources.EditAnzahlElemsPage2Descr;
            dlg.Pages.Add(pageAnalyse);


            dlg.WizardMode = WizardModes.Page;
            // The container is opened before the try, and the undo entry is added inside it, so
            // the whole edit forms one undo step.
            doc.UndoManager.BeginContainer(
                String.Format(CalculatedData_Resources.Bearbeiten, col.Caption), null);
            bool cancelled = false;

            try
            {
                doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(col));
                if (dlg.ShowDialog(wnd) != DialogResult.OK)
                {
                    // The flag tells the finally block not to end a container that was already
                    // cancelled.
                    cancelled = true;
                    doc.UndoManager.CancelContainer();
                    return false;
                }

                // The geocoder is read back from the page, not from the local variable set
                // earlier. If it is not a MapObjectGeocoder, an exception is thrown; the finally
                // block still ends the container.
                geocoder = page1.Geocoder as MapObjectGeocoder;
                if (geocoder == null)
                    throw new Exception("Geocoder ist kein MapObjectGeocoder");


                col.Layer = (GeographicLayer)geocoder.Layer;
                col.KeyColumnName = geocoder.m_FieldKey;

                // The analysis layer is checked only after Layer and KeyColumnName have been
                // written, so a missing selection throws with those two values already changed.
                IAnalysisLayer source = pageAnalyse.SelectedObject as IAnalysisLayer;
                if (source == null)
                    throw new Exception("Kein Analyselayer gewählt");

                col.AnalyseLayer = source;
            }
            finally
            {
                if (!cancelled)
                {
                    doc.UndoManager.EndContainer();
                }
            }

            // Invalidation and the caption rebuild happen only after OK and a complete write-back;
            // the caption is built from the new layer and analysis.
            Invalidate();

            BuildCaption(col);
            
            return true;
        }

        /// <summary>
        /// Recomputes the key column from the sender's data source and layer, and keeps the
        /// existing key when no match is found.
        /// </summary>
        void liegtInColumn_LayerChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var col = sender as EMAnzahlElementeInColumn;
            if (col == null) return;
            var bestColumn = GetBestKeyColumn(col);
            if (bestColumn != null)
                col.KeyColumnName = bestColumn;

        }

        internal static string GetBestKeyColumn(EMAnzahlElementeInColumn col)
        {
            // CalcBestColumn returns an index into col.DataSource.Columns. A negative value means
            // no match and gives null; for example, 2 gives the name of the third column.
            Int32 bestColumn = BriveVik.Data.Matching.MatchingHelper.CalcBestColumn(col.DataSource, col.Layer);

            if (bestColumn < 0) return null;
            else return col.DataSource.Columns[bestColumn].Name;
        }

        /// <summary>
        /// This page variant fixes the geocoder type, hides table selection and the advanced
        /// button, and relabels the table and map labels.
        /// </summary>
        class PageGeocoder : PageRecordBasedAnalysisSettings
        {
            public PageGeocoder()
            {
                InitializeComponent();
                this.geocoderSettings1.AllowChangeGeocoderType = false;

            }

            private void InitializeComponent()
            {
                labelTabelle.Text = CalculatedData_Geographic_Resources.LabelGeocoderTabelle;
                this.TableSelectable = false;
                this.labelKarte.Text = CalculatedData_Geographic_Resources.LabelGeocoderKarte;
                btnErweitert.Visible = false;
            }
        }
    }
}
