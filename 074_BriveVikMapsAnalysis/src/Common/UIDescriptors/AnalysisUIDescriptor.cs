using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Common.UIDescriptors
{
	/// <summary>
	/// Describes analyses for selectors, editors and converters: the general description (caption
	/// and icon) under a category named after the kind of analysis. Other objects get the general
	/// description only.
	/// </summary>
	public class AnalysisUIDescriptor : UITypeDescriptor
	{
		public static readonly UITypeDescriptor Default = new AnalysisUIDescriptor();

		private AnalysisUIDescriptor()
		{
		}

		public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
		{
			if (!UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage))
				return false;

			var analysis = obj as Analysis;
			if (analysis == null)
				return true;

			if (!string.IsNullOrEmpty(analysis.Caption))
				desc.Caption = analysis.Caption;

			string kind = analysis.TypeDescription;
			if (!string.IsNullOrEmpty(kind))
			{
				desc.Categories.Insert(0, new TypeDescription(kind, (IImage)null));
				desc.SkipCategoriesHint = 1;
			}
			return true;
		}
	}
}
