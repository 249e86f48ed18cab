using System.Linq;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls {
    public partial class HistogrammElement {
        private Klassifizierung m_klassifizierung;
        private System.Collections.IEnumerable m_daten;

        /// <summary>
        /// Classification shown as bars, for the histogram legends that hold a classification and
        /// its data themselves. Setting it (or <see cref="Daten"/>) builds the
        /// <see cref="KlassifizierungDescription"/> with the class counts from the data.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Klassifizierung Klassifizierung {
            get { return m_klassifizierung; }
            set {
                m_klassifizierung = value;
                UpdateDescriptionFromKlassifizierung();
            }
        }

        /// <summary>
        /// The values that are counted into the classes of <see cref="Klassifizierung"/>.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Collections.IEnumerable Daten {
            get { return m_daten; }
            set {
                m_daten = value;
                UpdateDescriptionFromKlassifizierung();
            }
        }

        private void UpdateDescriptionFromKlassifizierung() {
            if (m_klassifizierung == null) {
                KlassifizierungDescription = null;
                return;
            }

            var daten = new AnalysisData(m_daten ?? Enumerable.Empty<object>(),
                m_daten == null ? StatisticsAvailability.Unavailable : StatisticsAvailability.Complete);
            KlassifizierungDescription = KlassifizierungDescriptionSupport.GetDescription(
                m_klassifizierung, daten, EditedFeature.Color, SizingContextHelper.GetSizingContext(this),
                LegendDescriptionRequirements.Default) as ClassificationDescription;
        }
    }
}
