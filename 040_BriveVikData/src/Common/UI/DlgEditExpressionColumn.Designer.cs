using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Help;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Common.UI
{
	public partial class DlgEditExpressionColumn
	{
		/// <summary>
		/// Wird vom Designer benötigt
		/// </summary>
		private IContainer components = null;

		#region Vom Designer generierter Code
		private BriveVik.Common.Controls.Textfields.TextboxWithShortcuts textBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ListBox lstColumns;
		private BriveVik.Common.Controls.Buttons.XamlImageButton btnInsertColumn;
		private DefaultSizeToolStrip toolStrip3;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripTextBox txtCaption;
		private System.Windows.Forms.Panel panel3;
		private DefaultSizeToolStrip toolStrip2;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertPlus;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertMinus;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertMal;
		private System.Windows.Forms.ToolStripButton toolStripButtonInsertDiv;
		private ToolStripButton toolStripButtonInsertBracket2;
		private ToolStripLabel toolStripLabel1;
		private ToolStripButton toolStripButtonInsertBracket1;
		private ToolTip toolTip1;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolFunctions;
		private System.Windows.Forms.ToolStripDropDownButton toolAggDropdown;
		private System.Windows.Forms.ToolStripMenuItem toolCount;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem toolSin;
		private System.Windows.Forms.ToolStripMenuItem toolCos;
		private System.Windows.Forms.ToolStripMenuItem toolTan;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem toolMin;
		private System.Windows.Forms.ToolStripMenuItem toolMax;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem toolAbs;
		private System.Windows.Forms.ToolStripMenuItem toolLog;
		private System.Windows.Forms.ToolStripMenuItem toolSqrt;
		private System.Windows.Forms.ToolStripMenuItem toolPow;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolBoolDropdown;
		private System.Windows.Forms.ToolStripMenuItem toolLike;
		private System.Windows.Forms.ToolStripMenuItem toolIn;
		private System.Windows.Forms.ToolStripMenuItem toolIsNull;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem toolCStr;
		private System.Windows.Forms.ToolStripMenuItem toolCVal;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolTextDropdown;
		private System.Windows.Forms.ToolStripMenuItem toolLeft;
		private System.Windows.Forms.ToolStripMenuItem toolRight;
		private System.Windows.Forms.ToolStripMenuItem toolReplace;
		private System.Windows.Forms.ToolStripMenuItem toolMid;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem toolIsEmpty;
		private System.Windows.Forms.ToolStripMenuItem toolIIF;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem toolEqual;
		private System.Windows.Forms.ToolStripMenuItem toolUnequal;
		private System.Windows.Forms.ToolStripMenuItem toolLarger;
		private System.Windows.Forms.ToolStripMenuItem toolSmaller;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolAgg2DropDown;
		private System.Windows.Forms.ToolStripMenuItem toolSum;
		private System.Windows.Forms.ToolStripMenuItem toolAvg;
		private System.Windows.Forms.ToolStripMenuItem toolCBol;
		private System.Windows.Forms.ToolStripMenuItem toolFormat;
		private System.Windows.Forms.ToolStripMenuItem toolLen;
		private System.Windows.Forms.ToolStripMenuItem toolNewLine;
		private System.Windows.Forms.ToolStripMenuItem toolTextFormat;
		private System.Windows.Forms.ToolStripMenuItem minToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem maxToolStripMenuItem;
		private System.Windows.Forms.Panel panel4;
		private BriveVik.Data.Common.Scripting.UI.InsertScriptingExpressionControl insertScriptingExpressionControl1;

		/// <summary>
		/// Initialisiert den Designer. Wird als Konstruktor benötigt.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditExpressionColumn));
			this.textBox1 = new BriveVik.Common.Controls.Textfields.TextboxWithShortcuts();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.insertScriptingExpressionControl1 = new BriveVik.Data.Common.Scripting.UI.InsertScriptingExpressionControl();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lstColumns = new System.Windows.Forms.ListBox();
			this.toolStrip2 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
			this.toolStripButtonInsertPlus = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertMinus = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertMal = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertDiv = new System.Windows.Forms.ToolStripButton();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripButtonInsertBracket1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonInsertBracket2 = new System.Windows.Forms.ToolStripButton();
			this.toolAggDropdown = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolMin = new System.Windows.Forms.ToolStripMenuItem();
			this.toolMax = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolSin = new System.Windows.Forms.ToolStripMenuItem();
			this.toolCos = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTan = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolAbs = new System.Windows.Forms.ToolStripMenuItem();
			this.toolLog = new System.Windows.Forms.ToolStripMenuItem();
			this.toolSqrt = new System.Windows.Forms.ToolStripMenuItem();
			this.toolPow = new System.Windows.Forms.ToolStripMenuItem();
			this.toolAgg2DropDown = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
			this.toolSum = new System.Windows.Forms.ToolStripMenuItem();
			this.toolAvg = new System.Windows.Forms.ToolStripMenuItem();
			this.toolCount = new System.Windows.Forms.ToolStripMenuItem();
			this.minToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.maxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolBoolDropdown = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
			this.toolEqual = new System.Windows.Forms.ToolStripMenuItem();
			this.toolUnequal = new System.Windows.Forms.ToolStripMenuItem();
			this.toolLarger = new System.Windows.Forms.ToolStripMenuItem();
			this.toolSmaller = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.toolIIF = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.toolLike = new System.Windows.Forms.ToolStripMenuItem();
			this.toolIn = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolCStr = new System.Windows.Forms.ToolStripMenuItem();
			this.toolCVal = new System.Windows.Forms.ToolStripMenuItem();
			this.toolCBol = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolIsNull = new System.Windows.Forms.ToolStripMenuItem();
			this.toolIsEmpty = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTextDropdown = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
			this.toolLeft = new System.Windows.Forms.ToolStripMenuItem();
			this.toolRight = new System.Windows.Forms.ToolStripMenuItem();
			this.toolMid = new System.Windows.Forms.ToolStripMenuItem();
			this.toolFormat = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTextFormat = new System.Windows.Forms.ToolStripMenuItem();
			this.toolReplace = new System.Windows.Forms.ToolStripMenuItem();
			this.toolLen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolNewLine = new System.Windows.Forms.ToolStripMenuItem();
			this.toolFunctions = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.btnInsertColumn = new BriveVik.Common.Controls.Buttons.XamlImageButton();
			this.toolStrip3 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.txtCaption = new System.Windows.Forms.ToolStripTextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel2.SuspendLayout();
			this.toolStrip2.SuspendLayout();
			this.toolStrip3.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.HideSelection = false;
			this.textBox1.Name = "textBox1";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.textBox1);
			this.panel1.Controls.Add(this.panel4);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.insertScriptingExpressionControl1);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// insertScriptingExpressionControl1
			// 
			this.insertScriptingExpressionControl1.Context = null;
			resources.ApplyResources(this.insertScriptingExpressionControl1, "insertScriptingExpressionControl1");
			this.insertScriptingExpressionControl1.Name = "insertScriptingExpressionControl1";
			this.insertScriptingExpressionControl1.SelectItem += new System.EventHandler<BriveVik.Data.Common.Scripting.UI.InsertScriptingExpressionItemArgs>(this.insertScriptingExpressionControl1_SelectItem);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lstColumns);
			this.panel2.Controls.Add(this.toolStrip2);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// lstColumns
			// 
			resources.ApplyResources(this.lstColumns, "lstColumns");
			this.lstColumns.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstColumns.FormattingEnabled = true;
			this.lstColumns.Name = "lstColumns";
			this.lstColumns.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstColumns_DrawItem);
			this.lstColumns.DoubleClick += new System.EventHandler(this.toolStripButton1_Click);
			// 
			// toolStrip2
			// 
			resources.ApplyResources(this.toolStrip2, "toolStrip2");
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonInsertPlus,
            this.toolStripButtonInsertMinus,
            this.toolStripButtonInsertMal,
            this.toolStripButtonInsertDiv,
            this.toolStripLabel1,
            this.toolStripButtonInsertBracket1,
            this.toolStripButtonInsertBracket2,
            this.toolAggDropdown,
            this.toolAgg2DropDown,
            this.toolBoolDropdown,
            this.toolTextDropdown,
            this.toolFunctions});
            this.toolStrip2.Name = "toolStrip2";
			// 
			// toolStripButtonInsertPlus
			// 
			this.toolStripButtonInsertPlus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonInsertPlus, "toolStripButtonInsertPlus");
			this.toolStripButtonInsertPlus.Name = "toolStripButtonInsertPlus";
			this.toolStripButtonInsertPlus.Padding = new System.Windows.Forms.Padding(1);
			this.toolStripButtonInsertPlus.Click += new System.EventHandler(this.toolStripButtonInsertPlus_Click);
			// 
			// toolStripButtonInsertMinus
			// 
			this.toolStripButtonInsertMinus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonInsertMinus, "toolStripButtonInsertMinus");
			this.toolStripButtonInsertMinus.Name = "toolStripButtonInsertMinus";
			this.toolStripButtonInsertMinus.Padding = new System.Windows.Forms.Padding(1);
			this.toolStripButtonInsertMinus.Click += new System.EventHandler(this.toolStripButtonInsertMinus_Click);
			// 
			// toolStripButtonInsertMal
			// 
			this.toolStripButtonInsertMal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonInsertMal, "toolStripButtonInsertMal");
			this.toolStripButtonInsertMal.Name = "toolStripButtonInsertMal";
			this.toolStripButtonInsertMal.Padding = new System.Windows.Forms.Padding(1);
			this.toolStripButtonInsertMal.Click += new System.EventHandler(this.toolStripButtonInsertMal_Click);
			// 
			// toolStripButtonInsertDiv
			// 
			this.toolStripButtonInsertDiv.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonInsertDiv, "toolStripButtonInsertDiv");
			this.toolStripButtonInsertDiv.Name = "toolStripButtonInsertDiv";
			this.toolStripButtonInsertDiv.Padding = new System.Windows.Forms.Padding(1);
			this.toolStripButtonInsertDiv.Click += new System.EventHandler(this.toolStripButtonInsertDiv_Click);
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Padding = new System.Windows.Forms.Padding(1);
			resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
			// 
			// toolStripButtonInsertBracket1
			// 
			this.toolStripButtonInsertBracket1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonInsertBracket1, "toolStripButtonInsertBracket1");
			this.toolStripButtonInsertBracket1.Name = "toolStripButtonInsertBracket1";
			this.toolStripButtonInsertBracket1.Padding = new System.Windows.Forms.Padding(1);
			this.toolStripButtonInsertBracket1.Click += new System.EventHandler(this.toolStripButtonInsertBracket1_Click);
			// 
			// toolStripButtonInsertBracket2
			// 
			this.toolStripButtonInsertBracket2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonInsertBracket2, "toolStripButtonInsertBracket2");
			this.toolStripButtonInsertBracket2.Name = "toolStripButtonInsertBracket2";
			this.toolStripButtonInsertBracket2.Padding = new System.Windows.Forms.Padding(1);
			this.toolStripButtonInsertBracket2.Click += new System.EventHandler(this.toolStripButtonInsertBracket2_Click);
			// 
			// toolAggDropdown
			// 
			this.toolAggDropdown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolAggDropdown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolMin,
            this.toolMax,
            this.toolStripSeparator1,
            this.toolSin,
            this.toolCos,
            this.toolTan,
            this.toolStripSeparator2,
            this.toolAbs,
            this.toolLog,
            this.toolSqrt,
            this.toolPow});
			this.toolAggDropdown.Image = global::BriveVik.Data.Common.Winforms.Properties.Resources.SymbolHS;
			resources.ApplyResources(this.toolAggDropdown, "toolAggDropdown");
			this.toolAggDropdown.Name = "toolAggDropdown";
			this.toolAggDropdown.Padding = new System.Windows.Forms.Padding(1);
			// 
			// toolMin
			// 
			this.toolMin.Name = "toolMin";
			resources.ApplyResources(this.toolMin, "toolMin");
			this.toolMin.Tag = "Min(<value a>, <value b>)";
			this.toolMin.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolMax
			// 
			this.toolMax.Name = "toolMax";
			resources.ApplyResources(this.toolMax, "toolMax");
			this.toolMax.Tag = "Max(<value a>, <value b>)";
			this.toolMax.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolSin
			// 
			this.toolSin.Name = "toolSin";
			resources.ApplyResources(this.toolSin, "toolSin");
			this.toolSin.Tag = "Sin";
			this.toolSin.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolCos
			// 
			this.toolCos.Name = "toolCos";
			resources.ApplyResources(this.toolCos, "toolCos");
			this.toolCos.Tag = "Cos";
			this.toolCos.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolTan
			// 
			this.toolTan.Name = "toolTan";
			resources.ApplyResources(this.toolTan, "toolTan");
			this.toolTan.Tag = "Tan";
			this.toolTan.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// toolAbs
			// 
			this.toolAbs.Name = "toolAbs";
			resources.ApplyResources(this.toolAbs, "toolAbs");
			this.toolAbs.Tag = "Abs";
			this.toolAbs.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolLog
			// 
			this.toolLog.Name = "toolLog";
			resources.ApplyResources(this.toolLog, "toolLog");
			this.toolLog.Tag = "Log";
			this.toolLog.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolSqrt
			// 
			this.toolSqrt.Name = "toolSqrt";
			resources.ApplyResources(this.toolSqrt, "toolSqrt");
			this.toolSqrt.Tag = "Sqrt";
			this.toolSqrt.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolPow
			// 
			this.toolPow.Name = "toolPow";
			resources.ApplyResources(this.toolPow, "toolPow");
			this.toolPow.Tag = "Pow({0}, <value>)";
			this.toolPow.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolAgg2DropDown
			// 
			this.toolAgg2DropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolAgg2DropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolSum,
            this.toolAvg,
            this.toolCount,
            this.minToolStripMenuItem,
            this.maxToolStripMenuItem});
			resources.ApplyResources(this.toolAgg2DropDown, "toolAgg2DropDown");
			this.toolAgg2DropDown.Name = "toolAgg2DropDown";
			this.toolAgg2DropDown.Padding = new System.Windows.Forms.Padding(1);
			this.toolAgg2DropDown.XamlImageDefinition = global::BriveVik.Common.Resources.Summenzeile;
			// 
			// toolSum
			// 
			this.toolSum.Name = "toolSum";
			resources.ApplyResources(this.toolSum, "toolSum");
			this.toolSum.Tag = "Sum";
			this.toolSum.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolAvg
			// 
			this.toolAvg.Name = "toolAvg";
			resources.ApplyResources(this.toolAvg, "toolAvg");
			this.toolAvg.Tag = "Avg";
			this.toolAvg.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolCount
			// 
			this.toolCount.Name = "toolCount";
			resources.ApplyResources(this.toolCount, "toolCount");
			this.toolCount.Tag = "Count";
			this.toolCount.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// minToolStripMenuItem
			// 
			this.minToolStripMenuItem.Name = "minToolStripMenuItem";
			resources.ApplyResources(this.minToolStripMenuItem, "minToolStripMenuItem");
			this.minToolStripMenuItem.Tag = "Min";
			this.minToolStripMenuItem.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// maxToolStripMenuItem
			// 
			this.maxToolStripMenuItem.Name = "maxToolStripMenuItem";
			resources.ApplyResources(this.maxToolStripMenuItem, "maxToolStripMenuItem");
			this.maxToolStripMenuItem.Tag = "Max";
			this.maxToolStripMenuItem.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolBoolDropdown
			// 
			this.toolBoolDropdown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolBoolDropdown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolEqual,
            this.toolUnequal,
            this.toolLarger,
            this.toolSmaller,
            this.toolStripSeparator6,
            this.toolIIF,
            this.toolStripSeparator7,
            this.toolLike,
            this.toolIn,
            this.toolStripSeparator4,
            this.toolCStr,
            this.toolCVal,
            this.toolCBol,
            this.toolStripSeparator5,
            this.toolIsNull,
            this.toolIsEmpty});
			resources.ApplyResources(this.toolBoolDropdown, "toolBoolDropdown");
			this.toolBoolDropdown.Name = "toolBoolDropdown";
			this.toolBoolDropdown.Padding = new System.Windows.Forms.Padding(1);
			this.toolBoolDropdown.XamlImageDefinition = global::BriveVik.Common.Resources.Link_16;
			// 
			// toolEqual
			// 
			this.toolEqual.Name = "toolEqual";
			resources.ApplyResources(this.toolEqual, "toolEqual");
			this.toolEqual.Tag = "=";
			this.toolEqual.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolUnequal
			// 
			this.toolUnequal.Name = "toolUnequal";
			resources.ApplyResources(this.toolUnequal, "toolUnequal");
			this.toolUnequal.Tag = "<>";
			this.toolUnequal.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolLarger
			// 
			this.toolLarger.Name = "toolLarger";
			resources.ApplyResources(this.toolLarger, "toolLarger");
			this.toolLarger.Tag = ">";
			this.toolLarger.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolSmaller
			// 
			this.toolSmaller.Name = "toolSmaller";
			resources.ApplyResources(this.toolSmaller, "toolSmaller");
			this.toolSmaller.Tag = "<";
			this.toolSmaller.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// toolIIF
			// 
			this.toolIIF.Name = "toolIIF";
			resources.ApplyResources(this.toolIIF, "toolIIF");
			this.toolIIF.Tag = "IIF(<condition>, <true>, <false>)";
			this.toolIIF.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// toolLike
			// 
			this.toolLike.Name = "toolLike";
			resources.ApplyResources(this.toolLike, "toolLike");
			this.toolLike.Tag = "Like({0}, <expression>)";
			this.toolLike.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolIn
			// 
			this.toolIn.Name = "toolIn";
			resources.ApplyResources(this.toolIn, "toolIn");
			this.toolIn.Tag = "In({0}, <values, komma separated>)";
			this.toolIn.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// toolCStr
			// 
			this.toolCStr.Name = "toolCStr";
			resources.ApplyResources(this.toolCStr, "toolCStr");
			this.toolCStr.Tag = "CStr";
			this.toolCStr.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolCVal
			// 
			this.toolCVal.Name = "toolCVal";
			resources.ApplyResources(this.toolCVal, "toolCVal");
			this.toolCVal.Tag = "CVal";
			this.toolCVal.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolCBol
			// 
			this.toolCBol.Name = "toolCBol";
			resources.ApplyResources(this.toolCBol, "toolCBol");
			this.toolCBol.Tag = "CBol";
			this.toolCBol.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// toolIsNull
			// 
			this.toolIsNull.Name = "toolIsNull";
			resources.ApplyResources(this.toolIsNull, "toolIsNull");
			this.toolIsNull.Tag = "IsNull";
			this.toolIsNull.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolIsEmpty
			// 
			this.toolIsEmpty.Name = "toolIsEmpty";
			resources.ApplyResources(this.toolIsEmpty, "toolIsEmpty");
			this.toolIsEmpty.Tag = "IsEmpty";
			this.toolIsEmpty.Click += new System.EventHandler(this.InsertAgg_Click);
			// 
			// toolTextDropdown
			// 
			this.toolTextDropdown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolTextDropdown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolLeft,
            this.toolRight,
            this.toolMid,
            this.toolFormat,
            this.toolTextFormat,
            this.toolReplace,
            this.toolLen,
            this.toolNewLine});
			resources.ApplyResources(this.toolTextDropdown, "toolTextDropdown");
			this.toolTextDropdown.Name = "toolTextDropdown";
			this.toolTextDropdown.Padding = new System.Windows.Forms.Padding(1);
			this.toolTextDropdown.Tag = "";
			this.toolTextDropdown.XamlImageDefinition = global::BriveVik.Common.Resources.ChooseFont;
			// 
			// toolLeft
			// 
			this.toolLeft.Name = "toolLeft";
			resources.ApplyResources(this.toolLeft, "toolLeft");
			this.toolLeft.Tag = "Left({0}, <length>)";
			this.toolLeft.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolRight
			// 
			this.toolRight.Name = "toolRight";
			resources.ApplyResources(this.toolRight, "toolRight");
			this.toolRight.Tag = "Right({0}, <length>)";
			this.toolRight.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolMid
			// 
			this.toolMid.Name = "toolMid";
			resources.ApplyResources(this.toolMid, "toolMid");
			this.toolMid.Tag = "Mid({0},<start>,<length>)";
			this.toolMid.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolFormat
			// 
			this.toolFormat.Name = "toolFormat";
			resources.ApplyResources(this.toolFormat, "toolFormat");
			this.toolFormat.Tag = "Format({0},<format>)";
			this.toolFormat.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolTextFormat
			// 
			this.toolTextFormat.Name = "toolTextFormat";
			resources.ApplyResources(this.toolTextFormat, "toolTextFormat");
			this.toolTextFormat.Tag = "TextFormat({0})";
			this.toolTextFormat.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolReplace
			// 
			this.toolReplace.Name = "toolReplace";
			resources.ApplyResources(this.toolReplace, "toolReplace");
			this.toolReplace.Tag = "Replace({0},<find>,<replaceWith>)";
			this.toolReplace.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolLen
			// 
			this.toolLen.Name = "toolLen";
			resources.ApplyResources(this.toolLen, "toolLen");
			this.toolLen.Tag = "Len({0})";
			this.toolLen.Click += new System.EventHandler(this.InsertWithColumn_Click);
			// 
			// toolNewLine
			// 
			this.toolNewLine.Name = "toolNewLine";
			resources.ApplyResources(this.toolNewLine, "toolNewLine");
			this.toolNewLine.Tag = " NewLine ";
			this.toolNewLine.Click += new System.EventHandler(this.InsertText_Click);
			// 
			// toolFunctions
			// 
			this.toolFunctions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolFunctions, "toolFunctions");
			this.toolFunctions.Name = "toolFunctions";
			this.toolFunctions.Padding = new System.Windows.Forms.Padding(1);
			this.toolFunctions.XamlImageDefinition = global::BriveVik.Common.Resources.Berechnung;
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// btnInsertColumn
			// 
			resources.ApplyResources(this.btnInsertColumn, "btnInsertColumn");
			this.btnInsertColumn.Name = "btnInsertColumn";
			this.toolTip1.SetToolTip(this.btnInsertColumn, resources.GetString("btnInsertColumn.ToolTip"));
			this.btnInsertColumn.UseVisualStyleBackColor = true;
			this.btnInsertColumn.XamlImageDefinition = global::BriveVik.Common.Resources.Execute_16x;
			this.btnInsertColumn.Click += new System.EventHandler(this.toolStripButton1_Click);
			// 
			// toolStrip3
			// 
			this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel2,
            this.txtCaption});
			resources.ApplyResources(this.toolStrip3, "toolStrip3");
			this.toolStrip3.Name = "toolStrip3";
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Padding = new System.Windows.Forms.Padding(1);
			resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
			// 
			// txtCaption
			// 
			resources.ApplyResources(this.txtCaption, "txtCaption");
			this.txtCaption.Name = "txtCaption";
			this.txtCaption.Padding = new System.Windows.Forms.Padding(1);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.btnInsertColumn);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// DlgEditExpressionColumn
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.toolStrip3);
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.DlgEditExpressionColumn_FinishPressed);
			this.PageActivating += new System.EventHandler(this.DlgEditExpressionColumn_PageActivating);
			this.Name = "DlgEditExpressionColumn";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.toolStrip3.ResumeLayout(false);
			this.toolStrip3.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
