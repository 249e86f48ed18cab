using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace Easymap.AddIn.Common.Controls
{
    /// <summary>
    /// Our own Wizard Page, provides simple to use properties and events
    /// (no coding knowledge of EasyMap needed and/or desired)
    /// </summary>
    public class WizardPage : UserControl
    {
        /// <summary>
        /// Constructs a new wizard page
        /// </summary>
        public WizardPage()
        {
            //
            // Initialize our custom page
            //
            InitializeComponent();

            //
            // Create a new EasyMap wizard page
            //
            EMWizardPage = new EMWizardPage(this);
        }

        /// <summary>
        /// Holds our EasyMap wizard page
        /// </summary>
        internal EMWizardPage EMWizardPage { get; set; }

        /// <summary>
        /// Initializes this wizard page
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPage
            // 
            this.Name = "WizardPage";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Indicates wether or not the Next button should be visible
        /// </summary>
        public bool ShowNextButton { get { return EMWizardPage.ShowNext; } set { EMWizardPage.ShowNext = value; } }
        /// <summary>
        /// Indicates wether or not the Back button should be visible
        /// </summary>
        public bool ShowBackButton { get { return EMWizardPage.ShowBack; } set { EMWizardPage.ShowBack = value; } }
        /// <summary>
        /// Indicates wether or not the Cancel button should be visible
        /// </summary>
        public bool ShowCancelButton { get { return EMWizardPage.ShowCancel; } set { EMWizardPage.ShowCancel = value; } }
        /// <summary>
        /// Indicates wether or not the Finish button should be visible
        /// </summary>
        public bool ShowFinishButton { get { return EMWizardPage.ShowFinish; } set { EMWizardPage.ShowFinish = value; } }
        /// <summary>
        /// Indicates wether or not the Apply button should be visible
        /// </summary>
        public bool ShowApplyButton { get { return EMWizardPage.ShowApply; } set { EMWizardPage.ShowApply = value; } }


        /// <summary>
        /// Indicates wether or not the Next button should be enabled
        /// </summary>
        public bool EnableNextButton { get { return EMWizardPage.CanNext; } set { EMWizardPage.CanNext = value; } }
        /// <summary>
        /// Indicates wether or not the Back button should be enabled
        /// </summary>
        public bool EnableBackButton { get { return EMWizardPage.CanBack; } set { EMWizardPage.CanBack = value; } }
        /// <summary>
        /// Indicates wether or not the Cancel button should be enabled
        /// </summary>
        public bool EnableCancelButton { get { return EMWizardPage.CanCancel; } set { EMWizardPage.CanCancel = value; } }
        /// <summary>
        /// Indicates wether or not the Finish button should be enabled
        /// </summary>
        public bool EnableFinishButton { get { return EMWizardPage.CanFinish; } set { EMWizardPage.CanFinish = value; } }
        /// <summary>
        /// Indicates wether or not the Apply button should be enabled
        /// </summary>
        public bool EnableApplyButton { get { return EMWizardPage.CanApply; } set { EMWizardPage.CanApply = value; } }


        /// <summary>
        /// Event raised when the page needs to be activated
        /// </summary>
        public event EventHandler PageActivating;
        /// <summary>
        /// The null check lets the host raise activation events when the author has attached no
        /// handler.
        /// </summary>
        internal void FirePageActivating(object sender, EventArgs e) { if (PageActivating != null) PageActivating(sender, e); }
        /// <summary>
        /// Event raised when the page needs to be deactivated
        /// </summary>
        public event EventHandler PageDeactivating;
        internal void FirePageDeactivating(object sender, EventArgs e) { if (PageDeactivating != null) PageDeactivating(sender, e); }
        /// <summary>
        /// Event raised when the Finish button is pressed
        /// </summary>
        public event CancelEventHandler FinishPressed;
        /// <summary>
        /// The same CancelEventArgs instance reaches the author's handler, so setting Cancel there
        /// is what the host reads after the Finish button is pressed.
        /// </summary>
        internal void FireFinishPressed(object sender, CancelEventArgs e) { if (FinishPressed != null) FinishPressed(sender, e); }
        /// <summary>
        /// Event raised when the Next button is pressed
        /// </summary>
        public event CancelEventHandler NextPressed;
        /// <summary>
        /// As with Finish, a handler can set Cancel on the shared arguments to affect the Next
        /// navigation.
        /// </summary>
        internal void FireNextPressed(object sender, CancelEventArgs e) { if (NextPressed != null) NextPressed(sender, e); }
        /// <summary>
        /// Event raised when the Back button is pressed
        /// </summary>
        public event CancelEventHandler BackPressed;
        /// <summary>
        /// As with Finish, a handler can set Cancel on the shared arguments to affect the Back
        /// navigation.
        /// </summary>
        internal void FireBackPressed(object sender, CancelEventArgs e) { if (BackPressed != null) BackPressed(sender, e); }
        /// <summary>
        /// Event raised when the Cancel button is pressed
        /// </summary>
        public event CancelEventHandler CancelPressed;
        /// <summary>
        /// As with Finish, a handler can set Cancel on the shared arguments to affect the Cancel
        /// action.
        /// </summary>
        internal void FireCancelPressed(object sender, CancelEventArgs e) { if (CancelPressed != null) CancelPressed(sender, e); }
        /// <summary>
        /// Event raised when the Apply button is pressed
        /// </summary>
        public event CancelEventHandler ApplyPressed;
        /// <summary>
        /// As with Finish, a handler can set Cancel on the shared arguments to affect the Apply
        /// action.
        /// </summary>
        internal void FireApplyPressed(object sender, CancelEventArgs e) { if (ApplyPressed != null) ApplyPressed(sender, e); }


        /// <summary>
        /// Performs the Finish button logic
        /// </summary>
        public bool Finish()
        {
            // Delegates to the host page, whose return value is passed back unchanged to the
            // caller.
            return EMWizardPage.Finish();
        }
        /// <summary>
        /// Performs the Next button logic
        /// </summary>
        public bool Next()
        {
            // Delegates to the host page's Next logic and returns its result.
            return EMWizardPage.Next();
        }
        /// <summary>
        /// Performs the Back button logic
        /// </summary>
        public bool Back()
        {
            // Delegates to the host page's Back logic and returns its result.
            return EMWizardPage.Back();
        }
        /// <summary>
        /// Performs the Cancel button logic
        /// </summary>
        public bool Cancel()
        {
            // Delegates to the host page's Cancel logic and returns its result.
            return EMWizardPage.Cancel();
        }
        /// <summary>
        /// Performs the Apply button logic
        /// </summary>
        public bool Apply()
        {
            // Delegates to the host page's Apply logic and returns its result.
            return EMWizardPage.Apply();
        }


        /// <summary>
        /// Holds the caption of this wizard page
        /// </summary>
        public string Caption { get { return EMWizardPage.Caption; } set { EMWizardPage.Caption = value; } }
        /// <summary>
        /// Holds the description of this wizard page
        /// </summary>
        public string Description { get { return EMWizardPage.Description; } set { EMWizardPage.Description = value; } }
        /// <summary>
        /// Holds an image for the caption region of this wizard page
        /// </summary>
        public Image CaptionImage { get { return EMWizardPage.CaptionImage; } set { EMWizardPage.CaptionImage = value; } }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The constructor always creates EMWizardPage, so null here means the pair has already
            // begun disposing from either side.
            if (disposing && (EMWizardPage != null))
            {
                IDisposable item;
                item = (IDisposable)EMWizardPage;
                // Clearing first breaks the cycle: the wrapper's Dispose disposes this page again,
                // and the null check above then skips this block.
                EMWizardPage = null;
                item.Dispose();
            }
            // Base disposal still runs on every call, including the one re-entered from the
            // wrapper.
            base.Dispose(disposing);
        }
    }
}
