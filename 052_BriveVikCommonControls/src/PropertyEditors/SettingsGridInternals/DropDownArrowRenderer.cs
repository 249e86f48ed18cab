/*
 * Paints a drop-down arrow button for a settings grid and tries three painters in turn: the
 * visual-style combo box button, then ComboBoxRenderer, then classic ControlPaint. The bool-flag
 * overloads first turn hover, pressed and enabled into one ComboBoxState. The themed overload uses
 * that standard path only while the system color scheme is active; otherwise it fills its own
 * background and draws a Win10-style glyph.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using BriveVik.Drawing.Winforms;
using BriveVik.Theming;
using BriveVik.Theming.Defaults;
using BriveVik.Theming.Winforms.Glyphs;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals {
	using Graphics = System.Drawing.Graphics;


  public static class DropDownArrowRenderer {

    public static int CP_DROPDOWNBUTTONRIGHT = 6;

    public static void RenderDropDownArrow(Graphics g, Rectangle bounds, ComboBoxState state, bool arrowOnly) {
      if (arrowOnly && VisualStyleRenderer.IsSupported) {
        try {
          // Any exception while creating or drawing the element is swallowed, and control falls
          // through to the ComboBoxRenderer path.
          var element = VisualStyleElement.CreateElement("COMBOBOX", CP_DROPDOWNBUTTONRIGHT, (int) state);
          VisualStyleRenderer r = new VisualStyleRenderer(element);
          r.DrawBackground(g, bounds);
          return;
        }
        catch {
        }
      }

      if (ComboBoxRenderer.IsSupported) {
        ComboBoxRenderer.DrawDropDownButton(g, bounds, state);
        return;
      }

      // Classic fallback: the Disabled check runs after the Pressed check, so Inactive wins when
      // both match.
      ButtonState buttonState = ButtonState.Normal;
      if ((state & ComboBoxState.Pressed) == ComboBoxState.Pressed)
        buttonState = ButtonState.Pushed;
      if ((state & ComboBoxState.Disabled) == ComboBoxState.Disabled)
        buttonState = ButtonState.Inactive;
      ControlPaint.DrawComboButton(g, bounds, buttonState);
    }


    /// <summary>
    /// Later assignments override earlier ones, so disabled beats pressed, which beats hover; for
    /// example, hover=true and pressed=true gives Pressed.
    /// </summary>
    private static ComboBoxState ToComboBoxState(bool hover, bool pressed, bool enabled) {
      var state = ComboBoxState.Normal;
      if (hover) state = ComboBoxState.Hot;
      if (pressed) state = ComboBoxState.Pressed;
      if (!enabled) state = ComboBoxState.Disabled;
      return state;
    }

    public static void RenderDropDownArrow(Graphics g, Rectangle bounds, bool hover, bool pressed, bool enabled, bool arrowOnly) {
      ComboBoxState state = ToComboBoxState(hover, pressed, enabled);
      RenderDropDownArrow(g, bounds, state, arrowOnly);
    }

    public static void RenderDropDownArrowThemed(Graphics g, Rectangle bounds, bool hover, bool pressed, bool enabled, bool arrowOnly, Color cFore, Color cBack) {
      ComboBoxState state = ToComboBoxState(hover, pressed, enabled);

      if (GlobalColorScheme.Current is SystemColorScheme) {
        RenderDropDownArrow(g, bounds, state, arrowOnly);
        return;
      }
      // While hovered or pressed, the background comes from Mix on SystemColors.Highlight with
      // cBack at 25; otherwise it comes from Extremize(10) on cBack.
      if (hover || pressed) {
        cBack = SystemColors.Highlight.Mix(cBack, 25); 
      } else {
        cBack = cBack.Extremize(10);
      }

      // With arrowOnly set, no fill is done and whatever is already under bounds stays visible.
      if (!arrowOnly) {
        using (SolidBrush sb = new SolidBrush(cBack)) {
          g.FillRectangle(sb, bounds);
        }
      }

      // A disabled arrow always uses InactiveCaptionText, whatever cFore was passed in.
      if (!enabled) cFore = SystemColors.InactiveCaptionText;
      DropDownArrow.RenderWin10(g, bounds, ArrowDirection.Down, 100, cFore, hover | pressed);
    }

  }

}
