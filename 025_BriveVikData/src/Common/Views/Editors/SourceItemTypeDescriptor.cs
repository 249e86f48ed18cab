/*
 * Describes source items for the UI by asking a wrapped descriptor about the item's underlying
 * data source. It then replaces the caption with the alias, or with GenerateFullCaption(1) when no
 * alias is set, and keeps only the first category.
 */
using System;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Data.Common.Views.Editors
{
    public class SourceItemTypeDescriptor : UITypeDescriptor
    {
        public SourceItemTypeDescriptor(UITypeDescriptor baseDescriptor)
        {
            BaseDescriptor = baseDescriptor;
        }

        UITypeDescriptor BaseDescriptor { get; set; }

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            // Null yields false, and any object that is not a SourceItem throws
            // ArgumentOutOfRangeException.
            if (obj == null)
                return false;
            if (obj is SourceItem)
            {
                var ds = (SourceItem)obj;
                // Alles von der Tabelle abfragen [je robuster wird der Code]
                BaseDescriptor.GetTypeDescription(desc, ds.GetDataSource(), context, imageSize, noImage);

                // Caption bearbeiten.
                if (!string.IsNullOrEmpty(ds.DataSourceAlias))
                    desc.Caption = ds.DataSourceAlias;
                else
                    desc.Caption = desc.GenerateFullCaption(1);

                // Trims the categories to the first one; for example, three categories become just
                // the first.
                if (desc.Categories.Count > 1)
                    desc.Categories.RemoveRange(1, desc.Categories.Count - 1);

                return true;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }
}
