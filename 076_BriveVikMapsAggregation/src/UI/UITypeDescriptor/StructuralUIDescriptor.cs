/*
 * Layer UI descriptor that adds no behaviour of its own. GetTypeDescription passes every argument
 * to LayerUIDescriptor unchanged, and Default holds one shared instance.
 */
using BriveVik.Common;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers.Browsing.UIDescriptor;

namespace BriveVik.Maps.Aggregation.UI.UITypeDescriptor
{
	public class StructuralUIDescriptor
		: LayerUIDescriptor
	{

    public static readonly BriveVik.Common.UIElements.UITypeDescriptor Default = new StructuralUIDescriptor();

		public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
		{
			return base.GetTypeDescription(desc, obj, context, imageSize, noImage);
		}
	}
}
