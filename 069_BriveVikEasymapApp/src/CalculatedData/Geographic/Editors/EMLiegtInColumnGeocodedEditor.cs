/*
 * Extends the "Liegt in" column editor with a geocoder page for an EMLiegtInColumnGeocoded.
 * BeforeShowDialog inserts that page in front of the base dialog's page and renames both pages.
 * After OK, AfterShowDialog takes the chosen geocoder and the map projection into the column. It
 * removes the column's old geocoder-parameter bindings before the change and creates new ones from
 * the new geocoder's binding descriptors afterwards. m_gcCol is the same column object the base
 * editor edits, and the bindings are stored in the document's DataBindingManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData.Geographic.Editors
{
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Easymap.App.Analysen.PropertyPages;
    using BriveVik.Easymap.App.DataBinding;
    using BriveVik.Easymap.App.DataManager;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Maps.Analysis.Bindings;
    using BriveVik.Maps.Analysis.Data.CalculatedColumns;
    using BriveVik.Maps.Analysis.Recordbased.Geocoder;
    using BriveVik.Maps.Providers;
    using BriveVik.Easymap.App.CalculatedData.Geographic.Bindings;
    using BriveVik.Easymap.App.Analysen.Bindings;

    /// <summary>
    /// Editor für Spalten mit Geokodierungs-Einstellungen.
    /// </summary>
    class EMLiegtInColumnGeocodedEditor : EMLiegtInColumnEditor
    {
        /// <summary>
        /// Holds the same column passed to the base constructor, typed so the geocoder properties
        /// are reachable.
        /// </summary>
        private EMLiegtInColumnGeocoded m_gcCol;

        /// <summary>
        /// Standard-Konstruktor.
        /// </summary>
        /// <param name="col"></param>
        public EMLiegtInColumnGeocodedEditor(EMLiegtInColumnGeocoded col)
            : base(col)
        {
            this.m_gcCol = col;
        }

        /// <summary>
        /// Returns null when the data source lacks IDataManagerProperty; BeforeShowDialog then
        /// fails with a NullReferenceException when it reads ActivePage.
        /// </summary>
        private EMDocument Document
        {
            get
            {
                var prop = this.m_Column.DataSource as IDataManagerProperty;
                if (prop != null)
                {
                    return prop.DataManager.Document;
                }
                return null;
            }
        }

        /// <summary>
        /// Fügt die zu treffenden Auswahlen links in den Dialog als Wizardseite ein.
        /// </summary>
        /// <param name="dlg"></param>
        protected override void BeforeShowDialog(WizardDialog dlg)
        {
            base.BeforeShowDialog(dlg);
            
            PageGeocoder geocoderPage = new PageGeocoder();
            geocoderPage.AnalysisEditingController = new BriveVik.Maps.Analysis.PropertyPages.DefaultAnalysisEditingController(this.Document);
            geocoderPage.Map = BriveVik.Maps.Analysis.EditorPreselectionHelper.GetInitialMap(geocoderPage.AnalysisEditingController, this.Document.ActivePage.MapContainer.Root);
            geocoderPage.DataSource = m_Column.DataSource;
            // The page starts with the column's current geocoder instance.
            geocoderPage.Geocoder = m_gcCol.Geocoder;

            dlg.ConstantHeader = false;
            // Inserting at index 0 moves the base property page to index 1; the captions below and
            // AfterShowDialog rely on this order.
            dlg.Pages.Insert(0, geocoderPage);
            dlg.Pages[0].Caption = CalculatedData_Geographic_Resources.PageCaptionPosition;
            dlg.Pages[0].Description = CalculatedData_Geographic_Resources.PageLiegtInPositionDescription;
            dlg.Pages[1].Caption = CalculatedData_Geographic_Resources.PageCaptionGebietsebene;
            dlg.Pages[1].Description = CalculatedData_Geographic_Resources.PageLiegtInGebietsebeneDescription;

            // The wizard opens on the geocoder page, not on the base page.
            dlg.ActivePage = dlg.Pages[0];

        }

        /// <summary>
        /// Setzt die von der Wizardseite bestimmten Werte in die Spalte.
        /// </summary>
        /// <param name="dlg"></param>
        protected override void AfterShowDialog(WizardDialog dlg)
        {
            base.AfterShowDialog(dlg);

            // The page is found by position; if index 0 is not a PageGeocoder, the column is left
            // unchanged.
            PageGeocoder geocPage = dlg.Pages[0] as PageGeocoder;
            if (geocPage == null)
                return;

            if (geocPage.Geocoder == null)
                throw new Exception("Der gewählte Geocoder unterstützt nicht die IGeocoder2-Schnittstelle");

            // Old bindings are removed while the old geocoder is still set, because
            // RemoveDataBindings does nothing when the geocoder is null.
            this.RemoveDataBindings();

            m_gcCol.Geocoder = geocPage.Geocoder;
            // The output projection comes from the map selected on the page.
            m_gcCol.GeocoderOutputProjectionSettings = geocPage.Map.ProjectionSettings;
            // A map-object geocoder always has its ShiftDistance reset to 0.
            if (m_gcCol.Geocoder is MapObjectGeocoder) ((MapObjectGeocoder)m_gcCol.Geocoder).ShiftDistance = 0;
            // For a lat/lon geocoder, both the geocoder's projection object and the output
            // projection set just above are cleared.
            if (m_gcCol.Geocoder is LatLonGeocoder)
            {
                ((LatLonGeocoder)m_gcCol.Geocoder).ProjectionObject = null;
                m_gcCol.GeocoderOutputProjectionSettings = null;
            }
            // New bindings are built from the descriptors of the geocoder that was just assigned.
            this.InsertDataBindings();
        }

        /// <summary>
        /// Löscht die Bindungen, welche die Bindungen-Parameter des Geocoders 
        /// in der Spalte setzen würden.
        /// </summary>
        protected void RemoveDataBindings()
        {
            // With no column or no geocoder, no bindings are searched or removed.
            if (m_gcCol == null || m_gcCol.Geocoder == null) return;

            //Bindungen auslesen und löschen
            List<IDataBinding> dataBindsToRemove = new List<IDataBinding>();

            // Bindings are looked up by the data source's name and binding type. The typed foreach
            // casts each result, and only those whose ColumnName equals this column's name are
            // kept.
            foreach (LiegtInColumnGeocoderPropBinding binding in this.Document.DataBindingManager.FindFrom(((LTComponent)m_gcCol.DataSource).Name,
                                                    typeof(LiegtInColumnGeocoderPropBinding)))
            {
                if (binding.ColumnName == ((LTComponent)m_gcCol).Name)
                {
                    dataBindsToRemove.Add(binding);
                }
            }

            // Removal happens after the search loop, so the searched collection is not changed
            // while it is enumerated; Distinct ensures each binding is removed once.
            foreach (var binding in dataBindsToRemove.Distinct())
            {
                Document.DataBindingManager.DataBindings.Remove((ILTComponent)binding);
            }
        }
       
        /// <summary>
        /// Fügt die Bindungen, welche die Bindungen-Parameter des Geocoder 
        /// in der Spalte setzen können, wieder ein.
        /// </summary>
        protected void InsertDataBindings()
        {
            if (m_gcCol == null || m_gcCol.Geocoder == null) return;

            // One binding is created for each descriptor of the current geocoder.
            List<BindingDescriptor> bindingDescs = m_gcCol.Geocoder.GetBindingDesriptors();
            foreach (var bindingDesc in bindingDescs)
            {
                var bnd = EMBindingDescriptorConverter.CreateGenericBindingForBindingDescriptor(this.Document, bindingDesc);
                // Descriptors that the converter cannot turn into a binding are skipped.
                if (bnd == null) continue;

                var dtBnd = new LiegtInColumnGeocoderPropBinding(m_gcCol, bnd);
                // The document is set before the binding is added to the manager.
                dtBnd.Document = this.Document;
                this.Document.DataBindingManager.DataBindings.Add(dtBnd);
            }
        }

        /// <summary>
        /// Page to edit general settings of a geocoder.
        /// </summary>
        public class PageGeocoder : PageRecordBasedAnalysisSettings
        {
            /// <summary>
            /// Standardkonstruktor.
            /// </summary>
            public PageGeocoder()
            {
                InitializeComponent();

                // Subscribing keeps map visibility in step whenever the geocoder changes on the
                // page.
                this.geocoderSettings1.GeocoderChanged += geocoderSettings1_GeocoderChanged;

                // Restricts the page's layers: point and border layers are allowed, dead-border
                // and decoration layers are excluded.
                AllowedLayerTypes.Add(typeof(ILogicalPointLayer));
                AllowedLayerTypes.Add(typeof(ILogicalBorderLayer));
                ForbiddenLayerTypes.Add(typeof(ILogicalDeadBorderLayer));
                ForbiddenLayerTypes.Add(typeof(ILogicalDecorationLayer));

            }

            private void geocoderSettings1_GeocoderChanged(object sender, EventArgs e)
            {
                DisableMapIfLatLonGeocoder();
            }

            private void DisableMapIfLatLonGeocoder()
            {
                // With a LatLonGeocoder, the map combo box and its label are hidden, because this
                // geocoder uses no map layer; any other geocoder, or null, shows them.
                this.imageComboBoxKarten.Visible = !(this.Geocoder is BriveVik.Maps.Analysis.Recordbased.Geocoder.LatLonGeocoder);
                this.labelKarte.Visible = this.imageComboBoxKarten.Visible;

            }

            /// <summary>
            /// Besides relabelling and hiding the table selection and advanced button, this sets
            /// the first map visibility from the geocoder the page holds at construction.
            /// </summary>
            private void InitializeComponent()
            {

                //
                // labeltabelle
                // 
                this.labelTabelle.Text = CalculatedData_Geographic_Resources.LabelGeocoderTabelle;

                this.TableSelectable = false;

                //
                // labelKarte
                // 
                this.labelKarte.Text = CalculatedData_Geographic_Resources.LabelGeocoderKarte;
                this.btnErweitert.Visible = false;
                this.DisableMapIfLatLonGeocoder();

            }
        }
    }
}
