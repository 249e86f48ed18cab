/*
 * Maps each EditedFeature value to its localized display text, pairing the value array and the
 * resource string array by position, and exposes one shared converter instance.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Classify.Properties;


namespace BriveVik.Classify
{
	public class EditedFeatureConverter : KlartextTypeConverter
	{
		public EditedFeatureConverter()
			: base(
				new object[] { EditedFeature.None, EditedFeature.Color, EditedFeature.Size, EditedFeature.Custom, EditedFeature.Combi },
				new string[] { Resources.EditedFeature_None, Resources.EditedFeature_Color, Resources.EditedFeature_Size, Resources.EditedFeature_Custom, Resources.EditedFeature_Combi })
		{
		}

		public static EditedFeatureConverter Instance = new EditedFeatureConverter();
	}
}
