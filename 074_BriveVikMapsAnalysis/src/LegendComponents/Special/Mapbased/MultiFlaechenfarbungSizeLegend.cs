using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Data.Common;
using System.Collections;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Skalierung der Größe von Schraffuren bei Multiflächenfärbung.
    /// </summary>
    public class MultiFlaechenfarbungSizeLegend : MapBasedClassifiedAnalysisLegend
    {
        /// <summary>
        /// Kreiert eine Instanz der Klasse.
        /// </summary>
        public MultiFlaechenfarbungSizeLegend()
        {
            // Size entries are drawn as composite hatching samples.
            DefRectElementAppearance=RectElementAppearance.CompositeHatching;
        }

        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // The Size flag selects the hatching width column.
            return EditedFeature.Size;
        }

        /// <summary>
        /// Liefert den Namen der Legende gemäß des Legendentyps als String
        /// zurück. Diese Methode sollte abgeleitet werden.
        /// </summary>
        public override string LegendGenericName
        {
            get { return MapbasedLegendComponents_Resources.Schraffurbreiten;}
        }

        /// <summary>
        /// Liefert die aufzulistenden Daten.
        /// </summary>
        /// <returns>Die Enumerable der aufzulistenden Daten.</returns>
        protected override IEnumerable GetDaten()
        {
            // Reads GeoSelectedBaseTable with the same bounds check as the other multi-area
            // legends.
            MultiFlaechenfarbung ma=(MultiFlaechenfarbung) m_analyse;
            if(ma.GeoSelectedBaseTable.Columns.Count<=DataColumnIndex+FirstDataColumn)
                return null;
            return ma.GeoSelectedBaseTable.Columns[DataColumnIndex+FirstDataColumn];
        }

        /// <summary>
        /// Fügt eine Kombibox ein und stellt skalierte Boxen auf Pixelmaße um.
        /// </summary>
        protected override void InsertCombiBox(int spalte,int zeile,BriveVik.Drawing.Brush farbe,float fGroesse,bool scaleBox,object obj)
        {
            // The base inserts the child first, so GetChild below can find it.
            base.InsertCombiBox(spalte, zeile, farbe, fGroesse, scaleBox, obj);
            // Only scaled boxes are switched to pixel units.
            if(scaleBox)
            {
                // The content may be of another type, in which case it is left unchanged.
                FixedSizeCombiImage fci=GetChild(spalte,zeile).Content as FixedSizeCombiImage;
                if(fci!=null)
                    fci.MeasurementUnit=MetricUnitEx.Pixel;
                // Only in UseAvailableSpace mode is the extent fixed at 30 wide with the size as
                // height. For example, fGroesse 4 gives 30 by 4.
                if(fci!=null && fci.SizeMode==BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.UseAvailableSpace)
                    fci.FixedExtent=new SizeF(30,fGroesse);
            }
        }

        /// <summary>
        /// Fügt eine Größenbox ein und stellt sie auf Pixelmaße um.
        /// </summary>
        protected override void InsertSizeBox(int spalte,int zeile,float fSymbolsize,BriveVik.Drawing.Brush br)
        {
            base.InsertSizeBox(spalte, zeile, fSymbolsize, br);

            // Unlike combi boxes, size boxes are converted whether or not they are scaled.
            FixedSizeRect fsr=GetChild(spalte,zeile).Content as FixedSizeRect;
            if(fsr!=null)
                fsr.MeasurementUnit=MetricUnitEx.Pixel;
            // Uses the same fixed 30-wide extent as combi boxes, so both kinds of box line up.
            if(fsr!=null && fsr.SizeMode==BriveVik.Common.Interfaces.ControlBehaviour.SizeMode.UseAvailableSpace)
                fsr.FixedExtent=new SizeF(30,fSymbolsize);
        }
    }
}
