/*
 * Dialog that collects the data for a demo account and sends it through the wizard's current
 * server access. When the server accepts, it writes the new e-mail and password into the
 * Credentials object given by the caller and closes with OK. Only e-mail and password are checked
 * as input. On any error the dialog stays open and shows a message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Easymap.App;
using BriveVik.Easymap.Publisher.Model.Login;
using EasyView.Api.V1;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Registers a demo account at the server (Management.CreateDemoAccount). On success the new
    /// account is put into <see cref="Credentials"/> and the dialog closes with OK; the server
    /// decides whether the account is granted.
    /// </summary>
    public class frmPage_01a_Demo : Form
    {
        private readonly TextBox txtFirstName = new TextBox();
        private readonly TextBox txtLastName = new TextBox();
        private readonly TextBox txtCompany = new TextBox();
        private readonly TextBox txtEmail = new TextBox();
        private readonly TextBox txtPhone = new TextBox();
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly Button btnOk = new Button { Text = "OK" };
        /// <summary>
        /// Cancel closes the dialog through its DialogResult alone. OK has none, so the dialog
        /// closes only when btnOk_Click sets one after success.
        /// </summary>
        private readonly Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };

        public frmPage_01a_Demo()
        {
            Text = "Demo-Zugang";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 250);

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Each AddRow call fills one row of the two-column table, caption on the left and
            // field on the right, in this order.
            AddRow(table, "Vorname", txtFirstName);
            AddRow(table, "Nachname", txtLastName);
            AddRow(table, "Firma", txtCompany);
            AddRow(table, "E-Mail", txtEmail);
            AddRow(table, "Telefon", txtPhone);
            AddRow(table, "Kennwort", txtPassword);

            // With right-to-left flow the first added button, Cancel, sits at the right edge and
            // OK to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            btnOk.Click += btnOk_Click;

            // The Fill table is added before the bottom-docked buttons, so the buttons are docked
            // first and the table takes only the space above them.
            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Must be set, with a current server access, before OK is pressed, because the demo
        /// request is sent through its CurrentEVAccess.
        /// </summary>
        public frmWizard Wizard { get; set; }

        /// <summary>
        /// Receives server, user name and password of the new account.
        /// </summary>
        public Credentials Credentials { get; set; }

        private static void AddRow(TableLayoutPanel table, string caption, Control control)
        {
            control.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = caption, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            table.Controls.Add(control);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtEmail.Text) || string.IsNullOrEmpty(txtPassword.Text))
            {
                MessageBox.Show(this, "Bitte E-Mail und Kennwort angeben.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The license data of the running application supplies the license key, and the
            // company when its field is empty; without license info both can be null.
            var info = EMApplication.Current.GetLicenseInfo(null);
            var model = new DemoAccountModel
            {
                FirstName = txtFirstName.Text.Trim(),
                LastName = txtLastName.Text.Trim(),
                Company = string.IsNullOrWhiteSpace(txtCompany.Text) ? info?.LicenseCompany : txtCompany.Text.Trim(),
                Email = txtEmail.Text.Trim(),
                Alias = txtEmail.Text.Trim(),
                Phone = txtPhone.Text.Trim(),
                Password = txtPassword.Text,
                LicenseKey = info?.LicenseKey,
            };
            // The hash is computed last, from the model with every other field already filled in.
            model.Hash = DemoAccountModel.ComputeHash2(model);

            try
            {
                Cursor = Cursors.WaitCursor;
                var response = Wizard.CurrentEVAccess.CreateDemoAccount(model);
                // A null reply, or one flagged with an error, keeps the dialog open; the message
                // shows ErrorMessage, or Message when that is null.
                if (response == null || response.HasError)
                {
                    MessageBox.Show(this, response?.ErrorMessage ?? response?.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // The cursor is reset here also on the early returns above.
                Cursor = Cursors.Default;
            }

            // The trimmed e-mail becomes the user name. A caller that gave no Credentials object
            // still gets DialogResult.OK but no account data.
            if (Credentials != null)
            {
                Credentials.Username = model.Email;
                Credentials.Password = model.Password;
                Credentials.OAuth = false;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
