/*
 * Modal dialog hosting one PageInsertScriptingExpression with OK and Cancel buttons. Context and
 * Expression pass straight through to the page, and the buttons close the dialog with DialogResult
 * OK or Cancel, after which Expression still holds the edited text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
  /// <summary>
  /// Dialog around PageInsertScriptingExpression: edits one expression of a scripting context.
  /// </summary>
  public class DlgInsertScriptingExpression : Form {
    private readonly PageInsertScriptingExpression page;

    public DlgInsertScriptingExpression() {
      this.page = new PageInsertScriptingExpression { Dock = DockStyle.Fill };
      var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
      var btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(4) };
      // The panel flows right to left, so Cancel, added first, sits at the right edge and OK to
      // its left.
      buttons.Controls.Add(btnCancel);
      buttons.Controls.Add(btnOk);

      // The window title is the page's caption.
      this.Text = this.page.Caption;
      this.Controls.Add(this.page);
      this.Controls.Add(buttons);
      // Enter and Escape map to OK and Cancel, but the page's text box accepts returns, so Enter
      // typed there starts a new line instead.
      this.AcceptButton = btnOk;
      this.CancelButton = btnCancel;
      this.StartPosition = FormStartPosition.CenterParent;
      this.MinimizeBox = false;
      this.MaximizeBox = false;
      this.ShowInTaskbar = false;
      this.ClientSize = new Size(520, 440);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IScriptingContext Context {
      get { return this.page.Context; }
      set { this.page.Context = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string Expression {
      get { return this.page.Expression; }
      set { this.page.Expression = value; }
    }
  }
}
