/*
 * Wizard page that pairs a multi-line expression text box with an
 * InsertScriptingExpressionControl; picking an item in the control inserts its function name at
 * the caret. Context passes straight through to the control, and Expression reads and writes the
 * text box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Common.Scripting.UI
{
  /// <summary>
  /// Page for writing an expression: the expression text on top, below it the members of the
  /// scripting context; choosing one inserts it at the caret.
  /// </summary>
  public class PageInsertScriptingExpression : WizardPage {
    private readonly TextBox txtExpression;
    private readonly InsertScriptingExpressionControl insertControl;

    public PageInsertScriptingExpression() {
      this.Caption = "Ausdruck bearbeiten";
      this.Description = "Geben Sie den Ausdruck ein. Spalten, Eigenschaften und Funktionen fügen Sie per Doppelklick ein.";

      this.txtExpression = new TextBox {
        Multiline = true,
        AcceptsReturn = true,
        ScrollBars = ScrollBars.Vertical,
        Dock = DockStyle.Top,
        Height = 80
      };
      this.insertControl = new InsertScriptingExpressionControl { Dock = DockStyle.Fill };
      this.insertControl.SelectItem += this.insertControl_SelectItem;

      // The fill control is added before the top-docked text box, so the text box is docked first
      // at the top and the tree takes the remaining space.
      this.Controls.Add(this.insertControl);
      this.Controls.Add(this.txtExpression);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IScriptingContext Context {
      get { return this.insertControl.Context; }
      set { this.insertControl.Context = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string Expression {
      get { return this.txtExpression.Text; }
      // Null is written as an empty string.
      set { this.txtExpression.Text = value ?? string.Empty; }
    }

    private void insertControl_SelectItem(object sender, InsertScriptingExpressionItemArgs e) {
      if(e.Item == null)
        return;
      // Replaces the selected text, or inserts at the caret when nothing is selected, then returns
      // focus to the text box so typing can go on.
      this.txtExpression.SelectedText = e.Item.GetFunctionName();
      this.txtExpression.Focus();
    }
  }
}
