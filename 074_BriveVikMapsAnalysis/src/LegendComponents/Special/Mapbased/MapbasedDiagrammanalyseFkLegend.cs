using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Data.Common;
using BriveVik.Projection;
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Charts;
using BriveVik.Classify;
using Klassifizierung = BriveVik.Classify.Klassifizierung;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Eine Diagrammfarbenlegende innerhalb der Farblegende.
    /// </summary>
	[DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapbasedDiagrammanalyseFkLegend : AnalyseLegend<Diagrammanalyse>
    {
        /// <summary>
        /// Kreiert eine Instanz der Klasse MapbasedDiagrammanalyseFkLegend.
        /// </summary>
        public MapbasedDiagrammanalyseFkLegend()
        {
            // Diagram colour legends list chart segment colours, so they use the fill-colour flag.
            this.EditedFeature=BriveVik.Classify.EditedFeature.FillColor;
        }

        /// <summary>
        /// Wird innerhalb von OnAnalyseChanged aufgerufen.
        /// </summary>
        protected override void OnAnalyseChanged(IEnumerable<LTComponentChangedEventArgs> args)
        {
            base.OnAnalyseChanged(args);
            if(m_analyse==null)
                return;

            // These two settings are forced on every analysis change, which overwrites values set
            // earlier. Diagram entries show labels instead of class bounds.
            this.ShowKlassengrenzen=false;
            this.ShowBezeichnung=true;

            // The classification is rebuilt from the chart each time, so the empty-segment filter
            // is applied again.
            this.Klassifizierung=GetPseudoKlassifizierung();
        }

        /// <summary>
        /// Liefert die Pseudoklassifiation der Diagramme.
        /// </summary>
        /// <returns>Die Klassierung bzw. null falls nicht vorhanden.</returns>
        private BriveVik.Classify.Klassifizierung GetPseudoKlassifizierung()
        {
            if(m_analyse==null)
                return null;
            // The chart must supply a pseudo-classification, otherwise a plain Exception is
            // thrown. A null analysis returns null instead.
            IPseudoKlassifizierungProvider kp=m_analyse.Chart as IPseudoKlassifizierungProvider;
            if(kp==null)
                throw new System.Exception("Diagrammanalyse unterstützt keine Farblegende");
            BriveVik.Classify.Klassifizierung k0=kp.PseudoKlassifizierung;

            if(ShowNonemptySegmentsOnly)
                k0=RemoveLeereKlassen (k0);

            return k0;
        }

        private static bool HasOnlyNullValues(IEnumerable<object> en)
        {
            // Also true for an empty sequence. Both null and DBNull count as missing.
            return !en.Where(_w => _w!=null && !(_w is DBNull)).Any();
        }

        private Klassifizierung RemoveLeereKlassen(Klassifizierung k0)
        {
            // Classes are deleted from the object returned by Clone, not from k0 itself.
            Klassifizierung k1=(Klassifizierung) k0.Clone();
            
            // Filters only when there is one class per data column, with column 0 excluded. For
            // example, 4 columns need 3 classes, and class i maps to column i+1. Otherwise the
            // clone is returned unfiltered.
            if(k1.Count==m_analyse.AggregatedTable.Columns.Count-1)
            {
                // Iterates backwards so that deleting a class does not shift the indices still to
                // be checked.
                for(int i=k1.Count-1;i>=0;i--)
                {
                    var column=m_analyse.AggregatedTable.Columns[i+1];
                    if(HasOnlyNullValues(column))
                        k1.DeleteKlasse (i);
                }
            }

            return k1;
        }

        /// <summary>
        /// Liefert den Namen der Legende gemäß des Legendentyps als String
        /// zurück. Diese Methode sollte abgeleitet werden.
        /// </summary>
        public override string LegendGenericName
        {
            get { return MapbasedLegendComponents_Resources.Farblegende;}
        }

        /// <summary>
        /// Liefert Icon der Komponente für die PropertyGrid-Hilfe
        /// Sollte im Allgemeinen von abgeleiteten Klassen von LTComponent
        /// überschrieben werden.
        /// </summary>
        /// <param name="args">Die Parameter für die Bereitstellung des Icons.</param>
        /// <returns>Das Icon.</returns>
        public override BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            return StaticIcons.GetFarblegendeIcon(args);
        }

        private bool m_bShowNonemptyOnly;

        /// <summary>
        /// Gibt an, ob nur besetzte Diagrammsegmente bzw. Balken angezeigt werden sollen.
        /// </summary>
        [CategoryRes("Darstellung")]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes("Nur besetzte Segmente/Balken")]
        public bool ShowNonemptySegmentsOnly
        {
            get { return m_bShowNonemptyOnly; }
            set
            {
                if(m_bShowNonemptyOnly==value)
                    return;
                // Raised before the field changes, under the property name.
                RaisePropertyChanged("ShowNonemptySegmentsOnly",m_bShowNonemptyOnly,value);
                m_bShowNonemptyOnly=value;
                // Klassifizierung is recomputed immediately, so the legend reflects the new filter
                // without waiting for an analysis change.
                this.Klassifizierung=GetPseudoKlassifizierung();
            }
        }

        /// <summary>
        /// Veranlasst, dass die Einstellungen vom XmlWriter rausgeschrieben werden.
        /// </summary>
        /// <param name="writer">Den XmlWriter, der zum Schreiben benutzt wird.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper lw=new LTXmlWriterHelper(writer);
            // The attribute has to be written before the base class content.
            lw.WriteAttributeString("ShowNonemptySegmentsOnly",ShowNonemptySegmentsOnly);
            lw.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Liest die Einstellungen vom entsprechenden Reader in die Instanz ein.
        /// </summary>
        /// <param name="reader">Der zu nutzende XmlReader.</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper lr=new LTXmlReaderHelper(reader);
            // The current value serves as the fallback. Assigning through the property recomputes
            // Klassifizierung whenever the value changes.
            ShowNonemptySegmentsOnly=lr.GetAttribute("ShowNonemptySegmentsOnly",ShowNonemptySegmentsOnly);
            lr.ReadElements(base.ReadXml);
        }
    }
}
