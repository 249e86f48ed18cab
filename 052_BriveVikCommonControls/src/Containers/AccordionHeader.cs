/*
 * Draws the clickable title strip of an accordion section, with an expand/collapse button docked
 * to the left and a label filling the rest. Clicking the button, the label or the strip itself
 * toggles the opened state; a Closing handler can veto closing, and after the change Closed or
 * Opened is raised. Setting IsOpened directly only swaps the button image and raises no events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.Containers
{
    public class AccordionHeader : UserControl
    {
        private Boolean m_bIsOpened;

        static AccordionHeader()
        {
            // Excluded from ambient theming, so header colors come from the owner; Accordion sets
            // them through InitPanelContentColors.
            AmbientColorTheming.ExceptFromTheming(typeof(AccordionHeader), true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccordionHeader" /> class.
        /// </summary>
        public AccordionHeader()
        {
            this.InitializeComponent();

            this.Dock      = DockStyle.Top;
            // The owning Accordion replaces this back color when it applies its category colors.
            this.BackColor = Color.Yellow;
        }

        /// <summary>
        /// Gets the preferred size of th header control to represent label text and border.
        /// </summary>
        public int PreferredHeight
        {
            get
            {
                // The font height plus 8 pixels for the border; a 15-pixel font gives 23.
                return this.Font.Height + 8;
            }
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <returns>
        /// The text associated with this control.
        /// </returns>
        public override String Text
        {
            get
            {
                return lblText.Text;
            }

            set
            {
                lblText.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets if this  is opened.
        /// </summary>
        public Boolean IsOpened
        {
            get
            {
                return m_bIsOpened;
            }

            set
            {
                // Only the image is updated here; Opened and Closed are raised by ToggleOpen
                // alone.
                m_bIsOpened = value;
                this.UpdateImage();
            }
        }

        public event CancelEventHandler Closing;
        public event EventHandler Closed;
        public event EventHandler Opened;

        private void btnPanel1Down_Click(Object sender, EventArgs e)
        {
            this.ToggleOpen();
        }

        private void toolStripLabel1_Click(Object sender, EventArgs e)
        {
            this.ToggleOpen();
        }

        private Boolean CanClose()
        {
            // With no handlers closing is allowed; otherwise all handlers share one
            // CancelEventArgs and its final Cancel value decides.
            if (Closing == null)
            {
                return true;
            }

            CancelEventArgs cea = new CancelEventArgs();
            Closing(this, cea);
            return !cea.Cancel;
        }

        private void ToggleOpen()
        {
            // Only closing asks for permission; opening always proceeds.
            if (this.IsOpened && !CanClose())
            {
                return;
            }

            this.IsOpened = !this.IsOpened;

            // The event raised matches the new state: Closed after closing, Opened after opening.
            if (!this.IsOpened && Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
            else if (this.IsOpened && Opened != null)
            {
                Opened(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the image being displayed that represents if
        /// this header is closed or open.
        /// </summary>
        public void UpdateImage()
        {
            SizeF scale = this.GetDpi();

            // Shows the StockImages expanded image when open and the collapsed image otherwise.
            if (this.IsOpened)
            {
                this.btnExpandCollapse.Image = StockImages.Expanded;
            }
            else
            {
                this.btnExpandCollapse.Image = StockImages.Collapsed;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // The label's font is set explicitly in InitializeComponent, so it does not follow the
            // header's font; this copies the new font across.
            this.lblText.Font = this.Font;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed;
        /// otherwise, false.
        /// </param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExpandCollapse = new FlatStyleButton();
            this.lblText           = new System.Windows.Forms.Label();

            this.SuspendLayout();

            // btnExpandCollapse

            this.btnExpandCollapse.Dock                    = DockStyle.Left;
            this.btnExpandCollapse.FlatAppearance.BorderSize = 0;
            this.btnExpandCollapse.Image                     = Properties.Resources.BlockCollapsed;
            this.btnExpandCollapse.Location                  = new Point(0, 0);
            this.btnExpandCollapse.Name                      = "btnExpandCollapse";
            this.btnExpandCollapse.Size                      = new Size(12, 20);
            this.btnExpandCollapse.TabIndex                  = 2;
            this.btnExpandCollapse.UseVisualStyleBackColor   = true;
            this.btnExpandCollapse.Click                     += new EventHandler(this.btnPanel1Down_Click);
            // lblText
            this.lblText.AutoSize = true;
            this.lblText.Dock     = DockStyle.Fill;
            this.lblText.Font     = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.lblText.Location = new Point(12, 0);
            this.lblText.Name     = "lblText";
            this.lblText.Size     = new Size(42, 18);
            this.lblText.TabIndex = 3;
            this.lblText.Text     = "Panel1";
            this.lblText.Click    += new EventHandler(toolStripLabel1_Click);
            // AccordionHeader
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode       = AutoScaleMode.Font;
            this.AutoSize            = true;
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.btnExpandCollapse);
            this.MaximumSize = new Size(10000, 22);
            this.Name        = "AccordionHeader";
            this.Size        = new Size(240, 20);
            this.Click       += new EventHandler(this.toolStripLabel1_Click);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private FlatStyleButton btnExpandCollapse;
        private Label lblText;
    }
}
