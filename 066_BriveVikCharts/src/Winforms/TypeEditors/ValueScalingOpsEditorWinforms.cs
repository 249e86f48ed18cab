/*
 * Provides a drop-down property-grid editor for ValueScalingOps values in WinForms. EditValue
 * shows a ValueScalingOpsEditControl in the editor service's drop-down and returns the control's
 * value once the drop-down closes. The control's CloseRequested event closes the drop-down through
 * the service stored in the field.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using BriveVik.Drawing.Design;
using BriveVik.Charts.EditorHelper;
using BriveVik.Common.TypeEditors.Attributes;
using BriveVik.Charts.EditorHelper.UI;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Charts.Winforms.TypeEditors {
    [BaseTypeEditor(typeof(ValueScalingOpsEditor))]
    [PreferredDisplaySizeAttribute(32, 16)]
    internal class ValueScalingOpsEditorWinforms : ValueScalingOpsEditor {
        private IWindowsFormsEditorService m_edSvc;

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (m_edSvc == null) {
                return (null);
            }
            var editingControl = new ValueScalingOpsEditControl();
            // A null value starts the control from ValueScalingOps.Default, while any other value
            // must be a ValueScalingOps or the cast throws.
            editingControl.ValueScalingOps = value == null ? ValueScalingOps.Default : (ValueScalingOps)value;
            editingControl.CloseRequested += new EventHandler(OnChartSizingModelSelected);
            // DropDownControl blocks until the drop-down closes, so the next line reads the value
            // as edited.
            m_edSvc.DropDownControl(editingControl);
            return editingControl.ValueScalingOps;
        }

        private void OnChartSizingModelSelected(object sender, EventArgs e) {
            if (m_edSvc == null) {
                return;
            }
            m_edSvc.CloseDropDown();
        }
    }
}
