/*
 * Moves analysis bindings from an old base structure to a new one when the base layer of an
 * aggregation structure changes, and records every step in the document's undo manager. Callers
 * set Document and Struktur, set the old and new layers (for example with SetOldNewBaseLayers) and
 * optionally SoonDeletedBaseLayers, then call DetachDistriktanalysen. Once the views for the new
 * structure exist, they call AttachDistriktanalysen, which reads the bindings that the detach
 * stored in the two lists. Column choices are remembered by caption and looked up by caption again
 * in the new table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Undo;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Internal
{
	public class BaseLayerChangeHelper
	{
		/// <summary>
		/// Bindings detached by DetachDistriktanalysen and waiting for AttachDistriktanalysen. Both
		/// lists are cleared at the start of a detach.
		/// </summary>
		private List<BausteinAnalyseDataSourceBinding> m_detachedBindings = new List<BausteinAnalyseDataSourceBinding>();
		/// <summary>
		/// Holds the detached bindings together with the group-by and data column captions read
		/// before unbinding.
		/// </summary>
		private List<_DetachedAnalysisDataSourceBinding> m_detachedBindings2 = new List<_DetachedAnalysisDataSourceBinding>();
		public BaseLayerChangeHelper() { }

		public BaseLayerChangeHelper(EMDocument document, AggregationStructure struktur)
		{
			Document = document;
			Struktur = struktur;
		}

		public EMDocument Document { get; set; }

		public AggregationStructure Struktur { get; set; }
		public ILTComponent OldBaseLayer { get; set; }

		public ILTComponent NewBaseLayer { get; set; }

		/// <summary>
		/// Null when OldBaseLayer is not an IGeographicStructure; the comparisons below then test
		/// against null.
		/// </summary>
		public IGeographicStructure OldBaseStructure => OldBaseLayer as IGeographicStructure;

		public IGeographicStructure NewBaseStructure => NewBaseLayer as IGeographicStructure;

		/// <summary>
		/// Needs Document to be set; both layers are looked up among the holder components of the
		/// document's aggregation structure manager.
		/// </summary>
		public void SetOldNewBaseLayers(IGeographicStructure gsOld, IGeographicStructure gsNew)
		{
			OldBaseLayer = BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, gsOld as ILogicalLayer);
			NewBaseLayer = BaseLayerHolderComponent.Find(Document.AggregationStructureManager.Items, gsNew as ILogicalLayer);
		}

		/// <summary>
		/// Read only by the second detach pass: an analysis binding whose structure is the same
		/// instance as one of these is detached even if its analysis is not based on Struktur.
		/// </summary>
		public IEnumerable<BaseLayerHolderComponent> SoonDeletedBaseLayers { get; set; }

		public void DetachDistriktanalysen()
		{
			// Building-block bindings are switched to the new structure at once, while data source
			// bindings must wait for the new views, so they are only detached here.
			ChangeBausteinAnalyseBausteinBindings();
			DetachBausteinAnalyseDataSourceBindings();
		}

		public void AttachDistriktanalysen()
		{
			// Works only on bindings gathered by an earlier DetachDistriktanalysen call on this
			// same instance.
			AttachBausteinAnalyseDataSourceBindings();
		}

		/// <summary>
		/// Recorded after Bind, so undo unbinds and redo binds again.
		/// </summary>
		static void AddUndoForBind(UndoManager undoManager, IDataBinding dataBinding)
		{
			undoManager.AddUndoDirect(new GenericUndo(delegate
			{
				dataBinding.UnBind();
			}, delegate
			{
				dataBinding.Bind();
			}));
		}

		/// <summary>
		/// Mirror of AddUndoForBind: undo binds, redo unbinds.
		/// </summary>
		static void AddUndoForUnBind(UndoManager undoManager, IDataBinding dataBinding)
		{
			undoManager.AddUndoDirect(new GenericUndo(delegate
			{
				dataBinding.Bind();
			}, delegate
			{
				dataBinding.UnBind();
			}));
		}

		private void ChangeBausteinAnalyseBausteinBindings()
		{
			foreach (var bindung in LTComponentHelper.FindByType<BausteinAnalyseBausteinBinding>(Document.DataBindingManager, false))
			{
				// The match uses BaseLayerComparer, not reference identity. Steps are unbind,
				// change structure, bind, each recorded, so an undo runs them in reverse: unbind,
				// restore the old structure, bind.
				if (BaseLayerComparer.Instance.Equals(bindung.BausteinStruktur, OldBaseStructure))
				{
					bindung.UnBind();
					AddUndoForUnBind(Document.UndoManager, bindung);

					AddPropertyChangeUndo(bindung, nameof(BausteinAnalyseBausteinBinding.BausteinStruktur), bindung.BausteinStruktur, NewBaseStructure);
					bindung.BausteinStruktur = NewBaseStructure;

					bindung.Bind();
					AddUndoForBind(Document.UndoManager, bindung);
				}
			}
		}

		/// <summary>
		/// Returns null for a non-map-based analysis, a missing base table or data source, or an
		/// unknown column.
		/// </summary>
		private static string GetGroupByColumnCaption(BriveVik.Maps.Analysis.Analysis a)
		{
			if (!(a is MapBasedAnalysis mba))
				return null;
			if (mba.BaseTable == null)
				return null;
			return GetColumnCaption(mba, mba.GroupByColumnName);
		}

		/// <summary>
		/// Lazy; yields one caption per data column name, and null for names the data source does
		/// not know.
		/// </summary>
		private static IEnumerable<string> GetDataColumnCaptions(BriveVik.Maps.Analysis.Analysis a)
		{
			if (!(a is MapBasedAnalysis mba))
				yield break;
			if (mba.BaseTable == null)
				yield break;
			foreach (string colName in a.DataColumnNames.Cast<string>())
				yield return GetColumnCaption(mba, colName);
		}

		private static string GetColumnCaption(MapBasedAnalysis mba, string colName)
		{
			if (mba == null || mba.BaseTable == null)
				return null;
			var ds = mba.BaseTable.ToDataSource();
			if (ds == null)
				return null;
			var col = ds.Columns[colName];
			return col?.Caption;
		}

		private static void SelectGroupByColumn(BriveVik.Maps.Analysis.Analysis a, string groupByColumnCaption)
		{
			if (!(a is MapBasedAnalysis mba))
				return;
			if (mba.BaseTable == null)
				return;
			var ds = mba.BaseTable.ToDataSource();
			if (ds == null)
				return;
			// When no column has this caption, the group-by column is left unchanged.
			var col = ds.Columns.GetColumnByCaption(groupByColumnCaption);
			if (col != null)
				mba.GroupByColumnName = col.Name;
		}

		private static void SelectDataColumns(BriveVik.Maps.Analysis.Analysis a, IEnumerable<string> dataColumns)
		{
			if (!(a is MapBasedAnalysis mba))
				return;
			if (mba.BaseTable == null)
				return;
			var ds = mba.BaseTable.ToDataSource();
			if (ds == null)
				return;
			// One entry is added per remembered caption, keeping positions: captions ["A","B"]
			// where only B exists with a supported type give [null, "B's name"].
			mba.DataColumnNames.Clear();
			foreach (string dataCol in dataColumns)
			{
				var col = ds.Columns.GetColumnByCaption(dataCol);
				mba.DataColumnNames.Add(col is {} && KlassifizierungHelper.IsSupportedType(col.DataType) ? col.Name : null);
			}
		}

		private bool IsBausteinAnalyseBasedOnStruktur(IAnalysis a)
		{
			// True only when the calculation's base layer is the very same AggregationStructure
			// instance as Struktur.
			IBausteinAggregatAnalyse baus = a as IBausteinAggregatAnalyse;
			if (baus?.Berechnung?.Struktur == null)
				return false;
			AggregationStructure struktur = baus.Berechnung.Struktur.BaseLayer as AggregationStructure;
			if (!ReferenceEquals(struktur, Struktur))
				return false;
			return true;
		}

		private class _DetachedAnalysisDataSourceBinding
		{
			public AnalysisDataSourceBinding Bindung { get; set; }
			public string GroupByColumnCaption { get; set; }
			public List<string> DataColumnCaptions { get; set; }
		}

		/// <summary>
		/// Two passes, both limited to bindings whose DataSource is a DynamicBasisdatenView created
		/// for the old structure. A binding cleared in the first pass has a null DataSource
		/// afterwards, so the second pass skips it.
		/// </summary>
		private void DetachBausteinAnalyseDataSourceBindings()
		{
			m_detachedBindings.Clear();
			m_detachedBindings2.Clear();
			foreach (var bindung in LTComponentHelper.FindByType<BausteinAnalyseDataSourceBinding>(Document.DataBindingManager, false))
			{
				if (bindung.DataSource is DynamicBasisdatenView bdv && bdv.Properties != null)
				{
					var gs = bdv.Properties.GetCreatedForStructure(Document) as IGeographicStructure;
					if (BaseLayerComparer.Instance.Equals(gs, OldBaseStructure))
					{
						TraceHelper.Assert(bindung.Analyse != null, false);
						if (IsBausteinAnalyseBasedOnStruktur(bindung.Analyse as IAnalysis))
						{
							bindung.UnBind();
							AddUndoForUnBind(Document.UndoManager, bindung);
							AddPropertyChangeUndo(bindung, nameof(BausteinAnalyseDataSourceBinding.DataSource), bindung.DataSource, null);
							bindung.DataSource = null;
							m_detachedBindings.Add(bindung);
						}
					}
				}
			}
			foreach (var bindung in LTComponentHelper.FindByType<AnalysisDataSourceBinding>(Document.DataBindingManager, false))
			{
				if (bindung.DataSource is DynamicBasisdatenView bdv && bdv.Properties != null)
				{
					var gs = bdv.Properties.GetCreatedForStructure(Document) as IGeographicStructure;
					if (BaseLayerComparer.Instance.Equals(gs, OldBaseStructure))
					{
						bool b = false;
						// Short-circuits: once true, the following checks no longer change it.
						b = b || IsBausteinAnalyseBasedOnStruktur(bindung.Analyse);
						if (SoonDeletedBaseLayers != null)
						{
							foreach (var bhc2del in SoonDeletedBaseLayers)
								b = b || ReferenceEquals(gs, bhc2del);
						}
						if (b)
						{
							var dat = new _DetachedAnalysisDataSourceBinding();
							dat.Bindung = bindung;
							// Captions are read before UnBind, while the old data source still
							// resolves them; ToList forces the lazy sequence now.
							dat.GroupByColumnCaption = GetGroupByColumnCaption(bindung.Analyse);
							dat.DataColumnCaptions = GetDataColumnCaptions(bindung.Analyse).ToList();
							MapBasedAnalysis a = bindung.Analyse as MapBasedAnalysis;
							bindung.UnBind();
							AddUndoForUnBind(Document.UndoManager, bindung);
							if (a != null)
							{
								// Records the column settings with null as the new value, so an
								// undo restores the old ones and a redo clears them.
								AddPropertyChangeUndo(a, nameof(MapBasedAnalysis.GroupByColumnName), a.GroupByColumnName, null);
								AddNotifyingCollectionChangeUndo(a.DataColumnNames, a.DataColumnNames, null);
							}
							AddPropertyChangeUndo(bindung, nameof(AnalysisDataSourceBinding.DataSource), bindung.DataSource, null);
							bindung.DataSource = null;
							m_detachedBindings2.Add(dat);
						}
					}
				}
			}
		}

		private void AttachBausteinAnalyseDataSourceBindings()
		{
			// Only the first view for the new structure is used. If none exists, nothing is
			// reattached and the bindings keep a null DataSource.
			var newBasisView = BasisdatenViewBinding.GetViewsForGeographicStructure(Document, NewBaseStructure).FirstOrDefault();
			if (newBasisView == null)
			{
				TraceHelper.Assert(false, "BaseLayerChangeHelper.AttachDistriktanalysen wurde aufgerufen, bevor die DynamicBasisdatenViews für die neuen Bausteine erzeugt wurden.", false);
			}
			else
			{
				foreach (var bindung in m_detachedBindings)
				{
					bindung.DataSource = newBasisView;
					AddPropertyChangeUndo(bindung, nameof(BausteinAnalyseDataSourceBinding.DataSource), null, newBasisView);
					AddUndoForBind(Document.UndoManager, bindung);
					bindung.Bind();
				}
				foreach (var dat in m_detachedBindings2)
				{
					var bindung = dat.Bindung;
					// Recording order mirrors the detach: DataSource first, then the bind.
					bindung.DataSource = newBasisView;
					AddPropertyChangeUndo(bindung, nameof(AnalysisDataSourceBinding.DataSource), null, newBasisView);
					AddUndoForBind(Document.UndoManager, bindung);
					MapBasedAnalysis a = bindung.Analyse as MapBasedAnalysis;
					// Binding and restoring the columns are bracketed by these two calls; the
					// finally block ensures EndSetDataSettings runs even if Bind or the selection
					// throws.
					a?.BeginSetDataSettings();
					try
					{
						bindung.Bind();
						SelectGroupByColumn(bindung.Analyse, dat.GroupByColumnCaption);
						SelectDataColumns(bindung.Analyse, dat.DataColumnCaptions);
						if (a != null)
						{
							// Recorded after the restore, from null to the newly chosen values,
							// matching the entries written during the detach.
							AddPropertyChangeUndo(a, nameof(MapBasedAnalysis.GroupByColumnName), null, a.GroupByColumnName);
							AddNotifyingCollectionChangeUndo(a.DataColumnNames, null, a.DataColumnNames);
						}
					}
					finally
					{
						a?.EndSetDataSettings();
					}
				}
			}
		}

		private void AddPropertyChangeUndo(
			object target,
			string propertyName,
			object oldValue,
			object newValue)
		{
			// Without a document or undo manager, the change still happens but is simply not
			// recorded.
			if (Document == null || Document.UndoManager == null)
			{
				return;
			}

			PropertyChangeUndo undo = new PropertyChangeUndo(target, propertyName, oldValue, newValue);
			Document.UndoManager.AddUndoDirect(undo);
		}

		private void AddNotifyingCollectionChangeUndo<T>(
			NotifyingCollection<T> notifyingCollection,
			IEnumerable<T> oldValues,
			IEnumerable<T> newValues)
		{
			if (Document == null || Document.UndoManager == null || notifyingCollection == null)
			{
				return;
			}

			// Take snapshots so the undo closures are stable
			T[] captureOldValues = (T[])oldValues?.ToArray();
			T[] captureNewValues = (T[])newValues?.ToArray();

			// Undo and redo replace the whole contents. A null value list leaves the collection
			// empty. In the detach, oldValues is the live collection itself, so the snapshot taken
			// here, for example ["X","Y"], is what an undo restores even after the collection has
			// changed.
			Action undoAction = () =>
			{
				notifyingCollection.Clear();
				if (oldValues != null)
				{
					notifyingCollection.AddRange(captureOldValues);
				}
			};

			Action redoAction = () =>
			{
				notifyingCollection.Clear();
				if (newValues != null)
				{
					notifyingCollection.AddRange(captureNewValues);
				}
			};

			GenericUndo undo = new GenericUndo(undoAction, redoAction);
			Document.UndoManager.AddUndoDirect(undo);
		}

	}
}
