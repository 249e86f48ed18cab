/*
 * Hosts a paper-based drawing surface and wires its events for the map view. It records paint
 * failures for IErrorState, rebuilds every grid when the measurement target's metric changes, and
 * forwards ScaleCalculationMode changes of the current paper to ScaleCalculationModeChanged. A
 * left click outside the paper selects the paper, but only if other objects are selected and focus
 * did not arrive within the last 500 ms. The subscriptions to Root and to the paper are moved
 * whenever either object is replaced and removed in Dispose. Each paint pass first moves the
 * current error to a previous slot and clears it, so a repeated error does not raise a change
 * again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Controls.MapView_;
using System.Windows.Forms;
using Special = BriveVik.WindowlessComponents.Special.Special;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls {
	/// <summary>
	/// MapView
	/// </summary>
	[LTHelp("MapView")]
	[HideNode] // ausgeblendet, damit noch ein Element im Baum vorhanden ist - Probleme bei Bearbeitung in Prgogrammen außerhalb
	public class EasyMapContainerCtrl : Special.PaperBasedContainerCtrl, IErrorState {
		/// <summary>
		/// Environment.TickCount at the last GotFocus; Root_MouseUp ignores clicks that come within
		/// 500 ms of it.
		/// </summary>
		private int _GotFocusTickCount;
		private System.ComponentModel.IContainer components;
		public EasyMapContainerCtrl() {
			EnablePaint = false;

			InitializeComponent();
			// Root can be replaced by ReadXml, which detaches this handler and attaches it again;
			// Dispose removes it.
			Root.MouseUp += Root_MouseUp;
			Changed += EasyMapContainerCtrl_Changed;

			PaintError += HandlePaintError;
			BeforePaintContent += HandleBeforePaintContent;
			WheelZoom = new EMMouseWheelZoom(this);

			GotFocus += EasyMapContainerCtrl_GotFocus;

		}
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}

			if (Root != null) {
				Root.MouseUp -= Root_MouseUp;
			}

			if (Zeichenflaeche != null) {
				Zeichenflaeche.Changed -= Zeichenflaeche_Changed;
			}

			WheelZoom?.Dispose();

			// Setting the event to null drops all outside subscribers, so this control no longer
			// references them.
			ScaleCalculationModeChanged = null;

			base.Dispose(disposing);
		}
		public EMMouseWheelZoom WheelZoom { get; private set; }

		/// <summary>
		/// Moves the Changed subscription from the old paper to the new one; either argument may be
		/// null.
		/// </summary>
		protected override void OnZeichenflaecheChanged(Paper zfOld, Paper zfNew) {
			if (zfOld != null) {
				zfOld.Changed -= Zeichenflaeche_Changed;
			}
			base.OnZeichenflaecheChanged(zfOld, zfNew);
			if (zfNew != null) {
				zfNew.Changed += Zeichenflaeche_Changed;
			}
		}
		// MouseUp am Maprool, damit es erlaubt wird, die Zeichenfläche im Designer zu selektieren
		private void Root_MouseUp(object sender, MouseEventArgsF e) {
			// Only left-button clicks that no element has already handled are considered.
			if (e.Button != MouseButtons.Left || e.Handled) { return; }
			if (SelectedObjects.Count > 0 && !SelectedObjects.Contains(Zeichenflaeche)) {
				// The click is mapped into paper coordinates through the inverse transform so it
				// can be tested against the paper's Location.
				var pt = e.Point.TransformPoint(Zeichenflaeche.InverseCompositeTransform);
				// Example: focus at tick 10000 and release at 10300 gives 300, so nothing is
				// selected; a release at 10600 gives 600 and selects the paper.
				if (!Zeichenflaeche.Location.Contains(pt) && (Environment.TickCount - _GotFocusTickCount) > 500) {
					TraceHelper.TraceVerbose($"GotFocus: {Environment.TickCount}");
					Zeichenflaeche.Select();
				}
			}
		}

		private void EasyMapContainerCtrl_GotFocus(object sender, EventArgs e)
		{
			_GotFocusTickCount = Environment.TickCount;
			TraceHelper.TraceVerbose($"GotFocus: {_GotFocusTickCount}");
		}
		private void EasyMapContainerCtrl_Changed(object sender, LTComponentChangedEventArgs e) {
			var prop = e.GetChangedProperty();
			if (prop != nameof(MeasurementTarget)) { return; }

			// The direct cast expects property-changed arguments whenever the changed property is
			// MeasurementTarget.
			var pe = (LTComponentPropertyChangedEventArgs)e;

			// Values that are not IMeasurementComponent are skipped on both sides, so only real
			// measurement components stay subscribed.
			var old = pe.OldValue as IMeasurementComponent;
			if (old != null) {
				old.MetricChanged -= MeasurementComponent_MetricChanged;
			}

			var newMc = pe.NewValue as IMeasurementComponent;
			if (newMc != null) {
				newMc.MetricChanged += MeasurementComponent_MetricChanged;
			}
		}
		private void MeasurementComponent_MetricChanged(object sender, EventArgs e) {
			// Every Grid below Root is rebuilt so that it uses the new metric.
			var grids = LTComponentHelper.FindByType<Grid>(Root);
			foreach (var grid in grids) {
				grid.Rebuild();
			}
		}
		public override void ReadXml(XmlReader reader) {
			var h = new LTXmlReaderHelper(reader);
			Root.MouseUp -= Root_MouseUp;
			h.ReadElements(base.ReadXml);
			// Reading XML may replace Root, so the handler is detached beforehand and attached
			// again once.
			Root.MouseUp -= Root_MouseUp;
			Root.MouseUp += Root_MouseUp;
		}
		public override void WriteXml(XmlWriter writer) {
			var h = new LTXmlWriterHelper(writer);
			h.WriteBaseClass(base.WriteXml);
		}
		private void HandleBeforePaintContent(object sender, EventArgs e) {
			// Example: a pass fails with "X", and the next pass fails with "X" again, so no change
			// is raised; a pass without an error leaves _paintError null without raising Changed.
			_lastErrorBeforePaint = _paintError;
			_paintError = null;
		}
		private string _paintError;
		private string _lastErrorBeforePaint;
		private void HandlePaintError(object sender, PaintErrorEventArgs e) {
			// Null arguments or a null error give a null message, which counts as no error.
			_paintError = e?.Error?.Message;
			if (_paintError != _lastErrorBeforePaint) {
				RaiseChanged(ChangeCategory.Property);
			}
		}
		public bool HasErrors() {
			return _paintError != null;
		}
		public IEnumerable<ErrorStateItem> GetErrors() {
			if (_paintError != null) {
				// Uses the MapView's caption when that service exists, and otherwise the resource
				// text.
				var caption = this.GetService<MapView>()?.Caption ?? Properties.Resources.Blatt;
				yield return new ErrorStateItem(this, ErrorSeverity.Error,
					string.Format(Properties.Resources.FmtAktualisierungVon, caption), _paintError);
			}
		}

		public event EventHandler ScaleCalculationModeChanged;
		private void Zeichenflaeche_Changed(object sender, LTComponentChangedEventArgs e) {
			if (ScaleCalculationModeChanged == null) { return; }

			var changedProperty = e.GetChangedProperty();
			if (changedProperty != nameof(ScaleCalculationMode)) { return; }

			ScaleCalculationModeChanged(this, EventArgs.Empty);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasyMapContainerCtrl));
			this.SuspendLayout();
			// 
			// EasyMapContainerCtrl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Font = null;
			this.Name = "EasyMapContainerCtrl";
			this.ResumeLayout(false);
		}
	}
}
