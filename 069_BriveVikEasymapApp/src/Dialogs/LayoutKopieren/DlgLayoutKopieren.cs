/*
 * Modal dialog with three checkboxes choosing which parts of a layout to copy: texts, positions
 * and appearances. Each bool property reads and writes its checkbox directly, and OK and Cancel
 * close the dialog with the matching DialogResult.
 */
using BriveVik.Services;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Dialogs.LayoutKopieren
{
    public partial class DlgLayoutKopieren : Form
    {
        public DlgLayoutKopieren()
        {
            InitializeComponent();
            // Each construction logs a telemetry action named after the class.
            Telemetry.LogAction(nameof(DlgLayoutKopieren));
        }

        public bool UseTexts
        {
            get
            {
                return cbWortlaut.Checked;
            }
            set
            {
                cbWortlaut.Checked = value;
            }
        }

        public bool UsePositions
        {
            get
            {
                return cbPosition.Checked;
            }
            set
            {
                cbPosition.Checked = value;
            }
        }

        public bool UseDarstellung
        {
            get
            {
                return cbDarstellungen.Checked;
            }
            set
            {
                cbDarstellungen.Checked = value;
            }
        }
    }
}
