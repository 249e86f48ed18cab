using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    partial class TabbedEditCtrl
    {
       

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private RadioTabContainer radioTabContainer1;
        private LocalizedText localizedTextEinheitlich;
        private LocalizedText localizedTextKlassifiziert;
        private LocalizedText localizedTextKontinuierlich;
        private LocalizedText localizedTextProportional;
        private LocalizedText localizedTextVorgegeben;
        private LocalizedText localizedTextErrUngueltigeAuswahl;

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabbedEditCtrl));
            this.radioTabContainer1 = new BriveVik.Common.Controls.Containers.RadioTabContainer();
            this.localizedTextEinheitlich = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextKlassifiziert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextKontinuierlich = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextProportional = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextVorgegeben = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextErrUngueltigeAuswahl = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.SuspendLayout();
            // 
            // radioTabContainer1
            // 
            resources.ApplyResources(this.radioTabContainer1, "radioTabContainer1");
            this.radioTabContainer1.Name = "radioTabContainer1";
            this.radioTabContainer1.ToolStripRenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.radioTabContainer1.CurrentPageChanged += new BriveVik.Common.Controls.Containers.RadioTabContainer.CurrentPageChangedEventHandler(this.radioTabContainer1_CurrentPageChanged);
            this.radioTabContainer1.CurrentPageChanging += new BriveVik.Common.Controls.Containers.RadioTabContainer.CurrentPageChangedEventHandler(this.radioTabContainer1_CurrentPageChanging);
            // 
            // localizedTextEinheitlich
            // 
            resources.ApplyResources(this.localizedTextEinheitlich, "localizedTextEinheitlich");
            // 
            // localizedTextKlassifiziert
            // 
            resources.ApplyResources(this.localizedTextKlassifiziert, "localizedTextKlassifiziert");
            // 
            // localizedTextKontinuierlich
            // 
            resources.ApplyResources(this.localizedTextKontinuierlich, "localizedTextKontinuierlich");
            // 
            // localizedTextProportional
            // 
            resources.ApplyResources(this.localizedTextProportional, "localizedTextProportional");
            // 
            // localizedTextVorgegeben
            // 
            resources.ApplyResources(this.localizedTextVorgegeben, "localizedTextVorgegeben");
            // 
            // localizedTextErrUngueltigeAuswahl
            // 
            resources.ApplyResources(this.localizedTextErrUngueltigeAuswahl, "localizedTextErrUngueltigeAuswahl");
            // 
            // TabbedEditCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.radioTabContainer1);
            this.Name = "TabbedEditCtrl";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
