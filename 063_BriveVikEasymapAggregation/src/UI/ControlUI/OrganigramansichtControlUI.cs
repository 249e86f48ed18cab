/*
 * Connects an organigram tree view to the document's row-state system and its aggregation
 * structure manager. Bind swaps the bound view and re-subscribes its handlers, then fills the
 * view's combo with the structures. Tree events (hover, selection, context menu, border and count
 * requests) become row-state reads and writes on the data sources of geographic structures. In the
 * other direction, row-state changes on the data sources of the top structure and its base layers
 * repaint the tree and schedule scrolling to the last selected node. The shared counter
 * m_nModifying marks writes made here, so the reverse-direction handlers skip them.
 * AttachRowStateEvents and DetachRowStateEvents must alternate, with m_attachedToStructures being
 * null while detached.
 */
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TreeViews;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Data.Common.Indexing;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.MouseModes;
using BriveVik.Easymap.Aggregation.UI.Menu;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Easymap.Aggregation.UI.OrganigramView.Components;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.ControlUI
{
	internal class OrganigramansichtControlUI : BaseControlUI
	{
		public OrganigramansichtControlUI()
		{
			TraceCreation("OrganigramansichtControlUI()");
			InitializeComponent();
		}
		private void InitializeComponent()
		{
			components = new Container();
		}
		/// <summary>
		/// Returns the constant true, so the early returns guarded by it in
		/// SetDistrictRowStateGlobal and the row-state attach and detach methods are never taken.
		/// </summary>
		private bool UseNewKopplung { get { return true; } }
		/// <summary>
		/// Called from Bind before m_OrgAnsicht is replaced, so handlers come off the previously
		/// bound view; each subscription made in AttachEvents is removed here.
		/// </summary>
		private void DetachEvents()
		{
			if (m_OrgAnsicht != null)
			{
				m_OrgAnsicht.TooltipRequested -= m_OrgAnsicht_TooltipRequested;
				m_OrgAnsicht.ContextMenuRequested -= m_OrgAnsicht_ContextMenuRequested;
				m_OrgAnsicht.SelectionChanged -= m_OrgAnsicht_SelectionChanged;
				m_OrgAnsicht.TopStructureChanged -= m_OrgAnsicht_TopStructureChanged;
				m_OrgAnsicht.NodeBorderRequested -= m_OrgAnsicht_NodeBorderRequested;
				m_OrgAnsicht.NodeStandortCountRequested -= m_OrgAnsicht_NodeStandortCountRequested;
			}
			var ams = Document?.AggregationStructureManager;
			if (ams != null)
			{
				ams.Items.ItemAdded -= AggregationStructuresItemAdded;
				ams.Items.ItemRemoved -= AggregationStructuresItemRemoved;
				ams.SomeItemChanged -= AggregationStructureManager_SomeItemChanged;
			}
		}
		private void AttachEvents()
		{
			if (m_OrgAnsicht != null)
			{
				m_OrgAnsicht.TooltipRequested += m_OrgAnsicht_TooltipRequested;
				m_OrgAnsicht.ContextMenuRequested += m_OrgAnsicht_ContextMenuRequested;
				m_OrgAnsicht.SelectionChanged += m_OrgAnsicht_SelectionChanged;
				m_OrgAnsicht.TopStructureChanged += m_OrgAnsicht_TopStructureChanged;
				m_OrgAnsicht.NodeBorderRequested += m_OrgAnsicht_NodeBorderRequested;
				m_OrgAnsicht.NodeStandortCountRequested += m_OrgAnsicht_NodeStandortCountRequested;
			}
			var ams = Document?.AggregationStructureManager;
			if (ams != null)
			{
				ams.Items.ItemAdded += AggregationStructuresItemAdded;
				ams.Items.ItemRemoved += AggregationStructuresItemRemoved;
				ams.SomeItemChanged += AggregationStructureManager_SomeItemChanged;
			}
		}

		/// <summary>
		/// If the component is not an Organigramansicht, m_OrgAnsicht becomes null, so only the
		/// structure manager events are attached and the combo is not filled.
		/// </summary>
		public override void Bind(ILTComponent o)
		{
			DetachEvents();
			base.Bind(o);
			m_OrgAnsicht = o as Organigramansicht;
			AttachEvents();
			if (m_OrgAnsicht != null)
			{
				m_OrgAnsicht.FillCombo(Document!.AggregationStructureManager.Strukturen);
			}
		}

		/// <summary>
		/// Row-state subscriptions are removed only when present, because DetachRowStateEvents
		/// throws when nothing is attached.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_attachedToStructures != null) DetachRowStateEvents();
			DetachEvents();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns the CurrentAssignmentDestination of the first ZuordnungToolstrip on the active
		/// page, or null when no such tool strip exists.
		/// </summary>
		private GeographicLayer ZuordnungsLayer
		{
			get
			{
				foreach (ToolStrip ts in Document!.ActivePage!.ToolStrips)
				{
					ZuordnungToolstrip zts = ts as ZuordnungToolstrip;
					if (zts!=null)
					{
						return zts.CurrentAssignmentDestination;
					}
				}
				return null;
			}
		}

		private string GetTooltipContent(ILayerElement lel)
		{
			var zl = lel.Layer as AggregationBaseLayer;
			return lel.ToString();
		}

		/// <summary>
		/// Hovering over the same element again returns before touching highlights or content. A
		/// null structure or key clears the highlight instead. The highlight is only written when
		/// no other write from this class is in progress.
		/// </summary>
		void m_OrgAnsicht_TooltipRequested(object sender, Organigramansicht.TooltipRequestedEventArgs e)
		{
			var lastId = e.Structure?.Key();
			// The structure keys are compared as strings, where two nulls count as equal; the
			// element keys are compared with LTGeneralKeyComparer.
			if (lastId == m_lastStructureKey)
			{
				if (LTGeneralKeyComparer.Instance.Equals(e.Key, m_lastElementKey))
				{
					return;
				}
			}
			m_lastStructureKey = lastId;
			m_lastElementKey = e.Key;

			if (e.Structure == null || e.Key==null)
			{
				ClearHighlights();
				return;
			}

			if (m_nModifying == 0)
			{
				++m_nModifying;
				try
				{
					SetDistrictHighlightedGlobal(e.Structure, e.Key);
				}
				finally
				{
					--m_nModifying;
				}
			}
			// Yields an empty string when the key has no element in the structure.
			e.Content = e.Structure?.Elements[e.Key]?.ToString() ?? string.Empty; ;
		}
		
		/// <summary>
		/// Sets Highlight to true in Replace mode for every row carrying the key.
		/// </summary>
		private void SetDistrictHighlightedGlobal(IGeographicStructure gs, object key)
		{
			SetDistrictRowStateGlobal(gs, key, RowStateType.Highlight, true, true);
		}

		private void SetDistrictSelectedGlobal(IGeographicStructure gs, object key, bool value, bool replace)
		{
			SetDistrictRowStateGlobal(gs, key, RowStateType.Select, value, replace);
		}

		/// <summary>
		/// Validates the structure's table and then registers it with the RowStateManager under the
		/// structure key, using the Key column and marked Hidden. Returns silently when the
		/// structure has no component.
		/// </summary>
		public static void EnableRowState(EMDocument document, IGeographicStructure gs)
		{
			if (document == null) throw new ArgumentNullException(nameof(document));
			var ltc = gs.ToLTComponent(document);
			if (ltc == null) return;
			EMDataSourceValidation.ValidateTable(ltc, document);
			var key = gs.Key();
			document.RowStateManager.Register.Add(new RowStateManager.RegistrationEntry(key, ltc.Name, nameof(ILayerElement.Key)) { Hidden = true });
		}

		/// <summary>
		/// Writes Highlight False through the RowStateManager, using the first row of the top
		/// structure's data source. Returns without effect when there is no component, no data
		/// source, or no rows.
		/// </summary>
		private void ClearHighlights()
		{
			var tls = m_OrgAnsicht!.TopStructure.ToLTComponent(Document!);
			if (tls == null) return;
			var ds = tls.ToDataSource();
			if (ds == null) return;
			if (ds.Count <= 0) return;
			var row = ds[0];
			RowStateValue rsv = new(RowStateType.Highlight, TriState.False);
			Document!.RowStateManager.SetRowState(ds, row, rsv);
		}

		/// <summary>
		/// The Key index lookup yields a GroupingElement whose Values are row indices. For each of
		/// those rows, the RowState object from the row-state column gets the requested type set.
		/// For example, bValue true with bReplace false gives State True and Mode Add.
		/// </summary>
		private void SetDistrictRowStateGlobal(IGeographicStructure gs, object key, RowStateType rst, bool bValue, bool bReplace)
		{
			if (!UseNewKopplung) return;
			var ltc = gs.ToLTComponent(Document!);
			if (ltc == null) return;
			var ds = ltc.ToDataSource();
			if (ds == null) return;

			EnableRowState(Document!, ltc as IGeographicStructure);

			var column = ds.Columns.RowStateColumn();
			if (column == null) return;
			var idx = ds.FindAny(nameof(ILayerElement.Key), typeof(LTKeyComparerIndex), key) as GroupingElement;
			if (idx is null || idx.Values.IsEmpty())
			{
				return;
			}

			// The counter is raised so that list-change events caused by SetRowState are ignored
			// by SomeAttachedDataSourceChanged and SelectionChanged.
			++m_nModifying;
			try
			{
				foreach (int i in idx.Values)
				{
					object row = ds[i];
					var rs = column.PropertyDescriptor!.GetValue(row) as RowState;
					// Leaves the loop on a row without a RowState; the finally block still
					// restores the counter.
					if (rs == null) return;
					RowStateValue rsv = rs.GetRowState(rst);
					rsv.State = bValue ? TriState.True : TriState.False;
					rsv.Mode = bReplace ? RowStateMode.Replace : RowStateMode.Add;
					rs.SetRowState(rsv);
				}
				return;
			}
			finally
			{
				--m_nModifying;
			}
		}

		/// <summary>
		/// Collects surrogates for all selected tree nodes. If the clicked element is not among
		/// them, the list is replaced by the clicked element alone. An empty list shows the general
		/// organigram menu; otherwise the element menu is shown for the list.
		/// </summary>
		void m_OrgAnsicht_ContextMenuRequested(object sender, Organigramansicht.ContextMenuRequestedEventArgs e)
		{
			bool anyContained = false;
			List<ILTComponent> llc = new List<ILTComponent>();
			if (e.Structure != null && e.Key != null)
			{
				foreach (TreeNode o in m_OrgAnsicht!.Tree!.SelectedNodes)
				{
					var gs = m_OrgAnsicht.Tree.GetGeographicStructureFromNode(o);
					var key = m_OrgAnsicht.Tree.GetKeyFromNode(o);
					// The structure is matched by reference and the key with object.Equals.
					anyContained |= e.Structure == gs && Equals(key, e.Key);
					var lel = gs?.Elements[key];
					if (lel != null)
					{
						llc.Add(new LayerElementSurrogate(lel, Document));
					}
				}
				if (!anyContained)
				{
					var lel = e.Structure.Elements[e.Key];
					llc.Clear();
					if (lel != null)
					{
						llc.Add(new LayerElementSurrogate(lel, Document));
					}
				}
			}
			if (llc.Count == 0)
			{
				var mdl = new OrganigramContextMenu(Document!);
				mdl.ApplyAmbientColorScheme();	// EM-7853
				mdl.OrgaTreeView = m_OrgAnsicht.Tree;
				mdl.Show(m_OrgAnsicht, e.Point);
				return;
			}
			// UpdateCommandState runs after SelectedObjects is filled, so it works on the
			// collected elements.
			var mlyr = new OrganigramElementMenu(m_OrgAnsicht, Document);
			mlyr.ContextMenu.ApplyAmbientColorScheme();					// EM-7853
			mlyr.CheckLocation = false;
			mlyr.SelectedObjects.AddRange(llc);
			mlyr.ContextMenu.UpdateCommandState();
			mlyr.CancelIfNoSelection = false;
			mlyr.ContextMenu.Show(m_OrgAnsicht, e.Point);
		}

		/// <summary>
		/// Sets each element's tree node Selected flag from its row-state selection, scrolling
		/// selected elements into view. Elements without a node are skipped.
		/// </summary>
		private void SelectAllNodesWithSelectionState(IGeographicStructure gs)
		{
			string sk = gs.Key();
			foreach (ILayerElement lel in gs.Elements)
			{
				TriState ts = Document!.RowStateManager.GetSelectionStateDirect(sk, lel.Key);
				bool b = ts == TriState.True;
				if (b)
				{
					m_OrgAnsicht!.Tree!.EnsureVisible(gs, lel.Key);
				}
				BaseMultiSelTreeNode node = m_OrgAnsicht!.Tree!.FindNode(gs, lel.Key) as BaseMultiSelTreeNode;
				if (node != null)
				{
					node.Selected = b;
				}
			}
		}

		/// <summary>
		/// Returns true only for a mouse action on a node whose element is already selected in the
		/// row state. In that case no selection is written; the tree nodes are set back to match
		/// the row states instead.
		/// </summary>
		private bool HandleClickInSelectedNode(TreeViewEventArgs e)
		{
			if (e.Action != TreeViewAction.ByMouse) return false;
			if (e.Node == null) return false;
			var bn = e.Node as BaseMultiSelTreeNode;
			var gs = m_OrgAnsicht!.Tree!.GetGeographicStructureFromNode(e.Node);
			var key = m_OrgAnsicht.Tree.GetKeyFromNode(e.Node);	// Noch synchron mit RowState
			if (gs==null || key==null) return false;
			string sk = gs.Key();
			TriState ts = Document!.RowStateManager.GetSelectionStateDirect(sk, key);
			if (ts != TriState.True) return false;
			SelectAllNodesWithSelectionState(gs);
			return true;
		}

		/// <summary>
		/// The first selected node is written in Replace mode and the rest in Add mode. For nodes
		/// A, B and C, A replaces the existing selection and B and C are added to it.
		/// </summary>
		void m_OrgAnsicht_SelectionChanged(object sender, TreeViewEventArgs e)
		{
			if (m_nModifying > 0) return;
			++m_nModifying;
			try
			{
				if (HandleClickInSelectedNode(e))
				{
					return;
				}
				int i = 0;
				foreach (BaseMultiSelTreeNode n in m_OrgAnsicht!.Tree!.SelectedNodes)
				{
					var key = m_OrgAnsicht.Tree!.GetKeyFromNode(n);
					var gs = m_OrgAnsicht.Tree.GetGeographicStructureFromNode(n);
					SetDistrictSelectedGlobal(gs, key, true, i++ == 0);
				}
				return;
			}
			finally
			{
				--m_nModifying;
			}
		}

		/// <summary>
		/// Detaches only when attached, since DetachRowStateEvents throws otherwise.
		/// </summary>
		private void m_OrgAnsicht_TopStructureChanged(object sender, EventArgs e)
		{
			if (m_attachedToStructures != null) DetachRowStateEvents();
			AttachRowStateEvents();
		}

		/// <summary>
		/// Enables row state and subscribes to ExtendedListChanged for the top structure and,
		/// recursively, its base layers. If the top structure is not an AggregationStructure,
		/// m_attachedToStructures stays null, so later detach calls are skipped.
		/// </summary>
		private void AttachRowStateEvents()
		{
			if (!UseNewKopplung) return;
			if (m_OrgAnsicht == null) return;
			if (m_attachedToStructures != null) throw new InvalidOperationException("45386331 Mehrfaches AttachRowStateEvents");
			var tls = m_OrgAnsicht.TopStructure as AggregationStructure;
			if (tls == null) return;
			m_attachedToStructures = new List<IDataSource>();
			foreach (var gs in tls.GetThisAndBaseLayersRecursive())
			{
				var ltc = gs.ToLTComponent(Document!);
				EnableRowState(Document!, ltc as IGeographicStructure);
				var ds = ltc.ToDataSource();
				if (ds != null)
				{
					ds.ExtendedListChanged += SomeAttachedDataSourceChanged;
					m_attachedToStructures.Add(ds);
				}
			}
		}

		private void DetachRowStateEvents()
		{
			if (!UseNewKopplung) return;
			if (m_attachedToStructures == null) throw new InvalidOperationException("45386332 DetachRowStateEvents ohne AttachRowStateEvents");
			foreach (var ds in m_attachedToStructures)
			{
				ds.ExtendedListChanged -= SomeAttachedDataSourceChanged;
			}
			m_attachedToStructures = null;
		}

		/// <summary>
		/// Row index and data source of the latest row found selected; ShowLastSelectedNode reads
		/// them when its deferred run happens.
		/// </summary>
		private LogicalLayerDataSource? m_lastIndexedRowStateDs;
		private int m_lastIndexedRowStateIndex = -1;
		private HashSet<IGeographicStructure> m_dssWithChangedRowStates = new HashSet<IGeographicStructure>();

		/// <summary>
		/// Ignores writes from this class and any change other than ItemChanged. When the changed
		/// row's Select state is True, the row is remembered and ShowLastSelectedNode is queued.
		/// Because the fields are overwritten each time, the queued run uses only the latest row.
		/// Every change passing the checks repaints the tree.
		/// </summary>
		void SomeAttachedDataSourceChanged(object sender, ExtendedListChangedEventArgs e)
		{
			if (m_nModifying > 0) return;
			if (e.ExtendedListChangedType != ExtendedListChangedType.ItemChanged) return;	// 37900753
			var ds = sender as LogicalLayerDataSource;
			if (ds == null) return;
			var column = ds.Columns.RowStateColumn();
			if (e.RowIndex >= 0 && column != null)
			{
				var rs = column.PropertyDescriptor!.GetValue(ds[e.RowIndex]) as RowState;
				if (rs != null && rs.RowStateValue(RowStateType.Select) == TriState.True)
				{
					m_lastIndexedRowStateIndex = e.RowIndex;
					m_lastIndexedRowStateDs = ds;
					Deferrer.EnqueueDeferredAction(ShowLastSelectedNode, unchecked((Deferrer.Priority)(-1000000)));
				}
			}
			m_OrgAnsicht!.Tree!.Invalidate();
		}

		/// <summary>
		/// Finds the structure among the top structure and its base layers whose data source is the
		/// remembered one, reads that row's Key and scrolls its node into view. Does nothing if no
		/// structure matches.
		/// </summary>
		private void ShowLastSelectedNode()
		{
			var mts = m_OrgAnsicht!.TopStructure as AggregationStructure;
			foreach (var gs in mts.GetThisAndBaseLayersRecursive())
			{
				var ltc = gs.ToLTComponent(Document!);
				var ds = ltc.ToDataSource();
				if (ds == m_lastIndexedRowStateDs)
				{
					object row = ds[m_lastIndexedRowStateIndex];
					var column = ds.Columns[nameof(ILayerElement.Key)];
					if (column == null) return;
					var key = column.PropertyDescriptor!.GetValue(row);
					m_OrgAnsicht.Tree.EnsureVisible(gs, key);
					return;
				}
			}
		}

		/// <summary>
		/// Border colour precedence: Select True, then a Select state that is neither True nor
		/// False, then a Highlight that is not False. Otherwise the border is left unchanged.
		/// </summary>
		private void m_OrgAnsicht_NodeBorderRequested(object sender, OrganigrammTreeView.NodeBorderRequestedArgs e)
		{
			if (Document == null) return;
			if (Document.RowStateManager == null) return;
			string sk = e.Structure.Key();
			TriState hls = Document!.RowStateManager.GetHighlightStateDirect(sk, e.Key);
			TriState selected = Document!.RowStateManager.GetSelectionStateDirect(sk, e.Key);
			if (selected == TriState.True)
			{
				e.Randfarbe = GridControl.DefaultSelectedTrueColor.Value.Value;
			}
			else if (selected != TriState.False)
			{
				e.Randfarbe = GridControl.DefaultSelectedTriColor.Value.Value;
			}
			else if (hls != TriState.False)
			{
				e.Randfarbe = GridControl.DefaultHighlightColor.Value.Value;
			}
		}

		/// <summary>
		/// Adds to e.AnzahlStandorte, over each layer from StructuralTree.NurStandorte applied to
		/// the directly dependent layers, the number of keys from GetAggregationKeys for e.Key that
		/// are neither null nor DBNull.
		/// </summary>
		private void m_OrgAnsicht_NodeStandortCountRequested(object sender, OrganigrammTreeView.NodeStandortCountEventArgs e)
		{
			var tls = e.Structure as AggregationStructure;
			if (tls == null) return;
			var layers = StructuralTree.GetDirectDependentLayers(tls, Document!.AggregationStructureManager.Strukturen);
			foreach (var tlsChild in StructuralTree.NurStandorte(layers))
			{
				e.AnzahlStandorte += AggregationStructure.GetAggregationKeys(tlsChild, e.Key, tls).Where(k => ! k.IsNullOrDBNull()).Count();
			}
		}

		private void OnAggregationStructuresChanged()
		{
			if (Document != null && m_OrgAnsicht != null)
			{
				m_OrgAnsicht.FillCombo(Document!.AggregationStructureManager.Strukturen);
			}
		}

		private void AggregationStructuresItemAdded(object sender, EventArgs e)
		{
			OnAggregationStructuresChanged();
		}

		private void AggregationStructuresItemRemoved(object sender, EventArgs e)
		{
			OnAggregationStructuresChanged();
		}

		/// <summary>
		/// All other changes, including a structure change whose sender is not an
		/// AggregationStructure, refill the combo.
		/// </summary>
		private void AggregationStructureManager_SomeItemChanged(object sender, LTComponentChangedEventArgs e)
		{
			if (e is AggregationStructureComponent.LTComponentStructureChangedEventArgs sce)
			{
				if (sce.InnerArgs.SenderState == BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents.AggregatesChangedEventArgs.SenderStates.ResortLayer)
				{
					return; // EM-8195 wenn eine Kopplung verschoben wird, konnte die Organigramm-Hierarchie nicht mehr aufgebaut werden, weil eine Geo-Kopplung verschwindet
				}
			}
			if (sender is AggregationStructure tls && tls.InBatchMode)
			{
				// EM-8460
				return;
			}
			OnAggregationStructuresChanged();
		}

		IContainer components = null!;
		Organigramansicht? m_OrgAnsicht;

		/// <summary>
		/// Structure key and element key of the last tooltip request, used to skip repeated hovers.
		/// </summary>
		string? m_lastStructureKey;
		object? m_lastElementKey;

		/// <summary>
		/// Depth of writes from this class in progress; a nonzero value makes SelectionChanged and
		/// SomeAttachedDataSourceChanged return at once.
		/// </summary>
		int m_nModifying = 0;

		/// <summary>
		/// Data sources currently subscribed for row-state changes; null while detached.
		/// </summary>
		List<IDataSource>? m_attachedToStructures;

	}
}
