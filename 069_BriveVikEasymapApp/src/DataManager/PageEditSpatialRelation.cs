/*
 * A wizard page that edits a Relation as a spatial join. On activation it fills the two table
 * combos, either with the relation's fixed tables or with those of the host's selected source
 * items that support a spatial index or a position column. It then fills each column combo with
 * the chosen table's visible columns. Every combo change re-runs ValidatePage, which allows Finish
 * only when both columns are chosen and the two tables differ. On Finish the choices, the join
 * mode and the spatial index types are written back to the Relation, which is then normalized.
 * Host and Relation must be set before the page is activated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Easymap.App.DataManager
{
    /// <summary>
    /// Editor of a spatial relation of a query: two tables are joined where the geometries (or
    /// positions) of their chosen columns meet; the join uses a spatial index on both sides.
    /// </summary>
    public class PageEditSpatialRelation : WizardPage, IRelationEditor
    {
        /// <summary>
        /// The combos are drop-down lists, so the user can only pick existing items; their display
        /// text comes from Combo_Format.
        /// </summary>
        private readonly ComboBox cmbLeftTable = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbLeftColumn = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbRightTable = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbRightColumn = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// The three radio buttons together hold the join mode that the Mode property reads and
        /// writes.
        /// </summary>
        private readonly RadioButton radioLeft = new RadioButton { Text = "Alle Zeilen der linken Tabelle", AutoSize = true };
        private readonly RadioButton radioRight = new RadioButton { Text = "Alle Zeilen der rechten Tabelle", AutoSize = true };
        private readonly RadioButton radioInner = new RadioButton { Text = "Nur Zeilen mit räumlichem Partner", AutoSize = true };

        public PageEditSpatialRelation()
        {
            Caption = "Räumliche Verknüpfung";
            Description = "Verknüpft zwei Tabellen über die Lage ihrer Geometrien.";
            Descriptor = UITypeDescriptor.Default;

            // The columns split the width 50/50: labels sit above their combos, and the mode
            // radios span both columns in row 4.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 7, AutoSize = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.Controls.Add(new Label { Text = "Linke Tabelle", AutoSize = true }, 0, 0);
            table.Controls.Add(new Label { Text = "Rechte Tabelle", AutoSize = true }, 1, 0);
            table.Controls.Add(cmbLeftTable, 0, 1);
            table.Controls.Add(cmbRightTable, 1, 1);
            table.Controls.Add(new Label { Text = "Geometriespalte", AutoSize = true }, 0, 2);
            table.Controls.Add(new Label { Text = "Geometriespalte", AutoSize = true }, 1, 2);
            table.Controls.Add(cmbLeftColumn, 0, 3);
            table.Controls.Add(cmbRightColumn, 1, 3);
            var modes = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
            modes.Controls.AddRange(new Control[] { radioInner, radioLeft, radioRight });
            table.Controls.Add(modes, 0, 4);
            table.SetColumnSpan(modes, 2);
            // FormattingEnabled must be true for the Format event to be raised, so without it the
            // combos would show raw item text instead of descriptor captions.
            foreach (ComboBox c in new[] { cmbLeftTable, cmbLeftColumn, cmbRightTable, cmbRightColumn })
            {
                c.Dock = DockStyle.Fill;
                c.FormattingEnabled = true;
                c.Format += Combo_Format;
            }
            Controls.Add(table);

            // Changing a table refills its column combo, keeping the relation's stored key column
            // only if the new table has a column of that name. The page is then revalidated
            // without messages.
            cmbLeftTable.SelectedIndexChanged += (s, e) => { FillColumns(cmbLeftTable, cmbLeftColumn, Relation?.LeftKeyColumnName); ValidatePage(false); };
            cmbRightTable.SelectedIndexChanged += (s, e) => { FillColumns(cmbRightTable, cmbRightColumn, Relation?.RightKeyColumnName); ValidatePage(false); };
            cmbLeftColumn.SelectedIndexChanged += (s, e) => ValidatePage(false);
            cmbRightColumn.SelectedIndexChanged += (s, e) => ValidatePage(false);
            PageActivating += PageEditSpatialRelation_PageActivating;
            FinishPressed += PageEditSpatialRelation_FinishPressed;
        }

        /// <summary>
        /// Supplies the captions shown in the combos; the constructor sets it to
        /// UITypeDescriptor.Default.
        /// </summary>
        public UITypeDescriptor Descriptor { get; set; }

        public IViewEditorHost Host { get; set; }

        public Relation Relation { get; set; }

        /// <summary>
        /// When true, the tables can be chosen and are written to the relation on Finish; otherwise
        /// they stay fixed.
        /// </summary>
        public bool New { get; set; }

        /// <summary>
        /// The getter falls back to Inner when neither the left nor the right radio is checked.
        /// </summary>
        private JoinMode Mode
        {
            get
            {
                if (radioLeft.Checked) return JoinMode.LeftPreserving;
                if (radioRight.Checked) return JoinMode.RightPreserving;
                return JoinMode.Inner;
            }
            set
            {
                radioLeft.Checked = value == JoinMode.Left;
                radioRight.Checked = value == JoinMode.Right;
                radioInner.Checked = value == JoinMode.Inner;
            }
        }

        /// <summary>
        /// A SourceItem is described through its data source, and any other item such as a Column
        /// through itself. With no Descriptor, the combo's default text stays.
        /// </summary>
        private void Combo_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem == null || Descriptor == null)
                return;
            e.Value = Descriptor.GetTypeDescription((e.ListItem as SourceItem)?.GetDataSource() ?? e.ListItem, null, default(BriveVik.Drawing.Size), false).Caption;
        }

        private void PageEditSpatialRelation_PageActivating(object sender, EventArgs e)
        {
            // Throws InvalidOperationException if Host or Relation is missing.
            if (Host == null || Relation == null)
                throw new InvalidOperationException();
            // Tables are filled before columns because FillColumns reads the table combo's current
            // selection. A new relation starts as Inner; an existing one keeps its type.
            FillTables(cmbLeftTable, Relation.Left);
            FillTables(cmbRightTable, Relation.Right);
            cmbLeftTable.Enabled = New;
            cmbRightTable.Enabled = New;
            FillColumns(cmbLeftTable, cmbLeftColumn, Relation.LeftKeyColumnName);
            FillColumns(cmbRightTable, cmbRightColumn, Relation.RightKeyColumnName);
            Mode = New ? JoinMode.Inner : Relation.Type;
            ValidatePage(false);
        }

        private void FillTables(ComboBox combo, SourceItem fixedItem)
        {
            // A fixed item becomes the only choice. Otherwise every qualifying selected source
            // item is offered.
            combo.Items.Clear();
            if (fixedItem != null)
            {
                combo.Items.Add(fixedItem);
                combo.SelectedItem = fixedItem;
                return;
            }
            // Only tables with a spatial index or a position column can take part in the join.
            foreach (SourceItem item in Host.SelectedSourceItems)
                if (item.SupportsSpatialIndexOrLatLngColumn())
                    combo.Items.Add(item);
            // The right combo preselects the last candidate and the left the first. With
            // candidates A and B, left gets A and right gets B, a valid pair by default. With no
            // candidates nothing is selected and Finish stays disabled.
            if (combo.Items.Count > 0)
                combo.SelectedIndex = combo == cmbRightTable ? combo.Items.Count - 1 : 0;
        }

        /// <summary>
        /// If no table is chosen or it has no data source, the column combo stays empty. A null or
        /// unmatched selectedName leaves no column selected.
        /// </summary>
        private static void FillColumns(ComboBox tables, ComboBox columns, string selectedName)
        {
            columns.Items.Clear();
            var source = tables.SelectedItem as SourceItem;
            IDataSource ds = source?.GetDataSource().ToIDataSource();
            if (ds == null)
                return;
            foreach (Column col in ds.Columns.ColumnsNotHidden)
                columns.Items.Add(col);
            columns.SelectedItem = ds.Columns.ColumnsNotHidden.FirstOrDefault(c => c.Name == selectedName);
        }

        public override bool ValidatePage(bool messageAllowed)
        {
            // The selected items are compared by reference, so the same table on both sides is
            // rejected. CanFinish reflects only these local checks; the return value also needs
            // the base validation.
            CanFinish = cmbLeftColumn.SelectedItem != null
                && cmbRightColumn.SelectedItem != null
                && cmbLeftTable.SelectedItem != cmbRightTable.SelectedItem;
            return CanFinish && base.ValidatePage(messageAllowed);
        }

        private void PageEditSpatialRelation_FinishPressed(object sender, CancelEventArgs e)
        {
            // Revalidates with messages allowed and cancels Finish if the page is not complete.
            ValidatePage(true);
            if (!CanFinish)
            {
                e.Cancel = true;
                return;
            }
            // The tables are written only for a new relation; for an existing one they are fixed.
            if (New)
            {
                Relation.Left = (SourceItem)cmbLeftTable.SelectedItem;
                Relation.Right = (SourceItem)cmbRightTable.SelectedItem;
            }
            Relation.LeftKeyColumnName = ((Column)cmbLeftColumn.SelectedItem).Name;
            Relation.RightKeyColumnName = ((Column)cmbRightColumn.SelectedItem).Name;
            Relation.Type = Mode;
            // Both sides always use a spatial index. Normalize runs last, after every field has
            // been set.
            Relation.LeftIndexType = typeof(SpatialIndex);
            Relation.RightIndexType = typeof(SpatialIndex);
            Relation.Normalize();
        }
    }
}
