using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Sizelegende bei einfachen Linienfänrbungen.
    /// </summary>
    public class EinfacheLinienfaerbungSizeLegend : MapBasedClassifiedAnalysisLegend,INonlinearGraphicScaleDependentSizeLogic
    {
        /// <summary>
        /// Kreiert eine Instanz der Klasse.
        /// </summary>
        public EinfacheLinienfaerbungSizeLegend()
        {
            // Both the EditedFeature property and the GetEditedFeature override give Size, so the
            // two stay consistent.
            EditedFeature=EditedFeature.Size;
            DefRectElementAppearance=RectElementAppearance.CompositeLine;
        }

        /// <summary>
        ///  Liefert das Flag über die Art/Attribut der dargestellten Daten.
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
            get { return MapbasedLegendComponents_Resources.Linienbreiten;}
        }

        /// <summary>
        /// Skaliert einen Messwert an die unterliegenden Messwert-Skale.
        /// </summary>
        /// <returns>Der skalierte Wert.</returns>
        public static float ScaleSize(MapBasedAnalysis ef, IGraphics g, float s)
        {
            // Without a graphics object the size is returned unscaled.
            if(g==null)
                return s;
            // The layer's logical layer must implement ILogicalBorderLayer, otherwise the cast
            // throws InvalidCastException.
            return ((ILogicalBorderLayer)ef.Layer.LogicalLayer).GetRealDisplayWidth(g,s);
        }

        /// <summary>
        /// Liefert den Formattypen für den übergebenen Wert dieser Spalte.
        /// </summary>
        /// <param name="obj">Der zu formatierende Wert</param>
        /// <returns>Der Formatierte Werte als String</returns>
        protected override string FormatValue(object obj)
        {
            // The column index is capped at 1. For example, 3 column names give 1 and a single
            // name gives 0.
            int ab=System.Math.Min(m_analyse.DataColumnNames.Count-1, 1);
            return m_analyse.FormatValue(ab,obj);
        }
        #region Implementation of INonlinearGraphicScaleDependentSizeLogic

        /// <summary>
        /// Gibt die entsprechend angepasste Größe zurück.
        /// </summary>
        /// <param name="g">Das Graphicsobjekt des aktuellen Devices.</param>
        /// <param name="fOriginalSize">Die ursprüngliche Größe in Devicecoordinaten.</param>
        /// <returns>Die entsprechende Größe.</returns>
        public float GetSize(IGraphics g, float fOriginalSize)
        {
            // Shares the static ScaleSize so legend widths follow the same display-width
            // conversion as the map lines.
            return ScaleSize(m_analyse,g,fOriginalSize);
        }

        #endregion
    }
}
