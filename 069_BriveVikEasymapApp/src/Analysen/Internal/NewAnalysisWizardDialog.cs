using System;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages.AutomaticInitialization;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.App.Analysen.Internal
{
    #region Wizarddialog
    /// <summary>
    /// Der Wizarddialog von easymap.
    /// </summary>
    /// <remarks>Die Klasse ist nur noch nötig, weil die AefFileEditor-Klasse wegen der Aufteilung in 2 Listen ein Sonderverhalten zeigt 
    /// welches man nicht so mit dem "<see cref="LTComponentPageEditor"/>-Klasse abhandeln kan.</remarks>
    internal class NewAnalysisWizardDialog : BriveVik.Common.Controls.Wizard.WizardDialog
    {
        public NewAnalysisWizardDialog()
        {
            ActivePageChanged += new EventHandler(NewAnalysisWizardDialog_ActivePageChanged);
        }

        void NewAnalysisWizardDialog_ActivePageChanged(object sender, EventArgs e)
        {
            int seite = Pages.IndexOf(ActivePage);
            // Steps are shown starting at one: the first page reads "Step 1".
            Text = Analysen_Resources.NeueAnalyseSchritt /*Neue Analyse - Schritt*/ + (seite + 1).ToString();
        }
    }
    #endregion
}
