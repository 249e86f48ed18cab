using System;
using System.Collections.Generic;
using System.ComponentModel;
using ltWinForm = System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.WindowlessComponents;

namespace BriveVik.Maps.Analysis.Recordbased.Editors
{
	/// <summary>
	/// Base editor for record-based analyses. Like the map-based editor it watches the
	/// geo-referencable table of the analysis and runs OnTableChanged later through the Deferrer,
	/// never inside the change event.
	/// </summary>
	public class RecordbasedAnalysisEditor : AnalysisEditor
	{
		private IDataSource m_geoRefTab;
		private ActionList m_disposeActions = new ActionList();
		private bool m_bDisposed;
		private int m_inTableChanged;

		protected RecordbasedAnalysis m_analysis;

		public RecordbasedAnalysisEditor(RecordbasedAnalysis a)
		{
			m_analysis = a;

			m_geoRefTab = m_analysis.GeoReferencableSelectedTable;
			if (m_geoRefTab != null)
			{
				m_geoRefTab.ListChanged += new ListChangedEventHandler(m_geoRefTab_Changed);
				m_disposeActions.AddAction(delegate ()
				{
					m_geoRefTab.ListChanged -= new ListChangedEventHandler(m_geoRefTab_Changed);
				});
			}
		}

		public override void Dispose()
		{
			Deferrer.RemoveDeferredAction(_CallOnTableChangedDelayed);

			m_bDisposed = true;
			m_disposeActions.InvokeActions(true);
			m_geoRefTab = null;
			base.Dispose();
		}

		protected ActionList DisposeActions
		{
			get { return m_disposeActions; }
		}

		public RecordbasedAnalysis Analyse
		{
			get { return m_analysis; }
		}

		protected override bool IsValid()
		{
			if (m_analysis == null)
				return false;
			if (!m_analysis.Ready)
				return false;
			if (m_analysis.DataSource == null)
				return false;
			if (m_analysis.GeoReferencableSelectedTable == null)
				return false;
			return true;
		}

		protected enum InitializeAnalysisWithDefaultsReasons
		{
			InitializeNew,
			GetPropertyPages,
		}

		/// <summary>
		/// Sets the table and the map of the analysis where none is set yet; throws when nothing
		/// can be preselected.
		/// </summary>
		protected virtual void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			if (m_analysis.DataSource == null)
				m_analysis.DataSource = EditorPreselectionHelper.GetInitialTableProvider(oNav, null);

			if (m_analysis.DataSource == null)
				throw new Exception("Error while initializing Analysis: No Tables found.");

			if (m_analysis.Map == null)
				m_analysis.Map = EditorPreselectionHelper.GetInitialMap(oNav, null);
		}

		public sealed override void InitializeNew(IAnalysisEditingController oNav)
		{
			InitializeAnalysisWithDefaults(oNav, InitializeAnalysisWithDefaultsReasons.InitializeNew);
		}

		/// <summary>
		/// The data of the i-th data column of the geo-referencable table; null when the analysis
		/// names no column there.
		/// </summary>
		protected override TypedData InternalGetCurrentDataForKlassifizierung(int i)
		{
			if (i < 0 || i >= m_analysis.DataColumnNames.Count)
				return null;
			string name = m_analysis.DataColumnNames[i];
			if (name == null)
				return null;
			Column column = m_analysis.GeoReferencableSelectedTable.Columns[name];
			if (column == null)
				return null;
			TraceHelper.Assert(KlassifizierungHelper.IsSupportedType(column.DataType));
			return new TypedData(column, column.DataType);
		}

		public override List<ltWinForm.UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			InitializeAnalysisWithDefaults(oNav, InitializeAnalysisWithDefaultsReasons.GetPropertyPages);
			// Die Basisimplementation ist leer: Kind-Klassen können hier ergänzen.
			return new List<ltWinForm.UserControl>();
		}

		public override bool IsStartPage(ltWinForm.UserControl page)
		{
			return false;
		}

		protected virtual void SpecialInitLabellingPage(PageLabelling page)
		{
		}

		protected ltWinForm.Control InsertLabellingPage(List<ltWinForm.UserControl> l, string name, string erlaeuterung)
		{
			var la = m_analysis as ILabelledAnalysis;
			// Returns null and adds no page when the analysis cannot be labelled.
			if (la == null || !la.SupportsLabelling())
				return null;

			var pLab = new PageLabelling();
			SetPropertyPageText(pLab, name);
			pLab.Analyse = la;
			if (erlaeuterung != null)
				pLab.Erlaeuterung = erlaeuterung;

			SpecialInitLabellingPage(pLab);
			l.Add(pLab);
			return pLab;
		}

		/// <summary>
		/// Hook for the tooltip page; allowAutoTooltips decides whether the page offers the
		/// automatically generated tooltip from the data columns.
		/// </summary>
		protected virtual void SpecialInitTooltipPage(PageTooltip page, ref bool allowAutoTooltips)
		{
		}

		protected ltWinForm.Control InsertTooltipPage(List<ltWinForm.UserControl> l, string name, string erlaeuterung = null)
		{
			var pTip = new PageTooltip();
			SetPropertyPageText(pTip, name);
			pTip.Analyse = m_analysis;
			// Without an analysis the page is not added and null is returned.
			if (pTip.Analyse == null)
				return null;

			if (erlaeuterung != null)
				pTip.Erlaeuterung = erlaeuterung;

			bool allowAutoTooltips = true;
			SpecialInitTooltipPage(pTip, ref allowAutoTooltips);
			pTip.AllowAutoTooltips = allowAutoTooltips;
			if (allowAutoTooltips)
			{
				var tGen = CreateTooltipAutoGenerator();
				pTip.AutoTooltipRequested += tGen.GenerateTooltip;
				m_disposeActions.AddAction(delegate ()
				{
					pTip.AutoTooltipRequested -= tGen.GenerateTooltip;
				});
			}

			l.Add(pTip);
			return pTip;
		}

		protected virtual TooltipAutoGenerator CreateTooltipAutoGenerator()
		{
			return new TooltipAutoGenerator(m_analysis);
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
		/// Called (deferred) after the geo-referencable table of the analysis changed. The base
		/// implementation does nothing.
		/// </summary>
		protected virtual void OnTableChanged()
		{
		}

		private void m_geoRefTab_Changed(object sender, ListChangedEventArgs e)
		{
			if (m_bDisposed)
				return;
			// A change raised while OnTableChanged runs is not queued again.
			if (m_inTableChanged > 0)
				return;
			Deferrer.EnqueueDeferredAction(_CallOnTableChangedDelayed);
		}

		private void _CallOnTableChangedDelayed()
		{
			if (m_bDisposed)
				return;
			m_inTableChanged++;
			try
			{
				OnTableChanged();
			}
			finally
			{
				m_inTableChanged--;
			}
		}
	}
}
