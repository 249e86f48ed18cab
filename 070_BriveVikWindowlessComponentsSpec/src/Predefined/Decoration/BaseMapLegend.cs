namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration {
	using System;
	using System.Collections;

	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.Graphics;
	using BriveVik.Data.Matching;
	using BriveVik.Drawing;
	using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;

	/// <summary>
	/// Base of the older map legends (e.g. <see cref="AreaLegend"/>): a <see cref="HeaderedGrid"/>
	/// bound to a map component (<see cref="LegendRoot"/>) whose rows it fills itself in
	/// <see cref="InsertChildElements"/>. Changes of the root refill the legend.
	/// </summary>
	public abstract class BaseMapLegend : HeaderedGrid, IIconProvider {

		#region Constructors

		protected BaseMapLegend() {
		}

		#endregion Constructors

		#region Legend root

		private WindowlessComponent m_legendRoot;

		/// <summary>
		/// The map component the legend describes.
		/// </summary>
		public WindowlessComponent LegendRoot {
			get {
				return m_legendRoot;
			}
			set {
				if (ReferenceEquals(m_legendRoot, value)) {
					return;
				}
				var old = m_legendRoot;
				BeforeSetNewRoot();
				m_legendRoot = value;
				AfterSetNewRoot();
				RaisePropertyChanged("LegendRoot", old, m_legendRoot);
				InsertChildElements();
			}
		}

		/// <summary>
		/// The components offered as <see cref="LegendRoot"/> in the property pages.
		/// </summary>
		public IEnumerable MasterEnumerator { get; set; }

		/// <summary>
		/// Runs while the old root is still set: unhooks its events.
		/// </summary>
		protected virtual void BeforeSetNewRoot() {
			var old = m_legendRoot;
			if (old == null) {
				return;
			}
			// Must match the condition used in AfterSetNewRoot, or a handler would stay attached.
			if (ListenToInvalidatedEvent) {
				old.Invalidated -= new InvalidateEventHandlerF(LegendRoot_Invalidated);
			}
			old.Changed -= new LTComponentChangedEventHandler(LegendRoot_Changed);
		}

		/// <summary>
		/// Runs after the new root is set: hooks its events.
		/// </summary>
		protected virtual void AfterSetNewRoot() {
			var root = m_legendRoot;
			if (root == null) {
				return;
			}
			if (ListenToInvalidatedEvent) {
				root.Invalidated += new InvalidateEventHandlerF(LegendRoot_Invalidated);
			}
			root.Changed += new LTComponentChangedEventHandler(LegendRoot_Changed);
		}

		/// <summary>
		/// Whether a repaint of the root refills the legend.
		/// </summary>
		protected virtual bool ListenToInvalidatedEvent {
			get {
				return true;
			}
		}

		private void LegendRoot_Invalidated(object sender, InvalidateEventArgsF e) {
			InvalidateLayout();
		}

		private void LegendRoot_Changed(object sender, LTComponentChangedEventArgs e) {
			if (Deleted) {
				return;
			}
			if ((e.Category & ChangeCategory.DeleteStateChanged) == ChangeCategory.DeleteStateChanged
				&& m_legendRoot != null && m_legendRoot.Deleted) {
				Invalidate();
				return;
			}
			if ((e.Category & (ChangeCategory.StructuralChange | ChangeCategory.PropertyChanged | ChangeCategory.CaptionChanged)) != 0) {
				InsertChildElements();
			}
		}

		#endregion Legend root

		#region Contents

		/// <summary>
		/// The caption of a new legend.
		/// </summary>
		protected abstract string DefCaption { get; }

		/// <summary>
		/// The header shown while no root is set.
		/// </summary>
		protected abstract string InitialHeader { get; }

		/// <summary>
		/// Fills the rows and cells from the root.
		/// </summary>
		protected abstract void InsertChildElements();

		/// <summary>
		/// Macro resolution for the entry texts; taken from the root's logical layer.
		/// </summary>
		public IMacroSupport MacroSupport {
			get {
				return (m_legendRoot as GeographicLayer)?.LogicalLayer as IMacroSupport;
			}
		}

		/// <summary>
		/// Puts a text cell at the given column and row, reusing the element already there.
		/// </summary>
		protected void InsertTextBox(int spalte, int zeile, string text) {
			bool bDidAllocate;
			var tx = GetSubItem<FixedTextElement>(spalte, zeile, out bDidAllocate);
			tx.Text = text;
			tx.EmptyStringSizing = TextElement.EmptyStringSizingModes.TreatAsMinimalBox;
			tx.HorizontalAlignment = StringAlignment.Near;
			tx.Font = m_font;
			SetChild(spalte, zeile, tx);
		}

		public virtual IImage GetIcon(IconProviderArgs args) {
			return null;
		}

		#endregion Contents

		public override void Dispose() {
			BeforeSetNewRoot();
			m_legendRoot = null;
			base.Dispose();
		}
	}
}
