/*
 * Color legend for a diagram analysis whose chart supplies a pseudo classification with one class
 * per segment or bar. Whenever the analysis changes or ShowNonemptySegmentsOnly is toggled,
 * GetPseudoKlassifizierung takes the chart's classification. When that option is on, it uses a
 * copy without the classes whose data column holds only null or DBNull. The option is persisted as
 * an XML attribute, written before the base content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Charts;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Common;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Classify;
using BriveVik.Drawing;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
#pragma warning disable CS0618 // Typ oder Element ist veraltet
    [DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
    public class RecordbasedDiagrammanalyseFkLegend : AnalyseLegend<Diagrammanalyse>
    {
        public RecordbasedDiagrammanalyseFkLegend()
        {
            // Defaults to a color legend with class labels but without class bounds.
            EditedFeature = EditedFeature.Color;
            ShowKlassengrenzen = false;
            ShowBezeichnung = true;
        }
#pragma warning restore CS0618 // Typ oder Element ist veraltet
        protected override void OnAnalyseChanged(IEnumerable<LTComponentChangedEventArgs> args)
        {
            base.OnAnalyseChanged(args);

            if (m_analyse == null)
                return;

            // A chart without a pseudo classification cannot back a color legend, so the change
            // fails with an exception.
            if (!(m_analyse.Chart is IPseudoKlassifizierungProvider))
                throw new Exception("Diagrammanalyse unterstützt keine Farblegende");

            Klassifizierung = GetPseudoKlassifizierung();
        }


        private Klassifizierung GetPseudoKlassifizierung()
        {
            if (m_analyse == null)
                return null;

            IPseudoKlassifizierungProvider piae = m_analyse.Chart as IPseudoKlassifizierungProvider;
            if (piae == null)
                throw new Exception("Diagrammanalyse unterstützt keine Farblegende");

            Klassifizierung k = piae.PseudoKlassifizierung;
            if (ShowNonemptySegmentsOnly)
            {
                k = RemoveLeereKlassen(k);
            }

            return k;
        }


        private static bool HasOnlyNullValues(IEnumerable<object> en)
        {
            // Also true for an empty sequence, since no non-null value is found there either.
            return en.Where(_w => (_w != null) && (!(_w is DBNull))).IsEmpty();
        }

        private Klassifizierung RemoveLeereKlassen(Klassifizierung k0)
        {
            // Classes are deleted from a clone, so the chart's own classification stays unchanged.
            Klassifizierung kn = (Klassifizierung)k0.Clone(); // Kopie erstellen
            // Classes are matched to data columns by position, so filtering happens only when both
            // counts agree. Otherwise the copy is returned whole.
            if (kn.Count == m_analyse.DataColumnNames.Count)
            {
                // Walks backwards so that a deletion does not shift classes still to be visited.
                // With three classes and only column 1 empty, index 2 is kept, index 1 deleted and
                // index 0 kept.
                for (int i = kn.Count - 1; i >= 0; i--)
                {
                    var ien = m_analyse.GeoReferencableSelectedTable.Columns[m_analyse.DataColumnNames[i]];
                    if (HasOnlyNullValues(ien))
                    {
                        kn.DeleteKlasse(i);
                    }
                }
            }

            return kn;
        }

        #region Components overrides
        /// <summary>
        /// namenlose Legende
        /// </summary>
        public override string LegendGenericName
        {
            get { return RecordbasedLegendComponents_Resources.Farblegende; }
        }
        public override Drawing.IImage GetIcon(IconProviderArgs args)
        {
            return StaticIcons.GetFarblegendeIcon(args);
        }
        #endregion

        private bool m_bShowNonemptyOnly;
        [CategoryRes("Darstellung")]
        [System.ComponentModel.TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes("Nur besetzte Segmente/Balken")]
        public bool ShowNonemptySegmentsOnly
        {
            get { return m_bShowNonemptyOnly; }
            set
            {
                if (m_bShowNonemptyOnly == value)
                    return;

                // The event is raised before the field changes and carries the old and new values.
                RaisePropertyChanged("ShowNonemptySegmentsOnly", m_bShowNonemptyOnly, value);

                m_bShowNonemptyOnly = value;

                // Recomputed at once, so the shown classes follow the option.
                Klassifizierung = GetPseudoKlassifizierung();
            }
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("ShowNonemptySegmentsOnly", ShowNonemptySegmentsOnly);
            w.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            // A missing attribute keeps the current value. The field is set directly, without
            // recomputing the classification.
            m_bShowNonemptyOnly = r.GetAttribute("ShowNonemptySegmentsOnly", ShowNonemptySegmentsOnly);
            r.ReadElements(base.ReadXml);
        }
    }
}
