/*
 * Lets the user click out a polygon on a map view and turns it into the user-defined shape of a
 * Rect element. OnExecute swaps the map's edit mouse mode for a DefineFreeShapeMode and remembers
 * the mode it replaced. That mode's cursor is painted in the Rect's colors. When the mode raises
 * Finished, the handler restores the replaced mode and disposes the cursor. It then maps the
 * polygon into the Rect's own coordinates and sets the Rect's Location and UserDefinedShape, or
 * only beeps on a degenerate polygon.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands;
using System;
using System.Linq;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Common.Graphics.Cursors;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.CommandSupport;
using BriveVik.WinApi;

[CommandImportance(10)]
public class CommandDefineFreeShape : XamlCommand
{
    public static string CommandName = "CommandDefineFreeShape";
    public static string CommandCaption = Commands_Resources.CommandDefineFreeShape_Caption + "...";

    private Rect m_geometricForm;
    private IMouseMode m_replacedMausmode;
    private MapView m_mv;
    private DefineFreeShapeMode m_mausmodus;

    public CommandDefineFreeShape() : base(CommandName, CommandCaption)
    {
    }

    public CommandDefineFreeShape(Rect geometricForm)
        : this()
    {
        m_geometricForm = geometricForm;
    }

    public Rect GeometricForm
    {
        get => m_geometricForm;
        set => m_geometricForm = value;
    }

    public Func<WindowlessComponent, MapView> MapViewRetrieval { get; set; }

    /// <summary>
    /// Resolved anew on every access by passing the Rect to MapViewRetrieval. It is null while no
    /// delegate is set, which disables the command and makes OnExecute return early.
    /// </summary>
    private MapView MapView => MapViewRetrieval?.Invoke(m_geometricForm);

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
        Visible = m_geometricForm != null;
        Enabled = MapView != null;
    }

    /// <summary>
    /// Paints a 16×16 cursor image: a five-point polygon lying inside the bitmap, filled with the
    /// Rect's Fill and outlined by a 2-pixel pen in its border color.
    /// </summary>
    private IBitmap GetCursorBitmap()
    {
        var ret = WinformsFactory.Default.CreateBitmap(16, 16);

        var points = new PointF[]
        {
            new PointF(8, 1),
            new PointF(14, 4),
            new PointF(12, 15),
            new PointF(9, 11),
            new PointF(2, 14)
        };

        using (var g = ret.CreateGraphics())
        {
            g.FillPolygon(m_geometricForm.Fill, points);

            using (var pen = new Pen(m_geometricForm.Border.Color, 2))
            {
                g.DrawPolygon(pen, points);
            }
        }

        return ret;
    }

    private System.Windows.Forms.Cursor GetCursor()
    {
        if (BitmapCursor.Enabled)
        {
            try
            {
                var cursor = BitmapCursor.CreateIconCursor(GetCursorBitmap(), System.Windows.Forms.Cursors.Arrow, null);

                return cursor;
            }
            catch
            {
                // Any failure turns off BitmapCursor.Enabled, so later calls skip creation and
                // return null, and the mode runs without a custom cursor.
                BitmapCursor.Enabled = false;
            }
        }

        return null;
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
        var mv = MapView;

        if (mv == null)
        {
            return;
        }

        // If a mode from an earlier execution is still the stored view's edit mode, it is torn
        // down first. Its handler is detached, the mode it replaced is put back and its cursor
        // released, so repeated execution does not stack modes.
        if (m_mausmodus != null && m_mv != null && m_mv.MouseModeManager.EditMode == m_mausmodus)
        {
            m_mausmodus.Finished -= mausmodus_Finished;

            m_mv.MouseModeManager.EditMode = m_replacedMausmode;

            var oldCursor = m_mausmodus.Cursor;

            // The cursor is cleared before it is disposed, so the mode never hands out a disposed
            // cursor.
            m_mausmodus.SetCursor(null);

            if (oldCursor != null)
            {
                oldCursor.Dispose();
            }
        }

        m_mv = mv;

        m_mausmodus = new DefineFreeShapeMode(mv.MapContainer);

        m_mausmodus.SetCursor(GetCursor());

        // Captured before the new mode is installed, so the Finished handler can restore it.
        m_replacedMausmode = mv.MouseModeManager.EditMode;

        mv.MouseModeManager.EditMode = m_mausmodus;

        m_mausmodus.Finished += mausmodus_Finished;
    }

    private void mausmodus_Finished(object sender, EventArgs e)
    {
        if (m_mv != null)
        {
            m_mv.MouseModeManager.EditMode = m_replacedMausmode;
        }

        if (m_mausmodus != null)
        {
            m_mausmodus.Finished -= mausmodus_Finished;

            var cursor = m_mausmodus.Cursor;

            m_mausmodus.SetCursor(null);

            if (cursor != null)
            {
                cursor.Dispose();
            }

            if (m_geometricForm == null || m_mausmodus.Polygon == null || m_mausmodus.Polygon.IsEmpty || m_mausmodus.Polygon.Area == 0)
            {
                // A missing Rect, or a null, empty or zero-area polygon, only produces a beep and
                // leaves the Rect unchanged.
                Win32.MessageBeep(0x10);
                return;
            }

            m_geometricForm.RectElementAppearance = RectElementAppearance.CustomAppearance;

            var mit = m_mausmodus.Polygon.Transform(m_geometricForm.OuterInverseCompositeTransform);

            var scaleAdaption = m_geometricForm.GetSignatureScaleAdaption();

            // Undoes the signature scale adaption by scaling about the bounding-box center with
            // its reciprocal. With 2, a 40×20 box shrinks to 20×10 around the same center.
            if (scaleAdaption != 1f)
            {
                var mitMatrix = BriveVik.Common.Graphics.Transformation.Scaling.GetScaleMatrix(mit.BoundingBox.GetCenter(), 1.0f / scaleAdaption);

                mit = mit.Transform(mitMatrix);
            }

            m_geometricForm.Location = new ParallelogramF(mit.BoundingBox);

            var translationMatrix = new Matrix();

            // Shifts the shape so its bounding box starts at the origin, and Location keeps the
            // position. For example, a box at (100, 50) moves to (0, 0).
            translationMatrix.Translate(-mit.BoundingBox.X, -mit.BoundingBox.Y);

            var compositeTransform2 = m_geometricForm.CompositeTransform.Clone();

            compositeTransform2.Multiply(m_geometricForm.OuterInverseCompositeTransform);

            var straightenMatrix = compositeTransform2.Straighten();

            if (!straightenMatrix.IsIdentity)
            {
                // Appended, so the matrix from Straighten is applied after the shift to the
                // origin.
                translationMatrix.Multiply(straightenMatrix, MatrixOrder.Append);
            }

            mit = mit.Transform(translationMatrix);

            m_geometricForm.UserDefinedShape = (PolyPolygonF)mit;
        }
    }
}

/// <summary>
/// Stores the polygon that ClickPolyMode passes to Finish, then raises Finished. Its cursor is
/// whatever SetCursor last set, and the command that sets it also disposes it.
/// </summary>
public class DefineFreeShapeMode : ClickPolyMode
{
    private System.Windows.Forms.Cursor m_cursor;

    public DefineFreeShapeMode(WindowlessHostControl c) : base(c)
    {
    }

    public PolygonF Polygon { get; internal set; }

    protected override void Finish(PolygonF poly)
    {
        Polygon = poly;

        FireFinished();
    }

    public override System.Windows.Forms.Cursor Cursor => m_cursor;

    public void SetCursor(System.Windows.Forms.Cursor c)
    {
        m_cursor = c;
    }
}
