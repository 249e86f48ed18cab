/*
 * A combo box that shows the current brush as a painted swatch and opens a brush picker as its
 * drop-down. Choosing in the picker assigns Brush, which repaints, raises BrushChanged and then
 * closes the drop-down. AllowedBrushTypes is copied into each picker when it is created.
 * ColorPickerCombo limits the choice to solid and predefined brushes and exposes the brush as a
 * Color.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Winforms;
using Brush = BriveVik.Drawing.Brush;
using Color = BriveVik.Drawing.Color;
using SolidBrush = BriveVik.Drawing.SolidBrush;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [DefaultProperty("Brush")]
    [DefaultEvent("BrushChanged")]
    [ToolboxItem(false)]
    public partial class BrushPickerCombo : ComboBoxDropDownBase
    {
        public BrushPickerCombo()
        {
            m_allowedBrushTypes = BrushTypes.All;
            // Starts as transparent rather than null, so PaintContent has a swatch to draw.
            m_pinsel = PredefinedBrushes.Transparent;
        }

        protected override void Dispose(bool disposing)
        {
            // Drops all subscribers, so the control keeps no references to them once disposed.
            BrushChanged = null;
            base.Dispose(disposing);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BrushTypes AllowedBrushTypes
        {
            get { return m_allowedBrushTypes; }
            // Only drop-downs created after this point see the new value, because
            // CreateDropDownControl copies it at creation.
            set { m_allowedBrushTypes = value; }
        }

        public event EventHandler BrushChanged;

        public Brush Brush
        {
            get { return m_pinsel; }
            set
            {
                // The static Equals also handles null; assigning an equal brush causes no repaint
                // and raises no event.
                if (Equals(m_pinsel, value))
                    return;
                
                m_pinsel = value;
                Refresh();
                if (BrushChanged != null)
                    BrushChanged(this, EventArgs.Empty);
            }
        }

        protected override void PaintContent(DrawComboContentArgs e)
        {
            if (m_pinsel == null)
                return;

            var editor = TypeEditorImplementations.CreateEditorInstance<BrushEditor>();
            editor.PaintValue(m_pinsel, e.Graphics.FromGDI(), e.Bounds.FromGDI());
            // A disabled control gets a 25% hatch in the gray-text color drawn over the swatch.
            if (!Enabled)
                using (var b = new HatchBrush(HatchStyle.Percent25, SystemColors.GrayText, System.Drawing.Color.Transparent))
                    e.Graphics.FillRectangle(b, e.Bounds);

            // DrawRectangle covers Width+1 by Height+1 pixels, so one is subtracted to keep the
            // right and bottom edges inside the bounds.
            System.Drawing.Rectangle r = e.Bounds;
            r.Width -= 1;
            r.Height -= 1;
            e.Graphics.DrawRectangle(Pens.Gray, r);
        }

        protected override Control CreateDropDownControl()
        {
            BrushPicker control = CreateBrushPicker();
            control.BackColor = SystemColors.Window;
            control.AllowedBrushTypes = AllowedBrushTypes;
            control.Brush = Brush;
            // True only when no flags other than Predefined and Solid are allowed;
            // Solid|Predefined passes, while adding any other flag fails the test.
            if ((AllowedBrushTypes & (BrushTypes.Predefined | BrushTypes.Solid)) == AllowedBrushTypes)
                control.TransparentButtonText = TypeEditors_Controls_Resources.rbTransparentText;

            control.ColorPicked += BrushPicker_ColorPicked;
            return control;
        }

        private void BrushPicker_ColorPicked(object sender, EventArgs e)
        {
            BrushPicker pick = sender as BrushPicker;
            if (pick != null)
                Brush = pick.Brush;
            HideDropDown();
        }

        private BrushPicker CreateBrushPicker()
        {
            // Only exactly Solid gets the solid picker; Solid|Predefined falls through to the
            // general BrushPicker.
            if (AllowedBrushTypes == BrushTypes.Solid)
                return new SolidColorPicker();
            return new BrushPicker();
        }
    }

    /// <summary>
    /// A simple brush picker.
    /// </summary>
    public class ColorPickerCombo : BrushPickerCombo
    {
        public ColorPickerCombo()
        {
            AllowedBrushTypes = BrushTypes.Solid | BrushTypes.Predefined;
        }

        public Color Color
        {
            get
            {
                if (Brush != null)
                    return CommonBrush.GetRepresentativeColor(Brush);
                return Color.Transparent;
            }
            // Always wraps the value in a new SolidBrush; whether ColorChanged fires depends on
            // the Equals check in the Brush setter.
            set { Brush = new SolidBrush(value); }
        }

        public new event EventHandler ColorChanged
        {
            // ColorChanged is forwarded to BrushChanged, so handlers fire on every brush change,
            // including picks from the drop-down.
            add { BrushChanged += value; }
            remove { BrushChanged -= value; }
        }
    }
}
