/*
 * Tree node grouping one category of a component's scale-dependent styles. It wraps a synthetic
 * GroupComponent named from the parent's name plus the category caption. It resolves lookups to
 * the parent windowless component and forbids label editing.
 */
using C1.Win.C1FlexGrid;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
    public class StyleGroupNode : LTComponentNode {
        public StyleGroupNode(NodeExplorer nodeExplorer, BriveVik.WindowlessComponents.WindowlessComponent parentComponent, BriveVik.Maps.Providers.SpecialSupports.ScaleDependentStyleCategories category) : base(nodeExplorer, parentComponent) {
            var conv = new BriveVik.Maps.Providers.SpecialSupports.ScaleDependentStyleCategoryConverter();
            // The caption comes from the category's type converter. Appending it to the parent
            // name gives each category under one component a distinct Name.
            string caption = conv.ConvertToString(category);

            this.Item = new GroupComponent() {
                Name=parentComponent.Name+caption,
                Parent = parentComponent,
                Caption = caption,
                Category = category
            };


        }

        /// <summary>
        /// Returns the owning component, or null once Item holds something other than a
        /// GroupComponent.
        /// </summary>
        public override BriveVik.WindowlessComponents.WindowlessComponent FindWindowlessComponent() {
            if (this.Item is GroupComponent) {
                return ((GroupComponent)this.Item).Parent;
            }
            return null;
        }

        public override bool AllowLabelEdit {
            get {
                return false;
            }
        }

        public class GroupComponent : BriveVik.Common.ComponentModel.LTComponent {
            public BriveVik.WindowlessComponents.WindowlessComponent Parent { get; set; }
            public BriveVik.Maps.Providers.SpecialSupports.ScaleDependentStyleCategories Category { get; set; }
        }

    }
}
