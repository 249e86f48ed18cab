using System;
using System.Collections.Generic;
using ltWinForm = System.Windows.Forms;

using BriveVik.Data.Common;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Enumerators;

using System.ComponentModel;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common;
using BriveVik.WindowlessComponents;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	/// <summary>
	/// Base editor for map-based analyses. It watches the geo-selected table and runs
	/// OnFinalTableChanged later through the Deferrer, never inside the change event.
	/// </summary>
	public class MapBasedAnalysisEditor : AnalysisEditor
	{
		private IDataSource m_geoSelTab;
		private ActionList m_disposeActions = new ActionList();

		public MapBasedAnalysisEditor(MapBasedAnalysis m)
		{
			m_analysis = m;

			m_geoSelTab = m_analysis.GeoSelectedTable;
			// The handler is removed through the dispose actions. A new delegate for the same
			// method on the same instance compares equal, so the removal matches.
			m_geoSelTab.ListChanged += new ListChangedEventHandler(m_geoSelTable_Changed);
			m_geoSelTab.ExtendedListChanged += m_geoSelTable_ExtendedChanged;

			m_disposeActions.AddAction(delegate ()
			{
				m_geoSelTab.ListChanged -= new ListChangedEventHandler(m_geoSelTable_Changed);
				m_geoSelTab.ExtendedListChanged -= m_geoSelTable_ExtendedChanged;
			});
		}

		public override void Dispose()
		{
			// Drop any queued OnFinalTableChanged first, so it cannot run after the editor has
			// been torn down.
			Deferrer.RemoveDeferredAction(_CallOnFinalTableChangedDelayed);

			m_bDisposed = true;
			// Runs every registered unsubscription, including those added by the tooltip pages.
			m_disposeActions.InvokeActions(true);
			m_geoSelTab = null;
			base.Dispose();
		}
		protected ActionList DisposeActions
		{
			get { return m_disposeActions; }
		}
		protected bool IsDisposed
		{
			get { return m_bDisposed; }
		}
		protected void TraceDisposedMsg(string eventName)
		{
			string msg = string.Format(
				"Ein MapBasedAnalysisEditor ({0}) empfängt noch Events ({1}), obwohl er bereits Disposed wurde",
				GetType().Name, eventName);
			TraceHelper.TraceAndReportError(new ObjectDisposedException(GetType().Name, msg), true, true);
		}
		public MapBasedAnalysis Analyse
		{
			get { return m_analysis; }
		}
		protected override bool IsValid()
		{
			if(m_analysis == null)
				return false;
			if(!m_analysis.Ready)
				return false;
			if(m_analysis.Layer == null)
				return false;
			if(m_analysis.BaseTable == null)
				return false;
			if(m_analysis.GroupByColumnName == null)
				return false;
			if(m_analysis.AggregatedTable?.InnerDataSource == null)
				return false;
			return true;
		}
		protected enum InitializeAnalysisWithDefaultsReasons
		{
			InitializeNew,
			GetPropertyPages,
		}
		//Standardmäßig Dialog zum Auswählen der nötigen Datenquellen anzeigen
		protected virtual void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			if(m_analysis.DataSource == null)
				m_analysis.DataSource = EditorPreselectionHelper.GetInitialTableProvider(oNav, null);

			// Each missing prerequisite throws, so InitializeNew and GetPropertyPages fail when
			// nothing can be preselected.
			if(m_analysis.DataSource == null)
				throw new Exception("Error while initializing Analysis: No Tables found.");

			if(m_analysis.Layer == null)
				m_analysis.Layer = EditorPreselectionHelper.GetInitialLayer(oNav, (Func<WindowlessContainer, int>)null);

			if(m_analysis.Layer == null)
				throw new Exception("Error while initializing Analysis: No Layers found.");

			if(m_analysis.GroupByColumnName == null)
				m_analysis.GroupByColumnName = EditorPreselectionHelper.GetInitialKeyColumn(m_analysis.BaseTable, m_analysis.Layer);

			if(m_analysis.GroupByColumnName == null)
				throw new Exception("Error while initializing Analysis: No Columns found.");
		}
		public sealed override void InitializeNew(IAnalysisEditingController oNav)
		{
			InitializeAnalysisWithDefaults(oNav, InitializeAnalysisWithDefaultsReasons.InitializeNew);
		}
		protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
		{
			// i counts data columns only. With FirstDataColumnIndex 1, i = 0 reads column 1. The
			// assert only traces, so an unsupported or missing column is still returned.
			var column = m_analysis.GeoSelectedTable.Columns[FirstDataColumnIndex + i];
			TraceHelper.Assert(KlassifizierungHelper.IsSupportedType(column?.DataType));
			return column;
		}
		public override List<ltWinForm.UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			InitializeAnalysisWithDefaults(oNav, InitializeAnalysisWithDefaultsReasons.GetPropertyPages);
			// Die Basisimplementation ist leer: Kind-Klassen können hier ergänzen.
			return new List<ltWinForm.UserControl>();
		}
		public override bool IsStartPage(ltWinForm.UserControl page)
		{
			// Die Basisimplementation ist leer: Kind-Klassen können hier ergänzen.
			// Damit wird bei ermöglicht, die gewünschte seite als Startseite
			// zu konfigurieren
			return false;
		}
		protected virtual void SpecialInitLabellingPage(PageLabelling page)
		{
		}
		protected ltWinForm.Control/*true type: PageLabelling*/ InsertLabellingPage(List<ltWinForm.UserControl> l, string name, string erlaeuterung)
		{
			var la = m_analysis as ILabelledAnalysis;
			// Returns null and adds no page when the analysis cannot be labelled; callers must
			// allow for null.
			if(la == null || !la.SupportsLabelling())
				return null;

			var pLab = new PageLabelling();
			SetPropertyPageText(pLab, name);
			pLab.Analyse = m_analysis;
			if(erlaeuterung != null)
				pLab.Erlaeuterung = erlaeuterung;

			SpecialInitLabellingPage(pLab);
			l.Add(pLab);
			return pLab;
		}
		protected ltWinForm.Control InsertTooltipPage(List<ltWinForm.UserControl> l, string name, string erlaeuterung = null)
		{
			var pLab = new PageTooltip();
			SetPropertyPageText(pLab, name);
			pLab.Analyse = m_analysis;
			// Without an analysis the page is not added and null is returned.
			if(pLab.Analyse == null)
				return null;

			if(erlaeuterung != null)
				pLab.Erlaeuterung = erlaeuterung;

			// One generator per page, captured by the local handler. The handler is detached again
			// on Dispose.
			var tGen = CreateTooltipAutoGenerator();
			pLab.AutoTooltipRequested += pLab_AutoTooltipRequested;
			m_disposeActions.AddAction(delegate ()
			{
				pLab.AutoTooltipRequested -= pLab_AutoTooltipRequested;
			});

			void pLab_AutoTooltipRequested(object sender, PageTooltip.TooltipTextEventArgs e)
			{
				tGen.GenerateTooltip(sender, e);
			}

			l.Add(pLab);
			return pLab;
		}
		protected virtual TooltipAutoGenerator CreateTooltipAutoGenerator()
		{
			return new TooltipAutoGenerator(m_analysis);
		}
		protected bool ContainsGenericPropertyPage(List<ltWinForm.UserControl> l)
		{
			foreach(var uc in l)
			{
				if(uc is PageProperties)
					return true;
			}
			return false;
		}
		protected ltWinForm.Control/*PageProperties*/InsertGenericPropertyPage(List<ltWinForm.UserControl> l, object obj, string name)
		{
			var pp = new PageProperties();
			SetPropertyPageText(pp, name);
			pp.SelectedObject = obj;
			l.Add(pp);
			return pp;
		}

		/// <summary>
		/// <para>Innerhalb OnFinalTableChanged darf m_analysis auf keinen Fall manipuliert werden!</para>
		/// <para>Innerhalb dieser Implementierung wird angenommen, dass der verwendete Layer,
		/// die Schlüsselspalte dazu, die beiden Tabellen und die Schlüsselspalte darauf, sowie
		/// die Selektierung definiert sind.</para>
		/// </summary>
		protected virtual void OnFinalTableChanged()
		{
			if(Initializing)
			{
				// Wir sind in der InitializeNew-Funktion
				// Initialisierungen, die hier notwendig sind (aber bei denen die
				// benötigten Informationen bereits bekannt sind), können hier vorgenommen werden.
				// Beispielsweise: Das Selektieren einer Standardspalte bzw. das Übernehmen der einzustellenden Selektion.
				return;
			}
		}
		protected virtual void OnBaseTableChanged()
		{
		}

		private int m_inInFinalTableChanged;

		private void m_geoSelTable_Changed(object sender, ListChangedEventArgs e)
		{
			// Events that arrive after Dispose are only reported, never forwarded.
			if(IsDisposed)
			{
				TraceDisposedMsg("m_geoSelTable_Changed");
				return;
			}
			RaiseOnFinalTableChangedDelayed();
			return;
		}
		private void m_geoSelTable_ExtendedChanged(object sender, ExtendedListChangedEventArgs e)
		{
			// An invalidated table (e.g. a changed Datengebirge setting) counts as a changed final table, as for the analysis.
			if(e.ExtendedListChangedType == ExtendedListChangedType.Invalidate)
				m_geoSelTable_Changed(sender, new ListChangedEventArgs(ListChangedType.Reset, -1));
		}
		protected void RaiseOnFinalTableChangedDelayed()
		{
			// The counter is above zero while OnFinalTableChanged runs. A request raised from
			// inside it is dropped with an assert, not queued, so the handler cannot re-trigger
			// itself.
			if(m_inInFinalTableChanged > 0)
			{
				// An dieser Stelle wurde direkt oder indirekt (z.B. durch Analysen, die einen OnFinalTableChanged-Handler dies auslösen)
				// das OnFinalTableChanged ausgelöst, was zu denselben negativen Auswirkungen führt, wie wenn es direkt innerhalb
				// dieser Methode passieren würde.
				TraceHelper.Assert(false);
				return;
			}

			Deferrer.EnqueueDeferredAction(_CallOnFinalTableChangedDelayed);
		}
		private void _CallOnFinalTableChangedDelayed()
		{
			// try/finally resets the counter even when an override throws; otherwise every later
			// change would be rejected.
			m_inInFinalTableChanged++;
			try
			{
				OnFinalTableChanged();
			}
			finally
			{
				m_inInFinalTableChanged--;
			}
		}

		private bool m_bDisposed;
		protected MapBasedAnalysis m_analysis;

		/// <summary>
		/// Offset of the first data column in the tables. Subclasses index data columns relative to
		/// it.
		/// </summary>
		protected int FirstDataColumnIndex = 1;
	}
}
