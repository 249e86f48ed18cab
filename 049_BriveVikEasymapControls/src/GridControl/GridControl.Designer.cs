// Designer part of GridControl, rewritten from the fields declared in GridControl.cs and the
// handlers in the other GridControl.*.cs parts (the original designer file is lost).
// Texts are set directly (German, the program's base language), so no .resx is needed.
namespace BriveVik.Easymap.Controls.GridControl
{
	public partial class GridControl
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_Grid = new BriveVik.Easymap.Controls.FlexGrid.C1EMFlexGrid();
			this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
			this.bindingNavigator1 = new System.Windows.Forms.BindingNavigator(this.components);
			this.bindingNavigatorMoveFirstItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.bindingNavigatorMovePreviousItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
			this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
			this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorMoveNextItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.bindingNavigatorMoveLastItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorAddNewItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.bindingNavigatorDeleteItem = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStrip2 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
			this.toolSpalten = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.btnEditFilter = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.btnFilterRemove = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.toolFilterLast = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.toolFilterMarkierte = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.toolFilterInseldarstellung = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.toolFilterInseldarstellung2 = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolFilterInseldarstellungAuto = new System.Windows.Forms.ToolStripMenuItem();
			this.toolFilterModified = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolstripButton();
			this.toolStripSeparatorFilter = new System.Windows.Forms.ToolStripSeparator();
			this.toolShowSum = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolShowAverage = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.toolCopy = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.toolSearch = new System.Windows.Forms.ToolStripTextBox();
			this.mnuColumnHeader = new BriveVik.Easymap.Controls.Toolstrips.EMContextMenuStrip(this.components);
			this.mnuSortAsc = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.mnuSortDesc = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSpalte = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuHide = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFix = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuUnfix = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuColumnRename = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAnsicht = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAnsichtDatenwert = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAnsichtBalkenMitDatenwert = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuAnsichtBalkenOhneDatenwert = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuAnsichtFarbwert = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTypeEditorFormated = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFilter = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuFilterText = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFilterAuswahl = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.mnuFilterNotAuwahl = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuFilterErweitert = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
			this.mnuFilterRemove = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuShowSum = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuSpalten = new BriveVik.Common.CommandSupport.Controls.CommandBoundToolStripMenuItem();
			this.toolTipHeader = new System.Windows.Forms.ToolTip(this.components);
			this.toolTipStatistik = new System.Windows.Forms.ToolTip(this.components);
			this.timerShowStatistik = new System.Windows.Forms.Timer(this.components);
			this.cueProvider1 = new BriveVik.Common.Controls.Textfields.CueProvider(this.components);
			this.cmdEditFilter = new BriveVik.Easymap.Controls.GridControl.Commands.CommandEditFilter(this.components);
			this.cmdRemoveFilter = new BriveVik.Easymap.Controls.GridControl.Commands.CommandRemoveFilter(this.components);
			this.cmdLastFilter = new BriveVik.Easymap.Controls.GridControl.Commands.CommandLastFilter(this.components);
			this.cmdSetFilterModified = new BriveVik.Easymap.Controls.GridControl.Commands.CommandFilterModified(this.components);
			this.cmdSetFilterMarkierte = new BriveVik.Easymap.Controls.GridControl.Commands.CommandFilterMarkierte(this.components);
			this.cmdSetFilterInseldarstellung = new BriveVik.Easymap.Controls.GridControl.Commands.CommandFilterInseldarstellung(this.components);
			this.cmdShowProperties = new BriveVik.Easymap.Controls.GridControl.Commands.CommandShowPropertiesDialog(this.components);
			this.locTextSpalteVerschieben = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSpaltenbreiteAendern = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextZeilenhoeheAendern = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextTabellensortierungAendern = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFmtSpalte_0_ = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFmtFilter_0_ = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextTabelleSortieren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSpalteAusblenden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSpalteFixieren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSpaltenfixierungAufheben = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextTabelleneinstellungen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextAuswahlbasierterFilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextAuswahlausschliessenderFilter = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFmtFilternNach = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFilterEntfernen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSummenzeile = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSpaltenanzeige = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextSpalteUmbenennen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextStatistikNumerisch = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextStatistikString1 = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextStatistikString2 = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextZeilenLoeschen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locBindingNavText1 = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locBindingNavText2 = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFilterMarkierte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFilterInsel = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFilterBearbeiten = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).BeginInit();
			this.bindingNavigator1.SuspendLayout();
			this.toolStrip2.SuspendLayout();
			this.mnuColumnHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Grid
			// 
			this.m_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Grid.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
			this.m_Grid.Location = new System.Drawing.Point(0, 28);
			this.m_Grid.Name = "m_Grid";
			this.m_Grid.Size = new System.Drawing.Size(600, 347);
			this.m_Grid.TabIndex = 0;
			this.m_Grid.AfterDataRefresh += new System.ComponentModel.ListChangedEventHandler(this.gridControl2_AfterDataRefresh);
			this.m_Grid.BeforeSort += new C1.Win.C1FlexGrid.SortColEventHandler(this.gridControl2_BeforeSort);
			this.m_Grid.AfterSort += new C1.Win.C1FlexGrid.SortColEventHandler(this.gridControl2_AfterSort);
			this.m_Grid.BeforeDragColumn += new C1.Win.C1FlexGrid.DragRowColEventHandler(this.gridControl2_BeforeDragColumn);
			this.m_Grid.AfterDragColumn += new C1.Win.C1FlexGrid.DragRowColEventHandler(this.gridControl2_AfterDragColumn);
			this.m_Grid.BeforeResizeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridControl2_BeforeResizeColumn);
			this.m_Grid.AfterResizeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridControl2_AfterResizeColumn);
			this.m_Grid.BeforeResizeRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridControl2_BeforeResizeRow);
			this.m_Grid.AfterResizeRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridControl2_AfterResizeRow);
			this.m_Grid.BeforeAutosizeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_BeforeAutosizeColumn);
			this.m_Grid.BeforeAutosizeRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_BeforeAutosizeRow);
			this.m_Grid.BeforeFreezeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_BeforeFreezeColumn);
			this.m_Grid.AfterFreezeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_AfterFreezeColumn);
			this.m_Grid.BeforeFreezeRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_BeforeFreezeRow);
			this.m_Grid.AfterFreezeRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_AfterFreezeRow);
			this.m_Grid.BeforeSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.m_Grid_BeforeSelChange);
			this.m_Grid.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.gridControl2_AfterSelChange);
			this.m_Grid.SelChange += new System.EventHandler(this.m_Grid_SelChange);
			this.m_Grid.BeforeMouseDown += new C1.Win.C1FlexGrid.BeforeMouseDownEventHandler(this.m_Grid_BeforeMouseDown);
			this.m_Grid.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_BeforeEdit);
			this.m_Grid.StartEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_StartEdit);
			this.m_Grid.SetupEditor += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_SetupEditor);
			this.m_Grid.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.m_Grid_ValidateEdit);
			this.m_Grid.ApplyEdit += new System.EventHandler<BriveVik.Easymap.Controls.FlexGrid.ApplyEditEventArgs>(this.m_Grid_ApplyEdit);
			this.m_Grid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_AfterEdit);
			this.m_Grid.LeaveEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_LeaveEdit);
			this.m_Grid.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_CellButtonClick);
			this.m_Grid.ComboDropDown += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_ComboDropDown);
			this.m_Grid.ComboCloseUp += new C1.Win.C1FlexGrid.RowColEventHandler(this.m_Grid_ComboCloseUp);
			this.m_Grid.GetCellErrorInfo += new C1.Win.C1FlexGrid.GetErrorInfoEventHandler(this.m_Grid_GetCellErrorInfo);
			this.m_Grid.GetRowErrorInfo += new C1.Win.C1FlexGrid.GetErrorInfoEventHandler(this.m_Grid_GetRowErrorInfo);
			this.m_Grid.GridError += new C1.Win.C1FlexGrid.GridErrorEventHandler(this.m_Grid_GridError);
			this.m_Grid.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this.m_Grid_OwnerDrawCell);
			this.m_Grid.BeforeKeyDown += new System.EventHandler<System.Windows.Forms.KeyEventArgs>(this.m_Grid_BeforeKeyDown);
			this.m_Grid.AfterKeyDown += new System.EventHandler<System.Windows.Forms.KeyEventArgs>(this.m_Grid_AfterKeyDown);
			this.m_Grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_Grid_KeyDown);
			this.m_Grid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridControl2_MouseClick);
			this.m_Grid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridControl2_MouseDoubleClick);
			this.m_Grid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl2_MouseUp);
			this.m_Grid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_Grid_MouseMove);
			this.m_Grid.MouseLeave += new System.EventHandler(this.m_Grid_MouseLeave);
			this.m_Grid.Leave += new System.EventHandler(this.m_Grid_Leave);
			// 
			// bindingSource1
			// 
			this.bindingSource1.DataSourceChanged += new System.EventHandler(this.bindingSource1_DataSourceChanged);
			// 
			// bindingNavigator1
			// 
			// Move, add and delete run through the click handlers below (they end edits and carry
			// the selection over to the mark), so the navigator does not handle those buttons itself.
			this.bindingNavigator1.AddNewItem = null;
			this.bindingNavigator1.BindingSource = this.bindingSource1;
			this.bindingNavigator1.CountItem = this.bindingNavigatorCountItem;
			this.bindingNavigator1.CountItemFormat = "von {0}";
			this.bindingNavigator1.DeleteItem = null;
			this.bindingNavigator1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bindingNavigator1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.bindingNavigator1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.bindingNavigatorMoveFirstItem,
			this.bindingNavigatorMovePreviousItem,
			this.bindingNavigatorSeparator,
			this.bindingNavigatorPositionItem,
			this.bindingNavigatorCountItem,
			this.bindingNavigatorSeparator1,
			this.bindingNavigatorMoveNextItem,
			this.bindingNavigatorMoveLastItem,
			this.bindingNavigatorSeparator2,
			this.bindingNavigatorAddNewItem,
			this.bindingNavigatorDeleteItem,
			this.toolStripSeparator6});
			this.bindingNavigator1.Location = new System.Drawing.Point(0, 375);
			this.bindingNavigator1.MoveFirstItem = null;
			this.bindingNavigator1.MoveLastItem = null;
			this.bindingNavigator1.MoveNextItem = null;
			this.bindingNavigator1.MovePreviousItem = null;
			this.bindingNavigator1.Name = "bindingNavigator1";
			this.bindingNavigator1.PositionItem = this.bindingNavigatorPositionItem;
			this.bindingNavigator1.Size = new System.Drawing.Size(600, 25);
			this.bindingNavigator1.TabIndex = 2;
			// 
			// bindingNavigatorMoveFirstItem
			// 
			this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
			this.bindingNavigatorMoveFirstItem.Text = "|<";
			this.bindingNavigatorMoveFirstItem.ToolTipText = "Erster Datensatz";
			this.bindingNavigatorMoveFirstItem.Click += new System.EventHandler(this.bindingNavigatorMoveFirstItem_Click);
			// 
			// bindingNavigatorMovePreviousItem
			// 
			this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
			this.bindingNavigatorMovePreviousItem.Text = "<";
			this.bindingNavigatorMovePreviousItem.ToolTipText = "Vorheriger Datensatz";
			this.bindingNavigatorMovePreviousItem.Click += new System.EventHandler(this.bindingNavigatorMovePreviousItem_Click);
			// 
			// bindingNavigatorSeparator
			// 
			this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
			// 
			// bindingNavigatorPositionItem
			// 
			this.bindingNavigatorPositionItem.AccessibleName = "Position";
			this.bindingNavigatorPositionItem.AutoSize = false;
			this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
			this.bindingNavigatorPositionItem.Size = new System.Drawing.Size(50, 23);
			this.bindingNavigatorPositionItem.Text = "0";
			this.bindingNavigatorPositionItem.ToolTipText = "Aktuelle Position";
			// 
			// bindingNavigatorCountItem
			// 
			this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
			this.bindingNavigatorCountItem.Text = "von {0}";
			this.bindingNavigatorCountItem.ToolTipText = "Anzahl der Datensätze";
			// 
			// bindingNavigatorSeparator1
			// 
			this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
			// 
			// bindingNavigatorMoveNextItem
			// 
			this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
			this.bindingNavigatorMoveNextItem.Text = ">";
			this.bindingNavigatorMoveNextItem.ToolTipText = "Nächster Datensatz";
			this.bindingNavigatorMoveNextItem.Click += new System.EventHandler(this.bindingNavigatorMoveNextItem_Click);
			// 
			// bindingNavigatorMoveLastItem
			// 
			this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
			this.bindingNavigatorMoveLastItem.Text = ">|";
			this.bindingNavigatorMoveLastItem.ToolTipText = "Letzter Datensatz";
			this.bindingNavigatorMoveLastItem.Click += new System.EventHandler(this.bindingNavigatorMoveLastItem_Click);
			// 
			// bindingNavigatorSeparator2
			// 
			this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
			// 
			// bindingNavigatorAddNewItem
			// 
			this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
			this.bindingNavigatorAddNewItem.Text = "Neuer Datensatz";
			this.bindingNavigatorAddNewItem.XamlImageDefinition = BriveVik.Common.Resources.RecordNew;
			this.bindingNavigatorAddNewItem.Click += new System.EventHandler(this.bindingNavigatorAddNewItem_Click);
			// 
			// bindingNavigatorDeleteItem
			// 
			this.bindingNavigatorDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
			this.bindingNavigatorDeleteItem.Text = "Zeilen löschen";
			this.bindingNavigatorDeleteItem.XamlImageDefinition = BriveVik.Common.Resources.Delete;
			this.bindingNavigatorDeleteItem.Click += new System.EventHandler(this.bindingNavigatorDeleteItem_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			// 
			// toolStrip2
			// 
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolSpalten,
			this.toolStripSeparator3,
			this.btnEditFilter,
			this.btnFilterRemove,
			this.toolFilterLast,
			this.toolStripSeparator13,
			this.toolFilterMarkierte,
			this.toolFilterInseldarstellung,
			this.toolFilterInseldarstellung2,
			this.toolFilterModified,
			this.toolStripSeparatorFilter,
			this.toolShowSum,
			this.toolShowAverage,
			this.toolStripSeparator11,
			this.toolCopy,
			this.toolStripSeparator12,
			this.toolSearch});
			this.toolStrip2.Location = new System.Drawing.Point(0, 0);
			this.toolStrip2.Name = "toolStrip2";
			this.toolStrip2.Size = new System.Drawing.Size(600, 28);
			this.toolStrip2.TabIndex = 1;
			this.toolStrip2.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip2_ItemClicked);
			// 
			// toolSpalten
			// 
			this.toolSpalten.Command = this.cmdShowProperties;
			this.toolSpalten.Name = "toolSpalten";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// btnEditFilter
			// 
			this.btnEditFilter.Command = this.cmdEditFilter;
			this.btnEditFilter.Name = "btnEditFilter";
			// 
			// btnFilterRemove
			// 
			this.btnFilterRemove.Command = this.cmdRemoveFilter;
			this.btnFilterRemove.Name = "btnFilterRemove";
			// 
			// toolFilterLast
			// 
			this.toolFilterLast.Command = this.cmdLastFilter;
			this.toolFilterLast.Name = "toolFilterLast";
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = "toolStripSeparator13";
			// 
			// toolFilterMarkierte
			// 
			this.toolFilterMarkierte.Command = this.cmdSetFilterMarkierte;
			this.toolFilterMarkierte.Name = "toolFilterMarkierte";
			// 
			// toolFilterInseldarstellung
			// 
			this.toolFilterInseldarstellung.Command = this.cmdSetFilterInseldarstellung;
			this.toolFilterInseldarstellung.Name = "toolFilterInseldarstellung";
			// 
			// toolFilterInseldarstellung2
			// 
			this.toolFilterInseldarstellung2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolFilterInseldarstellung2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolFilterInseldarstellungAuto});
			this.toolFilterInseldarstellung2.Name = "toolFilterInseldarstellung2";
			this.toolFilterInseldarstellung2.Text = "Filter Inseldarstellung";
			this.toolFilterInseldarstellung2.DropDownOpening += new System.EventHandler(this.toolFilterInseldarstellung2_DropDownOpening);
			// 
			// toolFilterInseldarstellungAuto
			// 
			this.toolFilterInseldarstellungAuto.Name = "toolFilterInseldarstellungAuto";
			this.toolFilterInseldarstellungAuto.Text = "Automatisch";
			this.toolFilterInseldarstellungAuto.Click += new System.EventHandler(this.toolFilterInseldarstellungAuto_Click);
			// 
			// toolFilterModified
			// 
			this.toolFilterModified.Command = this.cmdSetFilterModified;
			this.toolFilterModified.Name = "toolFilterModified";
			// 
			// toolStripSeparatorFilter
			// 
			this.toolStripSeparatorFilter.Name = "toolStripSeparatorFilter";
			// 
			// toolShowSum
			// 
			this.toolShowSum.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolShowSum.Name = "toolShowSum";
			this.toolShowSum.Text = "Summenzeile";
			this.toolShowSum.XamlImageDefinition = BriveVik.Common.Resources.Summenzeile;
			this.toolShowSum.Click += new System.EventHandler(this.mnuShowSum_Click);
			// 
			// toolShowAverage
			// 
			this.toolShowAverage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolShowAverage.Name = "toolShowAverage";
			this.toolShowAverage.Text = "Ø";
			this.toolShowAverage.ToolTipText = "Mittelwertzeile";
			this.toolShowAverage.Click += new System.EventHandler(this.mnuShowAverage_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			// 
			// toolCopy
			// 
			this.toolCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolCopy.Name = "toolCopy";
			this.toolCopy.Text = "Kopieren";
			this.toolCopy.XamlImageDefinition = BriveVik.Common.Resources.Copy;
			this.toolCopy.Click += new System.EventHandler(this.toolCopy_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			// 
			// toolSearch
			// 
			this.toolSearch.Name = "toolSearch";
			this.toolSearch.Size = new System.Drawing.Size(120, 28);
			this.toolSearch.ToolTipText = "Suchen";
			this.toolSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ToolSearch_KeyDown);
			// 
			// mnuColumnHeader
			// 
			this.mnuColumnHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuSortAsc,
			this.mnuSortDesc,
			this.toolStripSeparator1,
			this.mnuSpalte,
			this.mnuFilter,
			this.toolStripSeparator2,
			this.mnuShowSum,
			this.toolStripSeparator10,
			this.mnuSpalten});
			this.mnuColumnHeader.Name = "mnuColumnHeader";
			this.mnuColumnHeader.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.mnuColumnHeader_Closing);
			this.mnuColumnHeader.Opening += new System.ComponentModel.CancelEventHandler(this.mnuColumnHeader_Opening);
			// 
			// mnuSortAsc
			// 
			this.mnuSortAsc.Name = "mnuSortAsc";
			this.mnuSortAsc.Text = "Aufsteigend sortieren";
			this.mnuSortAsc.XamlImageDefinition = BriveVik.Common.Resources.SortAscending;
			this.mnuSortAsc.Click += new System.EventHandler(this.mnuSortAsc_Click);
			// 
			// mnuSortDesc
			// 
			this.mnuSortDesc.Name = "mnuSortDesc";
			this.mnuSortDesc.Text = "Absteigend sortieren";
			this.mnuSortDesc.XamlImageDefinition = BriveVik.Common.Resources.SortDescending;
			this.mnuSortDesc.Click += new System.EventHandler(this.mnuSortDesc_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// mnuSpalte
			// 
			this.mnuSpalte.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuHide,
			this.toolStripSeparator4,
			this.mnuFix,
			this.mnuUnfix,
			this.toolStripSeparator5,
			this.mnuColumnRename,
			this.mnuAnsicht,
			this.toolTypeEditorFormated});
			this.mnuSpalte.Name = "mnuSpalte";
			this.mnuSpalte.Text = "Spalte";
			// 
			// mnuHide
			// 
			this.mnuHide.Name = "mnuHide";
			this.mnuHide.Text = "Ausblenden";
			this.mnuHide.Click += new System.EventHandler(this.mnuHide_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// mnuFix
			// 
			this.mnuFix.Name = "mnuFix";
			this.mnuFix.Text = "Fixieren";
			this.mnuFix.Click += new System.EventHandler(this.mnuFix_Click);
			// 
			// mnuUnfix
			// 
			this.mnuUnfix.Name = "mnuUnfix";
			this.mnuUnfix.Text = "Fixierung aufheben";
			this.mnuUnfix.Click += new System.EventHandler(this.mnuUnfix_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			// 
			// mnuColumnRename
			// 
			this.mnuColumnRename.Name = "mnuColumnRename";
			this.mnuColumnRename.Text = "Umbenennen...";
			this.mnuColumnRename.Click += new System.EventHandler(this.mnuColumnRename_Click);
			// 
			// mnuAnsicht
			// 
			this.mnuAnsicht.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuAnsichtDatenwert,
			this.mnuAnsichtBalkenMitDatenwert,
			this.mnuAnsichtBalkenOhneDatenwert,
			this.toolStripSeparator9,
			this.mnuAnsichtFarbwert});
			this.mnuAnsicht.Name = "mnuAnsicht";
			this.mnuAnsicht.Text = "Ansicht";
			this.mnuAnsicht.DropDownOpening += new System.EventHandler(this.mnuAnsicht_DropDownOpening);
			// 
			// mnuAnsichtDatenwert
			// 
			this.mnuAnsichtDatenwert.Name = "mnuAnsichtDatenwert";
			this.mnuAnsichtDatenwert.Text = "Datenwert";
			this.mnuAnsichtDatenwert.Click += new System.EventHandler(this.mnuAnsichtDatenwert_Click);
			// 
			// mnuAnsichtBalkenMitDatenwert
			// 
			this.mnuAnsichtBalkenMitDatenwert.Name = "mnuAnsichtBalkenMitDatenwert";
			this.mnuAnsichtBalkenMitDatenwert.Text = "Balken mit Datenwert";
			this.mnuAnsichtBalkenMitDatenwert.Click += new System.EventHandler(this.mnuAnsichtBalkenMitDatenwert_Click);
			// 
			// mnuAnsichtBalkenOhneDatenwert
			// 
			this.mnuAnsichtBalkenOhneDatenwert.Name = "mnuAnsichtBalkenOhneDatenwert";
			this.mnuAnsichtBalkenOhneDatenwert.Text = "Balken ohne Datenwert";
			this.mnuAnsichtBalkenOhneDatenwert.Click += new System.EventHandler(this.mnuAnsichtBalkenOhneDatenwert_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			// 
			// mnuAnsichtFarbwert
			// 
			this.mnuAnsichtFarbwert.Name = "mnuAnsichtFarbwert";
			this.mnuAnsichtFarbwert.Text = "Farbwert";
			this.mnuAnsichtFarbwert.Click += new System.EventHandler(this.mnuAnsichtFarbwert_Click);
			// 
			// toolTypeEditorFormated
			// 
			this.toolTypeEditorFormated.Name = "toolTypeEditorFormated";
			this.toolTypeEditorFormated.Text = "Formatiert anzeigen";
			this.toolTypeEditorFormated.Visible = false;
			this.toolTypeEditorFormated.Click += new System.EventHandler(this.toolTypeEditorFormated_Click);
			// 
			// mnuFilter
			// 
			this.mnuFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuFilterText,
			this.toolStripSeparator7,
			this.mnuFilterAuswahl,
			this.mnuFilterNotAuwahl,
			this.toolStripSeparator8,
			this.mnuFilterErweitert,
			this.mnuFilterRemove});
			this.mnuFilter.Name = "mnuFilter";
			this.mnuFilter.Text = "Filter";
			this.mnuFilter.DropDownOpening += new System.EventHandler(this.mnuFilter_DropDownOpening);
			// 
			// mnuFilterText
			// 
			this.mnuFilterText.Name = "mnuFilterText";
			this.mnuFilterText.Size = new System.Drawing.Size(160, 23);
			this.mnuFilterText.Click += new System.EventHandler(this.mnuFilterText_Click);
			this.mnuFilterText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mnuFilterText_KeyUp);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			// 
			// mnuFilterAuswahl
			// 
			this.mnuFilterAuswahl.Name = "mnuFilterAuswahl";
			this.mnuFilterAuswahl.Text = "Auswahlbasierter Filter";
			this.mnuFilterAuswahl.XamlImageDefinition = BriveVik.Common.Resources.SelectionFilter;
			this.mnuFilterAuswahl.Click += new System.EventHandler(this.mnuFilterAuswahl_Click);
			// 
			// mnuFilterNotAuwahl
			// 
			this.mnuFilterNotAuwahl.Name = "mnuFilterNotAuwahl";
			this.mnuFilterNotAuwahl.Text = "Auswahlausschließender Filter";
			this.mnuFilterNotAuwahl.Click += new System.EventHandler(this.mnuFilterNotAuwahl_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			// 
			// mnuFilterErweitert
			// 
			this.mnuFilterErweitert.Command = this.cmdEditFilter;
			this.mnuFilterErweitert.Name = "mnuFilterErweitert";
			// 
			// mnuFilterRemove
			// 
			this.mnuFilterRemove.Command = this.cmdRemoveFilter;
			this.mnuFilterRemove.Name = "mnuFilterRemove";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// mnuShowSum
			// 
			this.mnuShowSum.Name = "mnuShowSum";
			this.mnuShowSum.Text = "Summenzeile";
			this.mnuShowSum.XamlImageDefinition = BriveVik.Common.Resources.Summenzeile;
			this.mnuShowSum.Click += new System.EventHandler(this.mnuShowSum_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			// 
			// mnuSpalten
			// 
			this.mnuSpalten.Command = this.cmdShowProperties;
			this.mnuSpalten.Name = "mnuSpalten";
			// 
			// toolTipStatistik
			// 
			this.toolTipStatistik.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTipStatistik_Popup);
			// 
			// timerShowStatistik
			// 
			this.timerShowStatistik.Interval = 1000;
			this.timerShowStatistik.Tick += new System.EventHandler(this.timerShowStatistik_Tick);
			// 
			// commands
			// 
			this.cmdEditFilter.ParentGridControl = this;
			this.cmdRemoveFilter.ParentGridControl = this;
			this.cmdLastFilter.ParentGridControl = this;
			this.cmdSetFilterModified.ParentGridControl = this;
			this.cmdSetFilterMarkierte.ParentGridControl = this;
			this.cmdSetFilterInseldarstellung.ParentGridControl = this;
			this.cmdShowProperties.ParentGridControl = this;
			// 
			// localized texts
			// 
			this.locTextSpalteVerschieben.Value = "Spalte verschieben";
			this.locTextSpaltenbreiteAendern.Value = "Spaltenbreite ändern";
			this.locTextZeilenhoeheAendern.Value = "Zeilenhöhe ändern";
			this.locTextTabellensortierungAendern.Value = "Tabellensortierung ändern";
			this.locTextFmtSpalte_0_.Value = "Spalte \"{0}\"";
			this.locTextFmtFilter_0_.Value = "Filter \"{0}\"";
			this.locTextTabelleSortieren.Value = "Tabelle sortieren";
			this.locTextSpalteAusblenden.Value = "Spalte ausblenden";
			this.locTextSpalteFixieren.Value = "Spalte fixieren";
			this.locTextSpaltenfixierungAufheben.Value = "Spaltenfixierung aufheben";
			this.locTextTabelleneinstellungen.Value = "Tabelleneinstellungen";
			this.locTextAuswahlbasierterFilter.Value = "Auswahlbasierter Filter";
			this.locTextAuswahlausschliessenderFilter.Value = "Auswahlausschließender Filter";
			this.locTextFmtFilternNach.Value = "Filtern nach {0}";
			this.locTextFilterEntfernen.Value = "Filter entfernen";
			this.locTextSummenzeile.Value = "Summenzeile";
			this.locTextSpaltenanzeige.Value = "Spaltenanzeige";
			this.locTextSpalteUmbenennen.Value = "Spalte umbenennen";
			this.locTextStatistikNumerisch.Value = "Anzahl: {0}\nSumme: {1}\nMittelwert: {2}\nMinimum: {3}\nMaximum: {4}";
			this.locTextStatistikString1.Value = "Anzahl: {0}";
			this.locTextStatistikString2.Value = "\nHäufigster Wert: {0}";
			this.locTextZeilenLoeschen.Value = "Zeilen löschen";
			this.locBindingNavText1.Value = "von {0}";
			this.locBindingNavText2.Value = "von {0} (gefiltert)";
			this.locTextFilterMarkierte.Value = "Filter Markierte";
			this.locTextFilterInsel.Value = "Filter Inseldarstellung";
			this.locTextFilterBearbeiten.Value = "Filter bearbeiten";
			// 
			// GridControl
			// 
			this.Controls.Add(this.m_Grid);
			this.Controls.Add(this.toolStrip2);
			this.Controls.Add(this.bindingNavigator1);
			this.Name = "GridControl";
			this.Size = new System.Drawing.Size(600, 400);
			((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).EndInit();
			this.bindingNavigator1.ResumeLayout(false);
			this.bindingNavigator1.PerformLayout();
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.mnuColumnHeader.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
