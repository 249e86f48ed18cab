using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Inhaltsansicht;
using BriveVik.Easymap.App.ControlUI.ContextMenus;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Control UI of the content explorer (Inhaltsansicht): docks on the left with the other
	/// explorers and carries out the scale changes made in the explorer's scale column (the current
	/// map scale, or the visibility range of a node). A right click on a row shows the row's menu
	/// (its scale menu in the scale column) and a double click its properties, as the map view does
	/// for its selection.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class InhaltExplorerControlUI : DockingControlUI
	{
		private NodeExplorer m_Explorer;
		private CommandSortAsc cmdSortAsc;
		private CommandSortDesc cmdSortDesc;
		private CommandSwitchVisibilityCheckSequence cmdVisibilityCheckSequence;
		private CommandPastePaper cmdPastePaper;
		private ContextMenuLifetimeManager m_ContextMenuLifetimeMgr;

		public InhaltExplorerControlUI()
			: base()
		{
			TraceCreation("InhaltExplorerControlUI()");
		}

		/// <summary>
		/// Whether the explorer offers the additional (content view) commands.
		/// </summary>
		protected virtual bool UseExtraCommands => true;

		#region Docking defaults

		public override Type[] DockingFindWindow
		{
			get
			{
				return new Type[] {
					typeof(Controls.LayerAuswahl),
					typeof(Controls.InhaltExplorer),
					typeof(Controls.MapObjectToolbox),
					typeof(Controls.ScaleExplorer)
				};
			}
		}

		public override Type[] DockingFindZone
		{
			get { return DockingFindWindow; }
		}

		public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
		{
			get
			{
				return new Crownwood.DotNetMagic.Docking.State[] {
					Crownwood.DotNetMagic.Docking.State.DockBottom,
					Crownwood.DotNetMagic.Docking.State.DockTop
				};
			}
		}

		public override Crownwood.DotNetMagic.Docking.State DockingState
		{
			get { return Crownwood.DotNetMagic.Docking.State.DockLeft; }
		}

		public override bool DockingAutoHiddenDefault
		{
			get { return false; }
		}

		#endregion

		public override void Bind(ILTComponent o)
		{
			if (m_Explorer != null)
			{
				DetachExplorer();
				DetachNodeManager();
			}
			base.Bind(o);
			m_Explorer = o as NodeExplorer;
			if (m_Explorer != null)
			{
				m_Explorer.ScaleChanged += Explorer_ScaleChanged;
				m_Explorer.NodeProperties += Explorer_NodeProperties;
				m_Explorer.NodeDubbleClick += Explorer_NodeDubbleClick;
				m_Explorer.CheckChanged += Explorer_CheckChanged;
				m_Explorer.ScaleProperties += Explorer_ScaleProperties;
			}
			// The document's node collection passes on what is added, removed or moved anywhere
			// below it (pages, maps, layers, elements), with the component as sender.
			if (m_Explorer != null && Document != null)
			{
				Document.NodeManager.Items.ItemAdded += NodeManager_ItemAdded;
				Document.NodeManager.Items.ItemRemoved += NodeManager_ItemRemoved;
				Document.NodeManager.Items.ItemMoved += NodeManager_ItemMoved;
				// Deleting marks components deleted (DocumentHelper.DeleteComponents) and undo or
				// redo turns the mark back or on again; neither leaves a collection.
				Document.ObjectsDeleted += Document_ObjectsDeleted;
				if (Document.UndoManager != null)
					Document.UndoManager.EndUndo += UndoManager_EndUndo;
			}
			if (UseExtraCommands)
				AddExtraCommands();
			// A view made with the document or read with it shows the document's components as
			// one opened through the window menu does.
			Initialize();
		}

		/// <summary>
		/// Adds the content view commands (sort pages, visibility check sequence, paste page, copy
		/// tree) to the explorer's tool bar and context menu, once.
		/// </summary>
		private void AddExtraCommands()
		{
			if (m_Explorer == null || cmdSortAsc != null)
				return;
			cmdSortAsc = new CommandSortAsc(null) { Document = Document };
			cmdSortDesc = new CommandSortDesc(null) { Document = Document };
			cmdVisibilityCheckSequence = new CommandSwitchVisibilityCheckSequence(null) { Document = Document };
			cmdPastePaper = new CommandPastePaper(null) { Document = Document };

			m_Explorer.BeginAddExternalCommand();
			m_Explorer.AddExternalCommand(cmdSortAsc, -1, -1, true);
			m_Explorer.AddExternalCommand(cmdSortDesc, -1, -1, false);
			m_Explorer.AddExternalCommand(cmdVisibilityCheckSequence, -1, -1, true);
			m_Explorer.AddExternalCommand(cmdPastePaper, null, -1, true);
			m_Explorer.AddExternalCommand(new CommandCopyGridTreeAsBitmap(null), null, -1, false);
			m_Explorer.EndAddExternalCommand();
		}

		/// <summary>
		/// Shows the document's components in the explorer, starting at the active page.
		/// </summary>
		public void Initialize()
		{
			if (m_Explorer == null || Document == null)
				return;
			if (m_Explorer.RootNode == null)
				m_Explorer.RootNode = Document.NodeManager;
			if (m_Explorer.ActiveRoot == null && Document.ActivePage != null)
				m_Explorer.ActiveRoot = Document.ActivePage;
		}

		private void DetachExplorer()
		{
			m_Explorer.ScaleChanged -= Explorer_ScaleChanged;
			m_Explorer.NodeProperties -= Explorer_NodeProperties;
			m_Explorer.NodeDubbleClick -= Explorer_NodeDubbleClick;
			m_Explorer.CheckChanged -= Explorer_CheckChanged;
			m_Explorer.ScaleProperties -= Explorer_ScaleProperties;
		}

		private void DetachNodeManager()
		{
			if (Document?.NodeManager == null)
				return;
			Document.NodeManager.Items.ItemAdded -= NodeManager_ItemAdded;
			Document.NodeManager.Items.ItemRemoved -= NodeManager_ItemRemoved;
			Document.NodeManager.Items.ItemMoved -= NodeManager_ItemMoved;
			Document.ObjectsDeleted -= Document_ObjectsDeleted;
			if (Document.UndoManager != null)
				Document.UndoManager.EndUndo -= UndoManager_EndUndo;
		}

		private void Document_ObjectsDeleted(object sender, DeleteObjectEventArgs e)
		{
			foreach (ILTComponent c in e.Objects)
				m_Explorer?.RemoveNode(c);
		}

		private void UndoManager_EndUndo(object sender, EventArgs e)
		{
			m_Explorer?.RebuildTree();
		}

		private void NodeManager_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			m_Explorer?.AddNode((sender as WindowlessComponent)?.Parent, (ILTComponent)sender);
		}

		private void NodeManager_ItemRemoved(object sender, ItemRemovedEventArgs e)
		{
			m_Explorer?.RemoveNode((ILTComponent)sender);
		}

		private void NodeManager_ItemMoved(object sender, ItemMovedEventArgs e)
		{
			m_Explorer?.MoveNode((ILTComponent)sender);
		}

		private void Explorer_ScaleChanged(object sender, ScaleChangedArgs e)
		{
			if (e?.Node == null)
				return;
			if (e.Mode == MoveScaleMode.None)
			{
				if (e.Node.Item is GeographicArea ga)
					SetCurrentScale(m_Explorer, ga, e.NewScale);
				return;
			}
			e.Node.SetScale(e.Mode, e.NewScale);
			m_Explorer?.Grid.Invalidate();
		}

		/// <summary>
		/// The menu of the row's component (of the selected rows' when the row is one of them), as
		/// the map view shows it for its selection.
		/// </summary>
		/// <summary>A click on a node's check box moves the node on to its next state (a layer is hidden or shown).</summary>
		private void Explorer_CheckChanged(object sender, LTComponentNodeEventArgs e)
		{
			e.Node?.SetCheckedState(e.Node.CycleCheckedState());
		}

		private void Explorer_NodeProperties(object sender, NodePropertiesEventArgs e)
		{
			if (e?.Node?.Item == null || Document?.ActivePage == null)
				return;
			var contextMenu = new BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu(Document.ActivePage.MapContainer, Document);
			contextMenu.DeleteObjectProc = new BriveVik.Easymap.Controls.MapViewHelper.LTComponentsProc(DeleteObjects);
			if (m_Explorer.SelectedNodes.Contains(e.Node))
				contextMenu.SelectedObjects.AddRange(m_Explorer.SelectedNodes.Select(n => n.Item));
			else
				contextMenu.SelectedObjects.Add(e.Node.Item);
			if (m_ContextMenuLifetimeMgr == null)
				m_ContextMenuLifetimeMgr = new ContextMenuLifetimeManager();
			m_ContextMenuLifetimeMgr.ReplaceContextMenu(contextMenu);
			contextMenu.ContextMenu.Show(m_Explorer.Grid, e.Location);
		}

		/// <summary>
		/// The scale menu of the row (and of the selected rows).
		/// </summary>
		private void Explorer_ScaleProperties(object sender, NodePropertiesEventArgs e)
		{
			if (e?.Node == null || Document?.ActivePage == null)
				return;
			var contextMenu = new MapScaleContextMenu
			{
				NodeExplorer = m_Explorer,
				ActivePage = Document.ActivePage,
				SelectedItem = e.Node,
				SelectedItems = m_Explorer.SelectedNodes.ToArray()
			};
			if (m_ContextMenuLifetimeMgr == null)
				m_ContextMenuLifetimeMgr = new ContextMenuLifetimeManager();
			m_ContextMenuLifetimeMgr.ReplaceContextMenu(contextMenu);
			contextMenu.Show(m_Explorer.Grid, e.Location);
		}

		private async void Explorer_NodeDubbleClick(object sender, LTComponentNodeEventArgs e)
		{
			if (e?.Node?.Item != null)
				await DocumentHelper.DoEditPropertiesAsync(Document, e.Node.Item);
		}

		private bool DeleteObjects(ILTComponent[] cmps)
		{
			using (new PleaseWait(m_Explorer as IWin32Window))
			{
				DocumentHelper.DeleteComponents(Document, cmps);
			}
			return true;
		}

		/// <summary>
		/// Zooms the map about its centre so that it shows the scale 1 : currentScale.
		/// </summary>
		public static void SetCurrentScale(NodeExplorer explorer, GeographicArea ga, int currentScale)
		{
			if (ga == null || currentScale <= 0)
				return;
			double checkScale = ga.GetScaleForVisibilityIntervalCheck(ScaleCalculationModes.OutputMeasurementSettings);
			ParallelogramF viewport = ga.Viewport;
			if (checkScale <= 0 || viewport == null)
				return;
			double factor = currentScale * checkScale;
			RectangleF bounds = viewport.Bounds;
			float w = (float)(bounds.Width * factor);
			float h = (float)(bounds.Height * factor);
			float cx = bounds.X + bounds.Width / 2;
			float cy = bounds.Y + bounds.Height / 2;
			ga.ZoomRect(new RectangleF(cx - w / 2, cy - h / 2, w, h));
			explorer?.Grid.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_Explorer != null)
			{
				DetachExplorer();
				DetachNodeManager();
				m_Explorer = null;
			}
			if (disposing && cmdSortAsc != null)
			{
				cmdSortAsc.Document = null;
				cmdSortDesc.Document = null;
				cmdVisibilityCheckSequence.Document = null;
				cmdPastePaper.Document = null;
			}
			if (disposing && m_ContextMenuLifetimeMgr != null)
			{
				m_ContextMenuLifetimeMgr.Dispose();
				m_ContextMenuLifetimeMgr = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Control UI of the map basis selection (Kartengrundlagen); docks on the left with the
	/// explorers.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class LayerAuswahlControlUI : DockingControlUI
	{
		public LayerAuswahlControlUI()
			: base()
		{
			TraceCreation("LayerAuswahlControlUI()");
		}

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			// The document serves the map browsing; the program's own layer factory, given the document before each drag,
			// gives a dragged map its control UI, its compound layer and its key columns (as Einfügen > Karte does).
			if (o is Controls.LayerAuswahl auswahl)
			{
				auswahl.ServiceProvider = Document;
				auswahl.GeographiclayerFactory = new Factories.EMGeographicLayerFactory();
				auswahl.BeforeDragDrop += (factory, e) =>
				{
					if (factory is Factories.IEMDocumentProperty documentProperty)
						documentProperty.Document = Document;
				};
			}
		}

		public override Type[] DockingFindWindow
		{
			get
			{
				return new Type[] {
					typeof(Controls.LayerAuswahl),
					typeof(Controls.InhaltExplorer),
					typeof(Controls.MapObjectToolbox),
					typeof(Controls.ScaleExplorer)
				};
			}
		}

		public override Type[] DockingFindZone
		{
			get { return DockingFindWindow; }
		}

		public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
		{
			get
			{
				return new Crownwood.DotNetMagic.Docking.State[] {
					Crownwood.DotNetMagic.Docking.State.DockBottom,
					Crownwood.DotNetMagic.Docking.State.DockTop
				};
			}
		}

		public override Crownwood.DotNetMagic.Docking.State DockingState
		{
			get { return Crownwood.DotNetMagic.Docking.State.DockLeft; }
		}

		public override bool DockingAutoHiddenDefault
		{
			get { return false; }
		}
	}
}
