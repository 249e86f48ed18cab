/*
 * Provides a drop-down property-grid editor for a scale-dependent style, using a
 * MaßstabsbereichEditor that shows the style's scale range on a map scale bar. EditValue reads
 * ScaleMin and ScaleMax from the incoming value, or from a fresh DefaultScaleDependentStyle when
 * the value is not an IScaleDependentStyle. It shows the editor through the editor service and
 * returns a new DefaultScaleDependentStyle built from the edited range. The static MapScale is
 * shared by every instance and sets the bar that is drawn; when it is null, a scale made by
 * MapScale.Create with a fixed value is used instead.
 */
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.SpecialSupports;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Maps.Providers.Layout.Styles.UI
{
    public class MaßstabsbereichTypeEditor : UITypeEditor
    {
        #region Fields

        private IWindowsFormsEditorService m_edSvc;

        #endregion

        #region Methods

        #region static


        /// <summary>
        /// Static and shared by all editors, so it has to be assigned before EditValue runs for the
        /// bar to show that scale.
        /// </summary>
        public static MapScale MapScale
        {
            get; set;
        }

        #endregion

        #region Methodsd
        
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown ;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the service no drop-down can be shown, so null is returned rather than the
            // unchanged value.
            if (m_edSvc == null)
            {
                return null;
            }

            var sz = value as IScaleDependentStyle;
            if (sz == null)
            {
                sz = new DefaultScaleDependentStyle();
            }

            MaßstabsbereichEditor ed = new MaßstabsbereichEditor();
            // The editor takes its colours from the service only when the service is itself a
            // Control.
            if (m_edSvc is Control c)
            {
                ed.BackColor = c.BackColor;
                ed.ForeColor = c.ForeColor;
            }
            ed.MapScale = MapScale;
            if (MapScale == null)
            {
                ed.MapScale = BriveVik.Maps.Providers.SpecialSupports.MapScale.Create(593000000); 
            }
            Size sze = default(Size);
            sze.Width = EditorServiceHelper.GetLabelWidth(m_edSvc, 100);
            // The height is the editor's preferred height at the chosen width, with 50 passed as
            // the starting height.
            sze.Height = ed.GetPreferredSize(new Size(sze.Width, 50)).Height;
            ed.Size = sze;
            ed.Range = new MapScaleRange(-1,sz.ScaleMin,sz.ScaleMax);
            m_edSvc.DropDownControl(ed);
            // A null Range after the drop-down closes keeps the original value, so nothing is
            // changed.
            if (ed.Range == null)
                return value;
            if (!ed.Range.IsValid())
            {
                throw new Exception(BriveVik.Maps.Layout.Styles.Styles_Resources.ErrValidRange);
            }
            
            // A new style object is returned instead of changing the incoming one.
            return new DefaultScaleDependentStyle() {  ScaleMin = ed.Range.ScaleMin, ScaleMax = ed.Range.ScaleMax }; 
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
        }

        public override bool IsDropDownResizable => false;
        #endregion

        #endregion
    }
}
