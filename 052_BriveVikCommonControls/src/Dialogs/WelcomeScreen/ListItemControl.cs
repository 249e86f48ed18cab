/*
 * Lays out a list entry as an image on the left, a link title on top and a description below. A
 * click on the title link, the image or the description raises LinkClicked with this control as
 * sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    public partial class ListItemControl : UserControl
    {
	     public ListItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the inner labels so callers can style them directly; they are hidden from the
        /// designer's property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Label LabelDescription
        {
            get { return lblDescription; }
        }

        [System.ComponentModel.Browsable(false)]
        public LinkLabel LabelTitle
        {
            get { return lblTitle; }
        }

	    public override Color ForeColor
	    {
		    get
		    {
			    return base.ForeColor;
		    }
		    // Sets all four link colours of the title to the fore colour, so the title keeps one
		    // colour whether normal, visited, active or disabled.
		    set
		    {
			    base.ForeColor = value;
			    lblTitle.LinkColor = value;
			    lblTitle.VisitedLinkColor = value;
			    lblTitle.ActiveLinkColor = value;
			    lblTitle.DisabledLinkColor = value;
		    }
	    }

	    public event EventHandler LinkClicked;

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        public Image Image
        {
            get { return pictureBox.Image; }
            set { pictureBox.Image = value; }
        }

        private void lblTitle_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (LinkClicked != null)
                LinkClicked(this, EventArgs.Empty);
        }

        private void pictureBox_Click(object sender, EventArgs e)
        {
			  LinkClicked?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // Dropping subscribers releases the event's references to handler targets before the
            // children are disposed.
            LinkClicked = null;

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
