/*
 * A text element whose display text is its raw text run as a scripting expression against
 * ScriptingContextProvider. Without a provider, it shows the text with escaped brackets removed.
 * The ScriptingManager created in the constructor triggers a repaint whenever it reports
 * invalidation, and it is disposed along with the element.
 */
namespace BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;

using System;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Events;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

public class EMGridHeaderTextElement : TextElement, ISubordinateComponent
{
    public EMGridHeaderTextElement()
    {
        ScriptingManager = new();

        ScriptingManager.Invalidated += ScriptingManager_Invalidated;
    }

    public ScriptingManager ScriptingManager { get; set; }

    public IScriptingContextProvider ScriptingContextProvider { get; set; }

    public override string GetDisplayText()
    {
        if (ScriptingContextProvider == null || ScriptingManager == null) return ScriptingManager.RemoveEscapedBrakets(m_text);

        // The expression is reset on every call, so edits to the text take effect the next time
        // the display text is requested.
        ScriptingManager.Expression = m_text;
        var retval = ScriptingManager.Eval(ScriptingContextProvider);

        return retval;
    }

    private void ScriptingManager_Invalidated(object sender, EventArgs e)
    {
        Invalidate();
    }

    public override void Dispose()
    {
        base.Dispose();

        ScriptingContextProvider = null;

        if (ScriptingManager != null)
        {
            ScriptingManager.Dispose();
        }

        ScriptingManager = null;
    }
}
