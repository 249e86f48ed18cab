/*
 * A wizard page that lets the user choose which areas of the report's controlling layer the report
 * covers, and stores that choice in the report's Gebietsfilter. Setting Report preselects the
 * controlling layer, makes the page its own object navigator and follows later ControllingLayer
 * changes. Only geographic layers with a mask provider and symbol analysis layers are offered. An
 * area starts selected when there is no filter or when its key is in the filter. Apply and Finish
 * write the selection back and refuse an empty one.
 */
using System;
using System.Collections.Generic;

using System.Linq;




using System.Windows.Forms;




using BriveVik.Common.Collections;
using BriveVik.Common.Collections.GenericBinaryTree;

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
using BriveVik.Maps.Analysis.Layers;




using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.Controls.Dialogs.Hierarchical;

namespace BriveVik.Easymap.App.Reporting.UI
{
	public class PageReportAreaSelection : PageHierachicalSelection, IObjectNavigator
	{
		#region Selection
		private EMSimpleReport m_report;
		protected List<object> m_selektion;
		#endregion Selection
		#region Constructors and Disposers
		public PageReportAreaSelection()
		{
			InitializeComponent();
			// The layer panel stays hidden, because the layer is taken from the report's
			// ControllingLayer when Report is set.
			this.panelLayerSelection.Visible = false;
		}
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			// Setting Report to null runs the setter, which detaches the Changed handler so the
			// report no longer refers to this page.
			this.Report = null;
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Constructors and Disposers

		#region Events


		private void PageReportAreaSelection_Load(object sender, System.EventArgs e)
		{

		}

		#endregion Events

		#region Properties
		public EMSimpleReport Report	{
			get	{ return m_report; }
			set	{
				if (m_report != null)
					m_report.Changed -= m_report_Changed;
				m_report = value;
				if (m_report != null)	{
					this.PreselectedLayer = m_report.ControllingLayer;
					// Lookups through the navigator then reach FindTypedObject below, which serves
					// the report's iteration area.
					this.ObjectNavigator = this;
					m_report.Changed += m_report_Changed;
				}
			}
		}

		private void m_report_Changed(object sender, BriveVik.Common.ComponentModel.LTComponentChangedEventArgs e) {
			// Only a property change of ControllingLayer matters here. It moves the preselection
			// to the new layer and reruns FillComboKarten.
			if (e.Category != BriveVik.Common.ComponentModel.ChangeCategory.PropertyChanged)
				return;
			BriveVik.Common.ComponentModel.LTComponentPropertyChangedEventArgs pc = e as BriveVik.Common.ComponentModel.LTComponentPropertyChangedEventArgs;
			if (pc == null || pc.PropertyName != "ControllingLayer")
				return;
			this.PreselectedLayer = Report.ControllingLayer;
			this.FillComboKarten();	
		}
		#endregion Properties
		#region Override FilterLayer
		protected override bool FilterLayer(IVirtualChildProvidingLayer vcpl)
		{
			if (vcpl as GeographicLayer != null)
				return ((vcpl as GeographicLayer).LogicalLayer as Maps.Providers.Masks.IMaskProvider) != null;
			if (vcpl as BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer != null)
				return true;
			return false;
		}
		#endregion Override FilterLayer

		#region Override ShouldSelectChild
		protected override bool ShouldSelectChild(IVirtualChildProvidingLayer vcpl, object keyChild)
		{
			// Only children of the controlling layer can start selected. Without a filter every
			// one of them is selected; otherwise only keys whose string form is in Gebietsfilter
			// are selected.
			if (vcpl != Report.ControllingLayer)
				return false;
			if (this.Report.Gebietsfilter == null)
				return true;
			return this.Report.Gebietsfilter.Contains(keyChild.ToString());
		}
		#endregion Override ShouldSelectChild
		public override bool Apply()
		{
			if (!ApplySelection())
			{
				return false;
			}
			return base.Apply();
		}

		public override bool Finish()
		{
			if (!ApplySelection())
			{
				return false;
			}

			return base.Finish();
		}


		/// <summary>
		/// Keys are compared by their string form. Example: with 12 areas in the iteration
		/// controller, choosing all 12 stores null, which means all areas. Choosing 0 shows a
		/// message and returns false, so Apply and Finish stop. Choosing 5 stores those 5 keys.
		/// </summary>
		private bool ApplySelection()
		{
			BST<string> filter = new BST<string>();
			filter.AddRange(SelectedKeys.Select(k => k.ToString()));
			if (filter.Count == this.Report.IterationController.Count)
            {
                Report.Gebietsfilter = null;
                return true;
            }

            if (filter.Count == 0)
            {
                MessageBox.Show("Ihr Report wäre leer. Wählen Sie mindestens ein Gebiet aus.");
                return false;
            }
            Report.Gebietsfilter = filter;
            return true;

		}

		#region IObjectNavigator Members

		public ILTComponent FindNamedObject(string name)
		{
			// Lookup by name is not served; the navigator answers only by type.
			return null;
		}

		public List<ILTComponent> FindTypedObject(Type t, bool bListDeleted)
		{
			List<ILTComponent> ltcList = new List<ILTComponent>();
			// Only a request for GeographicArea adds an entry, the report's iteration area. Any
			// other type yields an empty list.
			if (t == typeof(GeographicArea))
				ltcList.Add(this.Report.IterationArea as ILTComponent);
			return ltcList;
		}

		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BriveVik.Easymap.App.Reporting.UI.PageReportAreaSelection));
			this.panelLayerSelection.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.LineColor = System.Drawing.Color.Black;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "PageReportAreaSelection";
			this.Load += new System.EventHandler(this.PageReportAreaSelection_Load);
			this.panelLayerSelection.ResumeLayout(false);
			this.panelLayerSelection.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


	}
}
