/*
 * A wizard page that gathers the settings for a coordinate transformation column: two source
 * columns, source and target spatial references, a target choice and a caption. On first
 * activation it fills its controls from Columns and Settings, so both must be assigned before the
 * page is shown. Each column change and each projection validation reruns CheckValid, which keeps
 * CanFinish current. FinishPressed repeats the checks, also requires primitive-typed source
 * columns, and only then writes the choices back into Settings.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.TransformExpression;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Projection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.CalculatedData.UI
{
    /// <summary>
    /// A <see cref="WizardPage"/> to provide data for a <see cref="TransformExpressionColumn"/>.
    /// </summary>
    [LTHelpAttribute("Teilstringspalte")]
    public partial class TransformExpressionPage : WizardPage
    {
        /// <summary>
        /// Wraps another descriptor and forwards every request to it, so the source column combo
        /// boxes keep the wrapped descriptor's descriptions.
        /// </summary>
        private class MyTypeDescriptor : UITypeDescriptor
        {
            private UITypeDescriptor Descriptor;
            public MyTypeDescriptor(UITypeDescriptor descriptor)
            {
                this.Descriptor = descriptor;
            }

            /// <summary>
            /// The caller's noImage flag is ignored and false is always passed on, so an image is
            /// always requested.
            /// </summary>
            public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Drawing.Size imageSize, bool noImage)
            {
                return this.Descriptor.GetTypeDescription(desc, obj, context, imageSize, false);
            }
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public TransformExpressionPage()
        {
            this.InitializeComponent();

            this.cmbSourceColumnX.Descriptor = new MyTypeDescriptor(TableUIDescriptor.Default);
            this.cmbSourceColumnY.Descriptor = new MyTypeDescriptor(TableUIDescriptor.Default);

            // Moving from no selection to index 2 raises cmbTargetColumn_SelectedIndexChanged,
            // which disables the target projection box and sets it to LatLonWGS84.
            this.cmbTargetColumn.SelectedIndex = 2;

            this.CaptionXamlImageDefinition = CalculatedData_Resources.KoordinatentransformationXaml;
        }

        /// <summary>
        /// Gets or sets whether to enable editing the caption of the resulting column.
        /// </summary>
        public bool EnableEditCaption { get; set; }

        /// <summary>
        /// Gets or sets the caption of the resulting column.
        /// </summary>
        public string ColumnCaption
        {
            get { return this.txtCaption.Text; }
            set { this.txtCaption.Text = value; }
        }

        /// <summary>
        /// Gets or sets the list of columns to choose from.
        /// </summary>
        public IEnumerable<System.ComponentModel.PropertyDescriptor> Columns { get; set; }

        /// <summary>
        /// Gets or sets the settings that the user is about to edit.
        /// </summary>
        public TransformExpressionSettings Settings { get; set; }

        /// <summary>
        /// Returns the string form of each standard value offered by ProjectionConverter; the
        /// sequence is lazy and is converted only when enumerated.
        /// </summary>
        private IEnumerable<string> GetPredefinedProjectionSettings()
        {
            var conv = new ProjectionConverter();
            return conv.GetStandardValues().Cast<object>().Select(sv => conv.ConvertToString(sv));
        }

        private void TransformExpressionPage_PageActivating(object sender, EventArgs e)
        {
            // The column boxes get a DataSource only below, so on a later activation this returns
            // early and keeps the user's current choices instead of reloading them from Settings.
            if (this.cmbSourceColumnY.DataSource != null)
                return;

            this.cmbSourceColumnX.DataSource = this.Columns;
            this.cmbSourceColumnY.DataSource = this.Columns;
            this.cmbSourceColumnX.SelectedItem = this.Columns.FromTag(this.Settings.XColumnTag);
            this.cmbSourceColumnY.SelectedItem = this.Columns.FromTag(this.Settings.YColumnTag);

            // Standard: set lat/lon auto
            if (this.cmbSourceColumnY.SelectedItem == null)
            {
                // Only when the stored tag matched no column: picks the first column whose display
                // name is "lat", ignoring case, or leaves null if none exists.
                this.cmbSourceColumnY.SelectedItem = this.Columns
                    .Where(c => string.Equals(c.DisplayName, "lat", StringComparison.InvariantCultureIgnoreCase))
                    .FirstOrDefault();
            }
            // Same fallback for X with a column named "lon".
            if (this.cmbSourceColumnX.SelectedItem == null)
            {
                this.cmbSourceColumnX.SelectedItem = this.Columns
                    .Where(c => string.Equals(c.DisplayName, "lon", StringComparison.InvariantCultureIgnoreCase))
                    .FirstOrDefault();
            }

            var conv = new ProjectionConverter();
            this.cmbSourceProjection.SelectedItem = this.Settings.SourceProjection;
            this.cmbTargetProjection.SelectedItem = this.Settings.TargetProjection;

            // The enum value is used directly as the list index, so the order of cmbTargetColumn's
            // items must match ProjectionColumnTarget's values; FinishPressed casts back the same
            // way.
            this.cmbTargetColumn.SelectedIndex = (int)this.Settings.Target;

            // The caption label is enabled together with the text box so both appear in the same
            // state.
            this.txtCaption.Enabled = this.EnableEditCaption;
            this.labelBezeichnung.Enabled = this.EnableEditCaption;
            this.CheckValid();
        }

        /// <summary>
        /// Checks whether the page is valid, and thus can be finished.
        /// </summary>
        /// <returns>true, if valid, otherwise false</returns>
        public bool CheckValid()
        {
            var conv = new ProjectionConverter();
            SpatialReference srcSys = this.cmbSourceProjection.SelectedItem;
            SpatialReference tarSys = this.cmbTargetProjection.SelectedItem;

            // Both references must be non-null and valid before the column checks are combined
            // with &=; for example, two valid references with no X column selected still leave
            // CanFinish false.
            this.CanFinish =
                srcSys != null && srcSys.IsValid &&
                tarSys != null && tarSys.IsValid;

            this.CanFinish &= this.cmbSourceColumnX.SelectedItem != null &&
                            this.cmbSourceColumnY.SelectedItem != null &&
                            this.cmbTargetColumn != null;

            return this.CanFinish;
        }

        private void TransformExpressionPage_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.CheckValid())
            {
                e.Cancel = true;
                return;
            }

            var sourceX = (System.ComponentModel.PropertyDescriptor)this.cmbSourceColumnX.SelectedItem;
            var sourceY = (System.ComponentModel.PropertyDescriptor)this.cmbSourceColumnY.SelectedItem;
            // Rejects columns whose type is not a .NET primitive; int and double pass, while
            // decimal and string do not.
            if (!sourceX.PropertyType.IsPrimitive || !sourceY.PropertyType.IsPrimitive)
            {
                e.Cancel = true;
                MessageBox.Show(this, CalculatedData_Resources.ErrColumnTypeZahl, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            var conv = new ProjectionConverter();
            SpatialReference srcSys = this.cmbSourceProjection.SelectedItem;
            SpatialReference tarSys = this.cmbTargetProjection.SelectedItem;
            if (srcSys == null || !srcSys.IsValid || tarSys == null || !tarSys.IsValid)
            {
                e.Cancel = true;
                return;
            }

            // Settings are changed only after every check has passed, so a cancelled finish leaves
            // them as they were.
            this.Settings.SourceProjection = srcSys;
            this.Settings.TargetProjection = tarSys;
            this.Settings.XColumnTag = sourceX.ToTag();
            this.Settings.YColumnTag = sourceY.ToTag();
            this.Settings.Target = (ProjectionColumnTarget)this.cmbTargetColumn.SelectedIndex;
        }

        private void cmbSourceColumnX_SelectedItemChanged(object sender, EventArgs e)
        {
            this.CheckValid();
        }

        private void cmbSourceColumnY_SelectedItemChanged(object sender, EventArgs e)
        {
            this.CheckValid();
        }

        private void cmbSourceProjection_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SpatialReference sys = this.cmbSourceProjection.SelectedItem;
            this.CheckValid();

            // CheckValid runs before the cancel decision so that CanFinish reflects the new
            // selection even when focus is held here by an invalid reference.
            e.Cancel = sys == null || !sys.IsValid;
        }

        private void cmbTargetProjection_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SpatialReference sys = this.cmbTargetProjection.SelectedItem;
            this.CheckValid();

            e.Cancel = sys == null || !sys.IsValid;
        }

        private void cmbTargetColumn_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // For index 2 the target reference cannot be chosen and is fixed to WGS84
            // latitude/longitude; any other index re-enables the box but keeps whatever reference
            // it holds.
            this.cmbTargetProjection.Enabled = this.cmbTargetColumn.SelectedIndex != 2;
            if (!this.cmbTargetProjection.Enabled)
            {
                this.cmbTargetProjection.SelectedItem = SpatialReference.LatLonWGS84;
            }
        }
    }
}
