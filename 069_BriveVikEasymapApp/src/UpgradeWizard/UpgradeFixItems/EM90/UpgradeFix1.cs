/*
 * Repairs documents from file versions 9.0.0 through 9.0.6 in which an areatext layer is missing
 * its link to the areatext analysis that targets it. Run gathers all geographic layers from the
 * node manager and all areatext analyses from the analysis manager. For each unlinked
 * EMGeographicAreatextLayer, it creates, registers and binds a dependent binding from every
 * analysis whose Layer is that layer. Success messages collect in a StringBuilder and are written
 * out as one trace warning at the end.
 */
namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.EM90
{
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Easymap.App.DataBinding.GenericBinding;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.Controls.WindowlessComponents;
    using BriveVik.Maps.Analysis.Mapbased;
    using BriveVik.Maps.Providers;
    using BriveVik.WindowlessComponents.Special.Predefined;

    /// <summary>
    /// Fix für vergessene Bindung in der Version 9.0.0(Build ?) bis 9.0.6.x
    /// Fix für verhonschelte Sachen indirekter Natur. 
    /// </summary>
    internal class UpgradeFix1 : UpgradeFixItem
    {
        /// <inheritdoc cref="UpgradeFix1"/>
        public UpgradeFix1()
            : base(new System.Version("9.0.0"), new System.Version("9.0.6"))
        {
        }

        /// <inheritdoc />
        protected override void Run(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            var sb = new StringBuilder();

            // Both lists are gathered once before the loops, so every layer is matched against the
            // same set of analyses.
            var mapLayerList = LTComponentHelper.FindByType<GeographicLayer>(doc.NodeManager);
            var areatextApiList = LTComponentHelper.FindByType<AreatextAnalysis>(doc.AnalysisManager);

            foreach (GeographicLayer mapLayer in mapLayerList)
            {
                // Nur logische Areatext-Layer müssen noch was haben.
                if (!(mapLayer.LogicalLayer is ILogicalAreatextLayer))
                {
                    continue;
                }

                EMGeographicAreatextLayer emAreatextLayer = mapLayer as EMGeographicAreatextLayer;

                // AreatextAnalysis bereits gebunden ?
                if (emAreatextLayer == null || emAreatextLayer.AreatextAnalysis != null)
                {
                    continue;
                }

                foreach (AreatextAnalysis analysis in areatextApiList)
                {
                    if (analysis.Layer != emAreatextLayer)
                    {
                        // Matching is by reference, and the loop does not stop at the first hit,
                        // so two analyses that point at one layer each get their own binding.
                        continue;
                    }

                    // The binding ties the analysis property "Layer" to the layer property
                    // "AreatextAnalysis"; it is added to the document's binding collection before
                    // Bind is called.
                    NodeGenericBinding dataBinding = new NodeGenericDependentBinding(analysis, "Layer", emAreatextLayer, "AreatextAnalysis");
                    dataBinding.Document = doc;
                    doc.DataBindingManager.DataBindings.Add(dataBinding);
                    dataBinding.Bind();

                    // The property is read back after Bind, so a message is only recorded when the
                    // binding actually filled it.
                    if (emAreatextLayer.AreatextAnalysis != null)
                    {
                        sb.AppendLine("Fehlende interne Bindung zu datenabhängigen Gebietstexten erfolgreich gefixt.");
                    }
                }
            }

            // When no binding took effect, the builder stays empty and nothing is traced.
            if (sb.Length > 0)
            {
                Trace.TraceWarning("MissingAreatextAnalysisBindingAutoFix" + Environment.NewLine + sb.ToString());
            }
        }
    }
}
