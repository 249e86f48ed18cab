/*
 * A user control for one level of the pyramid. A bordered background panel holds a four-column
 * table: three labelled text boxes and, in an auto-sized last column, the add and delete buttons.
 * The panel is not docked. LayoutBackground places it by hand, centred at Percent of the client
 * width with a 2-pixel margin at the top and bottom. This layout runs at the end of construction,
 * on every resize, and whenever Percent is set. The buttons only raise AddNewRequested and
 * DeleteRequested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramideParts
{
    /// <summary>
    /// Eine Ebene der Pyramide im Wizard für neue Distrikthierarchien: Name der Ebene und Bezeichnung eines
    /// bzw. mehrerer Distrikte. Die Breite des Inhalts folgt <see cref="Percent"/>, so dass die Ebenen nach oben
    /// schmaler werden. Hinzufügen und Löschen melden nur Ereignisse; was geschieht, entscheidet die Pyramide.
    /// </summary>
    [ToolboxItem(false)]
    public class PyramidePartStrukturebene : UserControl, ILayerPyramidePart
    {
        private readonly Panel panelBkg;
        private readonly TextBox tbStructureName;
        private readonly TextBox tbSingular;
        private readonly TextBox tbPlural;
        private readonly Button btnAddNew;
        private readonly Button btnDelete;
        /// <summary>
        /// Starts at 100, so a new part fills its full width until the pyramid narrows it.
        /// </summary>
        private float m_percent = 100.0f;

        public PyramidePartStrukturebene()
        {
            // Layout is suspended while the child controls are built. Because the panel bounds are
            // not set by the layout engine, LayoutBackground is called explicitly after
            // ResumeLayout.
            SuspendLayout();
            panelBkg = new Panel();
            panelBkg.BorderStyle = BorderStyle.FixedSingle;

            tbStructureName = new TextBox();
            tbSingular = new TextBox();
            tbPlural = new TextBox();
            btnAddNew = new Button();
            btnDelete = new Button();

            var table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 4;
            table.RowCount = 2;
            // The fourth column auto-sizes to the buttons, and the three text columns share the
            // remaining width 34/33/33.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34f));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33f));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33f));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.Controls.Add(CreateLabel("Ebene"), 0, 0);
            table.Controls.Add(CreateLabel("Einzahl"), 1, 0);
            table.Controls.Add(CreateLabel("Mehrzahl"), 2, 0);
            table.Controls.Add(tbStructureName, 0, 1);
            table.Controls.Add(tbSingular, 1, 1);
            table.Controls.Add(tbPlural, 2, 1);
            foreach (var tb in new[] { tbStructureName, tbSingular, tbPlural })
            {
                tb.Dock = DockStyle.Fill;
            }

            var buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.FlowDirection = FlowDirection.LeftToRight;
            // With wrapping off, both buttons stay side by side in one row even when the column is
            // narrow.
            buttons.WrapContents = false;
            btnAddNew.Text = "+";
            btnAddNew.Size = new Size(24, 23);
            btnAddNew.Click += (s, e) => AddNewRequested?.Invoke(this, EventArgs.Empty);
            // The delete button shows the Unicode minus sign rather than a hyphen, so it matches
            // the width of the plus.
            btnDelete.Text = "\u2212";
            btnDelete.Size = new Size(24, 23);
            btnDelete.Click += (s, e) => DeleteRequested?.Invoke(this, EventArgs.Empty);
            buttons.Controls.Add(btnAddNew);
            buttons.Controls.Add(btnDelete);
            table.Controls.Add(buttons, 3, 1);

            panelBkg.Controls.Add(table);
            Controls.Add(panelBkg);
            Height = 56;
            Name = "PyramidePartStrukturebene";
            ResumeLayout(false);
            LayoutBackground();
        }

        private static Label CreateLabel(string text)
        {
            var l = new Label();
            l.Text = text;
            l.AutoSize = true;
            l.BackColor = Color.Transparent;
            return l;
        }

        public event EventHandler DeleteRequested;
        public event EventHandler AddNewRequested;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the handlers on dispose releases the pyramid's subscriptions, so a
                // disposed part no longer holds its subscribers.
                DeleteRequested = null;
                AddNewRequested = null;
            }
            base.Dispose(disposing);
        }

        [DefaultValue(null)]
        public string StructureName
        {
            get { return tbStructureName.Text; }
            // Null is stored as an empty string, so the getter returns an empty string and never
            // null.
            set { tbStructureName.Text = value ?? string.Empty; }
        }

        [DefaultValue(null)]
        public string SingularName
        {
            get { return tbSingular.Text; }
            set { tbSingular.Text = value ?? string.Empty; }
        }

        [DefaultValue(null)]
        public string PluralName
        {
            get { return tbPlural.Text; }
            set { tbPlural.Text = value ?? string.Empty; }
        }

        /// <summary>Breite des Inhalts in Prozent der Breite des Controls (zentriert).</summary>
        [DefaultValue(100.0f)]
        public float Percent
        {
            get { return m_percent; }
            set
            {
                // Clamps the value to 1–100, so 150 becomes 100 and 0 becomes 1. The panel never
                // vanishes entirely or grows wider than the control.
                m_percent = Math.Max(1.0f, Math.Min(100.0f, value));
                LayoutBackground();
            }
        }

        [DefaultValue(true)]
        public bool ShowAddNew
        {
            get { return btnAddNew.Visible; }
            set { btnAddNew.Visible = value; }
        }

        [DefaultValue(true)]
        public bool ShowDelete
        {
            get { return btnDelete.Visible; }
            set { btnDelete.Visible = value; }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // The panel is not docked, so it is given the control's colour explicitly to stay in
            // step with it.
            panelBkg.BackColor = BackColor;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutBackground();
        }

        private void LayoutBackground()
        {
            // Skips the layout while the panel does not exist yet.
            if (panelBkg == null) return;
            // Example: with a client width of 400 and Percent 75, w is 300 and the panel starts at
            // x = 50. With a client height of 56 it is 52 high at y = 2. The height is kept at 0
            // or more for very small controls.
            int w = (int)Math.Round(ClientSize.Width * m_percent / 100.0f);
            panelBkg.Bounds = new Rectangle((ClientSize.Width - w) / 2, 2, w, Math.Max(0, ClientSize.Height - 4));
        }
    }
}
