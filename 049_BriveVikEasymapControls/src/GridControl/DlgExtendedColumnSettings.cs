/*
 * Shows a column's text colour, text style and alignment, for both the body and the header, in a
 * property grid, and writes them back. On Load, the selected column's ColumnStyle is copied into a
 * private ColumnProperties object, which the grid then edits. The caller then invokes
 * ApplyToColumn, which adds one undo entry per style property and sets a newly built ColumnStyle
 * on the column. SelectedColumn must be set before the form loads. Two converters map the style
 * and alignment enum values to display strings taken from resources.
 */
using System.Data.Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Helper;
using BriveVik.Drawing;
using BriveVik.Undo;
using BriveVik.Drawing.Design;
using ColumnStyle = BriveVik.Data.Common.Columns.ColumnStyle;

namespace BriveVik.Easymap.Controls.GridControl;
	
/// <summary>
/// Dialog für die erweiterten Einstellungen einer Spalte.
/// </summary>
public class DlgExtendedColumnSettings : Form
	{
	#region Auth:Initialize
	/// <summary>
	/// Container that owns the property grid, so Dispose releases the grid along with it.
	/// </summary>
	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.Button btnOk;
	private System.Windows.Forms.Button btnCancel;
	/// <summary>
	/// Edits the ColumnProperties instance assigned in the Load handler; ApplyToColumn reads the
	/// edited values back from here.
	/// </summary>
	private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
	private System.Windows.Forms.Panel panel2;
	
	/// <summary>
	/// Initialisiert eine neue Instanz der <see cref="DlgExtendedColumnSettings"/>-Klasse.
	/// </summary>
	public DlgExtendedColumnSettings()
		{
		//
		// Erforderlich für die Unterstützung des Windows Form-Designers
		//
		InitializeComponent();
		}
	#endregion

	/// <summary>
	/// Gibt die ausgewählte Spalte zurück / legt sie fest.
	/// </summary>
	public BriveVik.Data.Common.Column SelectedColumn { get; set; }
	/// <summary>
	/// Gibt den Undo-Manager zurück / legt ihn fest.
	/// </summary>
	public BriveVik.Undo.UndoManager UndoManager { get; set; }

	/// <summary>
	/// Runs when the form loads and dereferences SelectedColumn, so a null column throws here.
	/// </summary>
	private void DlgExtendedColumnSettings_Load(object sender, EventArgs e)
		{
		ColumnProperties props = new ColumnProperties();
		ColumnStyle style = this.SelectedColumn.GetColumnStyle();

		// Unset values get concrete defaults so the grid never shows an empty entry; for example,
		// a style whose TextColor is null appears as Black.
		props.TextColor = style.TextColor ?? BriveVik.Drawing.Color.Black;
		props.TextStyle = style.TextStyle ?? ColumnStyle.TextStyleEnum.Normal;
		// Alignment is copied from the explicit value as it is, with no fallback applied.
		props.TextAlignment = style.TextAlignmentExplicit;
		props.HeaderTextColor = style.HeaderTextColor ?? BriveVik.Drawing.Color.Black;
		props.HeaderTextStyle = style.HeaderTextStyle ?? ColumnStyle.TextStyleEnum.Normal;
		props.HeaderTextAlignment = style.HeaderTextAlignmentExplicit;

		// Runs before SelectedObject is assigned.
		propertyGrid1.HideCategoriesIfNotDefined();

		// ApplyToColumn casts this object back to ColumnProperties, so it must keep that type.
		this.propertyGrid1.SelectedObject = props;
		}

	/// <summary>
	/// Überträgt die Einstellungen auf die Spalte.
	/// </summary>
	public void ApplyToColumn(BriveVik.Data.Common.Column column)
		{
		// A null column returns before any undo entry or style change is made.
		if (column == null) return;
		// Depends on the Load handler having run; before that, SelectedObject holds no
		// ColumnProperties and the property reads below fail.
		ColumnProperties props = (ColumnProperties)this.propertyGrid1.SelectedObject;

		// Undos
		if (this.UndoManager != null)
			{
			// The six entries are created before SetColumnStyle runs, while the column still has
			// its old style; each covers one of the properties assigned below. Without an
			// UndoManager the change is applied with no undo.
			this.UndoManager.AddUndoDirect(new ColumnExtendedPropertyUndo(column, ColumnStyle.TextColorPropertyName));
			this.UndoManager.AddUndoDirect(new ColumnExtendedPropertyUndo(column, ColumnStyle.TextStylePropertyName));
			this.UndoManager.AddUndoDirect(new ColumnExtendedPropertyUndo(column, ColumnStyle.TextAlignmentPropertyName));

			this.UndoManager.AddUndoDirect(new ColumnExtendedPropertyUndo(column, ColumnStyle.HeaderTextColorPropertyName));
			this.UndoManager.AddUndoDirect(new ColumnExtendedPropertyUndo(column, ColumnStyle.HeaderTextStylePropertyName));
			this.UndoManager.AddUndoDirect(new ColumnExtendedPropertyUndo(column, ColumnStyle.HeaderTextAlignmentPropertyName));
			}
		// Style
		ColumnStyle style = new ColumnStyle();
		// Colours come from the grid and are never null after Load, so a column that had no colour
		// set receives Black explicitly once applied.
		style.TextColor = props.TextColor;
		style.TextStyle = props.TextStyle;
		style.TextAlignmentExplicit = props.TextAlignment;
		style.HeaderTextColor = props.HeaderTextColor;
		style.HeaderTextStyle = props.HeaderTextStyle;
		style.HeaderTextAlignmentExplicit = props.HeaderTextAlignment;
		// Only the six values above are set on the new style object handed to the column.
		column.SetColumnStyle(style);
		}

	/// <summary>
	/// The button closes the dialog through its DialogResult.OK; applying the settings happens only
	/// when ApplyToColumn is called.
	/// </summary>
	private void btnOk_Click(object sender, EventArgs e)
		{
		}

	/// <summary>
	/// Gibt die von der Ressourcenliste verwendeten Ressourcen bereinigt frei.
	/// </summary>
	protected override void Dispose(bool disposing)
		{
		// Drops the UndoManager reference so the disposed dialog no longer holds it.
		this.UndoManager = null;
		if (disposing && components != null)
			{
			components.Dispose();
			}
		base.Dispose(disposing);
		}

	#region Vom Windows Form-Designer generierter Code
	/// <summary>
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
		{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgExtendedColumnSettings));
		this.btnOk = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
		this.panel2 = new System.Windows.Forms.Panel();
		this.panel2.SuspendLayout();
		this.SuspendLayout();
		// 
		// btnOk
		// 
		resources.ApplyResources(this.btnOk, "btnOk");
		this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOk.Name = "btnOk";
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
		// 
		// btnCancel
		// 
		resources.ApplyResources(this.btnCancel, "btnCancel");
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		// 
		// propertyGrid1
		// 
		this.propertyGrid1.CommandsForeColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
		this.propertyGrid1.ExpandCollapseOnReturnKey = false;
		this.propertyGrid1.Name = "propertyGrid1";
		this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
		this.propertyGrid1.ToolbarVisible = false;
		// 
		// panel2
		// 
		this.panel2.Controls.Add(this.btnCancel);
		this.panel2.Controls.Add(this.btnOk);
		resources.ApplyResources(this.panel2, "panel2");
		this.panel2.Name = "panel2";
		// 
		// DlgExtendedColumnSettings
		// 
		this.AcceptButton = this.btnOk;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.btnCancel;
		this.Controls.Add(this.panel2);
		this.Controls.Add(this.propertyGrid1);
		this.Name = "DlgExtendedColumnSettings";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.Load += new System.EventHandler(this.DlgExtendedColumnSettings_Load);
		this.panel2.ResumeLayout(false);
		this.ResumeLayout(false);
		}
	#endregion

	/// <summary>
	/// Eigenschaften einer Spalte für das PropertyGrid.
	/// </summary>
	[BriveVik.Common.PropertyGrid.DefaultResourceClass(@"BriveVik.Easymap.Controls.GridControl.GridControl_Resources")]
	private class ColumnProperties 
		{
		#region Ctor
		
		/// <summary>
		/// The static constructor registers the type with the description provider once, before the
		/// first instance is used, so the resource-based property attributes take effect.
		/// </summary>
		static ColumnProperties()
			{
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(ColumnProperties));
			}
		#endregion

		#region Header
		/// <summary>
		/// Gibt die Textausrichtung an.
		/// </summary>
		[LTPropertyRes("TextAlignment", Condition = "ShowTextAlignment")]
		[CategoryRes("Cat_Header")]
		[System.ComponentModel.DefaultValue(ColumnStyle.TextAlignmentEnum.Auto)]
		[System.ComponentModel.TypeConverter(typeof(DlgExtendedColumnSettings.TextAlignmentConverter))]
		public ColumnStyle.TextAlignmentEnum HeaderTextAlignment { get; set; }

		/// <summary>
		/// Gibt den Textschnitt an.
		/// </summary>
		[LTPropertyRes("TextStyle")]
		[CategoryRes("Cat_Header")]
		[System.ComponentModel.DefaultValue(ColumnStyle.TextStyleEnum.Normal)]
		[System.ComponentModel.TypeConverter(typeof(TextStyleConverter))]
		public ColumnStyle.TextStyleEnum HeaderTextStyle { get; set; }

		/// <summary>
		/// Gibt die Textfarbe an.
		/// </summary>
		[LTPropertyRes("TextColor")]
		[CategoryRes("Cat_Header")]
		[Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
		public BriveVik.Drawing.Color HeaderTextColor { get; set; }
		#endregion

		#region Body
		/// <summary>
		/// Gibt die Textausrichtung an.
		/// </summary>
		[LTPropertyRes("TextAlignment", Condition="ShowTextAlignment")]
		[CategoryRes("Cat_Werte")]
		[System.ComponentModel.DefaultValue(ColumnStyle.TextAlignmentEnum.Auto)]
		[System.ComponentModel.TypeConverter(typeof(DlgExtendedColumnSettings.TextAlignmentConverter))]
		public ColumnStyle.TextAlignmentEnum TextAlignment { get; set; }

		/// <summary>
		/// Gibt den Textschnitt an.
		/// </summary>
		[LTPropertyRes("TextStyle")]
		[CategoryRes("Cat_Werte")]
		[System.ComponentModel.DefaultValue(ColumnStyle.TextStyleEnum.Normal)]
		[System.ComponentModel.TypeConverter(typeof(TextStyleConverter))]
		public ColumnStyle.TextStyleEnum TextStyle { get; set; }

		/// <summary>
		/// Gibt die Textfarbe an.
		/// </summary>
		[LTPropertyRes("TextColor")]
		[CategoryRes("Cat_Werte")]
		[Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
		public BriveVik.Drawing.Color TextColor { get; set; }
		#endregion

		/// <summary>
		/// Sticky flag: once Shift has been seen, alignment stays visible for the lifetime of this
		/// instance.
		/// </summary>
		private bool _ShowTextAlignmentAlways;
		/// <summary>
		/// Gibt die Auswahl zurück, ob die Ausrichtung angezeigt werden soll.
		/// </summary>
		/// <value>1, falls anzuzeigen, sonst 0.</value>
		private int ShowTextAlignment
			{
			// Returns an int instead of a bool, 1 to show and 0 to hide; the alignment properties
			// name this member in their Condition.
			get
				{
				// Compares for exact equality, so only Shift on its own counts; Shift together
				// with Ctrl leaves the flag unchanged.
				if (Control.ModifierKeys == Keys.Shift)
					_ShowTextAlignmentAlways = true;
				bool debugFeatures = GlobalConfig.DebugFeatures;
				// For example, with no Shift seen and debug features off, the result is 0; with
				// either one, it is 1.
				if (!_ShowTextAlignmentAlways && !debugFeatures)
					return 0;

				return 1;
				}
			} // Property ShowTextAlignment
		} // private class ColumnProperties

	/// <summary>
	/// Konverter
	/// </summary>
	public class TextStyleConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
		{
		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="TextStyleConverter"/>-Klasse.
		/// </summary>
		public TextStyleConverter()
		: base(new object[] {ColumnStyle.TextStyleEnum.Normal, ColumnStyle.TextStyleEnum.Bold, ColumnStyle.TextStyleEnum.Italic, ColumnStyle.TextStyleEnum.BoldItalic},
		       new string[] {GridControl_Resources.TextStyleNormal, GridControl_Resources.TextStyleBold, GridControl_Resources.TextStyleItalic, GridControl_Resources.TextStyleBoldItalic})
			{
			// nop
			}
		}
	
	/// <summary>
	/// Konverter
	/// </summary>
	public class TextAlignmentConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
		{
		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="TextAlignmentConverter"/>-Klasse.
		/// </summary>
		public TextAlignmentConverter()
		: base(new object[] {ColumnStyle.TextAlignmentEnum.Auto, ColumnStyle.TextAlignmentEnum.Left, ColumnStyle.TextAlignmentEnum.Right, ColumnStyle.TextAlignmentEnum.Center},
		       new string[] {GridControl_Resources.TextAlignmentAuto, GridControl_Resources.TextAlignmentLeft, GridControl_Resources.TextAlignmentRight, GridControl_Resources.TextAlignmentCenter})
			{
			// nop
			}
		}

	} // DlgExtendedColumnSettings
