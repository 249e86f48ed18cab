/*
 * Connects a text box's Return key to a search over the root of a map view's container. Each
 * Return compares the text with the previous entry. Changed text, or no running search, builds a
 * fresh StdSearch from the text, and every press then advances to the next hit. The search is
 * cancelled and unhooked when the text is emptied, the map view is replaced, the container's
 * selection state changes or the component is disposed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Suche {
	public class TextboxQuickSearchConnector : Component {
		public TextboxQuickSearchConnector() {
		}
		public TextboxQuickSearchConnector(IContainer c) {
			if (c != null)
				c.Add(this);
		}

		/// <summary>
		/// Unhooks both event sources before base disposal, then cancels any running search so its
		/// results handler is detached too.
		/// </summary>
		protected override void Dispose(bool disposing) {
			DetachMapView();
			DetachTextBox();
			base.Dispose(disposing);
			m_mv = null;
			Abbrechen();
		}

		#region Textbox
		private TextBox m_textBox = null;
		public TextBox TextBox {
			get { return m_textBox; }
			set {
				DetachTextBox();
				m_textBox = value;
				AttachTextBox();
			}
		}
		/// <summary>
		/// TextBox is serialized only when it was not taken from a ToolStripTextBox, because
		/// setting ToolStripTextBox already assigns it.
		/// </summary>
		public bool ShouldSerializeTextBox() {
			return TextBox != null && ToolStripTextBox == null;
		}

		private ToolStripTextBox m_tsTextBox = null;
		public ToolStripTextBox ToolStripTextBox {
			get { return m_tsTextBox; }
			set {
				m_tsTextBox = value;
				// Goes through the TextBox setter, so the tool strip's inner box gets the KeyDown
				// hook and null detaches the old one.
				TextBox = m_tsTextBox?.TextBox;
			}
		}

		private void AttachTextBox() {
			if (TextBox == null)
				return;
			TextBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
		}
		private void DetachTextBox() {
			if (TextBox == null)
				return;
			TextBox.KeyDown -= new KeyEventHandler(TextBox_KeyDown);
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Return) {
				// Suppressing the key press keeps Return from reaching the text box itself.
				e.SuppressKeyPress = true;
				e.Handled = true;
				ReturnPressed();
			}
		}
		#endregion


		#region MapView
		private MapView m_mv = null;
		[DefaultValue(null)]
		public MapView MapView {
			get { return m_mv; }
			set {
				DetachMapView();
				m_mv = value;
				AttachMapView();
				// A running search belongs to the old map, so it is cancelled.
				Abbrechen();
			}
		}

		/// <summary>
		/// Remembers the container actually hooked, so detaching targets it even after MapView is
		/// reassigned.
		/// </summary>
		private EasyMapContainerCtrl _listeningSelectionStateChanged = null;
		private void AttachMapView() {
			this._listeningSelectionStateChanged = this.MapView?.MapContainer;
			if (this._listeningSelectionStateChanged == null)
				return;
			this._listeningSelectionStateChanged.SelectionStateChanged += MapContainer_SelectionStateChanged;
		}
		private void DetachMapView() {
			if (this._listeningSelectionStateChanged == null)
				return;
			this._listeningSelectionStateChanged.SelectionStateChanged -= MapContainer_SelectionStateChanged;
		}
		#endregion


		private string m_lastContent = null;
		private void ReturnPressed() {
			if (this.MapView == null)
				return;
			string lastContent = TextBox.Text;

			// Example: entering "Bahnhof" twice starts a search and shows the first hit on the
			// first press, then only advances on the second.
			bool changed = (lastContent != m_lastContent);
			m_lastContent = TextBox.Text;

			// m_lastContent is already updated here, so after clearing, retyping the old text
			// counts as changed.
			if (string.IsNullOrEmpty(lastContent)) {
				Abbrechen();
				return;
			}
			if (changed || m_activeSearch == null)
				StartNewSearch();
			Weitersuchen();
		}

		#region Search
		private StdSearch m_activeSearch;
		private void StartNewSearch() {
			Abbrechen();

			if (this.m_lastContent == null)
				return;

			this.m_activeSearch = new StdSearch();
			this.m_activeSearch.SearchedRoot = this.MapView.MapContainer.Root;

			// Example: "\"Berg\"" searches Berg as a whole word with exact, non-like matching; a
			// lone quote fails the length check and is searched as typed.
			if (this.m_lastContent.Length >= 2 && this.m_lastContent.StartsWith("\"") && m_lastContent.EndsWith("\"")) {
				this.m_activeSearch.SearchPattern = this.m_lastContent.Substring(1, m_lastContent.Length - 2);
				this.m_activeSearch.WholeWordMatch = true;
				this.m_activeSearch.UseLikeSyntax = false;
				this.m_activeSearch.LazyComparison = false;
			} else {
				this.m_activeSearch.SearchPattern = this.m_lastContent;
				this.m_activeSearch.WholeWordMatch = false;
				this.m_activeSearch.UseLikeSyntax = UseLikeSyntax(this.m_lastContent);
				this.m_activeSearch.LazyComparison = !this.m_activeSearch.UseLikeSyntax;
			}
			this.m_activeSearch.IgnoreCase = true;
			this.m_activeSearch.SearchIndication = SearchIndications.ZoomTo;
			this.m_activeSearch.SearchResultsCollected += new SearchResultsHandler(activeSearch_SearchResultsCollected);
			this.m_activeSearch.IncludeLayer = new Predicate<BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer>(l => DefaultIncludeLayer(l as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer));

			this.m_activeSearch.ManualStartSearch();
		}
		private static bool UseLikeSyntax(string s) {
			// Example: "B?rg" or "[ab]c" selects like syntax; "[" without "]" does not, leaving
			// lazy comparison on.
			return s.Contains("*") || s.Contains("?") || s.Contains("#") || (s.Contains("[") && s.Contains("]"));
		}

		private void Weitersuchen() {
			if (m_activeSearch != null)
				m_activeSearch.ManualWeitersuchen(null);
		}

		private void Abbrechen() {
			if (this.m_activeSearch != null) {
				m_activeSearch.ManualAbbrechen();
				m_activeSearch.SearchResultsCollected -= new SearchResultsHandler(activeSearch_SearchResultsCollected);
			}
			this.m_activeSearch = null;
		}

		private void activeSearch_SearchResultsCollected(object sender, SearchResultsArgs e) {
			// The handler only rearranges the collected results carried by the event: condensed,
			// reversed, then sorted.
			SmartSearchResults.CondenseResults(e.CollectedResults);
			if (e.CollectedResults != null)
				e.CollectedResults.Reverse();
			SmartSearchResults.SortResults(e.CollectedResults);
		}

		/// <summary>
		/// Non-geographic layers arrive here as null and are excluded; dead-border layers are
		/// excluded unless they are also topo-border layers.
		/// </summary>
		private static bool DefaultIncludeLayer(GeographicLayer gl) {
            if (gl == null)
                return false;
			if (gl.LogicalLayer is ILogicalDeadBorderLayer && !(gl.LogicalLayer is ILogicalTopoBorderLayer))
				return false;
            if (gl.LogicalLayer is ILogicalAreatextLayer || gl.LogicalLayer is ILogicalBordertextLayer)
				return false;
            return true;
		}

		#endregion


		#region MapView
		/// <summary>
		/// Any selection change ends the search, so the next Return starts over even with unchanged
		/// text.
		/// </summary>
		private void MapContainer_SelectionStateChanged(object sender, EventArgs e) {	
			this.Abbrechen();
		}
		#endregion
	}
}
