/*
 * Drop-down combo control whose drop-down part is a TypeDescriptionTreeView created through
 * CreateIDropDownControl. The tree's expand style, drop-down category skip and tooltip setting are
 * copied from this control's properties when the tree is created. The constructor gives those
 * properties their declared defaults before designer initialization.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.UIElements
{
    public class TypeDescriptionComboBoxTree : ComboBoxDropDown
    {
        private System.ComponentModel.IContainer components;

        public TypeDescriptionComboBoxTree()
        {
            // -1 matches the DefaultValue attribute, so the designer treats an untouched value as
            // default and does not serialize it.
            OverrideLabelSkipCategories = -1;
            OverrideDropDownSkipCategories = -1;
            Expand = TypeDescriptionTreeView.ExpandStyle.First;
            InitializeComponent();
        }

        /// <summary>
        /// The tree receives copies of the current property values, so later changes to these
        /// properties are not passed on to a tree already created.
        /// </summary>
        protected override IDropDownControl CreateIDropDownControl()
        {
            return new TypeDescriptionTreeView
            {
                Expand = Expand,
                OverrideDropDownSkipCategories = OverrideDropDownSkipCategories,
                ShowItemTooltips = ShowItemTooltips
            };
        }

        [DefaultValue(TypeDescriptionTreeView.ExpandStyle.First)]
        public TypeDescriptionTreeView.ExpandStyle Expand { get; set; }

        [DefaultValue(-1)]
        public int OverrideDropDownSkipCategories { get; set; }

        [DefaultValue(false)]
        public bool ShowItemTooltips { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TypeDescriptionComboBoxTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TypeDescriptionComboBoxTree";
            this.Size = new System.Drawing.Size(191, 22);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
