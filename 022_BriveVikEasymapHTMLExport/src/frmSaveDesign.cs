/*
 * Name prompt for saving a design: DesignCaption reads and writes the text box, and the designer
 * maps Enter to OK and Escape to Cancel.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.HTMLExport
{
    /// <summary>
    /// Summary description for frmSaveDesign.
    /// </summary>
    public partial class frmSaveDesign : System.Windows.Forms.Form
    {
        public frmSaveDesign()
        {
            InitializeComponent();
        }

        public string DesignCaption
        {
            get
            {
                return txtName.Text;
            }
            set
            {
                txtName.Text = value;
            }
        }
    }
}
