/*
 * Wizard dialog with a single page that shows a map change log. The given dictionary goes straight
 * to the page's Content, and the cancel button is hidden, so the user only closes the log.
 */
namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Easymap.Controls.Properties;

    public class MapChangeProtokollDlg : WizardDialog
    {
        private MapChangeProtokoll mcp = new MapChangeProtokoll();

        public MapChangeProtokollDlg(Dictionary<object, string> content)
        {
            this.WizardMode = WizardModes.WizardMode;
            this.StartPosition = FormStartPosition.CenterParent;
            this.mcp.Content = content;
            this.Pages.Add(mcp);
            this.ConstantHeader = true;
            // The window title repeats the header caption.
            this.Caption = Resources.MapChangeLog;
            this.Text = this.Caption;
            this.Description = Resources.DescMapChangeLog;
            this.CaptionImage = Resources.Kartengrundlage_wechseln;
            // The cast guards against a CancelButton that is not a Button.
            if(this.CancelButton is Button)
                (this.CancelButton as Button).Visible = false;
        }
    }
}
