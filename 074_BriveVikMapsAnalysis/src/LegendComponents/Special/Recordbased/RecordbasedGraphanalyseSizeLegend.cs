/*
 * Line-width legend for a record-based graph analysis, built on the scale-adapted classified
 * legend with Size as its aspect. Its size boxes take their extent from a line style.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    [DefaultResourceClass(typeof(RecordbasedLegendComponents_Resources))]
    public class RecordbasedGraphanalyseSizeLegend : RecordBasedClassifiedAnalysisScaleAdaptedLegend
    {
        protected override EditedFeature GetEditedFeature()
        {
            return EditedFeature.Size;
        }

        public RecordbasedGraphanalyseSizeLegend()
        {
            // Starts from default(RectElementAppearance), which UserCanSelectRectElementAppearance
            // lets the user change for size legends.
            DefRectElementAppearance = default(RectElementAppearance);
        }

        public override string LegendGenericName
        {
            get
            {
                return RecordbasedLegendComponents_Resources.Linienbreiten;
            }
        }

        protected override void InsertSizeBox(int spalte, int zeile, float fSymbolsize, Drawing.Brush br)
        {
            base.InsertSizeBox(spalte, zeile, fSymbolsize, br);
            // Only fixed-size boxes in FixedSizeExpandable mode are resized. Their extent comes
            // from a new EditableLineStyle at the symbol size.
            var frect = GetChild(spalte, zeile).Content as FixedSizeRect;

            if (frect != null && frect.SizeMode == SizeMode.FixedSizeExpandable)
            {
                frect.FixedExtent = GetBoxSizeForTag(new EditableLineStyle(), fSymbolsize);
            }
        }

        /// <summary>
        /// Scaled sizes are read as stored, and stay on where the attribute is missing.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // Delegates to the scale-adapted base ReadXml through the helper's ReadElements.
            new LTXmlReaderHelper(reader).ReadElements(base.ReadXml);
        }
    }
}
