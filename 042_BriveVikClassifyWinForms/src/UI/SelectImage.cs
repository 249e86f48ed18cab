using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Logging;

using BriveVik.Classify.WinForms.Properties;

namespace BriveVik.Classify.WinForms.UI
{
    /// <summary>
    /// A user control with no child controls and no behaviour of its own; only its designer size
    /// and font scaling are set.
    /// </summary>
    public class SelectImage : UserControl
    {
        public SelectImage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Bereinigung aller verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on explicit disposal, never from the finalizer
            // path.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SelectImage";
            this.Size = new System.Drawing.Size(554, 434);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
