/*
 * Shows a LegendSampleValueModesControl in a drop-down to edit a LegendSampleValueModes property:
 * EditValue loads the current value into the control, waits while it is shown, then returns the
 * control's value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    [PreferredDisplaySize(220, 170)]
    public class LegendSampleValueModesEditor : LTTypeEditor {
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            m_edSvc = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));

            // Without the editor service no drop-down can be shown, so null is returned.
            if (m_edSvc == null)
                return null;

            LegendSampleValueModesControl control = new LegendSampleValueModesControl();
            // The unboxing cast requires a boxed LegendSampleValueModes; null or another type
            // throws here.
            control.Value = (LegendSampleValueModes) value;
            m_edSvc.DropDownControl(control);
            return control.Value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            return false;
        }

        private IWindowsFormsEditorService m_edSvc;
    }
}
