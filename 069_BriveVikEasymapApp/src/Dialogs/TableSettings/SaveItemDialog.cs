using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Dialogs.TableSettings;

/// <summary>
/// Asks for a new caption of an item (table, view, column...). With UpdateSelectedItem the
/// caption is written to the item on OK; otherwise the caller applies NewCaption itself (for
/// example as an undoable rename). An empty caption is refused.
/// </summary>
public class SaveItemDialog : Form
{
    private readonly Label lblCaption;
    private readonly TextBox txtCaption;
    private readonly Button btnOK;
    private readonly Button btnCancel;

    public SaveItemDialog(EMDocument document, ILTComponent selectedItem)
    {
        Document = document;
        SelectedItem = selectedItem;
        UpdateSelectedItem = true;

        lblCaption = new Label { AutoSize = true, Location = new Point(12, 15), Text = "Bezeichnung:" };
        txtCaption = new TextBox { Location = new Point(12, 35), Width = 330, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
        btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(186, 70), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(267, 70), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        btnOK.Click += btnOK_Click;

        Controls.Add(lblCaption);
        Controls.Add(txtCaption);
        Controls.Add(btnOK);
        Controls.Add(btnCancel);

        AcceptButton = btnOK;
        CancelButton = btnCancel;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(354, 105);
        Text = "Umbenennen";

        txtCaption.Text = selectedItem?.Caption ?? string.Empty;
    }

    public EMDocument Document { get; private set; }

    /// <summary>
    /// The item being renamed.
    /// </summary>
    public ILTComponent SelectedItem { get; private set; }

    /// <summary>
    /// True (default): OK writes the new caption to the item.
    /// </summary>
    public bool UpdateSelectedItem { get; set; }

    /// <summary>
    /// The caption entered (trimmed).
    /// </summary>
    public string NewCaption => txtCaption.Text.Trim();

    /// <summary>
    /// Text of the label above the caption box.
    /// </summary>
    public string CaptionTilte
    {
        get { return lblCaption.Text; }
        set { lblCaption.Text = value; }
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        txtCaption.SelectAll();
        txtCaption.Focus();
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(NewCaption))
        {
            DialogResult = DialogResult.None;
            txtCaption.Focus();
            return;
        }
        if (UpdateSelectedItem && SelectedItem != null)
        {
            SelectedItem.Caption = NewCaption;
        }
    }
}
