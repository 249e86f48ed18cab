/*
 * Adds to the classified legend a switch between scaled and unscaled combination boxes, plus
 * rebuilds tied to graphic-scale sizing. UseScaledSizes backs UseScaledCombiBoxes, which the base
 * class queries when building boxes. Changing it rebuilds child elements, and the value is stored
 * as the UseScaledCombiBoxes XML attribute. Symbol sizes are translated through
 * SignatureScaleNonlinearGraphicScaleDependentSizeLogic with the current analysis. Both a
 * completed layout and a changed zoom-automatic setting trigger Rebuild when the sizing behaviour
 * is ResizeLocation.
 */
using BriveVik.Data.Common;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Drawing;
using BriveVik.Common.Conversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Geometry;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    public abstract class RecordBasedClassifiedAnalysisScaleAdaptedLegend : RecordBasedClassifiedAnalysisLegend, IScaleAdaptedLegend, INonlinearGraphicScaleDependentSizeLogic, INotifyZoomautomaticControllerSettingsChanged
    {
        private bool m_bUseScaledCombiBoxes;

        public RecordBasedClassifiedAnalysisScaleAdaptedLegend()
        {
            // Scaled boxes are on by default. The core setter is used so that no property change
            // is raised and nothing is rebuilt during construction.
            SetUseScaledCombiBoxesCore(true);
        }

        float INonlinearGraphicScaleDependentSizeLogic.GetSize(IGraphics g, float fOriginalSize)
        {
            return SignatureScaleNonlinearGraphicScaleDependentSizeLogic.GetSize(Analyse, g, fOriginalSize);
        }

        protected override bool OnPerformLayout()
        {
            if (base.OnPerformLayout())
            {
                // Only the ResizeLocation behaviour needs a rebuild after layout; a failed base
                // layout returns false without one.
                if (GetNonlinearGraphicScaleSizingBehaviour() == NonlinearGraphicScaleSizingBehaviours.ResizeLocation)
                {
                    Rebuild();
                }
                return true;
            }

            return false;
        }

        #region INotifyZoomautomaticControllerSettingsChanged Members

        public void NotifyZoomautomaticControllerSettingsChanged()
        {
            if (GetNonlinearGraphicScaleSizingBehaviour() == NonlinearGraphicScaleSizingBehaviours.ResizeLocation)
            {
                Rebuild();
            }
        }

        #endregion

        protected override bool UseScaledCombiBoxes()
        {
            return UseScaledSizes;
        }

        protected void SetUseScaledCombiBoxesCore(bool value)
        {
            m_bUseScaledCombiBoxes = value;
        }

        public bool UseScaledSizes
        {
            get { return m_bUseScaledCombiBoxes; }
            set
            {
                if (m_bUseScaledCombiBoxes == value)
                    return;

                SetUseScaledCombiBoxesCore(value);

                // The old value is the negation of the new one, which holds because equal values
                // returned early. The event name is UseScaledCombiBoxes, not UseScaledSizes.
                RaisePropertyChanged("UseScaledCombiBoxes", !m_bUseScaledCombiBoxes, m_bUseScaledCombiBoxes);

                InsertChildElements();
            }
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
            // Read before base.ReadXml advances the reader; a missing attribute yields true,
            // matching the constructor default. The field is set directly, so no change event or
            // rebuild happens.
            m_bUseScaledCombiBoxes = r.GetAttribute("UseScaledCombiBoxes", true);
            base.ReadXml(reader);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Written before the base content, because an XmlWriter accepts attributes only before
            // any child element.
            new LTXmlWriterHelper(writer).WriteAttributeString("UseScaledCombiBoxes", m_bUseScaledCombiBoxes);
            base.WriteXml(writer);
        }
    }
}
