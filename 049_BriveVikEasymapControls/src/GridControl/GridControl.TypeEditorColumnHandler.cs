/*
 * Lets a grid column paint and edit its cells through an LTTypeEditor built from the type named in
 * an EditorAttribute. Setting EditorAttribute drops the cached editor and reruns InitSettings,
 * which decides whether to draw a border and sets the FlexGrid ComboList that controls the cell
 * button. OnDrawCell lets the editor paint the value into a rectangle inside the cell. While it
 * does, _CurrentDrawArgs makes the ITypeDescriptorContextDisplayStyle members report that cell's
 * style. OnButtonClick records the clicked cell's rectangle, calls EditValue with this handler as
 * context and service provider, and writes a changed result to every selected row. GetService
 * hands the editor a drop-down service placed by that rectangle. The editor attribute and
 * PaintValue are saved to XML and read back, and a Version attribute tells string type names apart
 * from Type values.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using System;
using System.Collections.Generic;
using BriveVik.Common.Graphics.TypeEditors.Attributes;
using BriveVik.Drawing.Design;
using System.ComponentModel;
using C1.Win.C1FlexGrid;
using LTDraw = BriveVik.Drawing;
using BriveVik.Common.PropertyGrid;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Column = BriveVik.Data.Common.Column;

namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// ColumnHandler for BriveVik.Drawing.Design.LTTypeEditor.
    /// </summary>
    public class TypeEditorColumnHandler
        : TextColumnHandler,
            ITypeDescriptorContextDisplayStyle
    {
        /// <summary>
        /// Backing field of EditorAttribute; any change to it also clears m_typeEditor.
        /// </summary>
        private EditorAttribute? m_editorAttribute;

        /// <summary>
        /// Editor instance cached by TypeEditor; it is set back to null when EditorAttribute
        /// changes, so the next access builds an editor of the new type.
        /// </summary>
        private LTTypeEditor? m_typeEditor;

        /// <summary>
        /// Erzeugt eine neue Instanz.
        /// </summary>
        public TypeEditorColumnHandler()
        {
            // Defaults to true, so OnDrawCell lets the editor paint the value unless this is
            // switched off or read as false from XML.
            this.PaintValue = true;
        }

        /// <summary>
        /// Gibt eine Informationszeichenfolge für diese Spalte zurück.
        /// </summary>
        /// <returns>Informationszeichenfolge.</returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Hängt diese Spaltenkomponente an die zugrunde liegende Spalte an.
        /// </summary>
        /// <param name="col">Die zu verwendende zugrunde liegende Spalte.</param>
        public override void Attach(GridColumn col)
        {
            // InitSettings returns at once while m_GridCol is null, so it has to run after
            // base.Attach.
            base.Attach(col);
            // Editing is allowed exactly when the column is not read-only, matching the empty
            // ComboList that InitEditCtrls gives read-only columns.
            this.InitEditCtrls(col);
            ((RowCol)col.FlexGridColumn).AllowEditing = !col.ReadOnly;
            this.InitSettings();
        }

        /// <summary>
        /// Entfernt Verweise auf die zugrunde liegenden Spalte.
        /// </summary>
        public override void Detach()
        {
            ((RowCol)m_GridCol.FlexGridColumn).ComboList = "";
            base.Detach();
        }

        /// <summary>
        /// Builds the C1FlexGrid ComboList for the column. Read-only columns get an empty string,
        /// which shows no button. "..." shows only an ellipsis button, and "|..." also lets the
        /// user type in the cell. Typing is offered only when the type converter's standard values
        /// are not exclusive.
        /// </summary>
        private void InitEditCtrls(GridColumn col)
        {
            var strType = string.Empty;
            if (!col.ReadOnly)
            {
                if (this.UseTypeConverter)
                {
                    strType =
                        col.TypeConverter.GetStandardValuesExclusive(this)
                            ? "..."
                            : "|...";
                }
                else
                {
                    strType = "...";
                }
            }
            ((RowCol)col.FlexGridColumn).ComboList = strType;
        }

        /// <summary>
        /// Update derived data from column filter (if any).
        /// </summary>
        public override void Update()
        {
            // Works out the ComboList again after the base update, since ReadOnly or the converter
            // may have changed.
            base.Update();
            this.InitEditCtrls(m_GridCol);
        }

        /// <summary>
        /// Creates the editor on first use and caches it. It returns null when no attribute is set,
        /// or when Type.GetType cannot resolve the name, because throwOnError is false. A null
        /// result is not cached, so each later access tries to resolve the type again. The same
        /// holds when the created instance is not an LTTypeEditor, because the "as" cast yields
        /// null.
        /// </summary>
        private LTTypeEditor TypeEditor
        {
            get
            {
                if (this.EditorAttribute == null)
                {
                    return null!;
                }

                if (m_typeEditor != null)
                {
                    return m_typeEditor;
                }

                var type = Type.GetType(this.EditorAttribute!.EditorTypeName, false);
                if (type is null)
                {
                    return null!;
                }

                m_typeEditor = TypeDescriptor.CreateInstance (null, type, null, null) as LTTypeEditor;

                return m_typeEditor!;
            }
        }

        /// <summary>
        ///  Gets a value indicating whether the standard values are ignored.
        /// </summary>
        protected override bool IgnoreStandardValues => true;

        /// <summary>
        /// Gets or sets the Editor Attribute for this column. 
        /// Theis editor will be used to edit the values of the column.
        /// </summary>
        public EditorAttribute? EditorAttribute
        {
            get { return m_editorAttribute; }
            set
            {
                // Assigning the same attribute returns early, so the cached editor and the
                // settings are kept.
                if (m_editorAttribute == value)
                {
                    return;
                }

                m_editorAttribute = value;
                m_typeEditor = null;
                this.InitSettings();
            }
        }

        /// <summary>
        /// Set again by InitSettings; OnDrawCell reads it to decide whether to draw a rectangle
        /// around the painted value.
        /// </summary>
        private bool m_bPaintBorder = true;

        /// <summary>
        /// Does nothing until the handler is attached and an editor can be created, so it is also
        /// called from the EditorAttribute setter and from Attach.
        /// </summary>
        private void InitSettings()
        {
            if (m_GridCol == null || this.TypeEditor == null)
            {
                return;
            }

            m_bPaintBorder = this.DetectShouldPaintBorder();

            this.InitEditCtrls(m_GridCol);
        }

        /// <summary>
        /// Width from the editor's first PreferredDisplaySizeAttribute; without an editor or such
        /// an attribute it falls back to 50 pixels.
        /// </summary>
        private int PreferredWidth
        {
            get
            {
                if (this.TypeEditor == null)
                {
                    return 50;
                }

                foreach (System.Attribute attr in TypeDescriptor.GetAttributes(this.TypeEditor))
                {
                    if (attr is BriveVik.Common.TypeEditors.Attributes.PreferredDisplaySizeAttribute)
                    {
                        var pref = (BriveVik.Common.TypeEditors.Attributes.PreferredDisplaySizeAttribute)attr;
                        var size = pref.Size;
                        return size.Width;
                    }
                }
                return 50;
            }
        }

        /// <summary>
        /// Without an editor the border is drawn; otherwise the helper on
        /// NoBorderPaintRequiredAttribute decides from the editor's attributes.
        /// </summary>
        private bool DetectShouldPaintBorder()
        {
            if (this.TypeEditor == null)
            {
                return true;
            }

            return BriveVik.Common.Controls.TypeEditors.Attributes.NoBorderPaintRequiredAttribute.IsBorderPaintRequired(this.TypeEditor);
        }

        /// <summary>
        /// Fits the column to its contents.
        /// </summary>
        /// <param name="fast">Controls if the method should be fast at the cost of accuracy.</param>
        public override void AutoSizeColumn(bool fast)
        {
            // Falls back to text-based sizing unless the editor can paint values.
            if (this.TypeEditor == null || !this.TypeEditor.GetPaintValueSupported(this))
            {
                base.AutoSizeColumn(fast);
                return;
            }
            var col = m_GridCol.FlexGridColumn;
            try
            {
                // Sizes only this column, from row 0. Any exception from the grid is swallowed, so
                // the width then stays as it was before the minimum check below.
                m_GridCol.FlexGrid.AutoSizeCols(0, m_GridCol.FlexGridColumn.SafeIndex, 0, m_GridCol.FlexGridColumn.SafeIndex, this.AutoSizeExtraWidth, AutoSizeFlags.None);
            }
            catch
            {
            }
            // Enforces the preferred width as a minimum. For example, an auto-size result of 30
            // with a preferred width of 50 becomes 50, and 80 stays 80.
            if (col.Width < this.PreferredWidth)
            {
                col.Width = this.PreferredWidth;
            }
        }

        /// <summary>
        /// Schreibt diese Spaltenhandler in die XML-Datei.
        /// </summary>
        /// <param name="writer">XML-Writer.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // The version and type attributes are written only when an editor attribute exists.
            // The names are turned into Type objects with Type.GetType before writing. PaintValue
            // is always written, and the base class writes its data last.
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            if (this.EditorAttribute != null)
            {
                helper.WriteAttributeString("Version", 1);
                helper.WriteAttributeString(
                    "EditorBaseTypeName",
                    Type.GetType(this.EditorAttribute.EditorBaseTypeName));
                helper.WriteAttributeString(
                    "EditorTypeName",
                    Type.GetType(this.EditorAttribute.EditorTypeName));
            }
            helper.WriteAttributeString("PaintValue", this.PaintValue);

            helper.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Liest diese Spaltenhandler aus der XML-Datei ein.
        /// </summary>
        /// <param name="reader">XML-Reader.</param>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            var version = helper.GetAttribute("Version", 0);
            if (version == 0)
            {
                var strBaseTypeName = (string)helper.GetAttribute("EditorBaseTypeName", (string)null!);
                var strTypeName = (string)helper.GetAttribute("EditorTypeName", (string)null!);
                if (strBaseTypeName != null && strTypeName != null)
                {
                    // Remove the ", Version=..." to make things platform independent
                    strBaseTypeName = strBaseTypeName.Substring(0, strBaseTypeName.IndexOf(", Version"));
                    strTypeName = strTypeName.Substring(0, strTypeName.IndexOf(", Version"));
                    this.EditorAttribute = new EditorAttribute(
                        strTypeName,
                        strBaseTypeName);
                }
            }
            else
            {
                // From version 1 on, both attributes are read as Type values and passed to the
                // Type-based EditorAttribute constructor.
                var baseTypeName = helper.GetAttribute("EditorBaseTypeName", (Type)null!);
                var typeName = helper.GetAttribute("EditorTypeName", (Type)null!);
                if (baseTypeName != null && typeName != null)
                {
                    this.EditorAttribute = new EditorAttribute(typeName, baseTypeName);
                }
            }
            // Reports through the trace helper when neither format produced an editor attribute;
            // reading still continues.
            BriveVik.Common.Logging.TraceHelper.Assert(this.EditorAttribute != null, false);

            this.PaintValue = helper.GetAttribute("PaintValue", this.PaintValue);

            // Reads past any child elements so the reader ends up after this element.
            helper.ReadElements(null!);
        }

        /// <summary>
        /// Gibt an, ob das Feld immer dargestelllt wird.
        /// </summary>
        public bool PaintValue { get; set; }

        #region Draw Cell Event Handling

        /// <summary>
        /// Tritt beim Zeichnen einer Zelle auf.
        /// </summary>
        /// <param name="sender">Auslöser des Ereignisses.</param>
        /// <param name="val">Auslösedaten.</param>
        /// <param name="e">Auslösedaten des Zellzeichnungsereignis.</param>
        protected override void OnDrawCell(
            object sender,
            GetValueEventArgs val,
            OwnerDrawCellEventArgs e)
        {
            var grid = m_GridCol.FlexGrid;
            // The editor paints only when it supports value painting and PaintValue is on;
            // otherwise the base handler draws the cell as text.
            if (this.TypeEditor == null
                || !(this.TypeEditor.GetPaintValueSupported(this) && this.PaintValue))
            {
                base.OnDrawCell(sender, val, e);
                return;
            }
            this.SetOwnerDrawCellDefaults(e);
            // Exposes this cell's style to the ITypeDescriptorContextDisplayStyle members while
            // the editor paints; the finally block clears it again.
            _CurrentDrawArgs = e;
            try
            {
                e.DrawCell(DrawCellFlags.Background);
                e.DrawCell(DrawCellFlags.Border);

                LTDraw.Rectangle rectValue = e.Bounds.FromGDI();

                // Shrinks the cell bounds, e.g. 100 by 20 becomes 98 by 18 before the further
                // inset below. A rectangle that ends up with a negative size is replaced by Empty.
                rectValue.Width = rectValue.Width - 2;
                rectValue.Height = rectValue.Height - 2;
                rectValue.Inflate(-2, -2);
                if (rectValue.Width < 0 || rectValue.Height < 0)
                {
                    rectValue = LTDraw.Rectangle.Empty;
                }

                var pve = new PaintValueEventArgs(
                    this,
                    val.Value!,
                    e.Graphics.FromGDI(),
                    rectValue);
                this.TypeEditor.PaintValue(pve);

                // The border is drawn around the value rectangle, in the column's display fore
                // color.
                if (m_bPaintBorder)
                {
                    using (var pen = new System.Drawing.Pen(((RowCol)m_GridCol.FlexGridColumn).StyleDisplay.ForeColor))
                    {
                        e.Graphics.DrawRectangle(
                            pen,
                            rectValue.ToGDI());
                    }
                }

                // Marks the cell as handled so the grid does not also draw its default content
                // over the painted value.
                e.Handled = true;
            }
            finally
            {
                _CurrentDrawArgs = null;
            }
        }

        /// <summary>
        /// Tritt auf nach Klick einer Zelle in eine Editfeld.
        /// </summary>
        /// <param name="sender">Auslöser des Ereignisses.</param>
        /// <param name="val">Auslösedaten.</param>
        /// <param name="e">Auslösedaten des Ereignisses.</param>
        protected override void OnButtonClick(object sender, GetValueEventArgs val, RowColEventArgs e)
        {
            var grid = m_GridCol.FlexGrid;
            if (this.TypeEditor == null)
            {
                return;
            }

            // Read-only is judged by the filter column's property descriptor, not by the grid
            // column.
            var bReadOnly = m_GridCol.GridControl.Filter.Columns[m_GridCol.Name].PropertyDescriptor!.IsReadOnly;
            if (bReadOnly)
            {
                return;
            }

            // Keeps the cell rectangle in client coordinates for the drop-down alignment in
            // UpdateEditService, and in screen coordinates as well.
            var rect = grid.GetCellRect(e.Row, e.Col);
            m_rtOpenDropDownHereClient = rect.FromGDI();
            rect = grid.RectangleToScreen(rect);
            m_rtOpenDropDownHere = rect.FromGDI();

            // This handler serves as both type descriptor context and service provider. Getting
            // the same reference back means nothing changed, so no row is written.
            object oValue = this.TypeEditor.EditValue(this, this, val.Value!);
            if (object.ReferenceEquals(oValue, val.Value))
            {
                return;
            }

            var errors = new List<string>();

            using (new WaitCursor())
            {
                var gridControl = m_GridCol.GridControl;
                gridControl.BeginSetData();
                try
                {
                    gridControl.BlockNextSelectionUpdate = true;
                    var dataSource = gridControl.Filter;
                    var pd = dataSource.Columns[m_GridCol.Name].PropertyDescriptor!;
                    var innerPd = pd.GetInnermostPropertyDescriptor();

                    var indizies = m_GridCol.GridControl.SelectedDataRowIndizies;

                    // When AddNewRowIndex is above -1, no batch update is begun or ended here.
                    // Otherwise the whole loop runs inside BeginDataBatchUpdate, and
                    // EndDataBatchUpdate sits in finally.
                    var batch = (dataSource.AddNewRowIndex > -1);
                    if (!batch)
                    {
                        dataSource.BeginDataBatchUpdate();
                    }
                    try
                    {
                        foreach (var index in indizies)
                        {
                            try
                            {
                                pd.SetValue(dataSource[index], oValue);
                                // When the stored value is a special property value, oValue is
                                // replaced by the value read back from this row. Later rows then
                                // receive that read-back value instead.
                                if (SpecialPropertyValueAttribute.IsSpecialPropertyValue(innerPd, oValue))
                                {
                                    oValue = pd.GetValue(dataSource[index])!;
                                }
                            }
                            catch (Data.Common.Exceptions.ValueRejectedException ex)
                            {
                                // A rejected row does not stop the loop. Only the first 10
                                // messages are kept, and further rejections are dropped.
                                if (errors.Count < 10)
                                {
                                    errors.Add(ex.Message);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (!batch)
                        {
                            dataSource.EndDataBatchUpdate();
                        }
                    }

                }
                catch (ArgumentException ex)
                {
                    // An ArgumentException ends the whole loop; it is traced and shown to the
                    // user, unlike the per-row rejections.
                    BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                    MessageBox.Show(m_GridCol.GridControl, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    // Always pairs BeginSetData, even when writing throws.
                    gridControl.EndSetData();
                }

                if (errors.Count > 0)
                {
                    MessageBox.Show(m_GridCol.GridControl, GetCombinedErrorMessage(errors), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// One line per collected message, then "..." once the list holds 10. For example, 12
        /// rejections give 10 lines plus "...". Exactly 10 rejections also get "...", because the
        /// list stops at 10.
        /// </summary>
        private static string GetCombinedErrorMessage(List<string> errors)
        {
            var sb = new System.Text.StringBuilder();

            for (var i = 0; i < errors.Count; i++)
            {
                _ = sb.AppendLine(errors[i]);
            }

            if (errors.Count >= 10)
            {
                _ = sb.AppendLine("...");
            }

            return sb.ToString();
        }

        #endregion

        #region IDisplayStyleInformation Members

        /// <summary>
        /// The style members below read the style of the cell being drawn while OnDrawCell is
        /// running. At any other time they read the column's style.
        /// </summary>
        Font ITypeDescriptorContextDisplayStyle.Font
        {
            get
            {
                if (_CurrentDrawArgs != null)
                {
                    return _CurrentDrawArgs.Style.Font.FromGDI();
                }
                else
                {
                    var rowCol = (RowCol)m_GridCol.FlexGridColumn;
                    return rowCol.Style.Font.FromGDI();
                }
            }
        }

        LTDraw.Color ITypeDescriptorContextDisplayStyle.ForeColor
        {
            get
            {
                if (_CurrentDrawArgs != null)
                {
                    return _CurrentDrawArgs.Style.ForeColor.FromGDI();
                }
                else
                {
                    var rowCol = (RowCol)m_GridCol.FlexGridColumn;
                    return rowCol.Style.ForeColor.FromGDI();
                }
            }
        }

        LTDraw.Color ITypeDescriptorContextDisplayStyle.BackColor
        {
            get
            {
                if (_CurrentDrawArgs != null)
                {
                    return _CurrentDrawArgs.Style.BackColor.FromGDI();
                }
                else
                {
                    var rowCol = (RowCol)m_GridCol.FlexGridColumn;
                    return rowCol.Style.BackColor.FromGDI();
                }
            }
        }

        LTDraw.StringAlignment ITypeDescriptorContextDisplayStyle.Alignment
        {
            get
            {
                // Maps the FlexGrid text alignment to a horizontal alignment only; the vertical
                // part is dropped, and unknown values give Near.
                var cell = (_CurrentDrawArgs != null) ? _CurrentDrawArgs.Style : ((RowCol)m_GridCol.FlexGridColumn).Style;
                switch (cell.TextAlign)
                {
                    case TextAlignEnum.LeftBottom:
                    case TextAlignEnum.LeftCenter:
                    case TextAlignEnum.LeftTop:
                    default:
                        return LTDraw.StringAlignment.Near;

                    case TextAlignEnum.RightBottom:
                    case TextAlignEnum.RightCenter:
                    case TextAlignEnum.RightTop:
                        return LTDraw.StringAlignment.Far;

                    case TextAlignEnum.CenterBottom:
                    case TextAlignEnum.CenterCenter:
                    case TextAlignEnum.CenterTop:
                        return LTDraw.StringAlignment.Center;
                }
            }
        }

        #endregion

        #region Edit Event Handling

        /// <summary>
        /// Must only be called after _EditService exists. The drop-down is aligned to the last
        /// clicked cell only when one was recorded. Its width is at least 150, e.g. a column 80
        /// wide gives 150 and one 200 wide gives 200.
        /// </summary>
        private void UpdateEditService()
        {
            if (_EditService == null)
            {
                throw new InvalidOperationException();
            }

            if (!m_rtOpenDropDownHereClient.IsEmpty)
            {
                _EditService.DropDownAlign = m_rtOpenDropDownHereClient.ToGDI();
            }
            _EditService.DropDownWidth = Math.Max(150, m_GridCol.FlexGridColumn.Width);
        }

        /// <summary>
        /// Creates the service once, on the grid, and reuses it. Each request updates it so the
        /// drop-down follows the most recently clicked cell.
        /// </summary>
        private ControlBasedWindowsFormsEditorService GetEditService()
        {
            if (this._EditService != null)
            {
                // das ist nicht nett, aber so ist GetPopupRect hier brauchbar.
                // Und die Parameter verschiedene Ziele haben, muss dies ggf
                // sogar in jedem GetEditStyle() - Aufruf geschehen.
                // also sehr generisch bleiben. Info muss in den ITypeDescriptorContext rein.
                this.UpdateEditService();
                return this._EditService;
            }
            this._EditService = new ControlBasedWindowsFormsEditorService(m_GridCol.GridControl.Grid);
            this.UpdateEditService();
            return this._EditService;
        }

        /// <summary>
        /// Liefert den angeford. Service.
        /// </summary>
        /// <param name="serviceType">dere GetType des Service.
        /// Hier wird das IWindowsFormsEditorService sowie IPropertyEditorStyle erwartet.
        /// Registriert von LTTypeEditor.EditValue().</param>
        /// <returns>Gebener Service.</returns>
        public override object GetService(Type serviceType)
        {
            // Answers the editor's requests during EditValue: the edit service, this handler as
            // display style provider, an assertion with null for Control, and the base handler for
            // anything else.
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this.GetEditService();
            }
            else if (serviceType == typeof(ITypeDescriptorContextDisplayStyle))
            {
                return this;
            }
            else if (serviceType == typeof(Control))
            {
                BriveVik.Common.Logging.TraceHelper.Assert("Wurde noch nicht auf ITypeDescriptorContextDisplayStyle?!", false);
                return null!;
            }

            return base.GetService(serviceType);
        }
        #endregion

        private static IImage s_dropDownImage;

        /// <summary>
        /// Built once from the SortDOWN resource and shared by all instances, since the field is
        /// static.
        /// </summary>
        private static IImage DropDownImage
        {
            get
            {
                if (s_dropDownImage != null)
                {
                    return s_dropDownImage;
                }

                s_dropDownImage = ((System.Drawing.Bitmap)BriveVik.Easymap.Controls.Properties.Resources.SortDOWN).FromGDI();
                return s_dropDownImage;
            }
        }

        /// <summary>
        /// Holds the grid's cell button image from BeforeEdit so AfterEdit can put it back.
        /// </summary>
        private System.Drawing.Image m_oldImage;

        private LTDraw.Rectangle m_rtOpenDropDownHere = LTDraw.Rectangle.Empty;
        private LTDraw.Rectangle m_rtOpenDropDownHereClient = LTDraw.Rectangle.Empty;

        /// <summary>
        /// Wird nach Setzen des SelectionRange aufgerufen.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="val">val.</param>
        /// <param name="e">e.</param>
        protected override void SelectionChanged(object sender, GridColumnHandler.GetValueEventArgs val, RowColEventArgs e)
        {
            base.SelectionChanged(sender, val, e);
        }

        /// <summary>
        /// Zellinhalt editieren.
        /// </summary>
        /// <param name="sender">Auslöser des Ereignisses.</param>
        /// <param name="val">Auslösedaten.</param>
        /// <param name="e">Auslösedaten des Ereignisses.</param>
        protected override void BeforeEdit(object sender, GridColumnHandler.GetValueEventArgs val, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            base.BeforeEdit(sender, val, e);
            m_oldImage = m_GridCol.FlexGrid.CellButtonImage;
            // Editors with the DropDown edit style get the arrow image on the cell button; every
            // other style clears the image.
            if (this.TypeEditor != null && this.TypeEditor.GetEditStyle() == LTTypeEditorEditStyle.DropDown)
            {
                m_GridCol.FlexGrid.CellButtonImage = TypeEditorColumnHandler.DropDownImage.ToGDI();
            }
            else
            {
                m_GridCol.FlexGrid.CellButtonImage = null;
            }
        }
        protected override void AfterEdit(object sender, GridColumnHandler.GetValueEventArgs val, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            m_GridCol.FlexGrid.CellButtonImage = m_oldImage;
            base.AfterEdit(sender, val, e);
        }

        /// <summary>
        /// Not null only while OnDrawCell is running.
        /// </summary>
        protected OwnerDrawCellEventArgs _CurrentDrawArgs;

        /// <summary>
        /// Created lazily by GetEditService and kept for the handler's lifetime.
        /// </summary>
        private ControlBasedWindowsFormsEditorService? _EditService;
    }
}
