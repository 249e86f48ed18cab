using System.ComponentModel;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// TypeConverter for Scale dependent style categories
	/// </summary>
	public class ScaleDependentStyleCategoryConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleDependentStyleCategoryConverter"/> class.
		/// </summary>
		public ScaleDependentStyleCategoryConverter()
			: base (new object[]
			{
				ScaleDependentStyleCategories.None,
				ScaleDependentStyleCategories.Line,
				ScaleDependentStyleCategories.Symbol,
				ScaleDependentStyleCategories.Text
			}, 
			new string[]
			{
				SpecialSupports_Resources.ScaleDependentStyleCategories_None,
				SpecialSupports_Resources.ScaleDependentStyleCategories_Line,
				SpecialSupports_Resources.ScaleDependentStyleCategories_Symbol,
				SpecialSupports_Resources.ScaleDependentStyleCategories_Text
			})
		{
		}
	}
}
