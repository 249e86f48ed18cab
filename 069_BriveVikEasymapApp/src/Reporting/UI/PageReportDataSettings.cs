/*
 * A wizard page that decides whether a report links an external table and, if it does, which table
 * and which column holds the area keys. The yes/no radio buttons show or hide the data panel.
 * Choosing a table refills the column list and preselects the report's saved column, otherwise the
 * best-matching column, otherwise the first. Each change of column recomputes the match statistics
 * against the key column of the controlling layer, and the details link opens a dialog over the
 * same match. Report and AvailableDataSources can be set in either order, since filling waits for
 * both.
 */
using System;
using System.Collections.Generic;

using System.Linq;



using System.Windows.Forms;



using BriveVik.Common.Collections;

using BriveVik.Common.ComponentModel;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

using BriveVik.Maps.Layout;

using BriveVik.Data;
using BriveVik.Data.Matching;
using BriveVik.Data.Common;
using BriveVik.Data.Providers;



using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Maps.Analysis.Common;


using BriveVik.Common.Hierarchy;

namespace BriveVik.Easymap.App.Reporting.UI	{
	public class PageReportDataSettings : BriveVik.Common.Controls.Wizard.WizardPage	{
		protected System.Windows.Forms.Label label2;
		protected BriveVik.Common.Controls.Textfields.FormattableLabel labelFeldVon;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnFrom;
		protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbTables;
		private BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.PanelWithRoundFrame panelZuordnungsergebnis;
		private System.Windows.Forms.LinkLabel linkLabelZuordnungsdetails;
		private System.Windows.Forms.Label labelZuordnungsergebnis;
		private BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik matchStatistik1;
		private System.Windows.Forms.Panel panelDateneinstellungen;
		private System.Windows.Forms.RadioButton rbUseDatenJa;
		private System.Windows.Forms.RadioButton rbUseDatenNein;

		private EMSimpleReport m_report;
		/// <summary>
		/// These are the tables offered in cbTables. FillControls does nothing while this is null.
		/// </summary>
		private IEnumerable<object> m_dataSource;
		public PageReportDataSettings()
			: base()	{
			InitializeComponent();
			// Report is still null at this point, so both radio buttons are disabled and "no" is
			// forced.
			this.CheckEnableControls();
		}

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			// The handler is detached only on an explicit dispose, so the report keeps no
			// reference to the disposed page.
			if (disposing && m_report != null)
				m_report.Changed -= m_report_Changed;
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Properties
		public EMSimpleReport Report	{
			get	{ return m_report; }
			set	{
				if (m_report != null)
					m_report.Changed -= m_report_Changed;

				m_report = value;

				if (m_report != null)	{
					m_report.Changed += m_report_Changed;
					FillControls();
					// "Yes" starts checked only when the report already has a data source.
					// CheckEnableControls below can still force "no" when the report does not
					// iterate over a geographic layer.
					this.rbUseDatenJa.Checked = m_report.DataSource != null;
					this.rbUseDatenNein.Checked = !rbUseDatenJa.Checked;
					CheckEnableControls();
					// This runs after FillControls because it re-fires the table handler, which
					// reads the table selected there. The target table must also be set before the
					// column selection triggers CalcMatch.
					SetMatchStatistikMap();
				}
			}
		}
		public IEnumerable<object> AvailableDataSources	{
			get	{ return m_dataSource; }
			set	{
				m_dataSource = value;
				FillControls();
			}
		}

		private void m_report_Changed(object sender, BriveVik.Common.ComponentModel.LTComponentChangedEventArgs e) {
			if (e.Category != BriveVik.Common.ComponentModel.ChangeCategory.PropertyChanged)
				return;
			BriveVik.Common.ComponentModel.LTComponentPropertyChangedEventArgs pc = e as BriveVik.Common.ComponentModel.LTComponentPropertyChangedEventArgs;
			if (pc == null || pc.PropertyName != "ControllingLayer")
				return;
			// A new controlling layer changes both the target of the match and whether linking is
			// allowed, so the lists, the enabling and the statistics are all redone.
			this.FillControls();
			this.CheckEnableControls();
			this.SetMatchStatistikMap();
		}
		#endregion Properties

		private void SetMatchStatistikMap()	{
			if (this.Report != null && this.Report.IterationController != null)	{
				GeographicLayerIterationController glic = this.Report.IterationController
					as GeographicLayerIterationController;
				if (glic == null)
					return;

				this.matchStatistik1.TargetTable = glic.Layer;

				string colname = glic.Layer.ToDataSource().GetKeyColumnName();
				// When the layer's data source reports no key column name, "Key" is used as the
				// target key column.
				this.matchStatistik1.TargetKeyColumnName = String.IsNullOrEmpty(colname) ? "Key" : colname;

				// Re-running the table handler refreshes the column list and the match against the
				// new target.
				this.cbTables_SelectedItemChanged(this, EventArgs.Empty);
			}
		}

		public override bool Apply()	{
			if (!ApplyDataSettings()) {
				return false;
			}
			return base.Apply();
		}

		public override bool Finish()	{
			if (!this.ApplyDataSettings())	{
				return false;
			}
			return base.Finish();
		}

		#region static GetColumnName
		/// <summary>
		/// Any object that is not a Column, including a null selection, gives null.
		/// </summary>
		private static string GetColumnName(object obj)	{
			Column col = obj as Column;
			if (col != null)	{
				return col.Name;
			}
			return null;
		}
		#endregion GetColumnName

		#region Apply of data settings
		/// <summary>
		/// With "yes", the selected table (null if it is not an ILTComponent) and the name of the
		/// selected column are stored; with "no", both are cleared. It returns true in every case,
		/// so Apply and Finish never stop here.
		/// </summary>
		private bool ApplyDataSettings()	{
			if (this.rbUseDatenJa.Checked)	{
				Report.DataSource = this.cbTables.SelectedItem as ILTComponent;
				this.Report.DataFilterColumnName = GetColumnName(this.cbColumnFrom.SelectedItem);
			}
			else	{
				this.Report.DataSource = null;
				this.Report.DataFilterColumnName = null;
			}
			return true;
		}
		#endregion Apply of data settings

		#region Custom: SelectedDataSource
		private IDataSource SelectedDataSource	{
			get	{
				return this.cbTables.SelectedItem.ToDataSource();
			}
		}
		#endregion Custom: SelectedDataSource

		#region Custom: FillControls()
		private void FillControls()	{
			if (this.AvailableDataSources == null) {
				return;
			}
			if (Report == null)
				return;
			cbTables.Descriptor = BriveVik.Easymap.App.UIDescriptors.TableUIDescriptor.Default;
			cbTables.DataSource = AvailableDataSources;

			// The saved table is matched by Name rather than by reference before its saved filter
			// column is selected.
			if (Report.DataSource != null)	{
				foreach (ILTComponent comp in this.cbTables.DataSource)	{
					if (comp.Name == Report.DataSource.Name)	{
						this.cbTables.SelectedItem = comp;
						break;
					}
				}
				if (Report.DataFilterColumnName != null && this.SelectedDataSource != null)	{
					this.cbColumnFrom.SelectedItem = this.SelectedDataSource.Columns[Report.DataFilterColumnName];
				}
			}

			// When nothing matched, the first table is selected; an empty list leaves the
			// selection null.
			if (this.cbTables.SelectedItem == null)
				cbTables.SelectedItem = cbTables.DataSource.Cast<object>().FirstOrDefault();
		}
		#endregion Custom: FillControls()
		/// <summary>
		/// Leaves the selection unchanged when the column list is empty, when there is no
		/// geographic controller or layer, or when the helper returns a negative index. Otherwise
		/// the result indexes the same column order as columnNames. Example: for columns A, B, C, a
		/// best_fit of 1 selects B.
		/// </summary>
		public void SelectBestMatchingColumn()	{
			if (this.cbColumnFrom.DataSource.Cast<object>().Count() <= 0)
				return;

			GeographicLayerIterationController glic = this.Report.IterationController
				as GeographicLayerIterationController;

			if (glic == null || glic.Layer==null)
				return;

			List<string> columnNames = this.cbColumnFrom.DataSource.Cast<Column>().Select(col => col.Name).ToList();			
			int best_fit = MatchingHelper.CalcBestColumn(this.matchStatistik1.SourceTable, this.matchStatistik1.TargetTable, columnNames, new MatchStatistik() );
			if (best_fit<0)
				return;
			this.cbColumnFrom.SelectedItem = (this.cbColumnFrom.DataSource.Cast<Column>().ElementAt(best_fit));
		}

		private void cbTables_SelectedItemChanged(object sender, EventArgs e)	{
			// The source table of the statistics is updated before the null check, so it follows
			// even a cleared selection.
			this.matchStatistik1.SourceTable = this.SelectedDataSource;
			if (this.SelectedDataSource == null)
				return;
			cbColumnFrom.Descriptor = BriveVik.Easymap.App.UIDescriptors.TableUIDescriptor.Default;
			this.cbColumnFrom.DataSource = this.SelectedDataSource.VisibleConvertibleColumns();
			// The report's saved column name is preferred, then the best match, then the first
			// column.
			foreach (Column col in this.cbColumnFrom.DataSource)	{
				if (col.Name == Report.DataFilterColumnName)	{
					cbColumnFrom.SelectedItem = col;
					break;
				}
			}
			if (this.cbColumnFrom.SelectedItem == null)	{
				SelectBestMatchingColumn();
				if (this.cbColumnFrom.SelectedItem == null)
					this.cbColumnFrom.SelectedItem = cbColumnFrom.DataSource.Cast<object>().FirstOrDefault();
			}
		}


		private void RbDatenVerknuepfenChanged(object sender, EventArgs e)	{
			this.CheckEnableControls();
		}

		private void CheckEnableControls()	{
			// Linking is possible only when the report iterates over a geographic layer. Otherwise
			// "no" is forced, which also hides the data panel below.
			bool enabled = this.Report != null && this.Report.IterationController as GeographicLayerIterationController != null;
			this.rbUseDatenJa.Enabled = enabled;
			this.rbUseDatenNein.Enabled = enabled;
			if (!enabled)	{
				this.rbUseDatenJa.Checked = false;
				this.rbUseDatenNein.Checked = true;
			}
			this.panelDateneinstellungen.Visible = this.rbUseDatenJa.Checked;
		}

		private void cbColumnFrom_SelectedItemChanged(object sender, EventArgs e)	{
			// Every change of column, including the programmatic ones made above, recomputes the
			// match at once.
			this.matchStatistik1.SourceKeyColumnName = GetColumnName(this.cbColumnFrom.SelectedItem);
			this.matchStatistik1.CalcMatch();
		}

		private void linkLabelZuordnungsdetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)	{
			GeographicLayerIterationController glic = this.Report.IterationController
				as GeographicLayerIterationController;
			if (glic == null || glic.Layer == null)
				return;

			MatchViewDialog matchViewDialog = new BriveVik.Maps.Analysis.Common.UI.MatchViewDialog();
			matchViewDialog.Layer = glic.Layer;
			matchViewDialog.Table = this.matchStatistik1.SourceTable.ToDataSource();
			matchViewDialog.ColumnName = this.matchStatistik1.SourceKeyColumnName;
			matchViewDialog.VisibleAreasOnly = false;
			matchViewDialog.ShowDialog(this);
			// The dialog is shown modally, so disposing it right after ShowDialog returns is done
			// only once the user has closed it.
			matchViewDialog.Dispose();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BriveVik.Easymap.App.Reporting.UI.PageReportDataSettings));
			this.label2 = new System.Windows.Forms.Label();
			this.labelFeldVon = new BriveVik.Common.Controls.Textfields.FormattableLabel();
			this.cbColumnFrom = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			this.cbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			this.panelDateneinstellungen = new System.Windows.Forms.Panel();
			this.panelZuordnungsergebnis = new BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.Controls.PanelWithRoundFrame();
			this.linkLabelZuordnungsdetails = new System.Windows.Forms.LinkLabel();
			this.labelZuordnungsergebnis = new System.Windows.Forms.Label();
			this.matchStatistik1 = new BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik();
			this.rbUseDatenJa = new System.Windows.Forms.RadioButton();
			this.rbUseDatenNein = new System.Windows.Forms.RadioButton();
			this.panelDateneinstellungen.SuspendLayout();
			this.panelZuordnungsergebnis.SuspendLayout();
			this.SuspendLayout();
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Name = "label2";
			// 
			// labelFeldVon
			// 
			resources.ApplyResources(this.labelFeldVon, "labelFeldVon");
			this.labelFeldVon.AutoEllipsis = true;
			this.labelFeldVon.Name = "labelFeldVon";
			// 
			// cbColumnFrom
			// 
			resources.ApplyResources(this.cbColumnFrom, "cbColumnFrom");
			this.cbColumnFrom.Name = "cbColumnFrom";
			this.cbColumnFrom.SelectedItemChanged += new System.EventHandler(this.cbColumnFrom_SelectedItemChanged);
			// 
			// cbTables
			// 
			resources.ApplyResources(this.cbTables, "cbTables");
			this.cbTables.Name = "cbTables";
			this.cbTables.SelectedItemChanged += new System.EventHandler(this.cbTables_SelectedItemChanged);
			// 
			// panelDateneinstellungen
			// 
			resources.ApplyResources(this.panelDateneinstellungen, "panelDateneinstellungen");
			this.panelDateneinstellungen.Controls.Add(this.panelZuordnungsergebnis);
			this.panelDateneinstellungen.Controls.Add(this.cbTables);
			this.panelDateneinstellungen.Controls.Add(this.label2);
			this.panelDateneinstellungen.Controls.Add(this.cbColumnFrom);
			this.panelDateneinstellungen.Controls.Add(this.labelFeldVon);
			this.panelDateneinstellungen.Name = "panelDateneinstellungen";
			// 
			// panelZuordnungsergebnis
			// 
			resources.ApplyResources(this.panelZuordnungsergebnis, "panelZuordnungsergebnis");
			this.panelZuordnungsergebnis.BackColor = System.Drawing.Color.White;
			this.panelZuordnungsergebnis.Controls.Add(this.linkLabelZuordnungsdetails);
			this.panelZuordnungsergebnis.Controls.Add(this.labelZuordnungsergebnis);
			this.panelZuordnungsergebnis.Controls.Add(this.matchStatistik1);
			this.panelZuordnungsergebnis.Name = "panelZuordnungsergebnis";
			// 
			// linkLabelZuordnungsdetails
			// 
			resources.ApplyResources(this.linkLabelZuordnungsdetails, "linkLabelZuordnungsdetails");
			this.linkLabelZuordnungsdetails.BackColor = System.Drawing.Color.Transparent;
			this.linkLabelZuordnungsdetails.Name = "linkLabelZuordnungsdetails";
			this.linkLabelZuordnungsdetails.TabStop = true;
			this.linkLabelZuordnungsdetails.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelZuordnungsdetails_LinkClicked);
			// 
			// labelZuordnungsergebnis
			// 
			resources.ApplyResources(this.labelZuordnungsergebnis, "labelZuordnungsergebnis");
			this.labelZuordnungsergebnis.Name = "labelZuordnungsergebnis";
			// 
			// matchStatistik1
			// 
			resources.ApplyResources(this.matchStatistik1, "matchStatistik1");
			this.matchStatistik1.AutoSizeAmpel = true;
			this.matchStatistik1.IgnoreDBNullAreaKey = true;
			this.matchStatistik1.Name = "matchStatistik1";
			this.matchStatistik1.QuickTest = true;
			this.matchStatistik1.TargetKeyColumnName = null;
			this.matchStatistik1.ThreadedCalculation = false;
			this.matchStatistik1.VisibleAreasOnly = false;
			this.matchStatistik1.VisualMode = true;
			// 
			// rbUseDatenJa
			// 
			resources.ApplyResources(this.rbUseDatenJa, "rbUseDatenJa");
			this.rbUseDatenJa.Name = "rbUseDatenJa";
			this.rbUseDatenJa.UseVisualStyleBackColor = true;
			this.rbUseDatenJa.CheckedChanged += new System.EventHandler(this.RbDatenVerknuepfenChanged);
			// 
			// rbUseDatenNein
			// 
			resources.ApplyResources(this.rbUseDatenNein, "rbUseDatenNein");
			this.rbUseDatenNein.Checked = true;
			this.rbUseDatenNein.Name = "rbUseDatenNein";
			this.rbUseDatenNein.TabStop = true;
			this.rbUseDatenNein.UseVisualStyleBackColor = true;
			this.rbUseDatenNein.CheckedChanged += new System.EventHandler(this.RbDatenVerknuepfenChanged);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rbUseDatenNein);
			this.Controls.Add(this.rbUseDatenJa);
			this.Controls.Add(this.panelDateneinstellungen);
			this.Name = "PageReportDataSettings";
			this.panelDateneinstellungen.ResumeLayout(false);
			this.panelDateneinstellungen.PerformLayout();
			this.panelZuordnungsergebnis.ResumeLayout(false);
			this.panelZuordnungsergebnis.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows Form Designer generated code

	}
}
