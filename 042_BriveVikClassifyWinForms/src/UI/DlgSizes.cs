/*
 * A dialog for entering the smallest and largest symbol size as text. Each box's text is converted
 * through a TypeConverter, which defaults to a centimetre size converter, into doubles read by
 * SizeVon and SizeBis. ValChanged runs on every edit of either box and enables OK only while both
 * texts convert. ShowKlassenlosTexts replaces both labels with the two localized texts.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Classify.WinForms.UI
{
    /// <summary>
    /// Dialog für das Einstellen der Sizes der anzuzeigenden Symbole
    /// </summary>
    public class DlgSizes : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button OKRestoreVerteilung;
        private System.Windows.Forms.Button Abbrechen;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Label labelMinClass;
        private System.Windows.Forms.TextBox textBoxMin;
        private System.Windows.Forms.Label labelMaxClass;
        private System.Windows.Forms.TextBox textBoxMax;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextKleinstesSymbol;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextGroesstesSymbol;

        /// <summary>
        /// The converter used for both directions of SizeVon and SizeBis. Assigning it triggers a
        /// repaint.
        /// </summary>
        public TypeConverter Converter
        {
            get { return m_tcSizes; }

            set
            {
                m_tcSizes = value;
                this.Refresh();
            }
        }

        private TypeConverter m_tcSizes = new BriveVik.Common.TypeConverter.SizeFloatConverterCm();

        public DlgSizes()
        {
            InitializeComponent();
            Icon = BriveVik.Common.AppHelper.ApplicationIcon.Icon;
          }

        private void Abbrechen_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void OKRestoreVerteilung_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        public void ShowKlassenlosTexts()
        {
            labelMinClass.Text = (string)localizedTextKleinstesSymbol;
            labelMaxClass.Text = (string)localizedTextGroesstesSymbol;
        }

        /// <summary>
        /// Reading this throws whenever the converter cannot parse textBoxMin's text. ValChanged
        /// relies on that exception to detect invalid input.
        /// </summary>
        public double SizeVon
        {
            get { return Convert.ToDouble(m_tcSizes.ConvertFrom(textBoxMin.Text)); }

            set
            {
                // Setting the value writes the converter's string form into the box. That raises
                // TextChanged, so ValChanged re-evaluates the OK button.
                this.textBoxMin.Text = (string)m_tcSizes.ConvertTo(value, typeof(string));
            }
        }

        public double SizeBis
        {
            get { return Convert.ToDouble(m_tcSizes.ConvertFrom(textBoxMax.Text)); }

            set
            {
                this.textBoxMax.Text = (string)m_tcSizes.ConvertTo(value, typeof(string));
            }
        }
        private void ValChanged(object sender, EventArgs e)
        {
            // Both sizes are read only for the exceptions they may throw. Any failure, from either
            // box or the double conversion, disables OK, and success re-enables it.
            bool bOK = true;
            try
            {
                double dummy = this.SizeVon;
                dummy = this.SizeBis;                
            }
            catch
            {
                bOK = false;
            }

            this.OKRestoreVerteilung.Enabled = bOK;
        }
        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgSizes));
            this.OKRestoreVerteilung = new System.Windows.Forms.Button();
            this.Abbrechen = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.labelMinClass = new System.Windows.Forms.Label();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.labelMaxClass = new System.Windows.Forms.Label();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.localizedTextKleinstesSymbol = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextGroesstesSymbol = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // OKRestoreVerteilung
            // 
            this.OKRestoreVerteilung.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.OKRestoreVerteilung, "OKRestoreVerteilung");
            this.OKRestoreVerteilung.Name = "OKRestoreVerteilung";
            // 
            // Abbrechen
            // 
            this.Abbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.Abbrechen, "Abbrechen");
            this.Abbrechen.Name = "Abbrechen";
            // 
            // colorDialog1
            // 
            this.colorDialog1.AnyColor = true;
            this.colorDialog1.FullOpen = true;
            // 
            // labelMinClass
            // 
            resources.ApplyResources(this.labelMinClass, "labelMinClass");
            this.labelMinClass.Name = "labelMinClass";
            // 
            // textBoxMin
            // 
            resources.ApplyResources(this.textBoxMin, "textBoxMin");
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.TextChanged += new System.EventHandler(this.ValChanged);
            // 
            // labelMaxClass
            // 
            resources.ApplyResources(this.labelMaxClass, "labelMaxClass");
            this.labelMaxClass.Name = "labelMaxClass";
            // 
            // textBoxMax
            // 
            resources.ApplyResources(this.textBoxMax, "textBoxMax");
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.TextChanged += new System.EventHandler(this.ValChanged);
            // 
            // localizedTextKleinstesSymbol
            // 
            resources.ApplyResources(this.localizedTextKleinstesSymbol, "localizedTextKleinstesSymbol");
            // 
            // localizedTextGroesstesSymbol
            // 
            resources.ApplyResources(this.localizedTextGroesstesSymbol, "localizedTextGroesstesSymbol");
            // 
            // DlgSizes
            // 
            this.AcceptButton = this.OKRestoreVerteilung;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Abbrechen;
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.labelMaxClass);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.labelMinClass);
            this.Controls.Add(this.Abbrechen);
            this.Controls.Add(this.OKRestoreVerteilung);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSizes";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
