/*
 * Provides a wizard page that edits a report's InseldarstellungIterationController: the user picks
 * a layer and which of its child areas to iterate, and whether the whole map is included. Document
 * must be set before Report, because the Report setter checks it and the Document setter hands the
 * document to the selection control as its object navigator. Some edits reach the controller at
 * once: a changed preselected layer in the control is written straight to the controller. The rest
 * is written only in OnPageApply, which sets the layer, its enclosing GeographicArea, the
 * whole-map mode and the area filter. While it writes, nIgnoreChanged makes the page ignore the
 * report's change notifications.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Dialogs.Hierarchical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

namespace BriveVik.Easymap.App.Reporting.UI
{
	[Common.Help.LTHelp("Gebietsreport")]
	public class PageInseldarstellungIterationController : WizardPage, IMinimumSizeEx, IReportPage, System.ComponentModel.ISupportInitialize
	{
		/// <summary>
		/// Set by Dispose so the Report and Document setters can be cleared without the document
		/// check or the control update.
		/// </summary>
		bool _disposing;
		private System.ComponentModel.IContainer components;
		private HierachicalSelectionControl hierachicalSelectionControl1;
		private LocalizedText localizedTextReportWaereLeer;
		private Panel panel1;
		private CheckBox checkBoxIncludeGesamtansicht;

		#region Constructors
		public PageInseldarstellungIterationController()
		{
			InitializeComponent();

			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);

			ApplyPageHelpKeyword = true;

			// ShowLayer limits which layers the control lists, and ShouldSelectItem decides each
			// child's initial check state from the controller's filter.
			HierachicalSelectionControl.PropertyChanged += HierachicalSelectionControl_PropertyChanged;
			HierachicalSelectionControl.ShowLayer += HierachicalSelectionControl_ShowLayer;
			HierachicalSelectionControl.ShouldSelectItem += HierachicalSelectionControl_ShouldSelectItem;

			ApplyAutoScaleModeFont(typeof(PageInseldarstellungIterationController));
		}
		
		protected override AutoScaleMode DefaultAutoScaleMode
		{
			get
			{
				return AutoScaleMode.Inherit;
			}
		}

		#endregion

		#region Align none

		protected override void Dispose(bool disposing)
		{
			// Must come before the two assignments below, so that Report = null and Document =
			// null skip their checks while the page is torn down.
			_disposing = true;
			Report = null;
			Document = null;
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region nettoFrame size
		protected HierachicalSelectionControl HierachicalSelectionControl
		{
			get { return this.hierachicalSelectionControl1; }
		}

		public override System.Drawing.Size MinimumSize
		{
			get
			{
				return PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
			}
		}
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			if (AutoSize)
			{
				// With AutoSize on, proposedSize is ignored and the scroll-free minimum of the
				// children is returned.
				return ((IMinimumSizeEx)this).GetScrollFreeMinimumSize();
			}
			else
			{
				return PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
			}
		}
		System.Drawing.Size IMinimumSizeEx.GetScrollFreeMinimumSize()
		{
			System.Drawing.Size szMinimum = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
			return szMinimum;
		}
		#endregion

		#region Events
		private void PageReportAreaSelection_Load(object sender, EventArgs e)
		{
			// Clears the modified state after load, so filling the control is not counted as a
			// user edit.
			HierachicalSelectionControl.ResetModified();
		}

		EMReportComponent m_report = null;
		InseldarstellungIterationController m_iic;

		public EMReportComponent Report
		{
			get
			{
				return m_report;
			}
			set
			{
				// Only a non-null report is refused without a document, so clearing the report is
				// always allowed.
				if (value != null && Document == null && !_disposing)
                {
					throw new InvalidOperationException("589579255: Zuerst muss das Dokument gesetzt werden.");
                }

				// Detaches from the previous report before replacing it, so a stale report can no
				// longer call m_report_Changed.
				if (m_report != null)
				{
					m_report.Changed -= m_report_Changed;
				}
				m_report = value;
				if (m_report != null)
				{
					m_iic = m_report.IterationController as InseldarstellungIterationController;
					if (m_iic == null)
					{
						throw new Exception("Seite dient nur zum Editieren von InseldarstellungIterationController");
					}

					HierachicalSelectionControl.PreselectedLayer = ControllingLayer;
					// Only the allways mode shows as checked, and any other mode shows unchecked;
					// OnPageApply writes back either allways or never.
					checkBoxIncludeGesamtansicht.Checked = m_iic.IncludeWholeMap == IncludeWholeMapModes.allways;

					m_report.Changed += m_report_Changed;
				}
			}
		}
		public Doc.EMDocument Document
		{
			get
			{
				return m_doc;
			}
            set
            {
                m_doc = value;
                if (_disposing)
				{
					return;
				}
				HierachicalSelectionControl.ObjectNavigator = (Common.Hierarchy.IObjectNavigator)m_doc;
            }
		}
		Doc.EMDocument m_doc;
		/// <summary>
		/// Counter above zero while OnPageApply writes to the controller; it is decremented in a
		/// finally block, so an early return still restores it.
		/// </summary>
		int nIgnoreChanged = 0;
        WindowlessComponent ControllingLayer
        {
            get
            {
                return m_iic?.IteratedLayer as WindowlessComponent;
            }
        }
        void m_report_Changed(object sender, LTComponentChangedEventArgs e)
		{
			if (nIgnoreChanged > 0)
			{
				return;
			}
			// Only a change of the IterationController property is acted on; null or other
			// property names are ignored.
			String sProp = e.GetChangedProperty();
			if (sProp == null)
			{
				return;
			}
			else if (sProp == "IterationController")
			{
				// The report got a new controller, so the page fetches it again and re-preselects
				// its layer; a controller of another type leaves m_iic null.
				m_iic = m_report.IterationController as InseldarstellungIterationController;
				HierachicalSelectionControl.PreselectedLayer = ControllingLayer;
			}
		}
        protected System.Collections.Generic.List<Object> m_selektion;
		void HierachicalSelectionControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (m_iic != null)
				if (e.PropertyName == "PreselectedLayer")
				{
					// The preselected layer goes to the controller at once, unlike the selected
					// keys, which are written only on apply.
					m_iic.IteratedLayer = HierachicalSelectionControl.PreselectedLayer as IVirtualChildProvidingLayer;
				}
            if (e.PropertyName == "Modified")
            {
                // Only raises the page flag; the control reporting false does not clear it.
                if (HierachicalSelectionControl.Modified)
                {
                    Modified = true;
                }
            }
		}
		private void HierachicalSelectionControl_ShowLayer(object sender, ShowLayerEventArgs e)
		{
			e.ShowLayer = ShowLayer(e.Layer);
		}
		/// <summary>
		/// A layer is shown only if it is a GeographicLayer whose logical layer is a mask provider
		/// and not a dead-border layer; the dead-border test runs first, so a layer that is both
		/// stays hidden.
		/// </summary>
		private static bool ShowLayer(BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer vcpl)
		{
			BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer gl = vcpl as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
			if (gl != null)
			{
				BriveVik.Maps.Providers.ILogicalLayer ll = gl.LogicalLayer;
				if (ll is ILogicalDeadBorderLayer)
				{
					return false;
				}
				if (ll is IMaskProvider)
				{
					return true;
				}
			}
			return false;
		}
		private void HierachicalSelectionControl_ShouldSelectItem(object sender, ShouldSelectItemEventArgs e)
		{
			e.Select = ShouldSelectChild(e.Layer, e.Key);
		}
		private bool ShouldSelectChild(IVirtualChildProvidingLayer vcpl, Object keyChild)
        {
			// Children of any layer other than the controlling one start selected.
			if (vcpl != ControllingLayer)
			{
				return true;
			}
			if (m_iic == null)
			{
				return false;
			}
			else if (m_iic.Gebietsfilter == null)
			{
				// A null filter means every child is included. Otherwise a child is selected only
				// if its key's string is in the filter; with filter {"A","C"}, key "B" starts
				// unchecked.
				return true;
			}
			else
			{
				return m_iic.Gebietsfilter.Contains(keyChild.ToString());
			}
		}
		#endregion

		#region Page Behaviour
		/// <summary>
		/// The page also counts as modified when the control's selected layer differs from the
		/// controller's iterated layer.
		/// </summary>
		protected override bool InternalIsModified()
		{
			if (m_iic == null)
			{
				return false;
			}
			else if (Object.Equals(HierachicalSelectionControl.SelectedLayer, m_iic.IteratedLayer) == false)
			{
				return true;
			}
			return base.InternalIsModified();
		}
		protected override bool OnPageApply(WizardPage.ApplyReasons r)
		{
			if (!base.OnPageApply(r))
            {
				return false;
            }
			nIgnoreChanged += 1;
			try
			{
				WindowlessComponent wi = HierachicalSelectionControl.SelectedLayer as WindowlessComponent;
				// The area is the nearest GeographicArea parent of the selected layer; with none,
				// apply fails before anything is written to the controller.
				GeographicArea ga = wi?.FindTypedParent<GeographicArea>();
				if (ga == null)
				{
					return false;
				}
				m_iic.IteratedLayer = HierachicalSelectionControl.SelectedLayer;
				m_iic.IterationArea = ga;
				m_iic.IncludeWholeMap = this.checkBoxIncludeGesamtansicht.Checked
					? IncludeWholeMapModes.allways
					: IncludeWholeMapModes.never;
				// Modified flags are cleared only after the values were applied successfully.
				bool bApplied = ApplySelection();
				if (bApplied)
				{
					base.Modified = false;
					HierachicalSelectionControl.ResetModified();
				}
				return bApplied;
			}
			finally
			{
				nIgnoreChanged -= 1;
			}
		}
		private bool ApplySelection()
		{
			if (m_iic == null)
			{
				return false;
			}
			// Gathers the selected child keys as strings, the form in which the filter stores and
			// compares them.
			BriveVik.Common.Collections.GenericBinaryTree.BST<string> i = new Common.Collections.GenericBinaryTree.BST<string>();
			i.AddRange(
				HierachicalSelectionControl.SelectedKeys.Select(k => k.ToString())
				);

			// Selecting as many keys as the layer has children clears the filter to null, meaning
			// all; with 5 children and 5 keys selected, no filter is stored.
			if (i.Count == m_iic.IteratedLayer.VChildCount)
			{
				m_iic.Gebietsfilter = null;
				return true;
			}

			// An empty selection shows the localized warning and fails, and the existing filter is
			// left unchanged.
			if (i.Count == 0)
			{
				MessageBox.Show(this, localizedTextReportWaereLeer.Value, Application.ProductName);
				return false;
			}
			m_iic.Gebietsfilter = i;
			return true;
		}
		#endregion

        private void checkBoxIncludeGesamtansicht_CheckedChanged(object sender, EventArgs e)
        {
            // Any toggle marks the page modified, even toggling back to the original state.
            Modified = true;
        }

        /// <summary>
        /// Forwards batch initialization to the selection control, so its updates can be deferred
        /// until EndInit.
        /// </summary>
        public void BeginInit()
        {
			HierachicalSelectionControl.BeginInit();
        }
		public void EndInit()
		{
			HierachicalSelectionControl.EndInit();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageInseldarstellungIterationController));
			this.hierachicalSelectionControl1 = new HierachicalSelectionControl();
			this.localizedTextReportWaereLeer = new LocalizedText(this.components);
			this.panel1 = new Panel();
			this.checkBoxIncludeGesamtansicht = new CheckBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// hierachicalSelectionControl1
			// 
			resources.ApplyResources(this.hierachicalSelectionControl1, "hierachicalSelectionControl1");
			this.hierachicalSelectionControl1.Name = "hierachicalSelectionControl1";
			// 
			// localizedTextReportWaereLeer
			// 
			resources.ApplyResources(this.localizedTextReportWaereLeer, "localizedTextReportWaereLeer");
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.checkBoxIncludeGesamtansicht);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// checkBoxIncludeGesamtansicht
			// 
			resources.ApplyResources(this.checkBoxIncludeGesamtansicht, "checkBoxIncludeGesamtansicht");
			this.checkBoxIncludeGesamtansicht.Name = "checkBoxIncludeGesamtansicht";
			this.checkBoxIncludeGesamtansicht.UseVisualStyleBackColor = true;
			this.checkBoxIncludeGesamtansicht.CheckedChanged += new EventHandler(this.checkBoxIncludeGesamtansicht_CheckedChanged);
			// 
			// PageInseldarstellungIterationController
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.hierachicalSelectionControl1);
			this.Controls.Add(this.panel1);
			this.Name = "PageInseldarstellungIterationController";
			this.Load += new EventHandler(this.PageReportAreaSelection_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
