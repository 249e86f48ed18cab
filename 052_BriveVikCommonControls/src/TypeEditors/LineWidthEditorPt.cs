using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Conversion;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.Controls.TypeEditors
{
    public class LineWidthEditorPt : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        public SizeFloatConverterMeasurementUnit MeasurementUnit { get; set; }

        public LineWidthEditorPt()
        {
            MeasurementUnit = SizeFloatConverterMeasurementUnit.Point;
        }

        /// <summary>
        /// Indicate that we will be showing a drop down to edit the values.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>UITypeEditorEditStyle enum value</returns>
        public override UITypeEditorEditStyle GetEditStyle(
            System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        protected virtual bool Treat0AsHaarline
        {
            get { return false; }
        }

        /// <summary>
        /// Overridable version of the drop down
        /// </summary>
        /// <returns>A list of allowed values for the control</returns>
        protected virtual LineWidthList CreateDropDownList()
        {
            return new LineWidthList();
        }

        /// <summary>
        /// Display the drop down editor.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <param name="value">The current value of the object</param>
        /// <param name="provider">An IServiceProvider</param>
        /// <returns>An object representing the new property value</returns>
        public override object EditValue(
            System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider, object value)
        {
            edSvc = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return null;

            var lc = CreateDropDownList();
            if (value != null)
            {
                // The stored value is converted to points because the list always holds point
                // values.
                float f = (float)( LTConvert.ToDoubleOrDefault(value));
                f = SizeFloatConverter.ChangeUnit(f,
                    MeasurementUnit, SizeFloatConverterMeasurementUnit.Point);
                // The list entries are floats, so the value is converted to float before
                // selection.
                lc.SelectedItem = f;
            }
            lc.SelectedIndexChanged += new EventHandler(lcc_SelectedIndexChanged);
            // Must be set before the list is shown so a zero entry displays correctly.
            lc.Treat0AsHaarlinie = Treat0AsHaarline;
            edSvc.DropDownControl(lc);


            // With nothing selected the property becomes null rather than keeping the old value.
            if (lc.SelectedItem == null)
                   return null;
            {
                float f = (float)lc.SelectedItem;
                // The chosen point value is converted back into the property's unit, e.g. with
                // Millimeter 72 pt returns about 25.4.
                f = SizeFloatConverter.ChangeUnit(f,
                    SizeFloatConverterMeasurementUnit.Point, MeasurementUnit);
                return f;
            }
        }

        /// <summary>
        /// Handles <c>SelectedIndexChanged</c>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void lcc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (edSvc == null)
                return;

            edSvc.CloseDropDown();
        }
    }




    public class LineWidthEditorPt0AsHaarlinie : LineWidthEditorPt
    {

        public LineWidthEditorPt0AsHaarlinie()
        {

        }

        protected override bool Treat0AsHaarline
        {
            get { return true; }
        }

    }

    public class PointSizeEditorPt0AsHaarlinie : LineWidthEditorPt
    {
        /// <summary>
        /// Overridable version of the drop down
        /// </summary>
        /// <returns>A list of allowed values for the control</returns>
        protected override LineWidthList CreateDropDownList()
        {
            return new PointSizeList();
        }

        protected override bool Treat0AsHaarline
        {
            get { return true; }
        }
    }

    public class LineWidthEditorCmButShowPt : LineWidthEditorPt
    {
        public LineWidthEditorCmButShowPt()
        {
            // The stored value is in millimetres, while the list still shows points.
            MeasurementUnit = SizeFloatConverterMeasurementUnit.Millimeter;
        }
    }
}
