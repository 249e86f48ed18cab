using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Common.Scripting.UI
{
  /// <summary>
  /// Multi-line text field for scripted texts and expressions, shown as a drop-down by the type
  /// editors. The tool strip inserts expressions of the scripting context at the caret. Ctrl+Enter
  /// or OK closes with the text, Escape or Cancel closes and sets Cancelled.
  /// </summary>
  public class ScriptingMultilineTextfield : UserControl {
    private readonly TextBox textBox;
    private readonly TextMakroToolStrip textMakros;
    private readonly Button btnOk;
    private readonly Button btnCancel;

    public ScriptingMultilineTextfield() {
      this.textBox = new TextBox {
        Multiline = true,
        AcceptsReturn = true,
        AcceptsTab = false,
        ScrollBars = ScrollBars.Vertical,
        WordWrap = true,
        Dock = DockStyle.Fill
      };
      this.textMakros = new TextMakroToolStrip { Dock = DockStyle.Left };
      this.btnOk = new Button { Text = "OK", Dock = DockStyle.Right, AutoSize = true };
      this.btnCancel = new Button { Text = "Abbrechen", Dock = DockStyle.Right, AutoSize = true };

      var bar = new Panel { Dock = DockStyle.Top, Height = 26 };
      bar.Controls.Add(this.textMakros);
      bar.Controls.Add(this.btnOk);
      bar.Controls.Add(this.btnCancel);

      this.Controls.Add(this.textBox);
      this.Controls.Add(bar);
      this.Size = new Size(300, 120);

      this.textBox.KeyDown += this.textBox_KeyDown;
      this.textMakros.ExpressionSelected += this.textMakros_ExpressionSelected;
      this.btnOk.Click += (s, e) => this.RequestClose(false);
      this.btnCancel.Click += (s, e) => this.RequestClose(true);
    }

    /// <summary>
    /// Raised when the field wants to be closed (OK, Cancel, Ctrl+Enter, Escape).
    /// </summary>
    public event EventHandler CloseRequested;

    /// <summary>
    /// True when the field was closed with Cancel or Escape.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Cancelled { get; private set; }

    /// <summary>
    /// Context whose columns, properties and functions the tool strip offers.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IScriptingContextProvider ScriptingContextProvider {
      get { return this.textMakros.ScriptingContextProvider; }
      set { this.textMakros.ScriptingContextProvider = value; }
    }

    [Browsable(true)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string Text {
      get { return this.textBox.Text; }
      set { this.textBox.Text = value; }
    }

    /// <summary>
    /// Font of the text box alone.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Font TextBoxFont {
      get { return this.textBox.Font; }
      set { this.textBox.Font = value; }
    }

    private void RequestClose(bool cancelled) {
      this.Cancelled = cancelled;
      this.CloseRequested?.Invoke(this, EventArgs.Empty);
    }

    private void textBox_KeyDown(object sender, KeyEventArgs e) {
      if(e.KeyCode == Keys.Escape) {
        e.Handled = true;
        this.RequestClose(true);
      }
      else if(e.KeyCode == Keys.Enter && e.Control) {
        e.Handled = true;
        e.SuppressKeyPress = true;
        this.RequestClose(false);
      }
    }

    private void textMakros_ExpressionSelected(object sender, EventArgs e) {
      var text = this.textMakros.SelectedExpressionText;
      if(string.IsNullOrEmpty(text))
        return;
      this.textBox.SelectedText = text;
      this.textBox.Focus();
    }

    protected override void OnEnter(EventArgs e) {
      base.OnEnter(e);
      this.Cancelled = false;
      this.textBox.Focus();
    }
  }
}
