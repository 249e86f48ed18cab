using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Legendencomponente für die Formlegende bei einfachen Linienfänrbungen.
    /// </summary>
    public class EinfacheLinienfaerbungCombiLegend : MapBasedClassifiedAnalysisLegend, INonlinearGraphicScaleDependentSizeLogic
    {
        /// <summary>
        /// Kreiert eine Instanz der Klasse.
        /// </summary>
        public EinfacheLinienfaerbungCombiLegend()
        {
			// Uses the same sample width factor of 2.5 as the line style legend.
			this.m_cgSampleWidthFactor=2.5f;
        }

        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected override EditedFeature GetEditedFeature()
        {
            // The CombiSymbol flag selects the column that carries the combined symbol settings.
            return EditedFeature.CombiSymbol;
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
            // Shows the shape legend icon instead of the base icon.
            return StaticIcons.GetFormlegendeIcon(args);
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
			// Combi symbols are scaled with the line width logic of the size legend, so both
			// legends stay in step when the map zooms.
			return EinfacheLinienfaerbungSizeLegend.ScaleSize (m_analyse, g, fOriginalSize);
		}

		#endregion
    }
}
