using System.Windows.Forms;

namespace BriveVik.PTVConnector.mapserver.special.ui
{
    /// <summary>
    /// Page shown instead of the street line style editor when the PTV map server is not
    /// installed.
    /// </summary>
    public class PageMissingPTVMapserver : UserControl
    {
        public PageMissingPTVMapserver()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.Text = "Der PTV-Mapserver ist nicht installiert.";
            Controls.Add(label);
        }
    }
}
