using BriveVik.BrinoVik;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI
{
    [System.ComponentModel.ToolboxItem(false)]
    public partial class SelectSymbolForm : System.Windows.Forms.UserControl
    {
        public static bool s_designMode = false;

        ushort m_form = 0;
        System.Drawing.Color m_colorFill = System.Drawing.Color.White;
        System.Drawing.Color m_colorLine = System.Drawing.Color.Black;



        public SelectSymbolForm()
        {
            try
            {
                Init();
            }
            catch (System.TypeLoadException typeException)
            {
                Common.Logging.TraceHelper.TraceError(typeException, true);
                m_form = 0;
            }

            InitializeComponent();
        }

        private void Init()
        {

            m_form = MGeoHardcodedSymbol.GetMinSymbolID();

        }

        public ushort Form
        {
            get
            {
                return m_form;
            }
            set
            {
                m_form = value;
            }
        }

        public System.Drawing.Color ColorFill
        {
            get
            {
                return m_colorFill;
            }
            set
            {
                m_colorFill = value;
            }
        }

        public System.Drawing.Color ColorLine
        {
            get
            {
                return m_colorLine;
            }
            set
            {
                m_colorLine = value;
            }
        }



        void PaintIt(object sender, PaintEventArgs e)
        {
            MGeoHardcodedSymbol.Draw(m_form,
                    Drawing.Winforms.Extensions.FromGDI(e.Graphics),
                    new Drawing.Rectangle(5, 5, panel2.Width - 10, panel2.Height - 10),
                    Drawing.Winforms.Extensions.FromGDI(m_colorFill),
                    Drawing.Winforms.Extensions.FromGDI(m_colorLine));
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                PaintIt(sender, e);
            }
            catch (System.TypeLoadException typeException)
            {
                Common.Logging.TraceHelper.TraceError(typeException, true);
            }
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            if (m_form == MGeoHardcodedSymbol.GetMaxSymbolID())
                m_form = MGeoHardcodedSymbol.GetMinSymbolID();
            else
                m_form++;

            panel2.Refresh();

        }

        private void button2_Click(object sender, System.EventArgs e)
        {

            if (m_form == MGeoHardcodedSymbol.GetMinSymbolID())
                m_form = MGeoHardcodedSymbol.GetMaxSymbolID();
            else
                m_form--;

            panel2.Refresh();

        }

        private void panel1_Resize(object sender, System.EventArgs e)
        {
            int halfHeight = panel1.Bounds.Height / 2;
            buttonUp.Bounds = new System.Drawing.Rectangle(0, 0, panel1.Bounds.Width, halfHeight);
            buttonDown.Bounds = new System.Drawing.Rectangle(0, halfHeight, panel1.Bounds.Width, panel1.Bounds.Height - halfHeight);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSymbolForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.buttonDown);
            this.panel1.Controls.Add(this.buttonUp);
            this.panel1.Name = "panel1";
            this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Click += new System.EventHandler(this.button2_Click);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // SelectSymbolForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "SelectSymbolForm";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Panel panel2;

        #endregion
    }
}
