/*
 * Drop-down editor for a scale range. EditValue gets the WinForms editor service and builds a
 * MaßstabsbereichEditor from the current IScaleDependentStyle. It shows that control in the
 * drop-down and returns a new DefaultScaleDependentStyle with the chosen minimum and maximum
 * denominators. The static MapScale is shared by all instances and gives the control its reference
 * scale.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Layout.Winforms.Properties;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI
{
    [BaseTypeEditor(typeof(BriveVik.Maps.Layout.Styles.UI.MaßstabsbereichTypeEditor))]
    public class MaßstabsbereichTypeEditorWinforms : BriveVik.Maps.Layout.Styles.UI.MaßstabsbereichTypeEditor
    {
        /// <summary>
        /// Fetched anew from the provider in every EditValue call.
        /// </summary>
        IWindowsFormsEditorService m_edSvc;

        public static BriveVik.Maps.Providers.SpecialSupports.MapScale MapScale
        {
            get;
            set;
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (m_edSvc == null)
            {
                // Without the editor service no dropdown can be shown, and the property keeps
                // its value.
                return value;
            }

            // A value that is not an IScaleDependentStyle, null included, starts the control from
            // the limits of a fresh DefaultScaleDependentStyle.
            var scaleSpec = value as IScaleDependentStyle;
            if (scaleSpec == null)
            {
                scaleSpec = new DefaultScaleDependentStyle();
            }

            var ctrl = new MaßstabsbereichEditor();
            if (m_edSvc is Control)
            {
                ctrl.BackColor = ((Control)m_edSvc).BackColor;
                ctrl.ForeColor = ((Control)m_edSvc).ForeColor;
            }

            ctrl.MapScale = MapScale;
            // Without a configured scale, the control falls back to a scale created from the fixed
            // value 5.93e+08.
            if (MapScale == null)
            {
                ctrl.MapScale = MapScale.Create(5.93e+08);
            }
            var size = new System.Drawing.Size();
            // Width comes from EditorServiceHelper with 100 passed in; height is the control's
            // preferred height for that width.
            size.Width = EditorServiceHelper.GetLabelWidth(m_edSvc, 100);
            size.Height = ctrl.GetPreferredSize(new System.Drawing.Size(size.Width, 50)).Height;
            ctrl.Size = size;
            ctrl.Range = new MapScaleRange(-1, scaleSpec.ScaleDenominatorMin, scaleSpec.ScaleDenominatorMax);

            m_edSvc.DropDownControl(ctrl);

            if (ctrl.Range == null)
            {
                // Chancel
                return value;
            }

            // An invalid range throws with the ErrValidRange resource text instead of returning a
            // value.
            if (!ctrl.Range.IsValid())
            {
                throw new Exception(Resources.ErrValidRange);
            }

            // A new object is returned instead of changing the incoming one, so the caller
            // receives a different instance.
            var result = new DefaultScaleDependentStyle();
            result.ScaleDenominatorMin = ctrl.Range.ScaleDenominatorMin;
            result.ScaleDenominatorMax = ctrl.Range.ScaleDenominatorMax;
            return result;
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return false;
            }
        }
    }
}
