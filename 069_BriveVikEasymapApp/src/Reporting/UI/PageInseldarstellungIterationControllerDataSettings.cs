/*
 * Lets a report wizard page set which filtered data sources are coupled to the geographic layer
 * that an island-style iteration controller iterates over, and which key column each one uses. The
 * host must set Document before Report. Setting Report caches the controller, subscribes to the
 * report's Changed event and loads the controller's FilteredTablesCollection into the
 * kopplungList1 editor. Edits in that list only mark the page as modified; OnPageApply writes them
 * back by clearing and rebuilding the collection. While the page is active, its two buttons move
 * into the wizard's shared bottom panel, and they return to panelButtons when the page is
 * deactivated.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using static BriveVik.Easymap.App.DataManager.RowStateManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UIDescriptors;

using TList = System.ComponentModel.BindingList<BriveVik.Easymap.Controls.Kopplung.StructuralKopplungDefinition>;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.Common.Controls.Containers;


namespace BriveVik.Easymap.App.Reporting.UI
{
	 // Inside the namespace, so it wins over the namespace BriveVik.Easymap.App.Reporting.Internal.
	 using Internal = BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;
	 [BriveVik.Common.Help.LTHelpAttribute("Gebietsreport")]
	 public class PageInseldarstellungIterationControllerDataSettings : Common.Controls.Wizard.WizardPage, IReportPage, BriveVik.Common.Controls.Containers.IMinimumSizeEx
	 {
		  /// <summary>
		  /// Set at the start of Dispose so that the Document setter only stores its value and does
		  /// not touch kopplungList1 while the page is torn down.
		  /// </summary>
		  bool _disposing = false;

		  EMReportComponent m_report;
		  /// <summary>
		  /// Controller taken from Report.IterationController by InitSpecifics; null for any other
		  /// controller type, which makes loading do nothing, the modified check return false and
		  /// applying fail.
		  /// </summary>
		  InseldarstellungIterationController m_iic;
		  EMDocument m_doc;

		  /// <summary>
		  /// Required designer variable.
		  /// </summary>
		  private IContainer components;
		  private System.Windows.Forms.Panel panelButtons;
		  private System.Windows.Forms.Button btnZuordnungsstatistik;
		  private KopplungList kopplungList1;
		  private System.Windows.Forms.Button btnWieKopplungen;

		  public PageInseldarstellungIterationControllerDataSettings()
		  {
				// This call is required by the Windows Form Designer.
				InitializeComponent();

				ApplyPageHelpKeyword = true;

				// An edit in the list only raises the modification notice; nothing reaches the
				// controller until the page is applied.
				kopplungList1.SettingsChanged += new EventHandler(KopplungList1_SettingsChanged);
		  }

		  protected override void Dispose(bool disposing)
		  {
				_disposing = true;

				// Clearing Report unsubscribes from the old report's Changed event; clearing
				// Document while the flag is set only stores null.
				Report = null;
				Document = null;

				if (disposing)
				{
					 if (components != null)
					 {
						 components.Dispose();
					 }
				}

				base.Dispose(disposing);
		  }

		  Size IMinimumSizeEx.GetScrollFreeMinimumSize() => PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);

		  public override System.Drawing.Size GetPreferredSize(Size proposedSize)
		  {
				// With AutoSize the helper decides the size; otherwise it follows from the child
				// controls and the proposed size.
				if (AutoSize)
				{
					 return AutoSizeHelper.GetPreferredAutoSize(this);
				}
				else
				{
					 return PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
				}
		  }

		  protected override void OnAutoSizeChanged(EventArgs e)
		  {
				base.OnAutoSizeChanged(e);

				AutoSizeHelper.HandleAutoSizeChanged(this);
		  }

		  #region private funcs

		  void InitSpecifics()
		  {
				// The as-cast yields null for any other controller type, and callers check for
				// that null.
				m_iic = Report.IterationController as InseldarstellungIterationController;
		  }

		  #endregion private funcs

		  #region public Interface

		  public EMReportComponent Report
		  {
				get { return m_report; }
				set
				{
					 // A non-null report needs a document first; the check is skipped while
					 // disposing.
					 if (value != null && (Document == null && !_disposing))
					 {
						 throw new InvalidOperationException("589579253: Zuerst muss das Dokument gesetzt werden.");
					 }

					 //Detach
					 if (m_report != null)
					 {
						 // Detaching first keeps a replaced report from still triggering reloads
						 // of this page.
						 m_report.Changed -= m_report_Changed;
					 }

					 m_report = value;

					 //Attach
					 if (m_report != null)
					 {
						 m_report.Changed += m_report_Changed;

						 // FillControls reads m_iic, so InitSpecifics must run just before it.
						 InitSpecifics();
						 FillControls();
						 SetMatchStatistikMap();
					 }
				}
		  }

		  public EMDocument Document
		  {
				get { return m_doc; }
				set
				{
					 m_doc = value;
					 if (_disposing) { return; }
					 // The list offers only the document's IFilteredViewSource data sources,
					 // sorted by caption; the query is deferred, so it is evaluated again each
					 // time it is enumerated.
					 kopplungList1.TableEnumerator = AvailableDataSources.OrderBy(_c => _c.Caption);
					 kopplungList1.TableUIDescriptor = TableUIDescriptor.Default;
				}
		  }
		  #endregion public Interface

		  public IEnumerable<ILTComponent> AvailableDataSources
		  {
				// Yields nothing when no document is set; being an iterator, it reflects
				// Document.DataSources at enumeration time.
				get
				{
					 if (Document != null)
					 {
						 foreach (ILTComponent component in Document.DataSources)
						 {
							 if (component is IFilteredViewSource)
							 { yield return component; }
						 }
					 }
				}
		  }

		  void m_report_Changed(object sender, Common.ComponentModel.LTComponentChangedEventArgs e)
		  {
				// Only a change of the iterated layer reloads the list, because the couplings are
				// built against that layer; other property changes are ignored.
				switch (e.GetChangedProperty())
				{
					 case "IteratedLayer":
						 InitSpecifics();
						 FillControls();
						 SetMatchStatistikMap();
						 break;
					 default:
						 return;
				}

		  }
		  void SetMatchStatistikMap()
		  {
				InseldarstellungIterationController iic = Report?.IterationController as InseldarstellungIterationController;
				if (iic == null)
				{
					 return;
				}

				string sLinkColumnName = iic.IteratedLayer.ToDataSource()?.GetKeyColumnName();

				cbTables_SelectedItemChanged(this, EventArgs.Empty);
		  }


		  #region Event Handler
		  protected override void OnPageActivating()
		  {
				base.OnPageActivating();

				// Runs on each activation, so the button state follows the registrations that
				// exist at that moment.
				CheckEnableWieKopplungen();


				if (ParentWizard != null)
				{
					 // Hides the now empty panel and moves both buttons into the wizard's shared
					 // bottom panel.
					 panelButtons.Visible = false;
					 ParentWizard.PanelBottom.Controls.Add(btnZuordnungsstatistik);
					 ParentWizard.PanelBottom.Controls.Add(btnWieKopplungen);
				}
		  }

		  protected override void OnPageDeactivating()
		  {
				if (ParentWizard != null)
				{
					 // Puts the buttons back into this page's own panel so the next page does not
					 // show them in the shared bottom panel.
					 ParentWizard.PanelBottom.Controls.Remove(btnWieKopplungen);
					 ParentWizard.PanelBottom.Controls.Remove(btnZuordnungsstatistik);
					 panelButtons.Controls.Add(btnWieKopplungen);
					 panelButtons.Controls.Add(btnZuordnungsstatistik);
				}

				base.OnPageDeactivating();
		  }

		  protected override bool OnPageApply(WizardPage.ApplyReasons r)
		  {
				// If the base apply fails, nothing is written to the controller.
				if (!base.OnPageApply(r)) { return false; }

				return ApplyDataSettings();
		  }

		  static String GetColumnName(object obj)
		  {
				Column col = obj as Column;
				if (col == null)
				{
					 return null;
				}
				else
				{
					 return col.Name;
				}
		  }


		  #region IsModified Infrastructure

		  protected override bool InternalIsModified()
		  {
				if (m_iic == null) return false;

				// Compares stored entries and list items pairwise in order, by DataSource and
				// filter column name, and also compares their counts. Example: stored [A:Id,
				// B:Code] and list [A:Id] match at the first position, but the extra stored B
				// makes the final MoveNext true, so the method returns true. The same couplings in
				// a different order also count as a change.
				IEnumerator<Internal.FilteredTableEntry> currentValuesEnumerator = m_iic.FilteredTablesCollection.GetEnumerator();
				foreach (Controls.Kopplung.StructuralKopplungDefinition newValue in kopplungList1.CurrentItems)
				{
					 if (!currentValuesEnumerator.MoveNext())
					 {
						 return true;
					 }

					 Internal.FilteredTableEntry currentValue = currentValuesEnumerator.Current;
					 if (currentValue != null &&
						  currentValue.DataSource == newValue.DataSource)
					 {
						 if (currentValue.FilterColumnName == newValue.BoundColumn?.Name)
						 {
							 continue;
						 }
					 }

					 return true;
				}

				if (currentValuesEnumerator.MoveNext())
				{
					 return true;
				}

				return false;
		  }

		  void KopplungList1_SettingsChanged(object sender, EventArgs e)
		  {
				RaiseHasModificationsChanged();
		  }

		  #endregion IsModified Infrastructure

		  bool ApplyDataSettings()
		  {
				if (m_iic == null)
				{
					 return false;
				}

				// Rebuilds the collection from scratch and drops list items without a bound
				// column, so three couplings with one unbound produce two entries.
				m_iic.FilteredTablesCollection.Clear();
				foreach (Controls.Kopplung.StructuralKopplungDefinition kopplung in kopplungList1.CurrentItems)
				{
					 if (kopplung.BoundColumn != null)
					 {
						 m_iic.FilteredTablesCollection.Add(kopplung.DataSource, kopplung.BoundColumn.Name);
					 }
				}

				return true;
		  }

		  void FillControls()
		  {
				if (AvailableDataSources == null)
				{
					 return;
				}
				if (m_iic == null)
				{
					 return;
				}

				// Loading needs the iterated layer to be a GeographicLayer, because its logical
				// layer becomes both the preset and each coupling's sample structure.
				GeographicLayer iteratedLayer = m_iic.IteratedLayer as GeographicLayer;
				if (iteratedLayer == null)
				{
					 return;
				}

				kopplungList1.PresetLayer = (IGeographicStructure)iteratedLayer.LogicalLayer;

				{
					 // Clears the list before refilling it so that repeated loads, such as those
					 // on IteratedLayer changes, do not duplicate rows.
					 kopplungList1.Clear();

					 foreach (Internal.FilteredTableEntry fte in m_iic.FilteredTablesCollection)
					 {
						 // BoundColumn stays null when the data source cannot be converted or
						 // exposes no columns.
						 Controls.Kopplung.StructuralKopplungDefinition kopplung = new Controls.Kopplung.StructuralKopplungDefinition()
						 {
							 DataSource = fte.DataSource,
							 BoundColumn = fte.DataSource.ToDataSource()?.Columns?[fte.FilterColumnName],
							 SampleStructure = (IGeographicStructure)iteratedLayer.LogicalLayer,
						 };

						 kopplungList1.Add(kopplung);
					 }
				}
		  }

		  /// <summary>Event, der bei Bedarf aufgerufen wird, wenn es eine Spalte einer Tabelle zu bestimmen gibt.</summary>
		  void KopplungList1_AutoChooseColumn(object sender, AutoChooseColumnEventArgs e)
		  {
				// Leaves e.SelectColumn unchanged whenever a precondition fails or no column is
				// found.
				if (e.RowValues.DataSource is null) { return; }

				if (!(m_iic?.IteratedLayer is { } iteratedLayer)) { return; }

				if (!(Report.IterationController is InseldarstellungIterationController iic)) { return; }
				if (!(iic.IteratedLayer is { } structure)) { return; }
				// The lookup limits the helper to column names that the list actually offers; the
				// chosen name is then mapped back to the first offered column with that name.
				var lkpAvailColsNames = e.AvailableColumns.ToLookup(_c => _c.Name);
				var bestCol = MatchCalculatorHelper.CalcBestKeyColumn(e.RowValues.DataSource, structure, null,
					_cn => lkpAvailColsNames.Contains(_cn), Document?.MatchCalculator);
				if (bestCol is { })
				{
					 e.SelectColumn = e.AvailableColumns
						  .Where(_c => _c.Name == bestCol)
						  .FirstOrDefault();
				}
		  }

		  void cbTables_SelectedItemChanged(object sender, EventArgs e) { }

		  void btnZuordnungsstatistik_Click(object sender, EventArgs e)
		  {
				kopplungList1.ShowZuordnungsstatistik(this);
		  }
		  /// <summary>
		  /// Registrations stored in the document's row state manager under the key of the iterated
		  /// layer; reading this needs both Document and m_iic to be set.
		  /// </summary>
		  IEnumerable<RegistrationEntry> Kopplungen => Document.RowStateManager.Register.FindByKey((m_iic.IteratedLayer as BriveVik.WindowlessComponents.WindowlessComponent).Key());

		  void CheckEnableWieKopplungen()
		  {
				// Enabled only when at least one registration exists.
				btnWieKopplungen.Enabled = this.Kopplungen.FirstOrDefault() != null;
		  }

		  void btnWieKopplungen_Click(object sender, EventArgs e)
		  {
				// Takes a snapshot of the allowed sources, so each registration is checked against
				// a fixed array instead of running the query again.
				IEnumerable<ILTComponent> availableDataSources = this.AvailableDataSources.ToArray();
				GeographicLayer gl = m_iic.IteratedLayer as GeographicLayer;
				if (gl == null) { return; }

				// Replaces the current list with the registered couplings; a registration is
				// skipped if its data source name is not found or the source is not an offered
				// IFilteredViewSource.
				kopplungList1.Clear();
				foreach (RegistrationEntry entry in this.Kopplungen)
				{
					 StructuralKopplungDefinition kopplung = new StructuralKopplungDefinition();
					 kopplung.DataSource = Document.FindNamedObject(entry.DataSourceName);
					 if (kopplung.DataSource != null && availableDataSources.Contains(kopplung.DataSource))
					 {
						 if (kopplung.DataSource.ToDataSource() is { } ds)
						 {
							 // The column stays null when the source cannot be converted.
							 kopplung.BoundColumn = ds.Columns[entry.ColumnName];
						 }
						 kopplung.SampleStructure = (IGeographicStructure)gl.LogicalLayer;
						 // Tag keeps the registration that this coupling came from.
						 kopplung.Tag = entry;
						 kopplungList1.Add(kopplung);
					 }
				}
		  }

		  #endregion Event Handler

		  #region Component Designer generated code
		  /// <summary>
		  /// Required method for Designer support - do not modify
		  /// the contents of this method with the code editor.
		  /// </summary>
		  void InitializeComponent()
		  {
				ComponentResourceManager resources = new ComponentResourceManager(typeof(PageInseldarstellungIterationControllerDataSettings));
			  this.panelButtons = new System.Windows.Forms.Panel();
			  this.btnWieKopplungen = new System.Windows.Forms.Button();
			  this.btnZuordnungsstatistik = new System.Windows.Forms.Button();
			  this.kopplungList1 = new BriveVik.Easymap.Controls.Kopplung.KopplungList();
			  this.panelButtons.SuspendLayout();
			  ((System.ComponentModel.ISupportInitialize)(this.kopplungList1)).BeginInit();
			  this.SuspendLayout();
			  // 
			  // panelButtons
			  // 
			  this.panelButtons.Controls.Add(this.btnWieKopplungen);
			  this.panelButtons.Controls.Add(this.btnZuordnungsstatistik);
			  resources.ApplyResources(this.panelButtons, "panelButtons");
			  this.panelButtons.Name = "panelButtons";
			  // 
			  // btnWieKopplungen
			  // 
			  resources.ApplyResources(this.btnWieKopplungen, "btnWieKopplungen");
			  this.btnWieKopplungen.Name = "btnWieKopplungen";
			  this.btnWieKopplungen.UseVisualStyleBackColor = true;
			  this.btnWieKopplungen.Click += new System.EventHandler(this.btnWieKopplungen_Click);
			  // 
			  // btnZuordnungsstatistik
			  // 
			  resources.ApplyResources(this.btnZuordnungsstatistik, "btnZuordnungsstatistik");
			  this.btnZuordnungsstatistik.Name = "btnZuordnungsstatistik";
			  this.btnZuordnungsstatistik.UseVisualStyleBackColor = true;
			  this.btnZuordnungsstatistik.Click += new System.EventHandler(this.btnZuordnungsstatistik_Click);
			  // 
			  // kopplungList1
			  // 
			  this.kopplungList1.CanShowZuordnungsstatistik = false;
			  resources.ApplyResources(this.kopplungList1, "kopplungList1");
			  this.kopplungList1.Name = "kopplungList1";
			  this.kopplungList1.AutoChooseColumn += new BriveVik.Easymap.Controls.Kopplung.AutoChooseColumnHandler(this.KopplungList1_AutoChooseColumn);
			  // 
			  // PageInseldarstellungIterationControllerDataSettings
			  // 
			  resources.ApplyResources(this, "$this");
			  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			  this.Controls.Add(this.kopplungList1);
			  this.Controls.Add(this.panelButtons);
			  this.Name = "PageInseldarstellungIterationControllerDataSettings";
			  this.panelButtons.ResumeLayout(false);
			  ((System.ComponentModel.ISupportInitialize)(this.kopplungList1)).EndInit();
			  this.ResumeLayout(false);

		  }
		  #endregion
	 }
}
