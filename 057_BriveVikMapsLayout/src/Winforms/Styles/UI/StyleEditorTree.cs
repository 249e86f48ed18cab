/*
 * A WinForms control pairs a checkbox tree of layer editors with a property grid and a toolbar for
 * text filtering, style-type filtering, sort order and checking all or no nodes. Filter and sort
 * changes go through UpdateTree, which disposes the current TreeFillBase and builds a new one from
 * the selected ordering factory. Selecting a node pushes the fill's selected objects into the
 * grid. GetService exposes this control, the grid and a menu command service built from the
 * selected objects' edit commands, and the nested site puts that lookup ahead of the grid's own
 * site.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel.Design;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Editors;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.UI;
using StyleTypeEditor = BriveVik.Maps.Layout.Styles.Editors.StyleTypeEditor;
using BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IPropertyGrid = BriveVik.Common.UIServices.IPropertyGrid;
using CheckState = System.Windows.Forms.CheckState;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI
{

	public class StyleEditorTree : UserControl, IMinimumSizeEx, IPreferredSizeEditUnit
	{
		/// <summary>
		/// Pairs each ordering name with a factory that builds the TreeFillBase filling the tree.
		/// UpdateTree calls the factory of SelectedOrder, which the constructor sets to the first
		/// entry, Flat.
		/// </summary>
		private static readonly (string Name, Func<TreeView, string, string, IEnumerable<ILayerEditor>, bool, StyleTypes, TreeFillBase>)[] MakeTreeOrder = [
			(TreeLogic.OrderFlat, (_treeView, separator, _filter, _styles, _sortAlpha, _styleTypeFilter) => new Flat(_treeView, _filter, _styles, _sortAlpha, _styleTypeFilter)),
			(TreeLogic.OrderByMaputnik, (_treeView, separator, _filter, _styles, _sortAlpha, _styleTypeFilter) => new MaputnikWay(_treeView, _filter, _styles) ),
			(TreeLogic.OrderBySourcelayer, (_treeView, separator, _filter, _styles, _sortAlpha, _styleTypeFilter) => new BySourcelayer(_treeView, _filter, _styles)),
			(TreeLogic.OrderByType, (_treeView, separator, _filter, _styles, _sortAlpha, _styleTypeFilter) => new ByType(_treeView, _filter, _styles)),
			(TreeLogic.OrderByTypeAndSourcelayer, (_treeView, separator, _filter, _styles, _sortAlpha, _styleTypeFilter) => new ByTypeAndSourcelayer(_treeView, _filter, _styles)),
		];
		(string Name, Func<TreeView, string, string, IEnumerable<ILayerEditor>, bool, StyleTypes, TreeFillBase>) SelectedOrder;
		/// <summary>
		/// Owned by this control: disposed before each rebuild and in Dispose, and null until the
		/// first UpdateTree runs.
		/// </summary>
		private TreeFillBase _treeFill;

		/// <summary>
		/// Rapid keystrokes in the filter box collapse into one tree rebuild once typing pauses.
		/// </summary>
		readonly Debouncer _debouncer = new(TimeSpan.FromMilliseconds(500)); //debounce time in ms
		List<ILayerEditor> _editedStyles;
		/// <summary>
		/// Maps each item index of the style filter list box to its bit value; CreateListBox fills
		/// it, and DropDownClosed ORs the values of the checked items.
		/// </summary>
		List<int> _styleFilterItemToValue = [];
		/// <summary>
		/// Starts at MaskBasic and is converted to the editor's integer form to preset the list box
		/// checks.
		/// </summary>
		StyleTypes _styleTypeFilter = StyleTypes.MaskBasic;
		StyleTypeEditor _styleTypeEditor;
		/// <summary>
		/// False means draw order, which matches toolSortDraw being checked in the designer setup.
		/// </summary>
		bool _SortAlpha;

		private CheckedListBox _styleFilterCheckedListBox;

		private IContainer components;
		private CommitablePropertyGrid propertyGrid1;
		private ContextMenuStrip contextMenuStrip1;
		private TreeView treeView;
		private ToolStrip toolStrip;
		private ToolStripTextBox toolFilter;
		private ToolStripSeparator toolStripSeparator1;
		private XamlToolStripDropDownButton toolFilterDropDown;
		private XamlToolStripButton toolSortAlpha;
		private XamlToolStripButton toolSortDraw;
		private ToolStripSeparator toolStripSeparator2;
		private XamlToolStripButton toolSelectAll;
		private XamlToolStripButton toolSelectNone;

		public StyleEditorTree()
		{
			InitializeComponent();
			SelectedOrder = MakeTreeOrder[0];
			CueProvider.SetCueText(toolFilter.TextBox, "Filter...");
			// The grid's site is wrapped only at run time and only when it already has one, so
			// service lookups from the grid reach this control first.
			if (!this.DesignMode && this.propertyGrid1.Site != null)
				this.propertyGrid1.Site = new StylesEditorTreeSite(this.propertyGrid1.Site, this);

			this._styleTypeEditor = new StyleTypeEditor();
			int value = this._styleTypeEditor.ConvertFromTargetType(this._styleTypeFilter);
			this._styleFilterCheckedListBox = this._styleTypeEditor.CreateListBox(this._styleFilterItemToValue, value);
			this._styleFilterCheckedListBox.CheckOnClick = true;
			// The checked list box is hosted as a drop-down item, so the style filter opens as a
			// checklist under the filter button.
			ToolStripItem tsFilterControl = new ToolStripControlHost(this._styleFilterCheckedListBox);
			this.toolFilterDropDown.DropDownItems.Add(tsFilterControl);
			this.treeView.MaximumSize = new Size(2000, 300);
		}

		private void StyleEditorTree_Load(object sender, EventArgs e)
		{
			this.treeView.SetWindowTheme("explorer", "TreeView");
			// Sizes the tree to ten rows, and queues the first build at low priority rather than
			// running it inline.
			this.treeView.Height = this.treeView.ItemHeight * 10;
			Deferrer.EnqueueDeferredAction(this.UpdateTree, Deferrer.Priority.Low);
		}

		public List<ILayerEditor> EditedStyles
		{
			get => _editedStyles;
			private set => _editedStyles = value;
		}

		private void UpdateTree()
		{
			string separator = "_";
			string filter = this.toolFilter.Text;
			this._treeFill?.Dispose();

			// BeginUpdate suppresses redraw while nodes are added; the finally block calls
			// EndUpdate even if the factory or SelectFirstItem throws.
			this.treeView.BeginUpdate();
			try
			{
				this._treeFill = this.SelectedOrder.Item2(treeView, separator, filter, this._editedStyles, _SortAlpha, this._styleTypeFilter);
				this._treeFill.SelectFirstItem();
			}
			finally { this.treeView.EndUpdate(); }

			// Each new fill gets the callback again, because the previous fill was disposed along
			// with its setting.
			_treeFill.EnforceUpdateStyles = this.EnforceUpdateStyles;
			this.propertyGrid1.RemoveSelectedGridItem();

			// The node set has changed, so the layout is told to measure the control again.
			this.NotifyPreferredSizeChanged();
		}

		public static StyleEditorTree CreateStylesEditor(IServiceProvider serviceProvider, IEnumerable<ILayerEditor> styles, Action enforceUpdateStyles)
		{
			StyleEditorTree editor = new StyleEditorTree();
			// Copies the sequence into a new list, so later changes to the caller's collection do
			// not reach the tree.
			editor.EditedStyles = [.. styles];
			editor.ServiceProvider = serviceProvider;
			editor.EnforceUpdateStyles = enforceUpdateStyles;
			return editor;
		}

		public Action EnforceUpdateStyles { get; set; }

		public IServiceProvider ServiceProvider { get; set; }

		Size IMinimumSizeEx.GetScrollFreeMinimumSize()
		{
			var size = this.CalcScrollFreeMinimumSizeFromChilds();
			var scale = this.GetScaleFactor();
			// Caps the width at 350 pixels scaled for DPI; at a scale of 1.5 the cap is 525.
			size.Width = Math.Min(size.Width, (int)(350 * scale.Width));
			return size;
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			if (this.AutoSize)
			{
				var size = this.GetPreferredAutoSize();
				// With AutoSize on, the height is at least 400; an auto size 300 high becomes 400.
				size.Height = Math.Max(size.Height, 400);
				return size;
			}
			else
				return this.CalcPreferredSizeFromChilds(proposedSize);
		}

		protected override void OnAutoSizeChanged(EventArgs e)
		{
			base.OnAutoSizeChanged(e);
			AutoSizeHelper.HandleAutoSizeChanged(this);
			this.propertyGrid1.AutoSize = this.AutoSize;
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The grid receives every object the fill reports as selected, so several editors can
			// be edited at once.
			this.propertyGrid1.SelectedObjects = [.. this._treeFill.SelectedObjects().Cast<object>()];
		}

		private void filter_TextChanged(object sender, EventArgs e)
		{
			_debouncer.Invoke(() =>
			{
				// The debouncer callback may run off the UI thread, so the rebuild is marshalled
				// back before it touches controls.
				if (this.InvokeRequired)
					this.Invoke(new Action(UpdateTree));
				else
					UpdateTree();
			});
		}

		/// <summary>
		/// Answers the services this control provides itself and falls back to the base lookup for
		/// all others.
		/// </summary>
		protected override object GetService(Type service)
		{
			if (service == typeof(IPreferredSizeEditUnit))
				return this;

			if (service == typeof(IMenuCommandService))
				return this.GetMenuCommandService();

			if (service == typeof(IPropertyGrid))
				return this.propertyGrid1;

			if (service == typeof(IWindow))
				return this.ToIWindow();
			return base.GetService(service);
		}

		/// <summary>
		/// Groups commands by name across all selected objects; two selected layers that each offer
		/// "Delete" yield one MultiCommand holding both.
		/// </summary>
		private IEnumerable<Command> GetCommandsForSelection(IServiceProvider serviceProvider)
		{
			Dictionary<string, MultiCommand> commands = [];
			foreach (var sel in propertyGrid1.SelectedObjects)
				if (sel is IEditCommands sc)
					foreach (var com in sc.GetEditCommands(serviceProvider))
					{
						// Each command is updated with this control before grouping, so its
						// visibility is current when GetMenuCommandService filters on it.
						com.Update(this);
						if (!commands.ContainsKey(com.Name))
							commands.Add(com.Name, new MultiCommand { Name = com.Name });
						commands[com.Name].Add(com);
					}

			return commands.Values;
		}

		private IMenuCommandService GetMenuCommandService()
		{
			// Wraps this control's own site so commands resolve services from the tree first; only
			// visible commands become verbs.
			var siteAndServiceProvider = new StylesEditorTreeSite(this.Site, this);
			var commands = this.GetCommandsForSelection(siteAndServiceProvider);
			return new CommandsAsVerbs(commands.Where(c => c.Visible), siteAndServiceProvider);
		}

		Units IPreferredSizeEditUnit.GetPreferredSizeEditUnit()
		{
			return Units.Window;
		}

		/// <summary>
		/// Forwards site identity to the inner site, returning null or false when there is none,
		/// and adds the tree's services in front.
		/// </summary>
		class StylesEditorTreeSite(ISite innerSite, StyleEditorTree serviceProvider) : ISite, IServiceProvider
		{

			public ISite InnerSite { get; private set; } = innerSite;
			public StyleEditorTree ServiceProvider { get; private set; } = serviceProvider;

			public IComponent Component => this.InnerSite?.Component;

			public IContainer Container => this.InnerSite?.Container;

			public bool DesignMode => this.InnerSite?.DesignMode ?? false;

			public string Name
			{
				get => this.InnerSite?.Name;
				set
				{
					if (this.InnerSite != null)
						this.InnerSite.Name = value;
				}
			}


			/// <summary>
			/// Asks the tree control first and falls back to the inner site only when the tree
			/// returns null.
			/// </summary>
			public object GetService(Type serviceType)
			{
				var treeService = this.ServiceProvider?.GetService(serviceType);
				if (treeService != null)
					return treeService;
				return this.InnerSite?.GetService(serviceType);
			}
		}

		/// <summary>
		/// The two sort buttons act as a pair; clicking the one already checked does nothing,
		/// avoiding a needless rebuild.
		/// </summary>
		private void toolSortAlpha_Click(object sender, EventArgs e)
		{
			if (!toolSortAlpha.Checked)
			{
				toolSortDraw.Checked = false;
				toolSortAlpha.Checked = true;
				_SortAlpha = true;
				this.UpdateTree();
			}
		}

		private void toolSortDraw_Click(object sender, EventArgs e)
		{
			if (!toolSortDraw.Checked)
			{
				toolSortAlpha.Checked = false;
				toolSortDraw.Checked = true;
				_SortAlpha = false;
				this.UpdateTree();
			}
		}

		/// <summary>
		/// Checks only top-level nodes, inside the fill's BeginUpdate/EndUpdate, then calls
		/// UpdateStyles once after the batch.
		/// </summary>
		private void toolSelectAll_Click(object sender, EventArgs e)
		{
			_treeFill.BeginUpdate();
			try
			{
				foreach (var n in this.treeView.Nodes.OfType<TreeNode>())
					n.Checked = true;
			}
			finally { _treeFill.EndUpdate(); }
			_treeFill.UpdateStyles();
		}

		/// <summary>
		/// Mirror of toolSelectAll_Click: unchecks top-level nodes in one batch, then calls
		/// UpdateStyles once.
		/// </summary>
		private void toolSelectNone_Click(object sender, EventArgs e)
		{
			_treeFill.BeginUpdate();
			try
			{
				foreach (var n in this.treeView.Nodes.OfType<TreeNode>())
					n.Checked = false;
			}
			finally { _treeFill.EndUpdate(); }
			_treeFill.UpdateStyles();
		}

		private void toolFilterDropDown_DropDownOpening(object sender, EventArgs e)
		{
			// Copies the drop-down colours to the hosted list box each time the drop-down opens.
			this._styleFilterCheckedListBox.BackColor = this.toolFilterDropDown.BackColor;
			this._styleFilterCheckedListBox.ForeColor = this.toolFilterDropDown.ForeColor;
		}

		private void toolFilterDropDown_DropDownClosed(object sender, EventArgs e)
		{
			// ORs the values of the checked items; with items 0 and 2 checked and values 1 and 4,
			// the result is 5, which is converted back to StyleTypes.
			int convertedValue = 0;
			for (int i = 0; i < this._styleFilterCheckedListBox.Items.Count; i++)
			{
				if (this._styleFilterCheckedListBox.GetItemChecked(i))
					convertedValue |= this._styleFilterItemToValue[i];
			}
			this._styleTypeFilter = (StyleTypes)this._styleTypeEditor.ConvertToTargetType(convertedValue);
			// The tree is rebuilt on every close, even when the checks did not change.
			this.UpdateTree();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The fill and the hosted list box are not in components, so they are disposed
				// here by hand.
				this._treeFill?.Dispose();
				this._styleFilterCheckedListBox?.Dispose();
				this._styleFilterCheckedListBox = null;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the tree, toolbar and grid are added as child controls, and
		/// toolSortDraw starts checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(StyleEditorTree));
			this.treeView = new TreeView();
			this.toolStrip = new ToolStrip();
			this.toolFilter = new ToolStripTextBox();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.toolFilterDropDown = new XamlToolStripDropDownButton();
			this.toolSortDraw = new XamlToolStripButton();
			this.toolSortAlpha = new XamlToolStripButton();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.toolSelectAll = new XamlToolStripButton();
			this.toolSelectNone = new XamlToolStripButton();
			this.propertyGrid1 = new CommitablePropertyGrid(this.components);
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.toolStrip.SuspendLayout();
			((ISupportInitialize)this.propertyGrid1).BeginInit();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.CheckBoxes = true;
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.Name = "treeView";
			this.treeView.ShowNodeToolTips = true;
			this.treeView.HideSelection = false;
			this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
				this.toolFilter,
				this.toolStripSeparator1,
				this.toolFilterDropDown,
				this.toolSortDraw,
				this.toolSortAlpha,
				this.toolStripSeparator2,
				this.toolSelectAll,
				this.toolSelectNone});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			// 
			// toolFilter
			// 
			this.toolFilter.Name = "toolFilter";
			resources.ApplyResources(this.toolFilter, "toolFilter");
			this.toolFilter.TextChanged += new EventHandler(this.filter_TextChanged);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolFilterDropDown
			// 
			this.toolFilterDropDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolFilterDropDown, "toolFilterDropDown");
			this.toolFilterDropDown.Name = "toolFilterDropDown";
			this.toolFilterDropDown.XamlImageDefinition = BriveVik.Common.Resources.Filter;
			this.toolFilterDropDown.DropDownOpening += new EventHandler(this.toolFilterDropDown_DropDownOpening);
			this.toolFilterDropDown.DropDownClosed += new EventHandler(this.toolFilterDropDown_DropDownClosed);
			// 
			// toolSortDraw
			// 
			this.toolSortDraw.Checked = true;
			this.toolSortDraw.CheckState = CheckState.Checked;
			this.toolSortDraw.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolSortDraw, "toolSortDraw");
			this.toolSortDraw.Name = "toolSortDraw";
			this.toolSortDraw.XamlImageDefinition = BriveVik.Common.Resources.SortAscending;
			this.toolSortDraw.Click += new EventHandler(this.toolSortDraw_Click);
			// 
			// toolSortAlpha
			// 
			this.toolSortAlpha.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolSortAlpha, "toolSortAlpha");
			this.toolSortAlpha.Name = "toolSortAlpha";
			this.toolSortAlpha.XamlImageDefinition = BriveVik.Common.Resources.SortDescending;
			this.toolSortAlpha.Click += new EventHandler(this.toolSortAlpha_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// toolSelectAll
			// 
			this.toolSelectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolSelectAll, "toolSelectAll");
			this.toolSelectAll.Name = "toolSelectAll";
			this.toolSelectAll.XamlImageDefinition = BriveVik.Common.Resources.Check;
			this.toolSelectAll.Click += new EventHandler(this.toolSelectAll_Click);
			// 
			// toolSelectNone
			// 
			this.toolSelectNone.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolSelectNone, "toolSelectNone");
			this.toolSelectNone.Name = "toolSelectNone";
			this.toolSelectNone.XamlImageDefinition = BriveVik.Common.Resources.Uncheck;
			this.toolSelectNone.Click += new EventHandler(this.toolSelectNone_Click);
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CategoryForeColor = Color.Empty;
			this.propertyGrid1.CommandsForeColor = Color.Empty;
			resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.SelectedObject = null;
			this.propertyGrid1.SelectedObjects = null;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			// 
			// StyleEditorTree
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.propertyGrid1);
			this.Name = "StyleEditorTree";
			this.Load += new EventHandler(this.StyleEditorTree_Load);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			((ISupportInitialize)this.propertyGrid1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
