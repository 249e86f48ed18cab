/*
 * Sets up a grid user control around a C1 flex grid. The grid is bound through a binding source
 * and comes with navigator and tool strips, a column header menu and filter commands. The static
 * constructor runs before any instance. It prepares lazily read, registry-backed default colors
 * and creates and disposes one FlexGrid inside a guarded block. It also registers ApplyColors as
 * the theming callback for the type. Each instance then builds its designer components, scales the
 * strips and the header column, and adds named cell styles colored from those defaults.
 * ApplyColors later copies a theme's color scheme onto the strips, the menu and the grid styles.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Data.Common;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.FlexGrid;
using BriveVik.Easymap.Controls.GridControl.Commands;
using BriveVik.Theming.Winforms;
using BriveVik.Undo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FontStyle = System.Drawing.FontStyle;

namespace BriveVik.Easymap.Controls.GridControl;
using C1EMFlexGrid = BriveVik.Easymap.Controls.FlexGrid.C1EMFlexGrid;

[LTHelp("GridControl")]
[SerializationUndo]
public partial class GridControl : LTComponentUserControl, ICommandSupport, IUpdateSupport, IFireUpdateSupport, IIconProvider
{
	/// <summary>
	/// Default back color for the "RowSelectedTrue" style, read from the registry value
	/// "DefaultMarkedTrueColor" under "Settings", with pure red as the fallback. Nothing touches
	/// the registry until the first constructor reads `.Value`. That first `.Value` builds the
	/// switch and the second reads the color.
	/// </summary>
	public static  Lazy<RegistrySwitch<Color>>         DefaultSelectedTrueColor;
	/// <summary>
	/// Default for the "RowSelectedTri" style. Its darker variant, made by GetDarkerColor, colors
	/// rows that are both selected and highlighted.
	/// </summary>
	public static  Lazy<RegistrySwitch<Color>>         DefaultSelectedTriColor;
	/// <summary>
	/// Default back color for the "RowModified" style, with a green fallback.
	/// </summary>
	public static  Lazy<RegistrySwitch<Color>>         DefaultModifiedColor;
	/// <summary>
	/// Default back color shared by both the "RowHighlightTrue" and "RowHighlightTri" styles, with
	/// a yellow fallback.
	/// </summary>
	public static  Lazy<RegistrySwitch<Color>>         DefaultHighlightColor;
	/// <summary>
	/// Each style field below holds a direct reference to a style the constructor adds to the
	/// grid's Styles collection under a fixed name. Each style starts as a copy of the grid's
	/// Normal style.
	/// </summary>
	private        CellStyle                         _StyleRowSelected;
	private        CellStyle                         _StyleHighlightTrue;
	private        CellStyle                         _StyleHighlightTri;
	private        CellStyle                         _StyleSelectedTrue;
	private        CellStyle                         _StyleSelectedTri;
	private        CellStyle                         _StyleSelectedHighlightTrue;
	private        CellStyle                         _StyleSelectedHighlightTri;
	private        CellStyle                         _StyleModified;
	/// <summary>
	/// Attached to m_Grid in the constructor once the designer has created the grid.
	/// </summary>
	private        DropTargetMonitor                 dtMon = new DropTargetMonitor();
	private        int                               savedFrozenRows;
	private        int                               savedFrozenCols;
	private        int                               savedRowHeight = -1;
	private        GridColumnCollection              m_GridColumns;
	private object dataSource;
	List<int> _JumpToDataRowIndex = new List<int>();
	private        IDataSource                       m_Filter;
	private        string                            m_SavedFilterExpression;
	private        bool                              m_CanRenameColumn = true;
	private        LastFilterSettings                _LastFilterSettings;
	private        int                               savedPosition = -1;
	private        List<int>                         m_LastSelectedRowIndizies;
	private        bool                              _OwnsFilter;
	private        bool                              _LastOwnsFilter;
	private        bool                              m_ColumnsInitalized;
	private        bool                              m_AfterRefreshReset;
	/// <summary>
	/// Starts 1200 ms in the past, so the first comparison against Environment.TickCount behaves as
	/// if a run happened 1200 ms ago. In the default unchecked context the subtraction wraps
	/// instead of throwing when TickCount is near int.MinValue.
	/// </summary>
	private        int                               m_UpdateTimerLastRun = Environment.TickCount - 1200;
	private        int                               m_nRestoreTopRow = -1;
	private        int                               savedSortedColumn = -1;
	private        CommandCollection                 m_ownCommands;
	private        TopRowSpecial                     _topRowSpecial;
	private        SimpleFilterExpression            m_OldSavedFilterExpression;
	private        int      currentContextColumn = -1;
	private        int      currentContextRow = -1;
	private        int      m_BeforeResizeColumnWidth;
	private        bool     m_ResizingColumnWidth;
	private        CellStyle _LastOwnerDrawStyle;
	private        int      _LastOwnerDrawRow = -1;
	private        bool     m_EditValidating;
	private        SelectAllAction _LastSelectAllAction;
	private        int      m_SuspendSelectionChanged;
	private        Point    m_ptContextMenu = Point.Empty;
	private        bool     _SelChangeBeforeClick;
	private        bool     m_InBeforeSelChange;
	private         bool m_UseStatistik = true;
	private Point        m_CurrentMousePosition;
	private int          _toolTipLastShownCol;
	private int          _lastStatistikCol;
	private int          _lastStatistikRow;
	private Point        m_MouseDownPoint;
	private int          _DefaultRowHeaderHeight2;
	protected               string   FilterInselPath;
	protected               string   FilterInselColumnName;
	private System.ComponentModel.IContainer components;
	private BindingSource                       bindingSource1;
	private BindingNavigator                    bindingNavigator1;
	private ToolStripLabel                      bindingNavigatorCountItem;
	private ToolStripSeparator                  bindingNavigatorSeparator;
	private XamlToolStripButton                 bindingNavigatorMoveFirstItem;
	private XamlToolStripButton                 bindingNavigatorMovePreviousItem;
	private ToolStripSeparator                  bindingNavigatorSeparator1;
	private ToolStripTextBox                    bindingNavigatorPositionItem;
	private XamlToolStripButton                 bindingNavigatorMoveNextItem;
	private XamlToolStripButton                 bindingNavigatorMoveLastItem;
	private ToolStripSeparator                  bindingNavigatorSeparator2;
	private Toolstrips.EMToolbar                toolStrip2;
	private Toolstrips.EMContextMenuStrip       mnuColumnHeader;
	private ToolStripSeparator                  toolStripSeparator1;
	private XamlToolStripMenuItem               mnuSortAsc;
	private ToolStripSeparator                  toolStripSeparator2;
	private XamlToolStripMenuItem               mnuSortDesc;
	private CommandBoundToolStripMenuItem       mnuSpalten;
	private CommandBoundToolstripButton         toolSpalten;
	private ToolStripMenuItem                   mnuFilter;
	private ToolStripSeparator                  toolStripSeparator5;
	private ToolStripSeparator                  toolStripSeparator4;
	private ToolStripMenuItem                   mnuSpalte;
	private ToolStripMenuItem                   mnuHide;
	private ToolStripMenuItem                   mnuFix;
	private ToolStripMenuItem                   mnuUnfix;
	private CommandBoundToolStripMenuItem       mnuFilterRemove;
	private ToolStripSeparator                  toolStripSeparator7;
	private ToolStripSeparator                  toolStripSeparator8;
	private ToolStripMenuItem                   mnuColumnRename;
	private XamlToolStripMenuItem               mnuFilterAuswahl;
	private XamlToolStripMenuItem               mnuFilterNotAuwahl;
	private CommandBoundToolStripMenuItem       mnuFilterErweitert;
	private XamlToolStripButton                 bindingNavigatorAddNewItem;
	private XamlToolStripButton                 bindingNavigatorDeleteItem;
	private ToolStripMenuItem                   mnuAnsicht;
	private ToolStripMenuItem                   mnuAnsichtDatenwert;
	private ToolStripMenuItem                   mnuAnsichtBalkenMitDatenwert;
	private ToolStripMenuItem                   mnuAnsichtFarbwert;
	private ToolStripSeparator                  toolStripSeparator9;
	private CommandBoundToolstripButton         btnEditFilter;
	private XamlToolStripMenuItem               mnuShowSum;
	private ToolStripSeparator                  toolStripSeparator10;
	private XamlToolStripButton                 toolShowSum;
	private XamlToolStripButton                 toolShowAverage;
	private XamlToolStripButton                 toolCopy;
	private ToolTip                             toolTipHeader;
	private ToolStripSeparator                  toolStripSeparator11;
	private ToolStripSeparator                  toolStripSeparator12;
	private ToolStripSeparator                  toolStripSeparator3;
	private System.Windows.Forms.Timer                         timerShowStatistik;
	private LocalizedText                       locTextSpalteVerschieben;
	private LocalizedText                       locTextSpaltenbreiteAendern;
	private LocalizedText                       locTextZeilenhoeheAendern;
	private LocalizedText                       locTextTabellensortierungAendern;
	private LocalizedText                       locTextFmtSpalte_0_;
	private LocalizedText                       locTextFmtFilter_0_;
	private LocalizedText                       locTextTabelleSortieren;
	private LocalizedText                       locTextSpalteAusblenden;
	private LocalizedText                       locTextSpalteFixieren;
	private LocalizedText                       locTextSpaltenfixierungAufheben;
	private LocalizedText                       locTextTabelleneinstellungen;
	private LocalizedText                       locTextAuswahlbasierterFilter;
	private LocalizedText                       locTextAuswahlausschliessenderFilter;
	private LocalizedText                       locTextFmtFilternNach;
	private LocalizedText                       locTextFilterEntfernen;
	private LocalizedText                       locTextSummenzeile;
	private LocalizedText                       locTextSpaltenanzeige;
	private LocalizedText                       locTextSpalteUmbenennen;
	private LocalizedText                       locTextStatistikNumerisch;
	private LocalizedText                       locTextStatistikString1;
	private LocalizedText                       locTextStatistikString2;
	private LocalizedText                       locTextZeilenLoeschen;
	private LocalizedText                       locBindingNavText1;
	private LocalizedText                       locBindingNavText2;
	private ToolStripMenuItem                   toolTypeEditorFormated;
	private ToolTip toolTipStatistik;
	private CommandBoundToolstripButton btnFilterRemove;
			private LocalizedText locTextFilterMarkierte;
	private LocalizedText         locTextFilterInsel;
	private LocalizedText         locTextFilterBearbeiten;
	private CommandBoundToolstripButton toolFilterLast;
	private ToolStripSeparator          toolStripSeparator13;
	private CommandBoundToolstripButton toolFilterMarkierte;
	private CommandBoundToolstripButton toolFilterInseldarstellung;
	private ToolStripSeparator          toolStripSeparatorFilter;
	private CommandBoundToolstripButton toolFilterModified;
	private ToolStripTextBox            mnuFilterText;
	private CueProvider cueProvider1;
	private ToolStripMenuItem mnuAnsichtBalkenOhneDatenwert;
	private ToolStripDropDownButton toolFilterInseldarstellung2;
	private ToolStripMenuItem       toolFilterInseldarstellungAuto;
	private CommandEditFilter       cmdEditFilter;
	private CommandRemoveFilter cmdRemoveFilter;
	private CommandLastFilter   cmdLastFilter;
	private CommandFilterModified cmdSetFilterModified;
	private CommandFilterMarkierte cmdSetFilterMarkierte;
	private CommandFilterInseldarstellung cmdSetFilterInseldarstellung;
	private CommandShowPropertiesDialog cmdShowProperties;
	private ToolStripSeparator toolStripSeparator6;
	private ToolStripTextBox toolSearch;
	private C1EMFlexGrid     m_Grid;
	private int              _MarkChangedEnabled = 0;
	private bool m_bShowFilterModified;

	/// <summary>
	/// Static, so one value is shared by every GridControl instance.
	/// </summary>
	public static C1.Win.C1FlexGrid.VisualStyle VisualStyle { get; set; }

	public GridControl()
	{
		// Must run first, because every following step uses designer-created members such as
		// m_Grid, bindingSource1, bindingNavigator1 and the cue provider.
		this.InitializeComponent();
		// Scales the navigator images and the width of column 0 to the current auto-scale factor
		// before any styles are added.
		ScaleGridControl();

		// The column collection receives this control as its owner.
		m_GridColumns = new GridColumnCollection(this);
		((C1FlexGridBase)m_Grid).DataSource = bindingSource1;
		((C1FlexGridBase)m_Grid).ShowThemedHeaders = ShowThemedHeadersEnum.Columns;
		// Hooks drag-and-drop target monitoring onto the grid.
		dtMon.Attach(m_Grid);

		// "RowHighlight" copies the Normal style and switches its font to bold. The new font keeps
		// the family and size of the copied font.
		CellStyle crs = ((C1FlexGridBase)m_Grid).Styles.Add("RowHighlight", ((C1FlexGridBase)m_Grid).Styles.Normal);
		crs.Font = new System.Drawing.Font(crs.Font, FontStyle.Bold);

		// "SumRow" is based on the Frozen style. It uses the custom numeric format "#0.00", which
		// keeps at least one integer digit and exactly two decimals. For example, 1234.5 shows as
		// "1234.50" and 0.456 as "0.46".
		crs = ((C1FlexGridBase)m_Grid).Styles.Add("SumRow", ((C1FlexGridBase)m_Grid).Styles.Frozen);
		crs.Font = new System.Drawing.Font(crs.Font, FontStyle.Bold);
		crs.Format = "#0.00";

		crs = ((C1FlexGridBase)m_Grid).Styles.Add("ShowAverage", ((C1FlexGridBase)m_Grid).Styles.Frozen);
		// "ShowAverage" enlarges the Frozen font by 30 percent in regular style, so a 9 pt font
		// becomes 11.7 pt. It uses the same two-decimal format as "SumRow".
		crs.Font = new System.Drawing.Font(crs.Font.Name, crs.Font.Size * 1.3f, FontStyle.Regular);
		crs.Format = "#0.00";

		// Set before "StyleRowSelected" is created further down, because that style copies this
		// color at creation. ApplyColors later assigns the theme's focused background to the same
		// property.
		SelectedRowBackgroundColor = System.Drawing.Color.FromArgb(234, 236, 245);

		_StyleHighlightTrue = ((C1FlexGridBase)m_Grid).Styles.Add("RowHighlightTrue", ((C1FlexGridBase)m_Grid).Styles.Normal);
		// The double `.Value` first creates the lazy registry switch and then reads its color. The
		// two highlight styles therefore start with the same back color.
		_StyleHighlightTrue.BackColor = DefaultHighlightColor.Value.Value;

		_StyleHighlightTri = ((C1FlexGridBase)m_Grid).Styles.Add("RowHighlightTri", ((C1FlexGridBase)m_Grid).Styles.Normal);
		_StyleHighlightTri.BackColor = DefaultHighlightColor.Value.Value;

		_StyleSelectedTrue = ((C1FlexGridBase)m_Grid).Styles.Add("RowSelectedTrue", ((C1FlexGridBase)m_Grid).Styles.Normal);
		_StyleSelectedTrue.BackColor = DefaultSelectedTrueColor.Value.Value;

		_StyleSelectedTri = ((C1FlexGridBase)m_Grid).Styles.Add("RowSelectedTri", ((C1FlexGridBase)m_Grid).Styles.Normal);
		_StyleSelectedTri.BackColor = DefaultSelectedTriColor.Value.Value;

		_StyleSelectedHighlightTrue = ((C1FlexGridBase)m_Grid).Styles.Add("RowSelectHighlightTrue", ((C1FlexGridBase)m_Grid).Styles.Normal);
		// Rows that are both selected and highlighted get the selected color darkened by 10
		// percent through GetDarkerColor. This keeps them distinguishable from rows that are only
		// selected.
		_StyleSelectedHighlightTrue.BackColor = GetDarkerColor(DefaultSelectedTrueColor.Value.Value, 10);

		_StyleSelectedHighlightTri = ((C1FlexGridBase)m_Grid).Styles.Add("RowSelectHighlightTri", ((C1FlexGridBase)m_Grid).Styles.Normal);
		_StyleSelectedHighlightTri.BackColor = GetDarkerColor(DefaultSelectedTriColor.Value.Value, 10);

		_StyleModified = ((C1FlexGridBase)m_Grid).Styles.Add("RowModified", ((C1FlexGridBase)m_Grid).Styles.Normal);
		// Background for rows shown as modified, taken from the registry default.
		_StyleModified.BackColor = DefaultModifiedColor.Value.Value;

		_StyleRowSelected = ((C1FlexGridBase)m_Grid).Styles.Add("StyleRowSelected", ((C1FlexGridBase)m_Grid).Styles.Normal);
		// Uses the SelectedRowBackgroundColor value assigned a few lines earlier.
		_StyleRowSelected.BackColor = SelectedRowBackgroundColor;

		// Starts with no special top row.
		_topRowSpecial = TopRowSpecial.None;
		// Subscribes this control's own hover-change event to its handler.
		MouseHoverChanged += GridControl_MouseHoverChanged;

		BrushColumnHandler brushColumnHandler = new();
		BalkenColumnHandler balkenColumnHandler = new();
		BalkenColumnWithoutTextHandler balkenColumnWithoutTextHandler = new();
		FarbColumnHandler farbColumnHandler = new();
		TextColumnHandler tch = new();

		InitializeComponentRowstate();
		// Any exception from setting the placeholder text is caught and ignored. Construction then
		// finishes without a cue on the filter text box.
		try
		{
			cueProvider1.SetCue(mnuFilterText.TextBox, GridControl_Resources.mnuFilterDefaultText);
		}
		catch
		{
		}

		// Same guarded pattern for the search box's placeholder, kept separate so a failure on one
		// cue does not skip the other.
		try
		{
			cueProvider1.SetCue(toolSearch.TextBox, GridControl_Resources.cueSearch);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Runs once per application domain before the first instance or static member use. The Lazy
	/// wrappers are created here, but the registry is read only when a value is first requested.
	/// </summary>
	static GridControl()
	{
		DefaultSelectedTrueColor = new Lazy<RegistrySwitch<Color>>(() => new RegistrySwitch<Color>("Settings", "DefaultMarkedTrueColor", Color.FromArgb(255, 0, 0), new ColorConverter(), Registry.Default));
		DefaultSelectedTriColor = new Lazy<RegistrySwitch<Color>>(() => new RegistrySwitch<Color>("Settings", "DefaultSelectedTriColor", Color.FromArgb(255, 0, 0), new ColorConverter(), Registry.Default));
		DefaultModifiedColor = new Lazy<RegistrySwitch<System.Drawing.Color>>(() => new RegistrySwitch<System.Drawing.Color>("Settings", "DefaultModifiedColor", System.Drawing.Color.FromArgb(81, 255, 81), new ColorConverter(), Registry.Default));
		DefaultHighlightColor = new Lazy<RegistrySwitch<System.Drawing.Color>>(() => new RegistrySwitch<System.Drawing.Color>("Settings", "DefaultHighlightColor", System.Drawing.Color.FromArgb(255, 255, 0), new ColorConverter(), Registry.Default));
		try
		{
			// Creates and immediately disposes one FlexGrid. Any exception is traced and reported
			// instead of thrown. An exception escaping a static constructor would make the
			// GridControl type unusable for the rest of the process.
			using(new BriveVik.FlexGrid.FlexGrid()) {}
		}
		catch(Exception e)
		{
			e.TraceAndReportError(true, true);
		}

		// Registers ApplyColors as the custom theming handler for the GridControl type.
		AmbientColorTheming.SetCustomTheming(typeof(GridControl), ApplyColors, true, true);
	}

	/// <summary>
	/// Theming callback registered by the static constructor. The cast throws if it receives a
	/// control that is not a GridControl. Order matters below: grid.BackColor and ForeColor are set
	/// before the Editor and Normal styles copy them, and Fixed is colored before Frozen copies its
	/// foreground and border color.
	/// </summary>
	private static void ApplyColors(System.Windows.Forms.Control control, ApplyColorSchemeArgs args)
	{
		GridControl gridcontrol = (GridControl)control;
		// Both strips get the alternate themed renderer before the scheme colors are applied to
		// them. UpdateItems then refreshes the items of the navigator, the toolbar and the header
		// menu.
		ToolstripHelper.ApplyRenderer(ThemedToolstripRenderer.Instance(ToolstripModes.Alternate), gridcontrol.toolStrip2, true, true);
		ToolstripHelper.ApplyRenderer(ThemedToolstripRenderer.Instance(ToolstripModes.Alternate), gridcontrol.bindingNavigator1, true, true);
		AmbientColorTheming.ApplyColorScheme(gridcontrol.mnuColumnHeader, args);
		AmbientColorTheming.ApplyColorScheme(gridcontrol.toolStrip2, args);
		AmbientColorTheming.ApplyColorScheme(gridcontrol.bindingNavigator1, args);
		gridcontrol.bindingNavigator1.UpdateItems();
		gridcontrol.ToolStrip.UpdateItems();
		gridcontrol.ColumnHeaderContextMenu.UpdateItems();

		C1EMFlexGrid grid = gridcontrol.Grid;
		// Switches the grid to the custom visual style before the explicit style colors below are
		// assigned.
		grid.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Custom;
		grid.BackColor = args.ColorScheme.Grid.Default.Background;
		grid.ForeColor = args.ColorScheme.Grid.Default.Foreground;
		grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
		grid.BorderColor = args.ColorScheme.GridHeader.BorderColor;
		// Overrides the hard-coded selected-row color from the constructor with the scheme's
		// focused background.
		gridcontrol.SelectedRowBackgroundColor = args.ColorScheme.Grid.Focused.Background;
		grid.Styles.EmptyArea.BackColor = args.ColorScheme.GridHeader.Default.Background;
		grid.Styles.EmptyArea.ForeColor = args.ColorScheme.GridHeader.Default.Foreground;
		grid.Styles.Editor.BackColor = grid.BackColor;
		grid.Styles.Editor.ForeColor = grid.ForeColor;
		grid.Styles.Normal.BackColor = grid.BackColor;
		grid.Styles.Normal.ForeColor = grid.ForeColor;
		grid.Styles.Normal.Border.Color = args.ColorScheme.Grid.BorderColor;
		grid.Styles.Fixed.BackColor = args.ColorScheme.GridHeader.Default.Background;
		grid.Styles.Fixed.ForeColor = args.ColorScheme.GridHeader.Default.Foreground;
		grid.Styles.Fixed.Border.Color = args.ColorScheme.GridHeader.BorderColor;
		// Frozen cells take a background derived from the grid background through Extremize with
		// 5. Selected row and column headers use the stronger value of 20, so they differ more
		// from the plain background.
		grid.Styles.Frozen.BackColor = grid.BackColor.Extremize(5);
		grid.Styles.Frozen.ForeColor = grid.Styles.Fixed.ForeColor;
		grid.Styles.Frozen.Border.Color = grid.Styles.Fixed.Border.Color;
		grid.Styles.SelectedColumnHeader.BackColor = grid.BackColor.Extremize(20);
		grid.Styles.SelectedColumnHeader.ForeColor = grid.ForeColor;
		grid.Styles.SelectedRowHeader.BackColor = grid.Styles.SelectedColumnHeader.BackColor;
		grid.Styles.SelectedRowHeader.ForeColor = grid.ForeColor;
		// Highlighted cells use the same focused colors as the selected-row background set above.
		grid.Styles.Highlight.BackColor = args.ColorScheme.Grid.Focused.Background;
		grid.Styles.Highlight.ForeColor = args.ColorScheme.Grid.Focused.Foreground;
		// Called last, after every style color has been assigned.
		gridcontrol.UpdateVisualStyle();
	}

	private void ScaleGridControl()
	{
		// The extension method is called through a null ToolStrip reference. This is legal in C#,
		// and the factor therefore does not come from any particular strip instance.
		SizeF factor = ((ToolStrip)null).GetAutoScaleFactor();
		// Scales the 16 by 16 design-time image size by the factor, so a factor of 1.5 aims at 24
		// by 24.
		bindingNavigator1.ImageScalingSize = new Size(16, 16).Scale(factor);
		// Column 0 of the grid is scaled by the same factor, reading its current width and writing
		// back the scaled value.
		Grid.Cols[0].Width = ScaleExtensionMethods.Scale(Grid.Cols[0].Width, factor);
	}

	/// <summary>
	/// Delegates to the Dark extension with the given percent. The constructor passes 10 to build
	/// the darker selected-and-highlighted row colors.
	/// </summary>
	public static Color GetDarkerColor(Color color, float percent)
	{
		return color.Dark(percent);
	}
}
