using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers.Data;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using System.Xml;
using System;
using System.Linq;
using BriveVik.Charts;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM104
{
    /// <summary>
    /// Fixing configuration when updating from version 10.3.x
    /// </summary>
    internal class UpgradeFix12 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix12"/> class.
        /// </summary>
        public UpgradeFix12()
            : base(new Version(0, 0), new Version(10, 3, 999))
        {
        }

        /// <summary>
        /// Prüft die Dokumenteneinstellungen
        /// </summary>
        /// <param name="wnd">Das Fenster für die Anzeige einer MessageBox</param>
        /// <param name="doc">Das Dokument</param>
        /// <param name="reader">Der Fließkommafehlerleser</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Districts are updated first; legend headers and the distance unit do not depend on
            // this step.
            DistriktdatentabellenAktualisieren(doc);
            LegendenHeaderInMakroUmwandeln(doc);

            UpdateChangedOptMaxDistanceConstraintUnit(doc);
        }


        /// <summary>
        /// Aus nicht nachvollziehbaren Gründen wurden die XML-Daten falsch erzeugt und die Spalte "PropWeight" fehlte. Da die Ebene für die Richtigkeit keine Rolle spielt, wurde dieser Bug behoben und die fehlende Spalte hinzugefügt.
        /// </summary>
        private void DistriktdatentabellenAktualisieren(EMDocument doc)
        {
            // Get all the ast on the map

            foreach (AggregationStructure structure in doc.AggregationStructureManager.Strukturen)
            {
                // Direct cast: every structure in the manager is expected to be an
                // AggregationStructureComponent, otherwise an InvalidCastException ends the fix.
                AggregationStructureComponent ast = (AggregationStructureComponent) structure;
                DistriktdatentabellenAktualisieren(ast);
            }
        }

        private void DistriktdatentabellenAktualisieren(AggregationStructureComponent ast)
        {
            // Structures that provide no data source list are left unchanged.
            var lst = ast as IDataSourceSource;
            if (lst == null)
            {
                return;
            }

            object o = lst.GetList();

            var ds = o as AggregationStructureDataSource;

            if (ds == null)
            {
                return;
            }

            // Adds the "PropWeight" column to the generated data of older documents.
            ds.AutoGenerateAdditionalColumn("PropWeight");
        }

        private void LegendenHeaderInMakroUmwandeln(EMDocument doc)
        {
            // BlockLegendComponents
            foreach (AnalysisLegendComponent blc in doc.NodeManager.FindByType<AnalysisLegendComponent>(false))
            {
                // Analysis legends get the {Analysis.Caption} placeholder only when their header
                // still equals the provider caption.
                LegendenHeaderInMakroUmwandeln(blc);
            }
            // Non-BlockLegendComponents
            foreach (LegendComponent gl in doc.NodeManager.FindByType<LegendComponent>(false))
            {
                // For other legends, every occurrence of the map or layer caption inside the
                // header is replaced by its placeholder.
                LegendenHeaderInMakroUmwandeln(gl);
            }
            // Tablemap
            foreach (TableElement te in doc.NodeManager.FindByType<TableElement>(false))
            {
                LegendenHeaderInMakroUmwandeln(te);
            }
        }

        private void LegendenHeaderInMakroUmwandeln(AnalysisLegendComponent blc)
        {
            // Ersetze Analyse-Bezeichnung durch Platzhalter in der Überschrift
            ILegendDescription ld = blc?.GetCurrentLegendDescription(true);
            // Only classification legends get the analysis placeholder.
            bool isAnalyzeLegendDescription = ld is ClassificationDescription;
            if (!isAnalyzeLegendDescription)
            {
                return;
            }

            if (blc == null)
            {
                return;
            }

            // A header that differs from the provider caption was set by hand and is kept.
            if (blc.Header != blc.LegendProvider?.Caption)
            {
                // Bezeichnung wurde manuell vom Benutzer geändert
                return;
            }

            blc.Header = "{Analysis.Caption}";
        }

        private void LegendenHeaderInMakroUmwandeln(LegendComponent gl)
        {
            // When the provider is both a map area and a layer, both replacements run in this
            // order.
            if (gl.LegendProvider is GeographicArea gea && gl.Header != null && !string.IsNullOrEmpty(gea.Caption))
            {
                // Ersetze Karten-Bezeichnung durch Platzhalter in der Überschrift
                gl.Header = gl.Header.Replace(gea.Caption, "{Map.Caption}");
            }

            if (gl.LegendProvider is GeographicLayer gla && gl.Header != null && !string.IsNullOrEmpty(gla.Caption))
            {
                // Ersetze Ebenen-Bezeichnung durch Platzhalter in der Überschrift
                gl.Header = gl.Header.Replace(gla.Caption, "{Layer.Caption}");
            }
        }

        private void LegendenHeaderInMakroUmwandeln(TableElement te)
        {
            // Ersetze Tabellendaten-Bezeichnung durch Platzhalter in der Überschrift
            if (te.DataSource is ILTComponent ltc && te.Header != null && !string.IsNullOrEmpty(ltc.Caption))
            {
                // Replaces every occurrence of the data source caption, wherever it appears in the
                // header.
                te.Header = te.Header.Replace(ltc.Caption, "{Table.Caption}");
            }
        }


        private void UpdateChangedOptMaxDistanceConstraintUnit(EMDocument doc)
        {
            // 0 is the default when the property is missing; that value is then left unchanged.
            float f = 0;
            f = doc.DocumentProperties["Opt_ConstraintMaxDistance", f];

            // Values of 100000 or more are taken as already in metres, so the step can run twice
            // safely; for example 25 becomes 25000, while 150000 stays.
            if (f >= 100000 || f <= 0)
            {
                // Bereits auf Meter umgerechnet worden
                return;
            }

            // Umrechnen von Kilometer auf Meter
            doc.DocumentProperties["Opt_ConstraintMaxDistance", f] = f*1000;
        }
    }
}
