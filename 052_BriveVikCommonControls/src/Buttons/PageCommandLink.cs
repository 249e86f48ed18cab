/*
 * Builds a wizard page of stacked labels and command-link options inside one flow panel.
 * AddQuestion and AddOption add controls with flow breaks and make them as wide as the page minus
 * padding and 20 pixels. They also add each control's height to m_preferredHeight, which
 * GetPreferredSize caps at three quarters of the screen. Clicking an option stores its Tag in
 * Result and raises the page's Click, which SetNextOnClick can turn into a wizard step. On
 * activation a marked default option becomes the wizard's accept button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Common.Controls.Buttons
{
    /// <summary>
    /// Wizard page with support for command link buttons.
    /// </summary>
    public partial class PageCommandLink : WizardPage
    {
        #region Member Variables 
        /// <summary>
        /// Running sum of added labels and options plus their panel padding, used by
        /// GetPreferredSize; reduced by the removed options in ClearOptions.
        /// </summary>
        private int m_preferredHeight;
        /// <summary>
        /// Option from the latest AddOption call with defaultButton true; a later default replaces
        /// an earlier one, and ClearOptions drops it.
        /// </summary>
        private CommandLink m_cmdDef;
        /// <summary>
        /// Height in pixels given to each option that AddOption creates.
        /// </summary>
        public int ItemHeight { get; set; } = 100;
        #endregion Member Variables 

        #region Construction 

        public PageCommandLink()
        {
            InitializeComponent();
        }
        #endregion Construction 

        #region Public methods
        public void AddQuestion(string text)
        {
            InternalAddQuestion(text, true);
        }
        public void AddQuestionInfos(string text)
        {
            InternalAddQuestion(text, false);
        }


        void SetHeaderStyle(Label l)
        {
            // A throwaway CommandLink supplies the header font and colour, so question headers
            // match option headers; it is disposed right away.
            using (var dummy = new CommandLink())
            {
                l.Font = dummy.HeaderFont;
                l.ForeColor = dummy.ForeColor;
            }
        }

        void InternalAddQuestion(string text, bool bigHeader)
        {
            var l = new Label();
            l.Text = text;
            l.AutoSize = false;
            l.Dock = DockStyle.Top;
            if (bigHeader)
                SetHeaderStyle(l);
            // Width leaves room for the panel padding plus 20 pixels; height is one and a half
            // font lines, e.g. a 13-pixel font gives 13 * 3 / 2 = 19.
            l.Size = new Size(Width - flowLayoutPanel1.Padding.Horizontal - 20, l.Font.Height * 3 / 2);
            flowLayoutPanel1.Controls.Add(l);
            flowLayoutPanel1.SetFlowBreak(l, true);
            l.SendToBack();
            // A label whose text needs more room widens itself and the whole page instead of
            // wrapping.
            if (l.PreferredWidth > l.Width)
            {
                l.Width = l.PreferredWidth;
                Width = l.PreferredWidth + flowLayoutPanel1.Padding.Horizontal + 20;
            }

            m_preferredHeight += l.Height + flowLayoutPanel1.Padding.Vertical;
        }

        /// <summary>
        /// Adds an option whose Tag (the page's Result when clicked) is actionTag.
        /// </summary>
        public CommandLink AddOption(string header, string description, object actionTag, Bitmap icon = null, bool defaultButton = false)
        {
            return AddOption(header, description, icon, actionTag, defaultButton);
        }

        public CommandLink AddOption(string header, string description, Bitmap icon = null, object result = null,
            bool defaultButton = false, System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.None)
        {
            var cmdLink = new CommandLink();
            cmdLink.DescriptionText = description;
            cmdLink.HeaderText = header;
            cmdLink.Tag = result;
            cmdLink.Dock = DockStyle.Top;
            if (icon != null)
                cmdLink.Image = icon;
            cmdLink.DialogResult = dialogResult;
            cmdLink.CloseFormOnDialogResult = false;
            cmdLink.Size = new Size(Width - flowLayoutPanel1.Padding.Horizontal - 20, ItemHeight);

            cmdLink.Click += cmdLink_Click;
            flowLayoutPanel1.Controls.Add(cmdLink);
            flowLayoutPanel1.SetFlowBreak(cmdLink, true);

            // Runs OnLayout now, which resets every option's width to the current page width.
            PerformLayout();

            if (defaultButton)
                m_cmdDef = cmdLink;
            m_preferredHeight += cmdLink.Height + flowLayoutPanel1.Padding.Vertical;
            return cmdLink;
        }

        public void ClearOptions()
        {
            // ToArray takes a snapshot because the loop removes controls while it would otherwise
            // still be enumerating them.
            foreach (var c in CommandLinks.ToArray())
            {
                // Subtracts the same height plus padding that AddOption added, so question labels
                // stay counted.
                m_preferredHeight -= c.Height + flowLayoutPanel1.Padding.Vertical;
                c.Dispose();
                Controls.Remove(c);
            }
            // Without this, the next activation would make a disposed option the accept button.
            m_cmdDef = null;
        }

        /// <summary>
        /// Each option stays as wide as AddOption makes it from the page's width, also once the wizard has sized the page.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            foreach (var c in CommandLinks)
                c.Width = Width - flowLayoutPanel1.Padding.Horizontal - 20;
            base.OnLayout(e);
        }

        internal void InitDefaultButton()
        {
            // Does nothing unless a default option exists and the page sits in a wizard.
            if (m_cmdDef == null || ParentWizard == null)
                return;
            ParentWizard.AcceptButton = m_cmdDef;
            m_cmdDef.Focus();
            // The page gets the default option's result before any click.
            Result = m_cmdDef.Tag;

        }
        protected override void OnPageActivating()
        {
            base.OnPageActivating();
            InitDefaultButton();


        }
        #endregion Public methods

        #region Public properties

        /// <summary>
        /// Only command links are listed; question labels in the same panel are skipped.
        /// </summary>
        public IEnumerable<CommandLink> CommandLinks => flowLayoutPanel1.Controls.Cast<Control>()
            .Where(c => c is CommandLink).Cast<CommandLink>();

        public override Size GetPreferredSize(Size proposedSize)
        {
            var proposed = base.GetPreferredSize(proposedSize);
            // Height is the larger of the proposed height and the summed content height capped at
            // three quarters of the primary screen; e.g. 900 of content on a 1080-pixel screen is
            // capped at 810.
            proposed.Width = Math.Max(proposedSize.Width, this.GetDpiAware(200));
            proposed.Height = Math.Max(proposedSize.Height, Math.Min(m_preferredHeight, Screen.PrimaryScreen.Bounds.Height * 3 / 4));
            return proposed;
        }

        public object Result { get; private set; }
        #endregion Public properties 

        #region Private methods 
        void cmdLink_Click(object sender, EventArgs e)
        {
            var c = sender as CommandLink;
            if (c == null)
                return;
            Result = c.Tag;

            // Re-raises the click as the page's own Click, which SetNextOnClick can hook.
            OnClick(new EventArgs());
        }

        public void SetNextOnClick()
        {
            // Each call adds another handler, so two calls step the wizard twice per click.
            this.Click += AutoNextOnClick;
        }

        void AutoNextOnClick(object sender, EventArgs e)
        {
            // Needs the page to be in a wizard; it moves to the next page while Next is enabled
            // and otherwise finishes.
            if (ParentWizard.NextButton.Enabled)
                ParentWizard.GoNext();
            else
                ParentWizard.GoFinish();

        }

        #endregion Private methods 
    }
}
