/*
 * Shows a one-page tabbed wizard dialog that lets the user pick one or several entries from a
 * sequence supplied by the caller. The static ChooseItem and ChooseItems helpers fill the single
 * PageChooseItem with caption, question and items, show the dialog modally, and read the selection
 * from the page before the dialog is disposed.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Common.Utilities;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Common.Controls.Wizard.Special
{
    /// <summary>
    /// Summary description for ChooseItemDialog.
    /// </summary>
    public class ChooseItemDialog : WizardDialog
    {
        /// <summary>
        /// The dialog's only page; it is created with the instance, added in the constructor and
        /// exposed through Page.
        /// </summary>
        private PageChooseItem m_page = new PageChooseItem();
        private string helpKeyword;

        public ChooseItemDialog()
        {
            Pages.Add(m_page);

            this.WizardMode = WizardModes.Tabbed;
            this.ShowCaptionBar = false;

            // The dialog opens at its minimum size, 200 by 180 passed through GetDpiAware.
            this.MinimumSize = new System.Drawing.Size(this.GetDpiAware(200),this.GetDpiAware(180));
            Size = MinimumSize;
        }
        
        public PageChooseItem Page
        {
            get
            { 
                return m_page;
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
                // A null keyword leaves the help provider as it was; the helpers set an empty
                // keyword first, so null keeps that empty setting.
                if (helpKeyword != null)
                    SetHelpProvider(helpKeyword);
            }
        }

        public static object ChooseItem(IWin32Window owner, string title, string question, IEnumerable availableItems, string helpKeyword)
        {
            using (ChooseItemDialog dlg = new ChooseItemDialog())
            {
                dlg.Page.Caption  = title;
                dlg.Title = title;
                dlg.Page.Description = question;
                dlg.Page.Items= availableItems;
                dlg.SetHelpProvider("");
                dlg.HelpKeyword = helpKeyword;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return null;

                return dlg.Page.SelectedItem;
            }
        }
        public static object ChooseItems(IWin32Window owner, string title, string question, IEnumerable availableItems, string helpKeyword)
        {
            using (ChooseItemDialog dlg = new ChooseItemDialog())
            {
                dlg.Title = title;
                dlg.Page.Caption  = title;
                dlg.Title = title;
                dlg.Page.Description = question;
                dlg.Page.Items= availableItems;
                // Multi-selection makes the helper return the page's SelectedItems instead of a
                // single SelectedItem; any result other than OK still yields null.
                dlg.Page.MultiSelect = true;
                dlg.SetHelpProvider("");
                dlg.HelpKeyword = helpKeyword;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return null;

                return dlg.Page.SelectedItems;
            }
        }
    }
}
