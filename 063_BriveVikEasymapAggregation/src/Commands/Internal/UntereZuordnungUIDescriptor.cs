/*
 * Describes aggregation structures with the default descriptor, then puts the caption of the
 * structure's base layer in front of the structure's own caption, joined by an arrow. Any other
 * object gets the default description unchanged.
 */
using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    /// <summary>
    /// Creates a class that describes an aggregation structure as a composite of its referenced parent and itself.
    /// </summary>
    class UntereZuordnungUIDescriptor : UITypeDescriptor
    {
        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            var ast = obj as AggregationStructure;
            if (ast == null)
                return UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);

            // The result is true only when both default descriptions succeed. For example, a base
            // layer captioned "A" and a structure captioned "B" give the caption "A→B".
            bool b = UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);

            var td = new TypeDescription();
            bool b2 = UITypeDescriptor.Default.GetTypeDescription(td, ast.BaseLayer, context, imageSize, noImage);
            desc.Caption = string.Format("{0}→{1}", td.Caption, desc.Caption);

            return b & b2;
        }
    }
}
