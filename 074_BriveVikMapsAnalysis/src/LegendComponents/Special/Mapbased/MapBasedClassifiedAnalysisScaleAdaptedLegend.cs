using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using System.Xml;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Base class for elements showing classifications for analyses that are 
    /// affected by the map scale and using a common nonlinear scaling.
    /// </summary>
    public abstract class MapBasedClassifiedAnalysisScaleAdaptedLegend : MapBasedClassifiedAnalysisLegend, IScaleAdaptedLegend, INonlinearGraphicScaleDependentSizeLogic, INotifyZoomautomaticControllerSettingsChanged
    {
        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public MapBasedClassifiedAnalysisScaleAdaptedLegend()
        {
            // Uses the Core setter so that construction raises no property change and inserts no
            // child elements. Scaled boxes are on by default, and ReadXml falls back to the same
            // value.
            SetUseScaledCombiBoxesCore(true);
        }

        /// <summary>
        /// Explicit interface implementation: it routes every size query through the shared
        /// nonlinear signature-scale logic for the current analysis.
        /// </summary>
        float INonlinearGraphicScaleDependentSizeLogic.GetSize(BriveVik.Drawing.IGraphics g, float fOriginalSize)
        {
            return SignatureScaleNonlinearGraphicScaleDependentSizeLogic.GetSize(Analyse, g,fOriginalSize);
        }

        /// <summary>
        /// Führt eine Neigestaltung bzw. eine Neupositionierung der Komponenten durch.
        /// </summary>
        /// <returns>true falls sich etwas geändert hat.false, wenn sich nichts geändert hat.
        /// Die Komponente lässt die Wiederholung des Vorgangs zu, falls sich in der Hierarchie änderungen ergeben, die
        /// ein nochmaliges PerformLayout erfordern.</returns>
        protected override bool OnPerformLayout()
        {
            // Rebuilds only when the base layout actually changed and the sizing mode is
            // ResizeLocation. Other modes keep the base layout, but true is still returned so the
            // layout pass can repeat.
            if (base.OnPerformLayout())
            {
                if (GetNonlinearGraphicScaleSizingBehaviour() == NonlinearGraphicScaleSizingBehaviours.ResizeLocation)
                {
                    Rebuild();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Die Zoomautomatikeinstellungen haben sich geändert.
        /// </summary>
        public void NotifyZoomautomaticControllerSettingsChanged()
        {
            // Uses the same condition as OnPerformLayout. A zoom change triggers a rebuild only in
            // ResizeLocation mode.
            if (GetNonlinearGraphicScaleSizingBehaviour() == NonlinearGraphicScaleSizingBehaviours.ResizeLocation)
            {
                Rebuild();
            }
        }

        /// <summary>
        /// Gibt an, ob bei der Darstellung der Farboxen die Größe des Objektes
        /// berücksichtigt werden sollen. Diese Eigenschaft sollte von abgeleiteten
        /// Klassen überschrieben werden.
        /// </summary>
        /// <returns>Liefert true, falls die Größe des Objektes beachtet werden soll.</returns>
        protected override bool UseScaledCombiBoxes()
        {
            return UseScaledSizes;
        }

        /// <summary>
        /// Stellt die interne Einstellungen um, ob die Größe angepasst
        /// werden soll.
        /// </summary>
        /// <param name="value">Der neue Wert der Einstellung</param>
        protected void SetUseScaledCombiBoxesCore(bool value)
        {
            m_bUseScaledCombiBoxes=value;
        }

        /// <summary>
        /// Gibt an, ob die Größe der darzustellenden CombiBoxen an die 
        /// Darstellungsgröße der Karte angepasst werden sollen oder nicht.
        /// </summary>
        public bool UseScaledSizes
        {
            get { return m_bUseScaledCombiBoxes; }
            set
            {
                // An unchanged value returns at once, so no change event fires and the children
                // are not reinserted.
                if(m_bUseScaledCombiBoxes == value)
                    return;

                SetUseScaledCombiBoxesCore(value);
                // The value has already flipped, so the old value is its negation. The event is
                // named "UseScaledCombiBoxes", the same as the XML attribute, not the property.
                RaisePropertyChanged("UseScaledCombiBoxes",!m_bUseScaledCombiBoxes,m_bUseScaledCombiBoxes);
                // Child elements are reinserted so the boxes pick up the new sizing.
                InsertChildElements();
            }
        }

        /// <summary>
        /// Liest die Einstellungen des angegebenen Readers.
        /// </summary>
        /// <param name="reader">Der XmlReader, der zum Einlesen der Konifugarion
        /// verwendet wird.</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper lr = new LTXmlReaderHelper(reader);
            // Assigned to the field directly, so reading raises no event and reinserts nothing.
            // true is passed as the fallback, matching the constructor.
            m_bUseScaledCombiBoxes = lr.GetAttribute("UseScaledCombiBoxes", true);
            base.ReadXml(reader);
        }

        /// <summary>
        /// Schreibt die Einstellungen in den angegebenen Writer.
        /// </summary>
        /// <param name="writer">Der XmlWriter, der zum Schreiben der Konifugarion
        /// verwendet wird.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper lw=new LTXmlWriterHelper(writer);
            // The attribute is written before the base content because XmlWriter does not accept
            // attributes after child content has been written.
            lw.WriteAttributeString("UseScaledCombiBoxes",m_bUseScaledCombiBoxes);
            base.WriteXml(writer);
        }

        /// <summary>
        /// Speichert den Wert, über den die Größe der darstellbaren Kombi-Boxen gesteuert wird.
        /// </summary>
        private bool m_bUseScaledCombiBoxes;
    }
}
