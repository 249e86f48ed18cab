/*
 * Wizard page that hosts a macro editing control, passes its settings through to that control and
 * relays the control's change notifications and table-selection requests. When the page is
 * activated inside a wizard, the control's reset button is moved into the wizard's bottom panel
 * behind a placeholder panel, and it is moved back when the page is deactivated. Choosing a source
 * table works only if a subclass overrides CreatePageChooseMatchingTable, because the base version
 * returns null and the request is then cancelled.
 */
namespace BriveVik.Data.Matching
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using BriveVik.Common.Controls.Wizard;
	using BriveVik.Data.Common;
	using BriveVik.Data.List;
	using SysGeom = System.Drawing;
	using BriveVik.Common.Controls;
	using System.ComponentModel;
	using BriveVik.Data.Aggregation;
	using BriveVik.Common.Logging;
	using BriveVik.Common.Controls.Localization;
	using BriveVik.Common.Controls.Containers;

	public partial class GenericMacroPage : WizardPage, System.ComponentModel.INotifyPropertyChanged, IMinimumSizeEx
	{
		/// <summary>
		/// Spacer added to the wizard's bottom panel just before the reset button; it is created
		/// here and sized in the constructor.
		/// </summary>
		private System.Windows.Forms.Panel pnlPlaceholder = new Panel();

		public GenericMacroPage()
		{
			InitializeComponent();

			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);
			MinimumSize = new Size(MacroControl.MinimumSize.Width + Padding.Horizontal, MinimumSize.Height);
			pnlPlaceholder.Size = new Size(50, 10);

			ApplyAutoScaleModeFont(typeof(GenericMacroPage));
		}

		protected override System.Windows.Forms.AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

		protected virtual void OnBeforeInitializeComponent() { }
		protected virtual void OnAfterInitializeComponent() { }

		public override Size GetPreferredSize(Size proposedSize)
		{
			// With AutoSize on, the size comes from the auto-size helper; otherwise a fixed
			// calculation is used, given 500 by 365 along with the proposed size.
			if (AutoSize)
				return AutoSizeHelper.GetPreferredAutoSize(this);
			else
				return PreferredSizeCalculations.CalcPreferredSizeFixed(this, 500, 365, proposedSize);
		}

		Size IMinimumSizeEx.GetScrollFreeMinimumSize()
		{
			Size s = MinimumSize;
			// Merges the page's own minimum with the hosted control's scroll-free minimum through
			// Max, so the result also covers what the control needs.
			s = s.Max(((IMinimumSizeEx)MacroControl).GetScrollFreeMinimumSize());
			return s;
		}

		/// <summary>
		/// The getter derives the value from the child controls, and the setter discards whatever
		/// is assigned, so the minimum size cannot be set directly.
		/// </summary>
		public override Size MinimumSize
		{
			get
			{
				return this.CalcMinimumSizeFromChilds();
			}
			set
			{
			}
		}

		protected override void OnAutoSizeChanged(EventArgs e)
		{
			base.OnAutoSizeChanged(e);
			AutoSizeHelper.HandleAutoSizeChanged(this);
		}

		protected GenericMacroCtrl MacroControl => genericMacroControl1;

		[DefaultValue(true)]
		public bool UseMapMakros { get => MacroControl.UseMapMakros; set => MacroControl.UseMapMakros = value; }

		[DefaultValue(true)]
		public bool EnableMapMakros { get => MacroControl.EnableMapMakros; set => MacroControl.EnableMapMakros = value; }

		[DefaultValue(true)]
		public bool UseDataMakros { get => MacroControl.UseDataMakros; set => MacroControl.UseDataMakros = value; }

		[DefaultValue(TableEditModes.AllowChange)]
		public TableEditModes AllowChangeTable { get => MacroControl.AllowChangeTable; set => MacroControl.AllowChangeTable = value; }

		public object TargetTable { get => MacroControl.TargetTable; set => MacroControl.TargetTable = value; }

		[DefaultValue(true)]
		public bool AggregationModeRequiredForSourceTableMacros { get => MacroControl.AggregationModeRequiredForSourceTableMacros; set => MacroControl.AggregationModeRequiredForSourceTableMacros = value; }

		public object SourceTable { get => MacroControl.SourceTable; set => MacroControl.SourceTable = value; }

		public string SourceKeyColumnName { get => MacroControl.SourceKeyColumnName; set => MacroControl.SourceKeyColumnName = value; }
		public string TargetKeyColumnName { get => MacroControl.TargetKeyColumnName; set => MacroControl.TargetKeyColumnName = value; }

		public string MakroText { get => MacroControl.MakroText; set => MacroControl.MakroText = value; }
		public string NoDataDefaultText { get => MacroControl.NoDataDefaultText; set => MacroControl.NoDataDefaultText = value; }

		public AggregationMode? FixedAggregationMode { get => MacroControl.FixedAggregationMode; set => MacroControl.FixedAggregationMode = value; }

		[Localizable(true)]
		public string Erlaeuterung { get => MacroControl.Erlaeuterung; set => MacroControl.Erlaeuterung = value; }

		/// <summary>
		/// The button is taken off the page, given the size of the wizard's apply button, and added
		/// after the placeholder panel. Exceptions are traced instead of thrown, so page activation
		/// carries on even if the move fails.
		/// </summary>
		private void MoveResetButtonToWizardPanel()
		{
			try
			{
				if (ParentWizard != null)
				{
					var btn = MacroControl.ResetButton;
					this.Controls.Remove(btn);
					btn.Size = ParentWizard.ApplyButton.Size;
					ParentWizard.PanelBottom.Controls.Add(this.pnlPlaceholder);
					ParentWizard.PanelBottom.Controls.Add(btn);
				}
			}
			catch (Exception exc)
			{
				TraceHelper.TraceError(exc, true);
			}

		}
		/// <summary>
		/// Reverses MoveResetButtonToWizardPanel by taking the button and placeholder out of the
		/// wizard panel and returning the button to the page. Failures are traced, as in the
		/// forward move.
		/// </summary>
		private void MoveResetButtonBackToPage()
		{
			try
			{
				if (ParentWizard != null)
				{
					var btn = MacroControl.ResetButton;
					ParentWizard?.PanelBottom?.Controls?.Remove(btn);
					ParentWizard?.PanelBottom?.Controls?.Remove(this.pnlPlaceholder);
					this.Controls.Add(btn);
				}
			}
			catch (Exception exc)
			{
				TraceHelper.TraceError(exc, true);
			}
		}

		protected override void OnPageActivating()
		{
			base.OnPageActivating();
			// Runs after base activation; the deactivation override below moves the button back
			// before calling its base.
			if (ParentWizard != null)
				MoveResetButtonToWizardPanel();
		}

		protected override void OnPageDeactivating()
		{
			if (ParentWizard != null)
				MoveResetButtonBackToPage();
			base.OnPageDeactivating();
		}

		protected virtual PageChooseMatchingTable CreatePageChooseMatchingTable()
		{
			return null;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventArgs a = new PropertyChangedEventArgs(propertyName);
			// The overridable hook runs before the external subscribers are notified.
			OnPropertyChanged(a);
			if (PropertyChanged != null) PropertyChanged(this, a);
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
		}

		private void genericMacroControl1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(e.PropertyName);
			// Each change in the hosted control is passed on under the same property name and also
			// reported as a change in the modification state.
			RaiseHasModificationsChanged();
		}

		private void genericMacroControl1_ChooseTable(object sender, ChooseTableEventArgs e)
		{
			SimpleDialog dlg = new SimpleDialog();
			dlg.AutoFillCaption = true;
			PageChooseMatchingTable ct = CreatePageChooseMatchingTable();
			// With no page to show, the dialog is disposed and the request is cancelled, which
			// leaves the control's table unchanged.
			if (ct is null)
			{
				dlg.Dispose();
				e.Cancel = true;
				return;
			}
			// The target table is only handed to the page; after OK, just the source table and its
			// key column are written back to the event args.
			ct.TargetTable = e.TargetTable;
			ct.SourceTable = e.SourceTable;
			ct.SourceKeyColumnName = e.SourceKeyColumnName;

			dlg.Pages.Add(ct);
			if (dlg.ShowDialog(this) == DialogResult.Cancel)
			{
				ct.Dispose();
				dlg.Dispose();
				e.Cancel = true;
				return;
			}
			else
			{
				e.SourceTable = ct.SourceTable;
				e.SourceKeyColumnName = ct.SourceKeyColumnName;
				ct.Dispose();
				dlg.Dispose();
			}
		}
	}
}
