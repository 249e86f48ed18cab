using BriveVik.Classify;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON Converter für <see cref="EditedFeature"/>.
	/// </summary>
	public class EditedFeatureJsonConverter : EnumJsonConverter<EditedFeature>
	{
	}
}
