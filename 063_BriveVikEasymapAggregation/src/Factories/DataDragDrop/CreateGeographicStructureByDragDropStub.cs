using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Factories.DataDragDrop
{
    /// <summary>
    /// Basisklasse für alle Factory-Klassen, die nach einem Drag-gedropped Datensatz eine Verbindung zu
    /// einer geografischen Strkutur oder der Stützung der Adressgeokodierung über einen Geokodierer ermöglichen.
    /// </summary>
    internal abstract class CreateGeographicStructureByDragDropStub : ICustomFakeFactoryStub
    {
        public String Key
        {
            // The full type name keeps keys distinct across the derived stubs.
            get { return GetType().FullName; }
        }

        public String Category
        {
            get { return DataDragDrop_Resources.Gebietsorganisation; }
        }

        public abstract String Caption{ get; }

        public Boolean IsAvailable(EMDocument document, ILTComponent dataSource, IEnumerable<String> preselectedColumns)
        {
            var pluginState = AggregationPluginState.GetAggregationPluginState(document);

            // Offered only in documents whose plugin state has the planning mode switched on.
            if (pluginState == null || pluginState.DocumentWideProperties.UsePlanungsmodus == false)
                return false;

            // Only the first preselected column is checked as key column.
            if (preselectedColumns == null || preselectedColumns.IsEmpty())
                return false;

            var ds = dataSource?.ToDataSource() as EMDataSource;

			// Empty tables are rejected, which also keeps the sampling below from reading rows
			// that do not exist.
			if (ds == null || ds.Count == 0)
				return false;

            var col = ds.Columns[preselectedColumns.First()];

            if (col == null)
                return false;

            if (col.DataType.IsArithmeticalType())
            {
                var pd = col.PropertyDescriptor;

                // Samples 11 rows spread over the table, e.g. with 50 rows the indices 0, 4, 9 …
                // 44 and 49.
                for (int i = 0; i <= 10; i++)
                {
                    // For i = 10 this gives the last row index.
                    int testRow = (ds.Count - 1) * i / 10;
                    object val = pd.GetValue(testRow);
                    //
                    // Rausfiltern aller Tabellen, bei denen die Spalte unter den Testwerten einen nicht ganzzahligen Double-Wert hat
                    //
                    if (val is Double && (Double)val != Math.Floor((Double)val))
                        return false;
                    
                }
            }
            else if (col.DataType != typeof(String))
                return false;
            
			// The stub is usable only if the editing controller reports at least one layer to link
			// to.
			var analysisEditingController = new DefaultAnalysisEditingController(document);
			
			var layers = analysisEditingController.GetLayers();
            
			return layers.IsEmpty() == false;
        }

        Boolean ICustomFakeFactoryStub.CanUseLayerInKopplungDefinition(GeographicLayer gl)
        {
            return IsValidLayerInKopplungDefinition(gl);
        }

        /// <summary>
        /// Gibt an, ob die Implementierung für die Verbindung zur Struktur den angegebenen Layer verwenden kann.
        /// </summary>
        /// <param name="gl">Der zu untersuchende Layer.</param>
        /// <returns>Ergebnis.</returns>
        protected abstract Boolean IsValidLayerInKopplungDefinition(GeographicLayer gl);

        /// <summary>
        /// Erzeugt die Factory.
        /// </summary>
        /// <param name="docuemnt">Das Dokument.</param>
        /// <param name="kopplungDef">Die Kopplungsdefinition, die für die Factory verwendet werden soll.</param>
        /// <param name="dataSource">Die Datenquelle, die per Drag&amp;Drop abgelegt wurde.</param>
        /// <param name="preselectedColumns">Vorselektierte Spalten.</param>
        /// <returns>Die Factory.</returns>
        public abstract WindowlessComponents.Special.Special.ElementFactory CreateFactory(App.Doc.EMDocument docuemnt, IGeocoderKopplungDefinition kopplungDef, ILTComponent dataSource, IEnumerable<String> preselectedColumns);

        /// <summary>
        /// Überprüft, ob die Implementierung für die angegebene Auftragsdaten-Tabelle eine Kopplungsdefinition benötigt, um die Factory
        /// zu erstellen.
        /// </summary>
        /// <param name="docuemnt">Das Dokument.</param>
        /// <param name="dataSource">Die Datenquelle, die per Drag&amp;Drop abgelegt wurde.</param>
        /// <param name="preselectedColumns">Vorselektierte Spalten.</param>
        /// <returns>Ergebnis.</returns>
        public abstract RequiresKopplungDefinitionResults RequiresKopplungDefinition(EMDocument docuemnt, ILTComponent dataSource, IEnumerable<String> preselectedColumns);
    }
}
