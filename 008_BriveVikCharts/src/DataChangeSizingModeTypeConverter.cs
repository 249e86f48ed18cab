/*
 * Offers the two DataChangeSizingModes as captioned choices in a property grid and renames the
 * second choice depending on whether the edited object is a SizingPropertiesSurrogate in
 * single-chart mode.
 */
namespace BriveVik.Charts {
    /// <summary>
    /// UI-TypeConverter für "<see cref="DataChangeSizingModes"/>".
    /// </summary>
    public class DataChangeSizingModeTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter {
        /// <summary>
        /// Ctor
        /// </summary>
        public DataChangeSizingModeTypeConverter()
            : base(new object[] { DataChangeSizingModes.MaintainProportionalFactor, DataChangeSizingModes.MaintainMaximumSizeFactor },
                    new string[] { Charts.VerhaeltnisErhalten, Charts.MaxDiagrammgroesseErhalten }) {
        }

        private bool IsEinzeldiagramm(System.ComponentModel.ITypeDescriptorContext context) {
            // A null context, a missing instance or any other instance type makes the
            // null-conditional chain yield null, and null == true is false, so these count as not
            // single-chart.
            BriveVik.Charts.EditorHelper.SizingPropertiesSurrogate sps = context?.Instance as BriveVik.Charts.EditorHelper.SizingPropertiesSurrogate;
            return sps?.SingleChartMode == true;
        }

        /// <summary>
        /// <see cref="System.ComponentModel.TypeConverter.GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext)"/>
        /// </summary>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) {
            bool ret = base.GetStandardValuesSupported(context);

            // The caption is rewritten on each call, so it follows the current instance; index 1
            // is MaintainMaximumSizeFactor in the constructor's value order.
            if (IsEinzeldiagramm(context)) {
                // für einzelne Diagramme
                m_Descriptions[1] = Charts.DiagrammgroesseErhalten;
            } else {
                // für die Kollektivdiagramme
                m_Descriptions[1] = Charts.MaxDiagrammgroesseErhalten;
            }

            return ret;
        }
    }
}
