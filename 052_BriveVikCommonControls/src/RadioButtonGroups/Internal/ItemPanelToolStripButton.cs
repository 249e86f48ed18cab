/*
 * A toolbar button that toggles its checked state on each click and switches the owning tool
 * strip's cursor to a hand while the pointer is over it, restoring the default cursor on leaving.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.RadioButtonGroups.Internal
{
  /// <summary>
  /// Wegen MouseMove muss für jeden Eintrag ein eignes Control vorhanden sein
  /// </summary>
  internal class ItemPanelToolStripButton : ToolStripButton
  {
    public ItemPanelToolStripButton() => CheckOnClick = true;

    protected override void OnMouseEnter(System.EventArgs e)
    {
      base.OnMouseEnter(e);
      SetCursor(Cursors.Hand);
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
      SetCursor(Cursors.Default);
      base.OnMouseLeave(e);
    }

    private void SetCursor(Cursor c)
    {
      var ts = this.GetToolStrip();
      // Without a tool strip, or when the cursor already matches, nothing is assigned.
      if (ts == null || ts.Cursor == c)
        return;
      ts.Cursor = c;
    }
  }
}
