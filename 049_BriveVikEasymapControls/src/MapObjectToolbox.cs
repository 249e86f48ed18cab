/*
 * Shows element factories grouped by category in a tree and lets the user insert one into the map
 * by dragging, by double-clicking, or through the context menu. Callers fill Elements and then
 * call LoadElements, which rebuilds the tree from scratch with nodes tagged by their factory and
 * icons scaled for the current DPI. Double-click and the menu raise InsertItem with the factory as
 * sender. Dragging starts a link drag-drop operation that is recorded as telemetry. The minimum
 * node height grows or shrinks when the input mode switches between desktop and touch; this is
 * applied once on load and deferred for later changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using BriveVik.Common.Collections;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Touch;
using Deferrer = BriveVik.Common.Deferrer;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.Properties;
using BriveVik.Easymap.Controls.Toolstrips;
using System.Drawing.Text;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using Special = BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.Controls {
	using Size = System.Drawing.Size;

	/// <summary>
	/// Auswahl für Objekte, die in der Karte eingefügt werden.
	/// </summary>
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(Easymap.Controls.MapObjectToolbox), "Resources.Toolbox_klein.png")]
	[LTHelp("MapObjectToolbox")]
	public class MapObjectToolbox : Common.Controls.ComponentModel.LTComponentUserControl {
		/// <summary>
		/// Registered as custom theming with default coloring turned off, so only the context menu
		/// receives the color scheme here; c must be a MapObjectToolbox.
		/// </summary>
		private static void ApplyColors(Control c, Theming.Winforms.ApplyColorSchemeArgs args) {
			var mapObjectToolbox = c as MapObjectToolbox;
			Theming.Winforms.AmbientColorTheming.ApplyColorScheme(mapObjectToolbox.contextMenuStrip1, args);
		}

		static MapObjectToolbox() {
			Theming.Winforms.AmbientColorTheming.SetCustomTheming(typeof(MapObjectToolbox), ApplyColors, useDefaultApplyColors: false);
		}

		private System.Windows.Forms.ImageList imageList1;
		private Crownwood.DotNetMagic.Controls.TreeControl treeView1;
		private EMContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem mnuInsert;
		private ToolTip toolTip1;
		private LocalizedText locTextLinkEffect;
		private LocalizedText locTextNoneEffect;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Attached to the tree in the constructor and detached in Dispose.
		/// </summary>
		private DropTargetMonitor ddMon = new DropTargetMonitor();
		/// <summary>
		/// The outer key becomes the category node text, and the inner key becomes the element node
		/// text, which is tagged with its factory.
		/// </summary>
		private Dictionary<string, Dictionary<string, Special.ElementFactory>> m_Elements = new Dictionary<string, Dictionary<string, Special.ElementFactory>>();
		public MapObjectToolbox() {
			InitializeComponent();
			ddMon.Attach(treeView1);
			// Static singleton event; Dispose unsubscribes, otherwise the singleton would keep
			// referencing this control.
			UIInputSettings.Instance.UIInputModeChanged += UIInputModeChanged;
		}
		protected override void OnLoad(EventArgs e) {
			var autoScaleFactor = this.GetAutoScaleFactor();
			// Scales the image size by the DPI factor; for example, a factor of 1.5 turns 16 by 16
			// into 24 by 24.
			imageList1.ImageSize = SizeOps.Scale(imageList1.ImageSize, autoScaleFactor);
			base.OnLoad(e);
			// The tree starts with desktop spacing, so this adds the extra touch height once if
			// touch is already active.
			Apply(UIInputModes.Desktop, UIInputSettings.Instance.CurrentUIInputMode);
			GestureConfig.SetAllowedPanGestures(treeView1, PanGestures.Vertical);
		}
		[ReadOnly(true)]
		public override string Caption {
			get { return Resources.Objekte; }
			set { }
		}
		/// <summary>
		/// Gibt das Dictonary der ElementFabriken zurück, die in der Toolbox vorhanden sind.
		/// </summary>
		public Dictionary<string, Dictionary<string, Special.ElementFactory>> Elements {
			get {
				return m_Elements;
			}
		}
		/// <summary>
		/// Erstellt den Inhalt für die ToolBox.
		/// </summary>
		public void LoadElements() {
			// Both the tree and the image list are cleared, so calling this again rebuilds
			// everything; icons are set per node instead of by list index.
			treeView1.Nodes.Clear();
			imageList1.Images.Clear();
			var autoScaleFactor = this.GetAutoScaleFactor();
			var imgSize = SizeOps.Scale(new Size(16, 16), autoScaleFactor);

			foreach (var win in m_Elements) {
				Node win_nd = new Node(win.Key);
				// No node is selectable; interaction happens only through dragging,
				// double-clicking and the context menu.
				win_nd.Selectable = false;
				foreach (var elt in win.Value) {
					Node elt_nd = new Node(elt.Key);
					elt_nd.Tag = elt.Value;
					elt_nd.Selectable = false;
					var iconProvider = (elt.Value as Common.Graphics.IIconProvider);
					// Factories that are not IIconProvider leave the node without an image.
					var im = iconProvider?.GetIcon(new IconProviderArgs(imgSize.FromGDI(), treeView1.BackColor.FromGDI(), WinformsFactory.Default)).ToGDI();
					if (im != null) { elt_nd.Image = im; }
					win_nd.Nodes.Add(elt_nd);
				}
				treeView1.Nodes.Add(win_nd);
			}
			treeView1.ExpandAll();
			treeView1.FocusNode = null;
		}

		protected override void Dispose(bool disposing) {
			// Detaches before the base disposal so that the monitor no longer watches the tree.
			ddMon?.Detach(treeView1);
			UIInputSettings.Instance.UIInputModeChanged -= UIInputModeChanged;

			if (disposing){
				if (components != null)	{
					components.Dispose();
				}
				// Drops the InsertItem subscribers while managed resources are released.
				InsertItem = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapObjectToolbox));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.treeView1 = new Crownwood.DotNetMagic.Controls.TreeControl();
			this.contextMenuStrip1 = new Easymap.Controls.Toolstrips.EMContextMenuStrip(this.components);
			this.mnuInsert = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.locTextLinkEffect = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextNoneEffect = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.imageList1, "imageList1");
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeView1
			// 
			this.treeView1.AutoEdit = false;
			this.treeView1.BoxInsideColor = System.Drawing.SystemColors.MenuHighlight;
			this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
			resources.ApplyResources(this.treeView1, "treeView1");
			this.treeView1.ExtendToRight = true;
			this.treeView1.FocusNode = null;
			this.treeView1.GroupArrows = true;
			this.treeView1.GroupAutoAllocate = true;
			this.treeView1.GroupBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.treeView1.GroupBorderStyle = Crownwood.DotNetMagic.Controls.GroupBorderStyle.Rectangle;
			this.treeView1.GroupFont = new System.Drawing.Font("Segoe UI", 9F);
			this.treeView1.GroupGradientColoring = Crownwood.DotNetMagic.Controls.TreeGradientColoring.ToBottom;
			this.treeView1.GroupHotBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.treeView1.GroupHotForeColor = System.Drawing.SystemColors.ControlText;
			this.treeView1.GroupNodesSelectable = false;
			this.treeView1.GroupSelectedBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.treeView1.GroupSelectedForeColor = System.Drawing.SystemColors.ControlText;
			this.treeView1.GroupSelectedNoFocusBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.treeView1.GroupTextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			this.treeView1.HotBackColor = System.Drawing.Color.Empty;
			this.treeView1.HotFontStyle = System.Drawing.FontStyle.Bold;
			this.treeView1.HotForeColor = System.Drawing.SystemColors.HotTrack;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Infotips = false;
			this.treeView1.LabelEdit = false;
			this.treeView1.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.None;
			this.treeView1.Name = "treeView1";
			this.treeView1.NodesSelectable = false;
			this.treeView1.SelectedBackColor = System.Drawing.SystemColors.Window;
			this.treeView1.SelectedNode = null;
			this.treeView1.SelectedNoFocusBackColor = System.Drawing.Color.Empty;
			this.treeView1.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.SingleClick;
			this.toolTip1.SetToolTip(this.treeView1, resources.GetString("treeView1.ToolTip"));
			this.treeView1.UseHotFontStyle = true;
			this.treeView1.ViewControllers = Crownwood.DotNetMagic.Controls.ViewControllers.Tree;
			this.treeView1.NodeDrag += new Crownwood.DotNetMagic.Controls.StartDragEventHandler(this.treeView1_NodeDrag);
			this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.mnuInsert});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// mnuInsert
			// 
			this.mnuInsert.Name = "mnuInsert";
			resources.ApplyResources(this.mnuInsert, "mnuInsert");
			this.mnuInsert.Click += new System.EventHandler(this.mnuInsert_Click);
			// 
			// locTextLinkEffect
			// 
			resources.ApplyResources(this.locTextLinkEffect, "locTextLinkEffect");
			// 
			// locTextNoneEffect
			// 
			resources.ApplyResources(this.locTextNoneEffect, "locTextNoneEffect");
			// 
			// MapObjectToolbox
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.treeView1);
			this.Name = "MapObjectToolbox";
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Erstellt ein DragDrop-Objekt
		/// </summary>
		/// <param name="nd">Der Node für den das DragDrop-Objekt erstellt werden soll</param>
		/// <returns>Fertiges DragDrop-Objekt</returns>
		private DragDropOperation CreateDragDropOperation(Node nd) {
			var image = nd.Image;
			// Falls back to the image list entry when the node has no image of its own; an image
			// that is not a Bitmap becomes null through the as cast.
			if (image == null && nd.ImageIndex >= 0) {
				image = nd.TreeControl.ImageList.Images[nd.ImageIndex];
			}
			var caption = nd.Text;
			var dd = new DragDropOperation();
			dd.Image = (image as System.Drawing.Bitmap).FromGDI();
			dd.ElementCaption = caption;
			dd.LinkEffectText = locTextLinkEffect;
			dd.NoneEffectText = locTextNoneEffect;
			return dd;
		}
		private void StartDragDrop(Node btn) {
			// Category nodes carry no factory and cannot be dragged.
			if (!(btn.Tag is Special.ElementFactory)) { return; }
			var er = btn.Tag as Special.ElementFactory;
			var dd = CreateDragDropOperation(btn);

			// Telemetry records the caption before the drag and the resulting effect after it.
			using (var op = Telemetry.StartOperation("MapObjectToolbox.DoDragDrop")) {
				op.Properties["ElementCaption"] = dd.ElementCaption; 
				// The factory itself is the drag data, and Link is the only effect offered.
				var dde = dd.DoDragDrop(this, er, DragDropEffects.Link);
				op.Properties["DragDropEffect"] = dde.ToString();
			}
		}
		/// <summary>
		/// Starten des DragDrop-Vorgangs, wenn mit der Maus ein Node über dem Control mit gedrückter linker Maustaste verschoben wird.
		/// </summary>
		/// <param name="tc">Auslösendes Control</param>
		/// <param name="e">EventArgs</param>
		private void treeView1_NodeDrag(TreeControl tc, StartDragEventArgs e) {
			StartDragDrop(e.Node);
		}
		/// <summary>
		/// Ermittelt das Node unter der Mausposition
		/// </summary>
		/// <returns>gefundenes node</returns>
		private Node GetNodeAtMousePos() {
			// Uses the current cursor position, converted to tree coordinates, because the
			// callers' event arguments carry no point.
			var p = MousePosition;
			p = treeView1.PointToClient(p);
			var btn = treeView1.GetNodeAt(p);
			return btn;
		}
		/// <summary>
		/// Aufgehen des Kontextmenüs
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e) {
			var nd = GetNodeAtMousePos();
			// Cancels the menu over empty space or category nodes; Tag is still set, and
			// mnuInsert_Click checks it again.
			if (nd == null || !(nd.Tag is Special.ElementFactory)) {
				e.Cancel = true;
			}
			// Keeps the node that was under the cursor when the menu opened, because by the time
			// the item is clicked the cursor is on the menu.
			contextMenuStrip1.Tag = nd;

			contextMenuStrip1.CheckItemSizes();
		}

		public event EventHandler InsertItem;
		private void OnInsertItem(Special.ElementFactory factory) {
			// The factory is passed as sender instead of this control.
			InsertItem?.Invoke(factory, EventArgs.Empty);
		}
		/// <summary>
		/// Das marikerte Element einfügen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnuInsert_Click(object sender, EventArgs e) {
			var nd = contextMenuStrip1.Tag as Node;
			if (nd == null || !(nd.Tag is Special.ElementFactory)) { return; }
			OnInsertItem(nd.Tag as Special.ElementFactory);
		}
		private void treeView1_DoubleClick(object sender, EventArgs e) {
			var nd = GetNodeAtMousePos();
			if (nd == null || !(nd.Tag is Special.ElementFactory)) { return; }
			OnInsertItem(nd.Tag as Special.ElementFactory);
		}
		private void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e) {
			ApplyDeferred(e.OldMode, e.NewMode);
		}
		private void ApplyDeferred(UIInputModes oldMode, UIInputModes newMode) {
			// The action runs later through the Deferrer queue with the captured old and new
			// modes.
			Deferrer.EnqueueDeferredAction(() => {
				Apply(oldMode, newMode);
			});

		}
		private void Apply(UIInputModes oldMode, UIInputModes newMode) {
			if (oldMode == newMode) { return; }
			if (oldMode == UIInputModes.Desktop && newMode == UIInputModes.Touch) {
				// Example: with ExtraItemHeight 8, the height goes from 16 to 24; switching back
				// subtracts 8 only while the height is above 16, and other mode pairs change
				// nothing.
				treeView1.MinimumNodeHeight += UIInputSettings.ExtraItemHeight;
			} else if (oldMode == UIInputModes.Touch && newMode == UIInputModes.Desktop) {
				if (treeView1.MinimumNodeHeight > 16) {
					treeView1.MinimumNodeHeight -= UIInputSettings.ExtraItemHeight;
				}
			}
		}
	}
}
