/*
 * A user control that stacks structure-level parts on top of a fixed base part, forming a pyramid
 * of map layers for the new-hierarchy wizard. AddTop creates parts, and a part is removed when it
 * raises DeleteRequested. Each time a child is added or removed, AdjustParts recomputes every
 * part's width percentage, tab order and add/delete buttons. Data comes from the host through two
 * events: AvailableRootsRequested supplies the base part's root choices, and
 * StrukturMetadataRequested supplies the names for one level. Level indexes run from 0 for the
 * first added part up to the newest part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramideParts;
using BriveVik.Maps.Providers;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls {
	[ToolboxItem(false)]
	public class LayerPyramide : UserControl {
		/// <summary>
		/// Shared default for the part background; ShouldSerializePyramidePartBackgroundColor
		/// compares against it.
		/// </summary>
		static public Color PyramidePartDefaultBackgroundColor = SystemColors.ControlLight;
		private Color _PyramidePartBackgroundColor = PyramidePartDefaultBackgroundColor;
		/// <summary>
		/// When true, structure-level parts are disabled, both existing ones (through
		/// OnlyRootIsEditable) and those AddTop creates later; the base part is not touched.
		/// </summary>
		private bool m_bOnlyRootIsEditable;
		/// <summary>
		/// Read only by AdjustParts, so a change shows up at the next addition or removal of a
		/// part.
		/// </summary>
		private bool m_forbidAddLayers;
		private System.ComponentModel.IContainer components;
		private PyramidePartKartengrundlage pyramidePartKartengrundlage1;

		public LayerPyramide() {
			InitializeComponent();
			// InitializeComponent creates the base part without the part colour, so it is assigned
			// here.
			pyramidePartKartengrundlage1.BackColor = PyramidePartBackgroundColor;
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			// Dropping the subscribers means the disposed control no longer holds delegates into
			// its host.
			if (disposing) {
				AvailableRootsRequested = null;
				StrukturMetadataRequested = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayerPyramide));
			this.pyramidePartKartengrundlage1 = new PyramidePartKartengrundlage();
			this.SuspendLayout();
			// 
			// pyramidePartKartengrundlage1
			// 
			resources.ApplyResources(this.pyramidePartKartengrundlage1, "pyramidePartKartengrundlage1");
			this.pyramidePartKartengrundlage1.Name = "pyramidePartKartengrundlage1";
			this.pyramidePartKartengrundlage1.SelectedRoot = null;
			this.pyramidePartKartengrundlage1.SelectedRootChanged += new System.EventHandler(this.pyramidePartKartengrundlage1_SelectedRootChanged);
			// 
			// LayerPyramide
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pyramidePartKartengrundlage1);
			this.Name = "LayerPyramide";
			this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.LayerPyramide_ControlAdded);
			this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.LayerPyramide_ControlRemoved);
			this.ResumeLayout(false);
		}
		#endregion

		public Color PyramidePartBackgroundColor {
			get {
				return _PyramidePartBackgroundColor;
			}
			set {
				// Returning on an unchanged colour skips the walk over the children.
				if (value == PyramidePartBackgroundColor)
					return;
				_PyramidePartBackgroundColor = value;
				// Only children implementing ILayerPyramidePart are recoloured; other controls
				// keep their colour.
				foreach (Control c in this.Controls) {
					ILayerPyramidePart pp = c as ILayerPyramidePart;
					if (pp != null) {
						pp.BackColor = PyramidePartBackgroundColor;
					}
				}
			}
		}

		/// <summary>
		/// WinForms designer convention: the property is written to designer code only while it
		/// differs from the shared default.
		/// </summary>
		private bool ShouldSerializePyramidePartBackgroundColor() {
			return PyramidePartBackgroundColor != PyramidePartDefaultBackgroundColor;
		}

		/// <summary>
		/// Adds a new level at the top. Drawing and layout stay suspended while the part is
		/// inserted and configured, and the finally block resumes them even if a step throws, then
		/// repaints all children.
		/// </summary>
		public void AddTop() {
			RedrawInterruption.SuspendDrawing(this);
			PyramidePartStrukturebene pp = new PyramidePartStrukturebene();
			SuspendLayout();
			pp.SuspendLayout();
			try {
				pp.BackColor = PyramidePartBackgroundColor;
				Controls.Add(pp);
				// Child index 0 puts the new part first in Controls, which is where GetPart and
				// AdjustParts expect the newest level.
				Controls.SetChildIndex(pp, 0);
				pp.Dock = DockStyle.Bottom;
				pp.Enabled = !m_bOnlyRootIsEditable;
				// With the base part and N parts in Controls, Count - 2 is N - 1, the index
				// GetPart gives the newest part; the first AddTop sees Count 2 and asks for layer
				// 0.
				FillNewStructure(pp, this.Controls.Count - 2);
				pp.DeleteRequested += new EventHandler(pp_DeleteRequested);
				pp.AddNewRequested += new EventHandler(pp_AddNewRequested);
				// Controls.Add already ran AdjustParts through ControlAdded, but before
				// SetChildIndex moved the part to the front; this call recomputes from the final
				// order.
				AdjustParts();
			}
			finally {
				pp.ResumeLayout(true);
				ResumeLayout(true);
				RedrawInterruption.ResumeDrawing(this);
				Invalidate(true);
			}
			// Focus and theming are applied after drawing has resumed, to the finished part.
			pp.Focus();
			TraceHelper.Assert(AutoScrollMinSize == new Size(0, 1));
			WizardDialog.ApplyTheme(pp);
		}

		/// <summary>
		/// Raised by the top part's add button; adds a level, then scrolls the requesting part into
		/// view.
		/// </summary>
		private void pp_AddNewRequested(object sender, EventArgs e) {
			PyramidePartStrukturebene pp = sender as PyramidePartStrukturebene;
			if (pp == null)
				return;
			AddTop();
			ScrollControlIntoView(pp);
		}

		private void pp_DeleteRequested(object sender, EventArgs e) {
			PyramidePartStrukturebene pp = sender as PyramidePartStrukturebene;
			if (pp == null)
				return;

			// Removing fires ControlRemoved, which re-runs AdjustParts for the remaining levels;
			// the part is disposed because Controls no longer owns it.
			this.Controls.Remove(pp);
			pp.Dispose();
		}

		public void Fill() {
			FillKartengrundlagen(null);
		}

		public void Fill(IGeographicStructure preselect) {
			FillKartengrundlagen(preselect);
		}

		/// <summary>
		/// The handler is expected to fill AvailableRoots; with no subscriber, Fill does nothing.
		/// </summary>
		public event EventHandler<AvailableRootsRequestedArgs> AvailableRootsRequested;
		public class AvailableRootsRequestedArgs : EventArgs {
			public IEnumerable<IGeographicStructure> AvailableRoots { get; set; }
		}

		/// <summary>
		/// Passes the roots the handler set, plus the structure to preselect (null for none), to
		/// the base part.
		/// </summary>
		private void FillKartengrundlagen(IGeographicStructure preselect) {
			if (AvailableRootsRequested == null)
				return;
			var ea = new AvailableRootsRequestedArgs();
			AvailableRootsRequested(this, ea);
			if (ea != null)
				pyramidePartKartengrundlage1.SetRoots(ea.AvailableRoots, preselect);
		}

		public event EventHandler<StrukturMetadataRequestedArgs> StrukturMetadataRequested;
		public class StrukturMetadataRequestedArgs : EventArgs {
			public int LayerNr { get; set; }
			public string SingularName { get; set; }
			public string PluralName { get; set; }
			public string StructureName { get; set; }
		}

		/// <summary>
		/// Asks the host for the names of level n and copies them into the part. Without a
		/// subscriber the part keeps its names; names the handler leaves unset arrive as null.
		/// </summary>
		private void FillNewStructure(PyramidePartStrukturebene pps, int n) {
			if (StrukturMetadataRequested == null)
				return;
			var ea = new StrukturMetadataRequestedArgs();
			ea.LayerNr = n;
			StrukturMetadataRequested(this, ea);
			pps.StructureName = ea.StructureName;
			pps.SingularName = ea.SingularName;
			pps.PluralName = ea.PluralName;
		}

		public BriveVik.Maps.Providers.IGeographicStructure SelectedRoot {
			get {
				return pyramidePartKartengrundlage1.SelectedRoot;
			}
			set {
				pyramidePartKartengrundlage1.SelectedRoot = value;
			}
		}

		public bool OnlyRootIsEditable {
			get {
				return m_bOnlyRootIsEditable;
			}
			set {
				// Applies to parts that exist now; later parts read the field in AddTop.
				m_bOnlyRootIsEditable = value;
				for (int i = 0; i < PartCount; i++) {
					var pp = GetPart(i);
					pp.Enabled = !m_bOnlyRootIsEditable;
				}
			}
		}

		public bool BaseLayerIsEditable {
			get {
				return pyramidePartKartengrundlage1.Enabled;
			}
			set {
				pyramidePartKartengrundlage1.Enabled = value;
			}
		}

		/// <summary>
		/// Subscriptions go straight to the base part; this control never raises the event itself.
		/// </summary>
		public event EventHandler AddRootLayerRequested {
			add {
				pyramidePartKartengrundlage1.AddRootLayerRequested += value;
			}
			remove {
				pyramidePartKartengrundlage1.AddRootLayerRequested -= value;
			}
		}

		#region Parts
		/// <summary>
		/// Counts only structure-level parts, not the base part, by scanning Controls on every
		/// call.
		/// </summary>
		public int PartCount {
			get {
				return (from Control c in this.Controls where c is PyramidePartStrukturebene select c).Count();
			}
		}

		/// <summary>
		/// Controls holds parts newest first, so counting starts at PartCount - 1: for parts [C, B,
		/// A], C is 2, B is 1 and A, the first added, is 0. An index out of range yields null.
		/// </summary>
		private PyramidePartStrukturebene GetPart(int n) {
			int idx = PartCount - 1;
			foreach (Control c in this.Controls) {
				var pp = c as PyramidePartStrukturebene;
				if (pp != null) {
					if (idx == n)
						return pp;
					idx--;
					if (idx < 0)
						break;
				}
			}
			return null;
		}

		#region Setzung der Metadata!
		/// <summary>
		/// Each getter reads one name from the part at nPart, indexed as in GetPart.
		/// </summary>
		public string GetPlural(int nPart) {
			var pp = GetPart(nPart);
			return pp.PluralName;
		}

		public string GetSingular(int nPart) {
			var pp = GetPart(nPart);
			return pp.SingularName;
		}

		public string GetStructureName(int nPart) {
			var pp = GetPart(nPart);
			return pp.StructureName;
		}
		#endregion
		#endregion

		public bool ForbidAddLayers {
			get {
				return m_forbidAddLayers;
			}
			set {
				m_forbidAddLayers = value;
			}
		}

		/// <summary>
		/// Walks Controls in reverse, from the oldest part to the newest, giving part i the width
		/// 100 - 20(i+1)/(n+1) percent; for n = 3 that is 95, 90 and 85, so levels narrow upward.
		/// Only the newest part gets the add button, and only when adding is not forbidden. Delete
		/// is shown only while more than one part exists.
		/// </summary>
		private void AdjustParts() {
			int n = PartCount;
			int i = 0;
			int ymax = 0;
			bool showAdd = !this.ForbidAddLayers;
			foreach (Control c in this.Controls.Cast<Control>().Reverse()) {
				var pp = c as PyramidePartStrukturebene;
				if (pp != null) {
					float pro = 100.0f - ((i + 1) * 20.0f) / (n + 1);
					pp.Percent = pro;
					pp.ShowAddNew = showAdd && (i == n - 1);
					pp.ShowDelete = n > 1;
					// For n = 3 the newest part gets tab index 2, the middle 3 and the oldest 4,
					// and the base part then gets n + 2 = 5.
					pp.TabIndex = n - i + 1;
					i++;
					ymax = Math.Max(ymax, pp.Bounds.Top);
				}
			}
			pyramidePartKartengrundlage1.TabIndex = n + 2;
		}

		private void LayerPyramide_ControlAdded(object sender, ControlEventArgs e) {
			AdjustParts();
		}

		private void LayerPyramide_ControlRemoved(object sender, ControlEventArgs e) {
			AdjustParts();
		}

		/// <summary>
		/// When the chosen root is an aggregation structure, every existing level asks for its
		/// metadata again under its own index, overwriting the names it held.
		/// </summary>
		private void pyramidePartKartengrundlage1_SelectedRootChanged(object sender, EventArgs e) {
			if (this.SelectedRoot is BriveVik.Maps.Aggregation.Physical.AggregationStructure) {
				// Bereits erzeugte Strukturen müssen unbedingt neu gefüllt werden...
				for (int i = 0; i < PartCount; i++) {
					FillNewStructure(GetPart(i), i);
				}
			}
		}
	}
}
