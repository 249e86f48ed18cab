using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Controls;

namespace BriveVik.Data.Common.Scripting.UI
{
  /// <summary>
  /// RTF text field for scripted texts: the tool strip inserts expressions of the scripting
  /// context at the caret of the rich text box.
  /// </summary>
  public class ScriptingRTFTextfield : RTFTextfield {
    private readonly TextMakroToolStrip textMakros;

    public ScriptingRTFTextfield() {
      this.textMakros = new TextMakroToolStrip { Dock = DockStyle.Left };
      this.ButtonBar.Controls.Add(this.textMakros);
      this.textMakros.ExpressionSelected += this.textMakros_ExpressionSelected;
    }

    /// <summary>
    /// Context whose columns, properties and functions the tool strip offers.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IScriptingContextProvider ScriptingContextProvider {
      get { return this.textMakros.ScriptingContextProvider; }
      set { this.textMakros.ScriptingContextProvider = value; }
    }

    private void textMakros_ExpressionSelected(object sender, EventArgs e) {
      var text = this.textMakros.SelectedExpressionText;
      if(string.IsNullOrEmpty(text))
        return;
      this.RichTextBox.SelectedText = text;
      this.RichTextBox.Focus();
    }
  }
}
