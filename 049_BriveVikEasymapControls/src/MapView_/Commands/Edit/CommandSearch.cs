/*
 * Starts a search rooted at a layer derived from the current selection, with Ctrl+F as the
 * shortcut, or shows a warning when no usable root exists. At most one StdSearch is active at a
 * time. It is closed and disposed when a new search starts, when ClearSearch is called, or when
 * the search raises CancelSearch. ExecuteWeitersuchen forwards a continue-search request to the
 * active search. When AutoChooseSearchRoot is set, which the constructor does, the root is
 * recomputed and stored in SearchRoot on each run. Otherwise a caller-assigned SearchRoot is used.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Controls.Suche;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using Keys = BriveVik.Common.UIElements.Keys;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	[CommandOrdinal(130)]
	[Category(@"Edit\Search")]
	public class CommandSearch : MapViewCommand
	{
		public CommandSearch(IContainer c)
			: base(c, MapView_Command_Resources.CommandSearch_Text)
		{
			AutoChooseSearchRoot = true;
		}

		protected override Keys DefaultShortcutKeys => Keys.Control | Keys.F;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Search;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			if (!EnableSuchen())
			{
				// The warning text depends on the selection. By default it reports that nothing is
				// selected. With exactly one selected object it names that object's caption as
				// unsupported. With several selected objects it reports a multi-selection.
				string s = MapView_Command_Resources
					.CommandSearch_NichtMoeglichKeineSelektion;
				if (MapContainer.UniqueSelectedObject != null)
				{
					s = string.Format(MapView_Command_Resources
							.CommandSearch_FmtNichtMoeglichNichtUnterstuetzt,
						MapContainer.UniqueSelectedObject.Caption);
				}
				else if (MapContainer.SelectedObjects.Count > 1)
				{
					s = MapView_Command_Resources.CommandSearch_NichtMoeglichMultiSelektion;
				}
				MessageBox.Show(s, MapView_Command_Resources.CommandSearch_NichtMoeglichTitel, MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// The freshly chosen root overwrites SearchRoot, so the next run's EnableSuchen check
			// tests this stored value instead of recomputing it.
			if (AutoChooseSearchRoot)
			{
				SearchRoot = GetDefaultSearchRoot();
			}
			StartNewSearch(SearchRoot);
		}

		protected override bool CalcEnabled()
		{
			return base.CalcEnabled();
		}

		public bool AutoChooseSearchRoot { get; set; }

		public WindowlessComponent SearchRoot { get; set; }

		/// <summary>
		/// Chooses the root in this order of preference: the selection target if it is a geographic
		/// layer; then the unique selected object if it is a geographic or compound layer; then the
		/// nearest geographic-layer ancestor found by walking up Parent from the selection target.
		/// Returns null if none of these exists. A compound layer is accepted only as the unique
		/// selected object.
		/// </summary>
		private WindowlessComponent GetDefaultSearchRoot()
		{
			WindowlessComponent wc = MapContainer.UniqueSelectedObject;
			if (MapContainer.SelectionTarget is GeographicLayer)
			{
				return MapContainer.SelectionTarget;
			}
			if (wc is GeographicLayer || wc is CompoundLayer) return wc;
			wc = MapContainer.SelectionTarget;
			while (wc != null && !(wc is GeographicLayer))
			{
				wc = wc.Parent;
			}
			return wc;
		}

		private bool EnableSuchen()
		{
			WindowlessComponent wc = SearchRoot;
			if (wc == null) wc = GetDefaultSearchRoot();
			bool b = wc != null;
			// An EMGeographicLayer can refuse searching through AllowSearch. Any other non-null
			// root is accepted.
			if (wc is EMGeographicLayer emgl)
			{
				b = emgl.AllowSearch;
			}
			return b;
		}

		public void StartNewSearch(WindowlessComponent wc)
		{
			if (wc == null) return;
			// The previous search is torn down before the new one is created, which keeps at most
			// one search alive.
			ClearSearch();
			m_activeSearch = new StdSearch
			{
				SearchResultSort = SearchResultSort.LayerReversed
			};
			m_activeSearch.Initialize(wc, MapView);
			// Subscribing to CancelSearch lets a cancel from the search itself release it through
			// ClearSearch.
			m_activeSearch.CancelSearch += m_activeSearch_CancelSearch;
			TelemetryLog("NeueSuche");
		}

		private StdSearch m_activeSearch;

		public void ClearSearch()
		{
			if (m_activeSearch == null) return;
			// The handler is detached before CloseSearch, so this instance can no longer call back
			// into ClearSearch while it is being closed.
			m_activeSearch.CancelSearch -= m_activeSearch_CancelSearch;
			m_activeSearch.CloseSearch();
			m_activeSearch.Dispose();
			m_activeSearch = null;
			TelemetryLog("SucheZurücksetzen");
		}

		private void m_activeSearch_CancelSearch(object sender, EventArgs e)
		{
			ClearSearch();
		}

		public void ExecuteWeitersuchen(object sender, EventArgs e)
		{
			ExecuteWeitersuchen();
		}

		public void ExecuteWeitersuchen()
		{
			// Without an active search, only the telemetry entry is written.
			if (m_activeSearch != null)
			{
				m_activeSearch.Weitersuchen();
			}
			TelemetryLog("Weitersuchen");
		}
	}
}
