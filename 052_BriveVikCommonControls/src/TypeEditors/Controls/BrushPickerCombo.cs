/*
 * Shows a combo box whose closed face paints the current brush and whose drop-down is a brush
 * picker. Picking in the drop-down sets Brush, which repaints the face, raises BrushChanged and
 * then closes the drop-down. AllowedBrushTypes is copied into a new picker each time the drop-down
 * is created, and it also decides which picker class is used.
 */
namespace BriveVik.Common.Controls.TypeEditors.Controls;
using Pens = System.Drawing.Pens;
using SystemColors = System.Drawing.SystemColors;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

[ToolboxItem(false)]
[DefaultProperty("Brush")]
[DefaultEvent("BrushChanged")]
public class BrushPickerCombo : ComboBoxDropDownBase
{
    /// <summary>
    /// Passed on to every picker built by CreateDropDownControl; changing it has no effect on a
    /// drop-down that was already built.
    /// </summary>
    private BrushTypes m_allowedBrushTypes = (BrushTypes)0xFFFF;
    /// <summary>
    /// Farbe.
    /// </summary>
    private BriveVik.Drawing.Brush m_pinsel = PredefinedBrushes.Transparent;

    /// <summary>
    /// Erstellt eine Instanz von BrushPickerCombo.
    /// </summary>
    public BrushPickerCombo()
    {
    }

    /// <summary>
    /// Gibt alle Ressourcen, die vom aktuellen <see cref="T:System.Windows.Forms.Control" /> verwendet werden, frei.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true" />, wenn verwaltete Ressourcen entsorgt werden sollen; andernfalls <see langword="false" />.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        // Drops all BrushChanged subscribers so the disposed control no longer keeps references to
        // their handlers.
        BrushChanged = null;
        base.Dispose(disposing);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BrushTypes AllowedBrushTypes
    {
        get
        {
            return m_allowedBrushTypes;
        }
        set
        {
            m_allowedBrushTypes = value;
        }
    }

    public event EventHandler BrushChanged;

    public BriveVik.Drawing.Brush Brush
    {
        get
        {
            return m_pinsel;
        }
        set
        {
            // The static object.Equals handles null on either side; an equal value causes no
            // repaint and no event.
            if (Equals(m_pinsel, value))
            {
                return;
            }

            m_pinsel = value;
            // The face is repainted before handlers run, so it already shows the new brush when
            // BrushChanged is raised.
            Refresh();
            BrushChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    protected override void PaintContent(DrawComboContentArgs e)
    {
        // With a null brush the face stays empty, with no border and no disabled hatch.
        if (m_pinsel == null)
        {
            return;
        }

        // A new editor is created on every paint; the GDI graphics and bounds are converted with
        // FromGDI before the editor paints the brush.
        var brushEditor = TypeEditorImplementations.CreateEditorInstance<BrushEditor>();
        brushEditor.PaintValue(m_pinsel, e.Graphics.FromGDI(), e.Bounds.FromGDI());
        if (!Enabled)
        {
            using (var hatchBrush = new HatchBrush(HatchStyle.Percent25, SystemColors.GrayText, System.Drawing.Color.Transparent))
            {
                e.Graphics.FillRectangle(hatchBrush, e.Bounds);
            }
        }

        // GDI+ DrawRectangle covers Width+1 by Height+1 pixels, so bounds of 20x10 shrink to 19x9
        // to keep the border inside pixels 0..19 and 0..9.
        var rectangle = e.Bounds;
        --rectangle.Width;
        --rectangle.Height;
        e.Graphics.DrawRectangle(Pens.Gray, rectangle);
    }

    protected override Control CreateDropDownControl()
    {
        BrushPicker brushPicker = CreateBrushPicker();
        brushPicker.BackColor = SystemColors.Window;
        brushPicker.AllowedBrushTypes = AllowedBrushTypes;
        brushPicker.Brush = Brush;
        // True only when no bits above the two lowest are set, e.g. 2 passes and 4 or 5 fail; only
        // then is the transparent button captioned from resources.
        if (((int)AllowedBrushTypes & 3) == (int)AllowedBrushTypes)
        {
            brushPicker.TransparentButtonText = TypeEditors_Controls_Resources.rbTransparentText;
        }

        brushPicker.ColorPicked += BrushPicker_ColorPicked;
        return brushPicker;
    }

    private void BrushPicker_ColorPicked(object sender, EventArgs e)
    {
        if (sender is BrushPicker brushPicker)
        {
            Brush = brushPicker.Brush;
        }

        // Runs even when the sender is not a BrushPicker, so the drop-down always closes.
        HideDropDown();
    }

    private BrushPicker CreateBrushPicker()
    {
        // The values must be exactly equal, so a value that combines PlaneColor with other flags
        // still gets the full BrushPicker.
        if (AllowedBrushTypes == BrushTypes.PlaneColor)
        {
            return new SolidColorPicker();
        }

        return new BrushPicker();
    }

    public DrawMode DrawMode { get; set; }
    public bool FormattingEnabled { get; set; }
}
