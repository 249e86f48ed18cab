using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Charts;
using BriveVik.Classify;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.Xml;
using Klassifizierung = BriveVik.Classify.Klassifizierung;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Sizelegende bei Symbolanalysen.
    /// </summary>
    [DefaultResourceClass(typeof(MapbasedLegendComponents_Resources))]
    public class MapBasedSymbolanalyseSizeLegend : MapBasedClassifiedAnalysisScaleAdaptedLegend
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MapBasedSymbolanalyseSizeLegend()
        {
            // Symbol sizes are shown as composite rectangles.
            DefRectElementAppearance=RectElementAppearance.CompositeRect;
        }

        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.Size;
        }

        /// <summary>
        /// Liefert den Namen der Legende gemäß des Legendentyps als String
        /// zurück. Diese Methode sollte abgeleitet werden.
        /// </summary>
        public override string LegendGenericName
        {
            get { return MapbasedLegendComponents_Resources.Symbolgroessen;}
        }

        /// <summary>
        /// Rechnet die Symbolgröße der Analyse in die Maßeinheit der Legende um.
        /// </summary>
        /// <returns>Die umgerechnete Symbolgröße.</returns>
        protected override float GetSymbolsizeInMeasurementUnits(float fSymbolsize)
        {
            // The conversion depends on the analysis, so the result changes whenever its symbol
            // settings change.
            return SymbolanalyseLegendHelper.GetSymbolsizeInMeasurementUnits (Analyse, fSymbolsize);
        }

        /// <summary>
        /// Holds the converted size of one unit from the last check. It starts at 0, so the first
        /// non-zero result always triggers a rebuild.
        /// </summary>
        private float fLastSymbolsize;

        protected override bool OnAnalyseChanged_MustInsertChildElements(IEnumerable<LTComponentChangedEventArgs> args)
        {
            if (base.OnAnalyseChanged_MustInsertChildElements (args))
                return true;

            // Converting 1 gives the scale factor. For example, if it moves from 0.5 to 0.75, the
            // children are rebuilt even though the base saw no reason.
            float symbolsize = GetSymbolsizeInMeasurementUnits(1);
            if (symbolsize != fLastSymbolsize)
            {
                fLastSymbolsize = symbolsize;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Liest die Einstellungen vom entsprechenden Reader in die Instanz ein.
        /// </summary>
        /// <param name="reader">Der zu nutzende XmlReader.</param>
        public override void ReadXml(XmlReader reader)
        {
            new LTXmlReaderHelper(reader).ReadElements(base.ReadXml);
        }
    }
}
