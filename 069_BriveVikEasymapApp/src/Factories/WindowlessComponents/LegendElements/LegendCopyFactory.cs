using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Dialogs.ObjectNavigator;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements.UI;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using IImage = BriveVik.Drawing.IImage;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// A custom factory to copy a given legend.
    /// </summary>
    /// <remarks>
    /// Some BuilderDefaults with custom measurements, e.g. HistogramBuilder.MaximumSize sets pixel sizes.
    /// On different printing resolution this can result in badly displayed legends.
    /// Program or Layoutchange don't have influence since we remeasuring legends on script changes.
    /// Custom layout or analysis constructors should prevent copying of legends since they have reference to itself.
    /// </remarks>
    internal class LegendCopyFactory : LegendFactory
    {
        /// <summary>
        /// Creates a new LegendCopyFactory and sets master analysis.
        /// </summary>
        public LegendCopyFactory(AnalysisLegendComponent vorlage)
        {
            // The copy connects to the same provider as the template. Because LegendProvider is
            // already set, Create never shows the selection wizard.
            Vorlage = vorlage;
            LegendProvider = vorlage.LegendProvider;
        }

        /// <summary>
        /// Vorlagekomponente.
        /// </summary>
        public AnalysisLegendComponent Vorlage { get; private set; }

        protected override EditedFeature GetEditedFeature()
        {
            // The copy shows the same feature as the template. This also means the connector's
            // AutoChooseEditedFeature is false unless the template reports None.
            ILegendDescription legendDescription = Vorlage.GetCurrentLegendDescription(true, LegendDescriptionRequirements.None);
            EditedFeature ef = legendDescription.GetEditedFeature(EditedFeature.None);
            return ef;
        }

        /// <summary>
        /// Create a copied instance of the parent (Vorlage) legendbuilder.
        /// </summary>
        /// <returns>
        /// Builder instance or null
        /// </returns>
        protected override ILegendBuilder CreateInitialBuilder()
        {
            // The builder is deep-copied by XML serialization, so later edits do not affect the
            // template. If the template's builder is not IXmlSerializable, or the clone is not an
            // ILegendBuilder, this returns null.
            IXmlSerializable clone = SerializationBasedClone.CloneBySerialization(Vorlage.LegendBuilder as IXmlSerializable, null);
            return clone as ILegendBuilder;
        }

        /// <summary>
        /// BuilderDefaults with custom measurements, e.g. HistogramBuilder.MaximumSize sets pixel sizes. 
        /// On different printing resolution this can result in badly displayed legends. 
        /// </summary>
        protected override bool MustInitializeBuilder() 
        {
            // Returning false keeps the copied builder settings, including pixel-based sizes,
            // instead of resetting them in Finish.
            return false;
        }

        /// <summary>
        /// Copy headerlegre and sets layout.
        /// </summary>
        protected override void InitWithAppDefaults(WindowlessComponent wc) 
        {
            base.InitWithAppDefaults(wc);
            HeaderedGrid hg = wc as HeaderedGrid;
            if (hg != null && Vorlage != null)
            {
                // Header, sort order, blocks and inner borders are copied. Fonts and the outer
                // border/shadow keep the app defaults.
                LegendFactoryExtensions.CopyHeaderedGridSettings(hg, Vorlage, false, false);
            }
        }
    }
}
