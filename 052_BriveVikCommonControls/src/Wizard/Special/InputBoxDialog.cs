/*
 * Shows a single-page tabbed wizard dialog that asks for one text value. Its properties pass
 * straight through to the PageInputBox it holds. The static Prompt overloads all end in the
 * seven-argument version, which configures, shows and disposes a dialog and returns the entered
 * text, or null when the dialog is not closed with OK.
 */
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Controls.Wizard.Special
{
    /// <summary>
    /// Dialog zur Eingabe eines Wertes.
    /// </summary>
    public class InputBoxDialog : WizardDialog
    {
        public InputBoxDialog()
        {
            Pages.Add(m_page);

            this.WizardMode = WizardModes.Tabbed;
            this.ShowCaptionBar = false;

            this.MinimumSize = new System.Drawing.Size(this.GetDpiAware(200),this.GetDpiAware(180));
            Size = MinimumSize;
        }

        /// <summary>
        /// Uses a page built by the caller instead of the default one and sizes the dialog from
        /// that page, e.g. a 468 by 101 page gives 478 by 131 before GetDpiAware.
        /// </summary>
        public InputBoxDialog(PageInputBox page)
        {
            m_page = page;

            Pages.Add(m_page);

            this.WizardMode = WizardModes.Tabbed;
            this.ShowCaptionBar = false;
            UsePageCaptionAsTitle = true;

            this.MinimumSize = new System.Drawing.Size(this.GetDpiAware(page.Width + 10),this.GetDpiAware(page.Height + 30));
            Size = MinimumSize;
        }

        /// <summary>
        /// Field initializers run before either constructor body, so a default page exists when
        /// Pages.Add runs; the constructor that takes a page replaces it.
        /// </summary>
        private PageInputBox m_page = new PageInputBox();
        private string helpKeyword;

        public string Question
        {
            get
            {
                return m_page.Question;
            }
            set
            {
                m_page.Question = value;
            }
        }
        public string Value
        {
            get
            {
                return m_page.Value;
            }
            set
            {
                m_page.Value = value;
            }
        }
        public string MruListId
        {
            get
            {
                return m_page.MruListId;
            }
            set
            {
                m_page.MruListId = value;
            }
        }
        public string HelpKeyword
        {
            get
            {
                return helpKeyword;
            }
            set
            {
                helpKeyword = value;
                if (helpKeyword != null)
                    SetHelpProvider(helpKeyword);
            }
        }
        
        public void SetForceNumeric()
        {
            m_page.SetForceNumeric();
        }

        public static string Prompt(IWin32Window owner, string title, string question, string defValue, string mruListId, bool forceNumeric, string helpKeyword)
        {
            InputBoxDialog dlg = new InputBoxDialog();

            dlg.Title = title;
            // The page's tab is named as the dialog.
            dlg.m_page.Caption = title;
            dlg.Question = question;
            dlg.Value = defValue;
            dlg.MruListId = mruListId;
            // An empty help keyword is set first, so a null helpKeyword, which HelpKeyword
            // ignores, keeps that setting.
            dlg.SetHelpProvider("");
            dlg.HelpKeyword = helpKeyword;
            
            if (forceNumeric)
            {
                dlg.SetForceNumeric();
            }

            // The value is read before finally disposes the dialog, and disposal happens on every
            // path, including exceptions from ShowDialog.
            try
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return null;

                return dlg.Value;
            }
            finally
            {
                dlg.Dispose();
            }
        }
        /// <summary>
        /// Shorthand overloads default the MRU list id and help keyword to null and the numeric
        /// flag to false, which keeps the plain text box.
        /// </summary>
        public static string Prompt(IWin32Window owner, string title, string question, string defValue)
        {
            return Prompt(owner, title, question, defValue, null, false, null);
        }

        public static string Prompt(IWin32Window owner, string title, string question, string defValue, string mruListId)
        {
            return Prompt(owner, title, question, defValue, mruListId, false, null);
        }

        public static string Prompt(IWin32Window owner, string title, string question, string defValue, bool bNumeric, string helpKeyword)
        {
            return Prompt(owner, title, question, defValue, null, bNumeric, helpKeyword);
        }
    }
}
