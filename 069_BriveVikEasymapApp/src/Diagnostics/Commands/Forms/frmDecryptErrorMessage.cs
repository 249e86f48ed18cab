using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Forms
{
    /// <summary>
    /// Diagnostic window: an encrypted error message (as an error report holds it) is pasted above
    /// and shown below in plain text, through <see cref="TraceHelper.DecryptErrorMessage"/>.
    /// </summary>
    internal class frmDecryptErrorMessage : Form
    {
        private readonly TextBox m_encrypted;
        private readonly TextBox m_decrypted;
        private readonly Button m_decrypt;

        public frmDecryptErrorMessage()
        {
            Text = "Fehlermeldung entschlüsseln";
            Size = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            m_encrypted = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
            m_decrypted = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9f) };
            split.Panel1.Controls.Add(m_encrypted);
            split.Panel2.Controls.Add(m_decrypted);

            m_decrypt = new Button { Text = "Entschlüsseln", Dock = DockStyle.Bottom };
            m_decrypt.Click += (s, e) => Decrypt();

            Controls.Add(split);
            Controls.Add(m_decrypt);
            AcceptButton = m_decrypt;
        }

        private void Decrypt()
        {
            try
            {
                m_decrypted.Text = TraceHelper.DecryptErrorMessage(m_encrypted.Text);
            }
            catch (Exception ex)
            {
                m_decrypted.Text = ex.Message;
            }
        }
    }
}
