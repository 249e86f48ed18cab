/*
 * Wraps another UITypeDescriptor so that a SourceItem is described by its underlying data source;
 * PageEditRelation installs it on its two table combo boxes.
 */
using BriveVik.Data.Common.Views;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Data.Common.Views.Editors
{
    public partial class PageEditRelation
    {
        internal class SourceItemDescriptor : UITypeDescriptor
        {
            public SourceItemDescriptor(UITypeDescriptor baseDescriptor)
            {
                this.BaseDescriptor = baseDescriptor;
            }

            private UITypeDescriptor BaseDescriptor { get; set; }

            public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
            {
                // Any object that is not a SourceItem goes unchanged to the wrapped descriptor.
                if (obj is SourceItem) { obj = ((SourceItem)obj).GetDataSource(); }
                return this.BaseDescriptor.GetTypeDescription(desc, obj, context, imageSize, noImage);
            }

        }
    }
}
