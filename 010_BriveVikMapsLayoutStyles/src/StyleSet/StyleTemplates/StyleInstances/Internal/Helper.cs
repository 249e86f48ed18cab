/*
 * Converts evaluated style expressions into drawing objects: a color whose opacity is scripted
 * separately, and a World-unit font with Arial, 12 and Regular as fallbacks for name, size and
 * style.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using Math = System.Math;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal
{
  internal class Helper
  {
    internal static Color ToColor(IScriptingContext scriptingContext, ScriptingExpression<string> colorExpression,
      ScriptingExpression<double> opacityExpressionObject)
    {
      string colorStr = colorExpression.Eval(scriptingContext);
      // An empty or null color string yields Transparent at once, and the opacity expression is
      // then not evaluated.
      if (string.IsNullOrEmpty(colorStr))
      {
        return Color.Transparent;
      }

      // Opacity is on a 0 to 255 scale and defaults to 255. It is rounded to the nearest integer
      // and replaces the alpha of the parsed color, so 127.6 becomes 128.
      double opacity = opacityExpressionObject.EvalOrDefault(scriptingContext, 0xff);
      Color color = ColorTranslator.FromHtml(colorStr);
      int opacity255 = (int) Math.Round(opacity);
      Color mergedColor = Color.FromArgb(opacity255, color);
      return mergedColor;
    }

    internal static Font ToFont(IScriptingContext scriptingContext,
      ScriptingExpression<string> fontNameExpression, ScriptingExpression<double> fontSizeExpression,
      ScriptingExpression<string> fontStyleExpression)
    {
      string fontName = fontNameExpression.EvalOrDefault(scriptingContext, "Arial");
      float fontSize = (float) fontSizeExpression.EvalOrDefault(scriptingContext, 12d);
      var fontStyleStr = fontStyleExpression
        ?.EvalOrDefault(scriptingContext, FontStyle.Regular.ToString()) ?? FontStyle.Regular.ToString();
      // Parsing ignores case; a missing expression gives the Regular style.
      FontStyle fontStyle = (FontStyle) System.Enum.Parse(typeof (FontStyle), fontStyleStr, true);

      var font = new Font(fontName, fontSize, fontStyle, GraphicsUnit.World);

      return font;
    }
  }
  }
