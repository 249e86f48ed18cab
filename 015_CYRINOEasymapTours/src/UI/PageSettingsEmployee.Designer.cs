namespace CYRINO.Easymap.Tours.UI
{
    partial class PageSettingsEmployee
    {
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettingsEmployee));
            this.panelCaption = new System.Windows.Forms.Panel();
            this.txtCaption = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.edtNumberOfWeeks = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.errorProvider = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.edtWeeklyWorkingHours = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.lblWeeklyWorkingHours = new System.Windows.Forms.Label();
            this.panelMaximumOvernightStays = new System.Windows.Forms.Panel();
            this.edtMaximumOvernightStaysPerWeek = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label12 = new System.Windows.Forms.Label();
            this.panelBalance = new System.Windows.Forms.Panel();
            this.edtImproveDailyWorkloadBalance = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label9 = new System.Windows.Forms.Label();
            this.dtStartDate = new System.Windows.Forms.DateTimePicker();
            this.panelStart = new System.Windows.Forms.FlowLayoutPanel();
            this.panelStartDate = new System.Windows.Forms.Panel();
            this.panelProfile = new System.Windows.Forms.Panel();
            this.cmbProfile = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tableSettings = new System.Windows.Forms.TableLayoutPanel();
            this.panelEmployee = new System.Windows.Forms.Panel();
            this.panelOvernight = new System.Windows.Forms.Panel();
            this.tblOvernightSettings2 = new System.Windows.Forms.TableLayoutPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.edtMaximumTravelTimeBetweenDays = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.panelOvernightSettings = new System.Windows.Forms.TableLayoutPanel();
            this.edtMinimumTravelTimeToFieldWorkerLocation = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label16 = new System.Windows.Forms.Label();
            this.edtMinimumTimeSavingPerOvernightStay = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label17 = new System.Windows.Forms.Label();
            this.rlOvernight = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panelOptimizeWeeklyWorkloadBalance = new System.Windows.Forms.Panel();
            this.edtCompactVisitDistribution = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label10 = new System.Windows.Forms.Label();
            this.panelBalance2 = new System.Windows.Forms.Panel();
            this.edtDetermineShortestVisitSequence = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label4 = new System.Windows.Forms.Label();
            this.panelWeeklyImbalance = new System.Windows.Forms.TableLayoutPanel();
            this.edtWeeklyImbalance = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtUseWeelyImbalance = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label13 = new System.Windows.Forms.Label();
            this.panelDailyImbalance = new System.Windows.Forms.TableLayoutPanel();
            this.edtDailyImbalance = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtUseDailyImbalance = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label7 = new System.Windows.Forms.Label();
            this.panelVacation = new System.Windows.Forms.Panel();
            this.btnVacation = new System.Windows.Forms.Button();
            this.panelEmployeeWeek = new System.Windows.Forms.TableLayoutPanel();
            this.edtEmployeeSundayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeSunday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeMondayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeMondayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeMondayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeMonday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.lblEmployeeStartTime = new System.Windows.Forms.Label();
            this.lblEmployeeDesired = new System.Windows.Forms.Label();
            this.lblEmployeeMax = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.edtEmployeeSaturday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeFriday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeThursday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeWednesday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeTuesday = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeSundayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeTuesdayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeWednesdayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeThursdayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeFridayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeSaturdayFrom = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeSundayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeTuesdayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeWednesdayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeThursdayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeFridayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeSaturdayDesired = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeTuesdayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeWednesdayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeThursdayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeFridayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.edtEmployeeSaturdayMax = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
            this.label8 = new System.Windows.Forms.Label();
            this.panelWeeklyWorkload = new System.Windows.Forms.Panel();
            this.panelUseDailyWorkload = new System.Windows.Forms.Panel();
            this.cmbUseDailyWorkload = new System.Windows.Forms.ComboBox();
            this.rlWorkingHours = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panelNumberOfWeeks = new System.Windows.Forms.Panel();
            this.rlCommon = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.lnkSaveDefault = new System.Windows.Forms.LinkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelMaximumOvernightStays.SuspendLayout();
            this.panelBalance.SuspendLayout();
            this.panelStart.SuspendLayout();
            this.panelStartDate.SuspendLayout();
            this.panelProfile.SuspendLayout();
            this.tableSettings.SuspendLayout();
            this.panelEmployee.SuspendLayout();
            this.panelOvernight.SuspendLayout();
            this.tblOvernightSettings2.SuspendLayout();
            this.panelOvernightSettings.SuspendLayout();
            this.panelOptimizeWeeklyWorkloadBalance.SuspendLayout();
            this.panelBalance2.SuspendLayout();
            this.panelWeeklyImbalance.SuspendLayout();
            this.panelDailyImbalance.SuspendLayout();
            this.panelVacation.SuspendLayout();
            this.panelEmployeeWeek.SuspendLayout();
            this.panelWeeklyWorkload.SuspendLayout();
            this.panelUseDailyWorkload.SuspendLayout();
            this.panelNumberOfWeeks.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCaption
            // 
            this.panelCaption.Controls.Add(this.txtCaption);
            this.panelCaption.Controls.Add(this.label1);
            resources.ApplyResources(this.panelCaption, "panelCaption");
            this.panelCaption.Name = "panelCaption";
            // 
            // txtCaption
            // 
            resources.ApplyResources(this.txtCaption, "txtCaption");
            this.txtCaption.Name = "txtCaption";
            this.txtCaption.Leave += new System.EventHandler(this.txtCaption_Leave);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // edtNumberOfWeeks
            // 
            resources.ApplyResources(this.edtNumberOfWeeks, "edtNumberOfWeeks");
            this.edtNumberOfWeeks.ErrorProvider = this.errorProvider;
            this.edtNumberOfWeeks.Name = "edtNumberOfWeeks";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.XamlImageDefinition = resources.GetString("errorProvider.XamlImageDefinition");
            // 
            // edtWeeklyWorkingHours
            // 
            resources.ApplyResources(this.edtWeeklyWorkingHours, "edtWeeklyWorkingHours");
            this.edtWeeklyWorkingHours.ErrorProvider = this.errorProvider;
            this.edtWeeklyWorkingHours.Name = "edtWeeklyWorkingHours";
            // 
            // lblWeeklyWorkingHours
            // 
            resources.ApplyResources(this.lblWeeklyWorkingHours, "lblWeeklyWorkingHours");
            this.lblWeeklyWorkingHours.Name = "lblWeeklyWorkingHours";
            // 
            // panelMaximumOvernightStays
            // 
            this.panelMaximumOvernightStays.Controls.Add(this.edtMaximumOvernightStaysPerWeek);
            this.panelMaximumOvernightStays.Controls.Add(this.label12);
            resources.ApplyResources(this.panelMaximumOvernightStays, "panelMaximumOvernightStays");
            this.panelMaximumOvernightStays.Name = "panelMaximumOvernightStays";
            // 
            // edtMaximumOvernightStaysPerWeek
            // 
            resources.ApplyResources(this.edtMaximumOvernightStaysPerWeek, "edtMaximumOvernightStaysPerWeek");
            this.edtMaximumOvernightStaysPerWeek.ErrorProvider = this.errorProvider;
            this.edtMaximumOvernightStaysPerWeek.Name = "edtMaximumOvernightStaysPerWeek";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // panelBalance
            // 
            this.panelBalance.Controls.Add(this.edtImproveDailyWorkloadBalance);
            this.panelBalance.Controls.Add(this.label9);
            resources.ApplyResources(this.panelBalance, "panelBalance");
            this.panelBalance.Name = "panelBalance";
            // 
            // edtImproveDailyWorkloadBalance
            // 
            resources.ApplyResources(this.edtImproveDailyWorkloadBalance, "edtImproveDailyWorkloadBalance");
            this.edtImproveDailyWorkloadBalance.ErrorProvider = this.errorProvider;
            this.edtImproveDailyWorkloadBalance.Name = "edtImproveDailyWorkloadBalance";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // dtStartDate
            // 
            resources.ApplyResources(this.dtStartDate, "dtStartDate");
            this.dtStartDate.Name = "dtStartDate";
            // 
            // panelStart
            // 
            this.panelStart.Controls.Add(this.panelStartDate);
            this.panelStart.Controls.Add(this.panelProfile);
            resources.ApplyResources(this.panelStart, "panelStart");
            this.panelStart.Name = "panelStart";
            // 
            // panelStartDate
            // 
            this.panelStartDate.Controls.Add(this.dtStartDate);
            this.panelStartDate.Controls.Add(this.label2);
            resources.ApplyResources(this.panelStartDate, "panelStartDate");
            this.panelStartDate.Name = "panelStartDate";
            // 
            // panelProfile
            // 
            this.panelProfile.Controls.Add(this.cmbProfile);
            this.panelProfile.Controls.Add(this.label6);
            resources.ApplyResources(this.panelProfile, "panelProfile");
            this.panelProfile.Name = "panelProfile";
            // 
            // cmbProfile
            // 
            resources.ApplyResources(this.cmbProfile, "cmbProfile");
            this.cmbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProfile.FormattingEnabled = true;
            this.cmbProfile.Name = "cmbProfile";
            this.cmbProfile.Leave += new System.EventHandler(this.txtCaption_Leave);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tableSettings
            // 
            resources.ApplyResources(this.tableSettings, "tableSettings");
            this.tableSettings.Controls.Add(this.panelEmployee, 0, 0);
            this.tableSettings.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableSettings.Name = "tableSettings";
            // 
            // panelEmployee
            // 
            resources.ApplyResources(this.panelEmployee, "panelEmployee");
            this.panelEmployee.Controls.Add(this.panelOvernight);
            this.panelEmployee.Controls.Add(this.panelOptimizeWeeklyWorkloadBalance);
            this.panelEmployee.Controls.Add(this.panelBalance);
            this.panelEmployee.Controls.Add(this.panelBalance2);
            this.panelEmployee.Controls.Add(this.panelWeeklyImbalance);
            this.panelEmployee.Controls.Add(this.panelDailyImbalance);
            this.panelEmployee.Controls.Add(this.panelVacation);
            this.panelEmployee.Controls.Add(this.panelEmployeeWeek);
            this.panelEmployee.Controls.Add(this.panelWeeklyWorkload);
            this.panelEmployee.Controls.Add(this.panelUseDailyWorkload);
            this.panelEmployee.Controls.Add(this.rlWorkingHours);
            this.panelEmployee.Controls.Add(this.panelNumberOfWeeks);
            this.panelEmployee.Name = "panelEmployee";
            // 
            // panelOvernight
            // 
            resources.ApplyResources(this.panelOvernight, "panelOvernight");
            this.panelOvernight.Controls.Add(this.tblOvernightSettings2);
            this.panelOvernight.Controls.Add(this.panelOvernightSettings);
            this.panelOvernight.Controls.Add(this.panelMaximumOvernightStays);
            this.panelOvernight.Controls.Add(this.rlOvernight);
            this.panelOvernight.Name = "panelOvernight";
            // 
            // tblOvernightSettings2
            // 
            resources.ApplyResources(this.tblOvernightSettings2, "tblOvernightSettings2");
            this.tblOvernightSettings2.Controls.Add(this.label5, 0, 0);
            this.tblOvernightSettings2.Controls.Add(this.edtMaximumTravelTimeBetweenDays, 0, 1);
            this.tblOvernightSettings2.Name = "tblOvernightSettings2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // edtMaximumTravelTimeBetweenDays
            // 
            resources.ApplyResources(this.edtMaximumTravelTimeBetweenDays, "edtMaximumTravelTimeBetweenDays");
            this.edtMaximumTravelTimeBetweenDays.ErrorProvider = this.errorProvider;
            this.edtMaximumTravelTimeBetweenDays.Name = "edtMaximumTravelTimeBetweenDays";
            // 
            // panelOvernightSettings
            // 
            resources.ApplyResources(this.panelOvernightSettings, "panelOvernightSettings");
            this.panelOvernightSettings.Controls.Add(this.edtMinimumTravelTimeToFieldWorkerLocation, 2, 1);
            this.panelOvernightSettings.Controls.Add(this.label16, 0, 0);
            this.panelOvernightSettings.Controls.Add(this.edtMinimumTimeSavingPerOvernightStay, 0, 1);
            this.panelOvernightSettings.Controls.Add(this.label17, 2, 0);
            this.panelOvernightSettings.Name = "panelOvernightSettings";
            // 
            // edtMinimumTravelTimeToFieldWorkerLocation
            // 
            resources.ApplyResources(this.edtMinimumTravelTimeToFieldWorkerLocation, "edtMinimumTravelTimeToFieldWorkerLocation");
            this.edtMinimumTravelTimeToFieldWorkerLocation.ErrorProvider = this.errorProvider;
            this.edtMinimumTravelTimeToFieldWorkerLocation.Name = "edtMinimumTravelTimeToFieldWorkerLocation";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // edtMinimumTimeSavingPerOvernightStay
            // 
            resources.ApplyResources(this.edtMinimumTimeSavingPerOvernightStay, "edtMinimumTimeSavingPerOvernightStay");
            this.edtMinimumTimeSavingPerOvernightStay.ErrorProvider = this.errorProvider;
            this.edtMinimumTimeSavingPerOvernightStay.Name = "edtMinimumTimeSavingPerOvernightStay";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // rlOvernight
            // 
            resources.ApplyResources(this.rlOvernight, "rlOvernight");
            this.rlOvernight.Name = "rlOvernight";
            this.toolTip.SetToolTip(this.rlOvernight, resources.GetString("rlOvernight.ToolTip"));
            // 
            // panelOptimizeWeeklyWorkloadBalance
            // 
            this.panelOptimizeWeeklyWorkloadBalance.Controls.Add(this.edtCompactVisitDistribution);
            this.panelOptimizeWeeklyWorkloadBalance.Controls.Add(this.label10);
            resources.ApplyResources(this.panelOptimizeWeeklyWorkloadBalance, "panelOptimizeWeeklyWorkloadBalance");
            this.panelOptimizeWeeklyWorkloadBalance.Name = "panelOptimizeWeeklyWorkloadBalance";
            // 
            // edtCompactVisitDistribution
            // 
            resources.ApplyResources(this.edtCompactVisitDistribution, "edtCompactVisitDistribution");
            this.edtCompactVisitDistribution.ErrorProvider = this.errorProvider;
            this.edtCompactVisitDistribution.Name = "edtCompactVisitDistribution";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // panelBalance2
            // 
            this.panelBalance2.Controls.Add(this.edtDetermineShortestVisitSequence);
            this.panelBalance2.Controls.Add(this.label4);
            resources.ApplyResources(this.panelBalance2, "panelBalance2");
            this.panelBalance2.Name = "panelBalance2";
            // 
            // edtDetermineShortestVisitSequence
            // 
            resources.ApplyResources(this.edtDetermineShortestVisitSequence, "edtDetermineShortestVisitSequence");
            this.edtDetermineShortestVisitSequence.ErrorProvider = this.errorProvider;
            this.edtDetermineShortestVisitSequence.Name = "edtDetermineShortestVisitSequence";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // panelWeeklyImbalance
            // 
            resources.ApplyResources(this.panelWeeklyImbalance, "panelWeeklyImbalance");
            this.panelWeeklyImbalance.Controls.Add(this.edtWeeklyImbalance, 2, 1);
            this.panelWeeklyImbalance.Controls.Add(this.edtUseWeelyImbalance, 0, 1);
            this.panelWeeklyImbalance.Controls.Add(this.label13, 0, 0);
            this.panelWeeklyImbalance.Name = "panelWeeklyImbalance";
            // 
            // edtWeeklyImbalance
            // 
            resources.ApplyResources(this.edtWeeklyImbalance, "edtWeeklyImbalance");
            this.edtWeeklyImbalance.ErrorProvider = this.errorProvider;
            this.edtWeeklyImbalance.Name = "edtWeeklyImbalance";
            // 
            // edtUseWeelyImbalance
            // 
            resources.ApplyResources(this.edtUseWeelyImbalance, "edtUseWeelyImbalance");
            this.edtUseWeelyImbalance.ErrorProvider = this.errorProvider;
            this.edtUseWeelyImbalance.Name = "edtUseWeelyImbalance";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.panelWeeklyImbalance.SetColumnSpan(this.label13, 5);
            this.label13.Name = "label13";
            // 
            // panelDailyImbalance
            // 
            resources.ApplyResources(this.panelDailyImbalance, "panelDailyImbalance");
            this.panelDailyImbalance.Controls.Add(this.edtDailyImbalance, 2, 1);
            this.panelDailyImbalance.Controls.Add(this.edtUseDailyImbalance, 0, 1);
            this.panelDailyImbalance.Controls.Add(this.label7, 0, 0);
            this.panelDailyImbalance.Name = "panelDailyImbalance";
            // 
            // edtDailyImbalance
            // 
            resources.ApplyResources(this.edtDailyImbalance, "edtDailyImbalance");
            this.edtDailyImbalance.ErrorProvider = this.errorProvider;
            this.edtDailyImbalance.Name = "edtDailyImbalance";
            // 
            // edtUseDailyImbalance
            // 
            resources.ApplyResources(this.edtUseDailyImbalance, "edtUseDailyImbalance");
            this.edtUseDailyImbalance.ErrorProvider = this.errorProvider;
            this.edtUseDailyImbalance.Name = "edtUseDailyImbalance";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.panelDailyImbalance.SetColumnSpan(this.label7, 4);
            this.label7.Name = "label7";
            // 
            // panelVacation
            // 
            this.panelVacation.Controls.Add(this.btnVacation);
            resources.ApplyResources(this.panelVacation, "panelVacation");
            this.panelVacation.Name = "panelVacation";
            // 
            // btnVacation
            // 
            resources.ApplyResources(this.btnVacation, "btnVacation");
            this.btnVacation.Name = "btnVacation";
            this.btnVacation.UseVisualStyleBackColor = true;
            this.btnVacation.Click += new System.EventHandler(this.btnVacation_Click);
            // 
            // panelEmployeeWeek
            // 
            resources.ApplyResources(this.panelEmployeeWeek, "panelEmployeeWeek");
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSundayFrom, 3, 7);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSunday, 1, 7);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeMondayMax, 7, 1);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeMondayDesired, 5, 1);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeMondayFrom, 3, 1);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeMonday, 1, 1);
            this.panelEmployeeWeek.Controls.Add(this.lblEmployeeStartTime, 3, 0);
            this.panelEmployeeWeek.Controls.Add(this.lblEmployeeDesired, 5, 0);
            this.panelEmployeeWeek.Controls.Add(this.lblEmployeeMax, 7, 0);
            this.panelEmployeeWeek.Controls.Add(this.label14, 0, 1);
            this.panelEmployeeWeek.Controls.Add(this.label18, 0, 2);
            this.panelEmployeeWeek.Controls.Add(this.label19, 0, 3);
            this.panelEmployeeWeek.Controls.Add(this.label20, 0, 4);
            this.panelEmployeeWeek.Controls.Add(this.label21, 0, 5);
            this.panelEmployeeWeek.Controls.Add(this.label22, 0, 6);
            this.panelEmployeeWeek.Controls.Add(this.label23, 0, 7);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSaturday, 1, 6);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeFriday, 1, 5);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeThursday, 1, 4);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeWednesday, 1, 3);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeTuesday, 1, 2);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSundayMax, 7, 7);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeTuesdayFrom, 3, 2);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeWednesdayFrom, 3, 3);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeThursdayFrom, 3, 4);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeFridayFrom, 3, 5);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSaturdayFrom, 3, 6);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSundayDesired, 5, 7);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeTuesdayDesired, 5, 2);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeWednesdayDesired, 5, 3);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeThursdayDesired, 5, 4);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeFridayDesired, 5, 5);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSaturdayDesired, 5, 6);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeTuesdayMax, 7, 2);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeWednesdayMax, 7, 3);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeThursdayMax, 7, 4);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeFridayMax, 7, 5);
            this.panelEmployeeWeek.Controls.Add(this.edtEmployeeSaturdayMax, 7, 6);
            this.panelEmployeeWeek.Controls.Add(this.label8, 1, 0);
            this.panelEmployeeWeek.Name = "panelEmployeeWeek";
            // 
            // edtEmployeeSundayFrom
            // 
            resources.ApplyResources(this.edtEmployeeSundayFrom, "edtEmployeeSundayFrom");
            this.edtEmployeeSundayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeSundayFrom.Name = "edtEmployeeSundayFrom";
            // 
            // edtEmployeeSunday
            // 
            resources.ApplyResources(this.edtEmployeeSunday, "edtEmployeeSunday");
            this.edtEmployeeSunday.ErrorProvider = this.errorProvider;
            this.edtEmployeeSunday.Name = "edtEmployeeSunday";
            // 
            // edtEmployeeMondayMax
            // 
            resources.ApplyResources(this.edtEmployeeMondayMax, "edtEmployeeMondayMax");
            this.edtEmployeeMondayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeMondayMax.Name = "edtEmployeeMondayMax";
            // 
            // edtEmployeeMondayDesired
            // 
            resources.ApplyResources(this.edtEmployeeMondayDesired, "edtEmployeeMondayDesired");
            this.edtEmployeeMondayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeMondayDesired.Name = "edtEmployeeMondayDesired";
            // 
            // edtEmployeeMondayFrom
            // 
            resources.ApplyResources(this.edtEmployeeMondayFrom, "edtEmployeeMondayFrom");
            this.edtEmployeeMondayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeMondayFrom.Name = "edtEmployeeMondayFrom";
            // 
            // edtEmployeeMonday
            // 
            resources.ApplyResources(this.edtEmployeeMonday, "edtEmployeeMonday");
            this.edtEmployeeMonday.ErrorProvider = this.errorProvider;
            this.edtEmployeeMonday.Name = "edtEmployeeMonday";
            // 
            // lblEmployeeStartTime
            // 
            resources.ApplyResources(this.lblEmployeeStartTime, "lblEmployeeStartTime");
            this.lblEmployeeStartTime.Name = "lblEmployeeStartTime";
            // 
            // lblEmployeeDesired
            // 
            resources.ApplyResources(this.lblEmployeeDesired, "lblEmployeeDesired");
            this.lblEmployeeDesired.Name = "lblEmployeeDesired";
            // 
            // lblEmployeeMax
            // 
            resources.ApplyResources(this.lblEmployeeMax, "lblEmployeeMax");
            this.lblEmployeeMax.Name = "lblEmployeeMax";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // edtEmployeeSaturday
            // 
            resources.ApplyResources(this.edtEmployeeSaturday, "edtEmployeeSaturday");
            this.edtEmployeeSaturday.ErrorProvider = this.errorProvider;
            this.edtEmployeeSaturday.Name = "edtEmployeeSaturday";
            // 
            // edtEmployeeFriday
            // 
            resources.ApplyResources(this.edtEmployeeFriday, "edtEmployeeFriday");
            this.edtEmployeeFriday.ErrorProvider = this.errorProvider;
            this.edtEmployeeFriday.Name = "edtEmployeeFriday";
            // 
            // edtEmployeeThursday
            // 
            resources.ApplyResources(this.edtEmployeeThursday, "edtEmployeeThursday");
            this.edtEmployeeThursday.ErrorProvider = this.errorProvider;
            this.edtEmployeeThursday.Name = "edtEmployeeThursday";
            // 
            // edtEmployeeWednesday
            // 
            resources.ApplyResources(this.edtEmployeeWednesday, "edtEmployeeWednesday");
            this.edtEmployeeWednesday.ErrorProvider = this.errorProvider;
            this.edtEmployeeWednesday.Name = "edtEmployeeWednesday";
            // 
            // edtEmployeeTuesday
            // 
            resources.ApplyResources(this.edtEmployeeTuesday, "edtEmployeeTuesday");
            this.edtEmployeeTuesday.ErrorProvider = this.errorProvider;
            this.edtEmployeeTuesday.Name = "edtEmployeeTuesday";
            // 
            // edtEmployeeSundayMax
            // 
            resources.ApplyResources(this.edtEmployeeSundayMax, "edtEmployeeSundayMax");
            this.edtEmployeeSundayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeSundayMax.Name = "edtEmployeeSundayMax";
            // 
            // edtEmployeeTuesdayFrom
            // 
            resources.ApplyResources(this.edtEmployeeTuesdayFrom, "edtEmployeeTuesdayFrom");
            this.edtEmployeeTuesdayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeTuesdayFrom.Name = "edtEmployeeTuesdayFrom";
            // 
            // edtEmployeeWednesdayFrom
            // 
            resources.ApplyResources(this.edtEmployeeWednesdayFrom, "edtEmployeeWednesdayFrom");
            this.edtEmployeeWednesdayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeWednesdayFrom.Name = "edtEmployeeWednesdayFrom";
            // 
            // edtEmployeeThursdayFrom
            // 
            resources.ApplyResources(this.edtEmployeeThursdayFrom, "edtEmployeeThursdayFrom");
            this.edtEmployeeThursdayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeThursdayFrom.Name = "edtEmployeeThursdayFrom";
            // 
            // edtEmployeeFridayFrom
            // 
            resources.ApplyResources(this.edtEmployeeFridayFrom, "edtEmployeeFridayFrom");
            this.edtEmployeeFridayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeFridayFrom.Name = "edtEmployeeFridayFrom";
            // 
            // edtEmployeeSaturdayFrom
            // 
            resources.ApplyResources(this.edtEmployeeSaturdayFrom, "edtEmployeeSaturdayFrom");
            this.edtEmployeeSaturdayFrom.ErrorProvider = this.errorProvider;
            this.edtEmployeeSaturdayFrom.Name = "edtEmployeeSaturdayFrom";
            // 
            // edtEmployeeSundayDesired
            // 
            resources.ApplyResources(this.edtEmployeeSundayDesired, "edtEmployeeSundayDesired");
            this.edtEmployeeSundayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeSundayDesired.Name = "edtEmployeeSundayDesired";
            // 
            // edtEmployeeTuesdayDesired
            // 
            resources.ApplyResources(this.edtEmployeeTuesdayDesired, "edtEmployeeTuesdayDesired");
            this.edtEmployeeTuesdayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeTuesdayDesired.Name = "edtEmployeeTuesdayDesired";
            // 
            // edtEmployeeWednesdayDesired
            // 
            resources.ApplyResources(this.edtEmployeeWednesdayDesired, "edtEmployeeWednesdayDesired");
            this.edtEmployeeWednesdayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeWednesdayDesired.Name = "edtEmployeeWednesdayDesired";
            // 
            // edtEmployeeThursdayDesired
            // 
            resources.ApplyResources(this.edtEmployeeThursdayDesired, "edtEmployeeThursdayDesired");
            this.edtEmployeeThursdayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeThursdayDesired.Name = "edtEmployeeThursdayDesired";
            // 
            // edtEmployeeFridayDesired
            // 
            resources.ApplyResources(this.edtEmployeeFridayDesired, "edtEmployeeFridayDesired");
            this.edtEmployeeFridayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeFridayDesired.Name = "edtEmployeeFridayDesired";
            // 
            // edtEmployeeSaturdayDesired
            // 
            resources.ApplyResources(this.edtEmployeeSaturdayDesired, "edtEmployeeSaturdayDesired");
            this.edtEmployeeSaturdayDesired.ErrorProvider = this.errorProvider;
            this.edtEmployeeSaturdayDesired.Name = "edtEmployeeSaturdayDesired";
            // 
            // edtEmployeeTuesdayMax
            // 
            resources.ApplyResources(this.edtEmployeeTuesdayMax, "edtEmployeeTuesdayMax");
            this.edtEmployeeTuesdayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeTuesdayMax.Name = "edtEmployeeTuesdayMax";
            // 
            // edtEmployeeWednesdayMax
            // 
            resources.ApplyResources(this.edtEmployeeWednesdayMax, "edtEmployeeWednesdayMax");
            this.edtEmployeeWednesdayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeWednesdayMax.Name = "edtEmployeeWednesdayMax";
            // 
            // edtEmployeeThursdayMax
            // 
            resources.ApplyResources(this.edtEmployeeThursdayMax, "edtEmployeeThursdayMax");
            this.edtEmployeeThursdayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeThursdayMax.Name = "edtEmployeeThursdayMax";
            // 
            // edtEmployeeFridayMax
            // 
            resources.ApplyResources(this.edtEmployeeFridayMax, "edtEmployeeFridayMax");
            this.edtEmployeeFridayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeFridayMax.Name = "edtEmployeeFridayMax";
            // 
            // edtEmployeeSaturdayMax
            // 
            resources.ApplyResources(this.edtEmployeeSaturdayMax, "edtEmployeeSaturdayMax");
            this.edtEmployeeSaturdayMax.ErrorProvider = this.errorProvider;
            this.edtEmployeeSaturdayMax.Name = "edtEmployeeSaturdayMax";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // panelWeeklyWorkload
            // 
            this.panelWeeklyWorkload.Controls.Add(this.edtWeeklyWorkingHours);
            this.panelWeeklyWorkload.Controls.Add(this.lblWeeklyWorkingHours);
            resources.ApplyResources(this.panelWeeklyWorkload, "panelWeeklyWorkload");
            this.panelWeeklyWorkload.Name = "panelWeeklyWorkload";
            // 
            // panelUseDailyWorkload
            // 
            this.panelUseDailyWorkload.Controls.Add(this.cmbUseDailyWorkload);
            resources.ApplyResources(this.panelUseDailyWorkload, "panelUseDailyWorkload");
            this.panelUseDailyWorkload.Name = "panelUseDailyWorkload";
            // 
            // cmbUseDailyWorkload
            // 
            resources.ApplyResources(this.cmbUseDailyWorkload, "cmbUseDailyWorkload");
            this.cmbUseDailyWorkload.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUseDailyWorkload.FormattingEnabled = true;
            this.cmbUseDailyWorkload.Items.AddRange(new object[] {
            resources.GetString("cmbUseDailyWorkload.Items"),
            resources.GetString("cmbUseDailyWorkload.Items1")});
            this.cmbUseDailyWorkload.Name = "cmbUseDailyWorkload";
            this.cmbUseDailyWorkload.SelectedIndexChanged += new System.EventHandler(this.cmbUseDailyWorkload_SelectedIndexChanged);
            // 
            // rlWorkingHours
            // 
            resources.ApplyResources(this.rlWorkingHours, "rlWorkingHours");
            this.rlWorkingHours.Name = "rlWorkingHours";
            // 
            // panelNumberOfWeeks
            // 
            this.panelNumberOfWeeks.Controls.Add(this.edtNumberOfWeeks);
            this.panelNumberOfWeeks.Controls.Add(this.label3);
            resources.ApplyResources(this.panelNumberOfWeeks, "panelNumberOfWeeks");
            this.panelNumberOfWeeks.Name = "panelNumberOfWeeks";
            // 
            // rlCommon
            // 
            resources.ApplyResources(this.rlCommon, "rlCommon");
            this.rlCommon.Name = "rlCommon";
            // 
            // lnkSaveDefault
            // 
            resources.ApplyResources(this.lnkSaveDefault, "lnkSaveDefault");
            this.lnkSaveDefault.Name = "lnkSaveDefault";
            this.lnkSaveDefault.TabStop = true;
            this.lnkSaveDefault.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSaveDefault_LinkClicked);
            // 
            // PageSettingsEmployee
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lnkSaveDefault);
            this.Controls.Add(this.tableSettings);
            this.Controls.Add(this.panelStart);
            this.Controls.Add(this.rlCommon);
            this.Controls.Add(this.panelCaption);
            this.Name = "PageSettingsEmployee";
            this.PageActivating += new System.EventHandler(this.PageSettings_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSettings_NextPressed);
            this.panelCaption.ResumeLayout(false);
            this.panelCaption.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelMaximumOvernightStays.ResumeLayout(false);
            this.panelMaximumOvernightStays.PerformLayout();
            this.panelBalance.ResumeLayout(false);
            this.panelBalance.PerformLayout();
            this.panelStart.ResumeLayout(false);
            this.panelStartDate.ResumeLayout(false);
            this.panelStartDate.PerformLayout();
            this.panelProfile.ResumeLayout(false);
            this.panelProfile.PerformLayout();
            this.tableSettings.ResumeLayout(false);
            this.panelEmployee.ResumeLayout(false);
            this.panelEmployee.PerformLayout();
            this.panelOvernight.ResumeLayout(false);
            this.tblOvernightSettings2.ResumeLayout(false);
            this.tblOvernightSettings2.PerformLayout();
            this.panelOvernightSettings.ResumeLayout(false);
            this.panelOvernightSettings.PerformLayout();
            this.panelOptimizeWeeklyWorkloadBalance.ResumeLayout(false);
            this.panelOptimizeWeeklyWorkloadBalance.PerformLayout();
            this.panelBalance2.ResumeLayout(false);
            this.panelBalance2.PerformLayout();
            this.panelWeeklyImbalance.ResumeLayout(false);
            this.panelWeeklyImbalance.PerformLayout();
            this.panelDailyImbalance.ResumeLayout(false);
            this.panelDailyImbalance.PerformLayout();
            this.panelVacation.ResumeLayout(false);
            this.panelEmployeeWeek.ResumeLayout(false);
            this.panelEmployeeWeek.PerformLayout();
            this.panelWeeklyWorkload.ResumeLayout(false);
            this.panelWeeklyWorkload.PerformLayout();
            this.panelUseDailyWorkload.ResumeLayout(false);
            this.panelNumberOfWeeks.ResumeLayout(false);
            this.panelNumberOfWeeks.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panelCaption;
        private System.Windows.Forms.TextBox txtCaption;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.FlowLayoutPanel panelStart;
        private System.Windows.Forms.ComboBox cmbProfile;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblWeeklyWorkingHours;
        private System.Windows.Forms.Label label9;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider;
        private System.Windows.Forms.DateTimePicker dtStartDate;
        private System.Windows.Forms.Panel panelBalance;
        private System.Windows.Forms.Panel panelMaximumOvernightStays;
        private System.Windows.Forms.Label label12;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtImproveDailyWorkloadBalance;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtMaximumOvernightStaysPerWeek;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtNumberOfWeeks;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtWeeklyWorkingHours;
        private System.Windows.Forms.TableLayoutPanel tableSettings;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtUseDailyImbalance;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TableLayoutPanel panelDailyImbalance;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtDailyImbalance;
        private System.Windows.Forms.Panel panelWeeklyWorkload;
        private System.Windows.Forms.Panel panelNumberOfWeeks;
        private System.Windows.Forms.TableLayoutPanel panelWeeklyImbalance;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtWeeklyImbalance;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtUseWeelyImbalance;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Panel panelEmployee;
        private System.Windows.Forms.TableLayoutPanel panelEmployeeWeek;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lblEmployeeStartTime;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeMondayMax;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeMondayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeMondayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeMonday;
        private System.Windows.Forms.Label lblEmployeeDesired;
        private System.Windows.Forms.Label lblEmployeeMax;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSundayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSunday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSaturday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeFriday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeThursday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeWednesday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeTuesday;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSundayMax;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeTuesdayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeWednesdayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeThursdayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeFridayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSaturdayFrom;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSundayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeTuesdayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeWednesdayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeThursdayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeFridayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSaturdayDesired;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeTuesdayMax;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeWednesdayMax;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeThursdayMax;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeFridayMax;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtEmployeeSaturdayMax;
        private System.Windows.Forms.LinkLabel lnkSaveDefault;
        private System.Windows.Forms.Panel panelOvernight;
        private System.Windows.Forms.TableLayoutPanel panelOvernightSettings;
        private System.Windows.Forms.Label label16;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtMinimumTimeSavingPerOvernightStay;
        private System.Windows.Forms.Label label17;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtMinimumTravelTimeToFieldWorkerLocation;
        private BriveVik.Common.Controls.Boxes.HorizontalRule rlOvernight;
        private System.Windows.Forms.Panel panelProfile;
        private System.Windows.Forms.Panel panelStartDate;
        private System.Windows.Forms.Panel panelUseDailyWorkload;
        private System.Windows.Forms.ComboBox cmbUseDailyWorkload;
        private System.Windows.Forms.Panel panelBalance2;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtDetermineShortestVisitSequence;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TableLayoutPanel tblOvernightSettings2;
        private System.Windows.Forms.Label label5;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtMaximumTravelTimeBetweenDays;
        private BriveVik.Common.Controls.Boxes.HorizontalRule rlCommon;
        private BriveVik.Common.Controls.Boxes.HorizontalRule rlWorkingHours;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel panelVacation;
        private System.Windows.Forms.Button btnVacation;
        private System.Windows.Forms.Panel panelOptimizeWeeklyWorkloadBalance;
        private BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl edtCompactVisitDistribution;
        private System.Windows.Forms.Label label10;
    }
}
