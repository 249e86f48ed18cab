using BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen;
using BriveVik.Easymap.App.UpgradeWizard.Commands;
using BriveVik.Easymap.Controls;
using C1.Win.C1FlexGrid;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.List;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM103
{
    /// <summary>
    /// Fixing configuration when updating from version 10.2.x
    /// </summary>
    internal class UpgradeFix11 : UpgradeFixItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFix11"/> class.
        /// </summary>
        public UpgradeFix11()
            : base(new Version(0, 0), new Version(10, 2, 999))
        {
        }

        /// <summary>
        /// Fixt
        /// </summary>
        /// <param name="wnd">Das Fenster für die Anzeige einer MessageBox</param>
        /// <param name="doc">Das Dokument</param>
        /// <param name="reader">Der Fließkommafehlerleser</param>
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            // Zoom preparation runs before the topography layers are moved out; range settings are
            // reset last.
            VorbereitungFuerZoomautomatik(doc);
            TopoEbenenAuslagern(wnd, doc, reader);
            AnalysenAnpassen(doc);
            ResetCompoundLayerRangeSettings(doc);

        }


        /// <summary>
        /// Bereitung für die Zoomautomatik
        /// </summary>
        /// <param name="doc">Das Dokument</param>
        private void VorbereitungFuerZoomautomatik(EMDocument doc)
        {
            // Sicherheitshalber den Zoom-Anpasser auch wirklich nur einmalig für ein Dokument laufen lassen
            doc.DocumentProperties["ZoomautomatikWurdeAngepasst", false] = false;
            // Neue zusätzliche Einstellung für Zeichenzeichenklassengrößenanpassung deaktiviert die vormalige automatische Größenanpassung
            doc.DocumentSettings.SignatureScaleAdaptionWeight = 0;

            // Adjusts legend visibility after the scale adaption weight is set to 0.
            var cmd2 = new CommandLegendenSichtbarkeitAnpassen(doc);
            cmd2.ExecuteAsync(doc.Form).AssertCompleted();
        }

        /// <summary>
        /// Lagert im Doc befindliche Topografie-Ebenen aus und ersetzt durch die neuen Topografie-Kartengrundlagen.
        /// </summary>
        /// <param name="parentWindow">Das übergeordnete Fenster</param>
        /// <param name="doc">Das Dokument</param>
        /// <param name="reader">Der Fließkommafehlerleser</param>
        private void TopoEbenenAuslagern(IWin32Window parentWindow, EMDocument doc, XmlReader reader)
        {
            // The status text is only shown when the reader is an EvtaRix.
            var xr = reader as EvtaRix;
            var cmd = new CommandTopoEbenenAuslagern(doc);

            xr?.SetStatusText(cmd.Text);

            cmd.ExecuteAsync(parentWindow).AssertCompleted();

            if (xr != null)
            {
                // Any message from the command means at least one layer was switched; otherwise
                // the status text is cleared.
                if (cmd.Messages.Count() > 0)
                {
                    xr.SetStatusText("Einige Ebenen wurde auf Topografie-Kartengrundlagen umgestellt.");
                }
                else
                {
                    xr.SetStatusText(null);
                }
            }

        }

        /// <summary>
        /// Passt Analysen gegebenenfalls an
        /// </summary>
        /// <param name="doc">Das Dokument</param>
        private void AnalysenAnpassen(EMDocument doc)
        {
            foreach (var lba in doc.AnalysisManager.FindByType<ILabelledAnalysis>(false))
            {
                FixAnalyseBeschriftungUnit(lba);
            }
            foreach (var da in doc.AnalysisManager.FindByType<IDiagramAnalysis>(false))
            {
                FixBarLabelAngels(da);
            }
        }
        /// <summary>
        /// Fixes labelling issues due to unclear font unit
        /// </summary>
        /// <param name="la">analysis with font</param>
        private void FixAnalyseBeschriftungUnit(ILabelledAnalysis la)
        {
            if (la?.LabellingStyle?.Font == null)
            {
                return;
            }

            Font f = la.LabellingStyle.Font;

            GraphicsUnit gu = f.Unit;
            // Fonts already in World units are kept, so a second run changes nothing.
            if (gu == GraphicsUnit.World)
            {
                return;
            }

            // Only the unit changes; the size number stays, so for example 12 Point becomes 12
            // World.
            la.LabellingStyle.Font = new Font(f.FontFamily, f.Size, f.Style, GraphicsUnit.World);
        }

        /// <summary>
        /// In DA BarCharts werden falsche LabelAngels genutzt. Einfach umdrehen und es passt.
        /// </summary>
        /// <param name="da">analysis with font</param>
        private void FixBarLabelAngels(IDiagramAnalysis da)
        {
            if (!(da.Chart is BriveVik.Charts.BaseBar bb))
            {
                return;
            }

            Charts.Orientation o = bb.Orientation;
            // Only vertical bar charts have their label angle negated, for example 45 becomes -45.
            if (o != Charts.Orientation.Vertical)
            {
                return;
            }

            bb.LabelsAngle = -bb.LabelsAngle;
        }

        /// <summary>
        /// Korrektur. Komplette CompundLayerRangeSettings löschen. Ist bei 12'en eh nicht mehr genutzt und bei 10'en
        /// hoffentlich zu tollerieren, da konventionell vorher geklappt hat.
        /// </summary>
        /// <param name="doc">The doc.</param>
        private void ResetCompoundLayerRangeSettings(EMDocument doc)
        {
            // Deletes all CompoundLayerRangeSettings of the document.
            var aa = new CommandCompoundLayerRangeSettingsLoeschen();
            aa.Document = doc;
            aa.ExecuteAsync(doc.Form).AssertCompleted();

        }
    }
}
