/*
 * Narrows brush picking to named and solid colors and presents the chosen brush as one Color
 * value; color-change subscriptions are passed on to the brush-change event.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    public class ColorPickerCombo : BrushPickerCombo
    {
        public ColorPickerCombo()
        {
            AllowedBrushTypes = BrushTypes.NamedColor | BrushTypes.Solid;
        }

        public Color Color
        {
            get
            {
                // With no brush the color reads as transparent; otherwise the brush is reduced to
                // its representative color.
                if (Brush != null)
                    return CommonBrush.GetRepresentativeColor(Brush);
                else
                    return Color.Transparent;
            }
            set
            {
                // Setting the color always replaces the brush with a new solid brush.
                Brush = new SolidBrush(value);
            }
        }

        public event EventHandler ColorChanged
        {
            add
            {
                // Handlers join BrushChanged directly, so they fire on every brush change.
                BrushChanged += value;
            }
            remove
            {
                BrushChanged -= value;
            }
        }
    }
}
