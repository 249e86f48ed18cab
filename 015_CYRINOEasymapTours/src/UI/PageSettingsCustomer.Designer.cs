namespace CYRINO.Easymap.Tours.UI
{
    partial class PageSettingsCustomer
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                if (_Binders != null)
                {
                    foreach (var binder in _Binders)
                    {
                        binder.Dispose();
                    }
                    _Binders.Clear();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettingsCustomer));
            this.errorProvider = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.edtRhythm = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label5 = new System.Windows.Forms.Label();
            this.edtVisitsPerWeek = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label10 = new System.Windows.Forms.Label();
            this.edtServiceTime = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.panelScore = new System.Windows.Forms.Panel();
            this.edtScore = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label11 = new System.Windows.Forms.Label();
            this.tableSettings = new System.Windows.Forms.TableLayoutPanel();
            this.panelCustomer = new System.Windows.Forms.Panel();
            this.tblOpeningHours = new System.Windows.Forms.TableLayoutPanel();
            this.lblCustomerFrom1 = new System.Windows.Forms.Label();
            this.lblCustomerTo1 = new System.Windows.Forms.Label();
            this.lblCustomerFrom2 = new System.Windows.Forms.Label();
            this.lblCustomerTo2 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.edtOpenMonday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenTuesday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenWednesday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenThursday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenFriday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSaturday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSunday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenMondayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenTuesdayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenWednesdayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenThursdayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenFridayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSaturdayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSundayFrom1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenMondayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenTuesdayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenWednesdayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenThursdayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenFridayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSaturdayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSundayTo1 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenMondayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenTuesdayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenWednesdayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenThursdayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenFridayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSaturdayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSundayFrom2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenMondayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenTuesdayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenWednesdayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenThursdayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenFridayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSaturdayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtOpenSundayTo2 = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label1 = new System.Windows.Forms.Label();
            this.panelUseOpeningHours = new System.Windows.Forms.Panel();
            this.cmbUseOpeningHours = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.horizontalRuleOpeningHours = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panelLastVisit = new System.Windows.Forms.Panel();
            this.edtLastVisit = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label25 = new System.Windows.Forms.Label();
            this.rlOptions = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panelMaximumNumberOfVisitPatternDeviations = new System.Windows.Forms.Panel();
            this.edtMaximumNumberOfVisitPatternDeviations = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label26 = new System.Windows.Forms.Label();
            this.panelFlexibleChoiceOfVisitPatterns = new System.Windows.Forms.Panel();
            this.edtFlexibleChoiceOfVisitPatterns = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label8 = new System.Windows.Forms.Label();
            this.rlWeekdays = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panelServiceTime = new System.Windows.Forms.Panel();
            this.panelVisitsPerWeek = new System.Windows.Forms.Panel();
            this.rlVisits = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelScore.SuspendLayout();
            this.tableSettings.SuspendLayout();
            this.panelCustomer.SuspendLayout();
            this.tblOpeningHours.SuspendLayout();
            this.panelUseOpeningHours.SuspendLayout();
            this.panelLastVisit.SuspendLayout();
            this.panelMaximumNumberOfVisitPatternDeviations.SuspendLayout();
            this.panelFlexibleChoiceOfVisitPatterns.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panelServiceTime.SuspendLayout();
            this.panelVisitsPerWeek.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.XamlImageDefinition = resources.GetString("errorProvider.XamlImageDefinition");
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // edtRhythm
            // 
            resources.ApplyResources(this.edtRhythm, "edtRhythm");
            this.edtRhythm.ErrorProvider = this.errorProvider;
            this.edtRhythm.Name = "edtRhythm";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // edtVisitsPerWeek
            // 
            resources.ApplyResources(this.edtVisitsPerWeek, "edtVisitsPerWeek");
            this.edtVisitsPerWeek.ErrorProvider = this.errorProvider;
            this.edtVisitsPerWeek.Name = "edtVisitsPerWeek";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // edtServiceTime
            // 
            resources.ApplyResources(this.edtServiceTime, "edtServiceTime");
            this.edtServiceTime.ErrorProvider = this.errorProvider;
            this.edtServiceTime.Name = "edtServiceTime";
            // 
            // panelScore
            // 
            this.panelScore.Controls.Add(this.edtScore);
            this.panelScore.Controls.Add(this.label11);
            resources.ApplyResources(this.panelScore, "panelScore");
            this.panelScore.Name = "panelScore";
            // 
            // edtScore
            // 
            resources.ApplyResources(this.edtScore, "edtScore");
            this.edtScore.ErrorProvider = this.errorProvider;
            this.edtScore.Name = "edtScore";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tableSettings
            // 
            resources.ApplyResources(this.tableSettings, "tableSettings");
            this.tableSettings.Controls.Add(this.panelCustomer, 0, 0);
            this.tableSettings.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableSettings.Name = "tableSettings";
            // 
            // panelCustomer
            // 
            resources.ApplyResources(this.panelCustomer, "panelCustomer");
            this.panelCustomer.Controls.Add(this.tblOpeningHours);
            this.panelCustomer.Controls.Add(this.panelUseOpeningHours);
            this.panelCustomer.Controls.Add(this.horizontalRuleOpeningHours);
            this.panelCustomer.Controls.Add(this.panelScore);
            this.panelCustomer.Controls.Add(this.panelLastVisit);
            this.panelCustomer.Controls.Add(this.rlOptions);
            this.panelCustomer.Controls.Add(this.panelMaximumNumberOfVisitPatternDeviations);
            this.panelCustomer.Controls.Add(this.panelFlexibleChoiceOfVisitPatterns);
            this.panelCustomer.Controls.Add(this.rlWeekdays);
            this.panelCustomer.Controls.Add(this.panel6);
            this.panelCustomer.Controls.Add(this.panelServiceTime);
            this.panelCustomer.Controls.Add(this.panelVisitsPerWeek);
            this.panelCustomer.Controls.Add(this.rlVisits);
            this.panelCustomer.Name = "panelCustomer";
            // 
            // tblOpeningHours
            // 
            resources.ApplyResources(this.tblOpeningHours, "tblOpeningHours");
            this.tblOpeningHours.Controls.Add(this.lblCustomerFrom1, 3, 0);
            this.tblOpeningHours.Controls.Add(this.lblCustomerTo1, 5, 0);
            this.tblOpeningHours.Controls.Add(this.lblCustomerFrom2, 7, 0);
            this.tblOpeningHours.Controls.Add(this.lblCustomerTo2, 9, 0);
            this.tblOpeningHours.Controls.Add(this.label29, 0, 1);
            this.tblOpeningHours.Controls.Add(this.label30, 0, 2);
            this.tblOpeningHours.Controls.Add(this.label31, 0, 3);
            this.tblOpeningHours.Controls.Add(this.label32, 0, 4);
            this.tblOpeningHours.Controls.Add(this.label33, 0, 5);
            this.tblOpeningHours.Controls.Add(this.label34, 0, 6);
            this.tblOpeningHours.Controls.Add(this.label35, 0, 7);
            this.tblOpeningHours.Controls.Add(this.edtOpenMonday, 1, 1);
            this.tblOpeningHours.Controls.Add(this.edtOpenTuesday, 1, 2);
            this.tblOpeningHours.Controls.Add(this.edtOpenWednesday, 1, 3);
            this.tblOpeningHours.Controls.Add(this.edtOpenThursday, 1, 4);
            this.tblOpeningHours.Controls.Add(this.edtOpenFriday, 1, 5);
            this.tblOpeningHours.Controls.Add(this.edtOpenSaturday, 1, 6);
            this.tblOpeningHours.Controls.Add(this.edtOpenSunday, 1, 7);
            this.tblOpeningHours.Controls.Add(this.edtOpenMondayFrom1, 3, 1);
            this.tblOpeningHours.Controls.Add(this.edtOpenTuesdayFrom1, 3, 2);
            this.tblOpeningHours.Controls.Add(this.edtOpenWednesdayFrom1, 3, 3);
            this.tblOpeningHours.Controls.Add(this.edtOpenThursdayFrom1, 3, 4);
            this.tblOpeningHours.Controls.Add(this.edtOpenFridayFrom1, 3, 5);
            this.tblOpeningHours.Controls.Add(this.edtOpenSaturdayFrom1, 3, 6);
            this.tblOpeningHours.Controls.Add(this.edtOpenSundayFrom1, 3, 7);
            this.tblOpeningHours.Controls.Add(this.edtOpenMondayTo1, 5, 1);
            this.tblOpeningHours.Controls.Add(this.edtOpenTuesdayTo1, 5, 2);
            this.tblOpeningHours.Controls.Add(this.edtOpenWednesdayTo1, 5, 3);
            this.tblOpeningHours.Controls.Add(this.edtOpenThursdayTo1, 5, 4);
            this.tblOpeningHours.Controls.Add(this.edtOpenFridayTo1, 5, 5);
            this.tblOpeningHours.Controls.Add(this.edtOpenSaturdayTo1, 5, 6);
            this.tblOpeningHours.Controls.Add(this.edtOpenSundayTo1, 5, 7);
            this.tblOpeningHours.Controls.Add(this.edtOpenMondayFrom2, 7, 1);
            this.tblOpeningHours.Controls.Add(this.edtOpenTuesdayFrom2, 7, 2);
            this.tblOpeningHours.Controls.Add(this.edtOpenWednesdayFrom2, 7, 3);
            this.tblOpeningHours.Controls.Add(this.edtOpenThursdayFrom2, 7, 4);
            this.tblOpeningHours.Controls.Add(this.edtOpenFridayFrom2, 7, 5);
            this.tblOpeningHours.Controls.Add(this.edtOpenSaturdayFrom2, 7, 6);
            this.tblOpeningHours.Controls.Add(this.edtOpenSundayFrom2, 7, 7);
            this.tblOpeningHours.Controls.Add(this.edtOpenMondayTo2, 9, 1);
            this.tblOpeningHours.Controls.Add(this.edtOpenTuesdayTo2, 9, 2);
            this.tblOpeningHours.Controls.Add(this.edtOpenWednesdayTo2, 9, 3);
            this.tblOpeningHours.Controls.Add(this.edtOpenThursdayTo2, 9, 4);
            this.tblOpeningHours.Controls.Add(this.edtOpenFridayTo2, 9, 5);
            this.tblOpeningHours.Controls.Add(this.edtOpenSaturdayTo2, 9, 6);
            this.tblOpeningHours.Controls.Add(this.edtOpenSundayTo2, 9, 7);
            this.tblOpeningHours.Controls.Add(this.label1, 1, 0);
            this.tblOpeningHours.Name = "tblOpeningHours";
            // 
            // lblCustomerFrom1
            // 
            resources.ApplyResources(this.lblCustomerFrom1, "lblCustomerFrom1");
            this.lblCustomerFrom1.Name = "lblCustomerFrom1";
            // 
            // lblCustomerTo1
            // 
            resources.ApplyResources(this.lblCustomerTo1, "lblCustomerTo1");
            this.lblCustomerTo1.Name = "lblCustomerTo1";
            // 
            // lblCustomerFrom2
            // 
            resources.ApplyResources(this.lblCustomerFrom2, "lblCustomerFrom2");
            this.lblCustomerFrom2.Name = "lblCustomerFrom2";
            // 
            // lblCustomerTo2
            // 
            resources.ApplyResources(this.lblCustomerTo2, "lblCustomerTo2");
            this.lblCustomerTo2.Name = "lblCustomerTo2";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // label33
            // 
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // 
            // edtOpenMonday
            // 
            resources.ApplyResources(this.edtOpenMonday, "edtOpenMonday");
            this.edtOpenMonday.ErrorProvider = this.errorProvider;
            this.edtOpenMonday.Name = "edtOpenMonday";
            // 
            // edtOpenTuesday
            // 
            resources.ApplyResources(this.edtOpenTuesday, "edtOpenTuesday");
            this.edtOpenTuesday.ErrorProvider = this.errorProvider;
            this.edtOpenTuesday.Name = "edtOpenTuesday";
            // 
            // edtOpenWednesday
            // 
            resources.ApplyResources(this.edtOpenWednesday, "edtOpenWednesday");
            this.edtOpenWednesday.ErrorProvider = this.errorProvider;
            this.edtOpenWednesday.Name = "edtOpenWednesday";
            // 
            // edtOpenThursday
            // 
            resources.ApplyResources(this.edtOpenThursday, "edtOpenThursday");
            this.edtOpenThursday.ErrorProvider = this.errorProvider;
            this.edtOpenThursday.Name = "edtOpenThursday";
            // 
            // edtOpenFriday
            // 
            resources.ApplyResources(this.edtOpenFriday, "edtOpenFriday");
            this.edtOpenFriday.ErrorProvider = this.errorProvider;
            this.edtOpenFriday.Name = "edtOpenFriday";
            // 
            // edtOpenSaturday
            // 
            resources.ApplyResources(this.edtOpenSaturday, "edtOpenSaturday");
            this.edtOpenSaturday.ErrorProvider = this.errorProvider;
            this.edtOpenSaturday.Name = "edtOpenSaturday";
            // 
            // edtOpenSunday
            // 
            resources.ApplyResources(this.edtOpenSunday, "edtOpenSunday");
            this.edtOpenSunday.ErrorProvider = this.errorProvider;
            this.edtOpenSunday.Name = "edtOpenSunday";
            // 
            // edtOpenMondayFrom1
            // 
            resources.ApplyResources(this.edtOpenMondayFrom1, "edtOpenMondayFrom1");
            this.edtOpenMondayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenMondayFrom1.Name = "edtOpenMondayFrom1";
            // 
            // edtOpenTuesdayFrom1
            // 
            resources.ApplyResources(this.edtOpenTuesdayFrom1, "edtOpenTuesdayFrom1");
            this.edtOpenTuesdayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenTuesdayFrom1.Name = "edtOpenTuesdayFrom1";
            // 
            // edtOpenWednesdayFrom1
            // 
            resources.ApplyResources(this.edtOpenWednesdayFrom1, "edtOpenWednesdayFrom1");
            this.edtOpenWednesdayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenWednesdayFrom1.Name = "edtOpenWednesdayFrom1";
            // 
            // edtOpenThursdayFrom1
            // 
            resources.ApplyResources(this.edtOpenThursdayFrom1, "edtOpenThursdayFrom1");
            this.edtOpenThursdayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenThursdayFrom1.Name = "edtOpenThursdayFrom1";
            // 
            // edtOpenFridayFrom1
            // 
            resources.ApplyResources(this.edtOpenFridayFrom1, "edtOpenFridayFrom1");
            this.edtOpenFridayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenFridayFrom1.Name = "edtOpenFridayFrom1";
            // 
            // edtOpenSaturdayFrom1
            // 
            resources.ApplyResources(this.edtOpenSaturdayFrom1, "edtOpenSaturdayFrom1");
            this.edtOpenSaturdayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenSaturdayFrom1.Name = "edtOpenSaturdayFrom1";
            // 
            // edtOpenSundayFrom1
            // 
            resources.ApplyResources(this.edtOpenSundayFrom1, "edtOpenSundayFrom1");
            this.edtOpenSundayFrom1.ErrorProvider = this.errorProvider;
            this.edtOpenSundayFrom1.Name = "edtOpenSundayFrom1";
            // 
            // edtOpenMondayTo1
            // 
            resources.ApplyResources(this.edtOpenMondayTo1, "edtOpenMondayTo1");
            this.edtOpenMondayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenMondayTo1.Name = "edtOpenMondayTo1";
            // 
            // edtOpenTuesdayTo1
            // 
            resources.ApplyResources(this.edtOpenTuesdayTo1, "edtOpenTuesdayTo1");
            this.edtOpenTuesdayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenTuesdayTo1.Name = "edtOpenTuesdayTo1";
            // 
            // edtOpenWednesdayTo1
            // 
            resources.ApplyResources(this.edtOpenWednesdayTo1, "edtOpenWednesdayTo1");
            this.edtOpenWednesdayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenWednesdayTo1.Name = "edtOpenWednesdayTo1";
            // 
            // edtOpenThursdayTo1
            // 
            resources.ApplyResources(this.edtOpenThursdayTo1, "edtOpenThursdayTo1");
            this.edtOpenThursdayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenThursdayTo1.Name = "edtOpenThursdayTo1";
            // 
            // edtOpenFridayTo1
            // 
            resources.ApplyResources(this.edtOpenFridayTo1, "edtOpenFridayTo1");
            this.edtOpenFridayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenFridayTo1.Name = "edtOpenFridayTo1";
            // 
            // edtOpenSaturdayTo1
            // 
            resources.ApplyResources(this.edtOpenSaturdayTo1, "edtOpenSaturdayTo1");
            this.edtOpenSaturdayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenSaturdayTo1.Name = "edtOpenSaturdayTo1";
            // 
            // edtOpenSundayTo1
            // 
            resources.ApplyResources(this.edtOpenSundayTo1, "edtOpenSundayTo1");
            this.edtOpenSundayTo1.ErrorProvider = this.errorProvider;
            this.edtOpenSundayTo1.Name = "edtOpenSundayTo1";
            // 
            // edtOpenMondayFrom2
            // 
            resources.ApplyResources(this.edtOpenMondayFrom2, "edtOpenMondayFrom2");
            this.edtOpenMondayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenMondayFrom2.Name = "edtOpenMondayFrom2";
            // 
            // edtOpenTuesdayFrom2
            // 
            resources.ApplyResources(this.edtOpenTuesdayFrom2, "edtOpenTuesdayFrom2");
            this.edtOpenTuesdayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenTuesdayFrom2.Name = "edtOpenTuesdayFrom2";
            // 
            // edtOpenWednesdayFrom2
            // 
            resources.ApplyResources(this.edtOpenWednesdayFrom2, "edtOpenWednesdayFrom2");
            this.edtOpenWednesdayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenWednesdayFrom2.Name = "edtOpenWednesdayFrom2";
            // 
            // edtOpenThursdayFrom2
            // 
            resources.ApplyResources(this.edtOpenThursdayFrom2, "edtOpenThursdayFrom2");
            this.edtOpenThursdayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenThursdayFrom2.Name = "edtOpenThursdayFrom2";
            // 
            // edtOpenFridayFrom2
            // 
            resources.ApplyResources(this.edtOpenFridayFrom2, "edtOpenFridayFrom2");
            this.edtOpenFridayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenFridayFrom2.Name = "edtOpenFridayFrom2";
            // 
            // edtOpenSaturdayFrom2
            // 
            resources.ApplyResources(this.edtOpenSaturdayFrom2, "edtOpenSaturdayFrom2");
            this.edtOpenSaturdayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenSaturdayFrom2.Name = "edtOpenSaturdayFrom2";
            // 
            // edtOpenSundayFrom2
            // 
            resources.ApplyResources(this.edtOpenSundayFrom2, "edtOpenSundayFrom2");
            this.edtOpenSundayFrom2.ErrorProvider = this.errorProvider;
            this.edtOpenSundayFrom2.Name = "edtOpenSundayFrom2";
            // 
            // edtOpenMondayTo2
            // 
            resources.ApplyResources(this.edtOpenMondayTo2, "edtOpenMondayTo2");
            this.edtOpenMondayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenMondayTo2.Name = "edtOpenMondayTo2";
            // 
            // edtOpenTuesdayTo2
            // 
            resources.ApplyResources(this.edtOpenTuesdayTo2, "edtOpenTuesdayTo2");
            this.edtOpenTuesdayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenTuesdayTo2.Name = "edtOpenTuesdayTo2";
            // 
            // edtOpenWednesdayTo2
            // 
            resources.ApplyResources(this.edtOpenWednesdayTo2, "edtOpenWednesdayTo2");
            this.edtOpenWednesdayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenWednesdayTo2.Name = "edtOpenWednesdayTo2";
            // 
            // edtOpenThursdayTo2
            // 
            resources.ApplyResources(this.edtOpenThursdayTo2, "edtOpenThursdayTo2");
            this.edtOpenThursdayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenThursdayTo2.Name = "edtOpenThursdayTo2";
            // 
            // edtOpenFridayTo2
            // 
            resources.ApplyResources(this.edtOpenFridayTo2, "edtOpenFridayTo2");
            this.edtOpenFridayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenFridayTo2.Name = "edtOpenFridayTo2";
            // 
            // edtOpenSaturdayTo2
            // 
            resources.ApplyResources(this.edtOpenSaturdayTo2, "edtOpenSaturdayTo2");
            this.edtOpenSaturdayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenSaturdayTo2.Name = "edtOpenSaturdayTo2";
            // 
            // edtOpenSundayTo2
            // 
            resources.ApplyResources(this.edtOpenSundayTo2, "edtOpenSundayTo2");
            this.edtOpenSundayTo2.ErrorProvider = this.errorProvider;
            this.edtOpenSundayTo2.Name = "edtOpenSundayTo2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panelUseOpeningHours
            // 
            this.panelUseOpeningHours.Controls.Add(this.cmbUseOpeningHours);
            this.panelUseOpeningHours.Controls.Add(this.label15);
            resources.ApplyResources(this.panelUseOpeningHours, "panelUseOpeningHours");
            this.panelUseOpeningHours.Name = "panelUseOpeningHours";
            // 
            // cmbUseOpeningHours
            // 
            resources.ApplyResources(this.cmbUseOpeningHours, "cmbUseOpeningHours");
            this.cmbUseOpeningHours.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUseOpeningHours.FormattingEnabled = true;
            this.cmbUseOpeningHours.Items.AddRange(new object[] {
            resources.GetString("cmbUseOpeningHours.Items"),
            resources.GetString("cmbUseOpeningHours.Items1")});
            this.cmbUseOpeningHours.Name = "cmbUseOpeningHours";
            this.cmbUseOpeningHours.SelectedIndexChanged += new System.EventHandler(this.cmbUseOpeningHours_SelectedIndexChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // horizontalRuleOpeningHours
            // 
            resources.ApplyResources(this.horizontalRuleOpeningHours, "horizontalRuleOpeningHours");
            this.horizontalRuleOpeningHours.Name = "horizontalRuleOpeningHours";
            // 
            // panelLastVisit
            // 
            this.panelLastVisit.Controls.Add(this.edtLastVisit);
            this.panelLastVisit.Controls.Add(this.label25);
            resources.ApplyResources(this.panelLastVisit, "panelLastVisit");
            this.panelLastVisit.Name = "panelLastVisit";
            // 
            // edtLastVisit
            // 
            resources.ApplyResources(this.edtLastVisit, "edtLastVisit");
            this.edtLastVisit.ErrorProvider = this.errorProvider;
            this.edtLastVisit.Name = "edtLastVisit";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // rlOptions
            // 
            resources.ApplyResources(this.rlOptions, "rlOptions");
            this.rlOptions.Name = "rlOptions";
            // 
            // panelMaximumNumberOfVisitPatternDeviations
            // 
            this.panelMaximumNumberOfVisitPatternDeviations.Controls.Add(this.edtMaximumNumberOfVisitPatternDeviations);
            this.panelMaximumNumberOfVisitPatternDeviations.Controls.Add(this.label26);
            resources.ApplyResources(this.panelMaximumNumberOfVisitPatternDeviations, "panelMaximumNumberOfVisitPatternDeviations");
            this.panelMaximumNumberOfVisitPatternDeviations.Name = "panelMaximumNumberOfVisitPatternDeviations";
            // 
            // edtMaximumNumberOfVisitPatternDeviations
            // 
            resources.ApplyResources(this.edtMaximumNumberOfVisitPatternDeviations, "edtMaximumNumberOfVisitPatternDeviations");
            this.edtMaximumNumberOfVisitPatternDeviations.ErrorProvider = this.errorProvider;
            this.edtMaximumNumberOfVisitPatternDeviations.Name = "edtMaximumNumberOfVisitPatternDeviations";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // panelFlexibleChoiceOfVisitPatterns
            // 
            this.panelFlexibleChoiceOfVisitPatterns.Controls.Add(this.edtFlexibleChoiceOfVisitPatterns);
            this.panelFlexibleChoiceOfVisitPatterns.Controls.Add(this.label8);
            resources.ApplyResources(this.panelFlexibleChoiceOfVisitPatterns, "panelFlexibleChoiceOfVisitPatterns");
            this.panelFlexibleChoiceOfVisitPatterns.Name = "panelFlexibleChoiceOfVisitPatterns";
            // 
            // edtFlexibleChoiceOfVisitPatterns
            // 
            resources.ApplyResources(this.edtFlexibleChoiceOfVisitPatterns, "edtFlexibleChoiceOfVisitPatterns");
            this.edtFlexibleChoiceOfVisitPatterns.ErrorProvider = this.errorProvider;
            this.edtFlexibleChoiceOfVisitPatterns.Name = "edtFlexibleChoiceOfVisitPatterns";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // rlWeekdays
            // 
            resources.ApplyResources(this.rlWeekdays, "rlWeekdays");
            this.rlWeekdays.Name = "rlWeekdays";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.edtRhythm);
            this.panel6.Controls.Add(this.label4);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // panelServiceTime
            // 
            this.panelServiceTime.Controls.Add(this.edtServiceTime);
            this.panelServiceTime.Controls.Add(this.label10);
            resources.ApplyResources(this.panelServiceTime, "panelServiceTime");
            this.panelServiceTime.Name = "panelServiceTime";
            // 
            // panelVisitsPerWeek
            // 
            this.panelVisitsPerWeek.Controls.Add(this.edtVisitsPerWeek);
            this.panelVisitsPerWeek.Controls.Add(this.label5);
            resources.ApplyResources(this.panelVisitsPerWeek, "panelVisitsPerWeek");
            this.panelVisitsPerWeek.Name = "panelVisitsPerWeek";
            // 
            // rlVisits
            // 
            resources.ApplyResources(this.rlVisits, "rlVisits");
            this.rlVisits.Name = "rlVisits";
            // 
            // PageSettingsCustomer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableSettings);
            this.Name = "PageSettingsCustomer";
            this.PageActivating += new System.EventHandler(this.PageSettings_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSettings_FinishPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageSettings_FinishPressed);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelScore.ResumeLayout(false);
            this.panelScore.PerformLayout();
            this.tableSettings.ResumeLayout(false);
            this.panelCustomer.ResumeLayout(false);
            this.panelCustomer.PerformLayout();
            this.tblOpeningHours.ResumeLayout(false);
            this.tblOpeningHours.PerformLayout();
            this.panelUseOpeningHours.ResumeLayout(false);
            this.panelUseOpeningHours.PerformLayout();
            this.panelLastVisit.ResumeLayout(false);
            this.panelLastVisit.PerformLayout();
            this.panelMaximumNumberOfVisitPatternDeviations.ResumeLayout(false);
            this.panelMaximumNumberOfVisitPatternDeviations.PerformLayout();
            this.panelFlexibleChoiceOfVisitPatterns.ResumeLayout(false);
            this.panelFlexibleChoiceOfVisitPatterns.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panelServiceTime.ResumeLayout(false);
            this.panelServiceTime.PerformLayout();
            this.panelVisitsPerWeek.ResumeLayout(false);
            this.panelVisitsPerWeek.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider;
        private System.Windows.Forms.Panel panelScore;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtServiceTime;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtRhythm;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtVisitsPerWeek;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtScore;
        private System.Windows.Forms.TableLayoutPanel tableSettings;
        private System.Windows.Forms.Panel panelVisitsPerWeek;
        private System.Windows.Forms.Panel panelServiceTime;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panelCustomer;
        private System.Windows.Forms.TableLayoutPanel tblOpeningHours;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleOpeningHours;
        private System.Windows.Forms.Label lblCustomerFrom1;
        private System.Windows.Forms.Label lblCustomerTo1;
        private System.Windows.Forms.Label lblCustomerFrom2;
        private System.Windows.Forms.Label lblCustomerTo2;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label35;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenMonday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenTuesday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenWednesday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenThursday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenFriday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSaturday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSunday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenMondayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenTuesdayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenWednesdayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenThursdayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenFridayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSaturdayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSundayFrom1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenMondayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenTuesdayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenWednesdayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenThursdayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenFridayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSaturdayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSundayTo1;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenMondayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenTuesdayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenWednesdayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenThursdayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenFridayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSaturdayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSundayFrom2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenMondayTo2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenTuesdayTo2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenWednesdayTo2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenThursdayTo2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenFridayTo2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSaturdayTo2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtOpenSundayTo2;
        private System.Windows.Forms.Panel panelUseOpeningHours;
        private System.Windows.Forms.ComboBox cmbUseOpeningHours;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel panelLastVisit;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtLastVisit;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Panel panelFlexibleChoiceOfVisitPatterns;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtFlexibleChoiceOfVisitPatterns;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panelMaximumNumberOfVisitPatternDeviations;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtMaximumNumberOfVisitPatternDeviations;
        private System.Windows.Forms.Label label26;
        private BriveVik.Common.Controls.Boxes.HorizontalRule rlWeekdays;
        private BriveVik.Common.Controls.Boxes.HorizontalRule rlVisits;
        private System.Windows.Forms.Label label1;
        private BriveVik.Common.Controls.Boxes.HorizontalRule rlOptions;
    }
}
