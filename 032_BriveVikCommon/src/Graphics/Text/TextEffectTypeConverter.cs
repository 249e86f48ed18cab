using BriveVik.Common.Graphics.Graphics.Text;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.Graphics.Text
{
	/// <summary>
	/// Lets a <see cref="TextEffect"/> be selected in a propertygrid.
	/// </summary>
	public class TextEffectTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Lets a <see cref="TextEffect"/> be selected in a propertygrid.
		/// </summary>
		public TextEffectTypeConverter()
			: base(new object[] { TextEffect.None, TextEffect.Halo, TextEffect.Shadow }, new string[] { Text_Resources.Keine, Text_Resources.Halo, Text_Resources.Schatten })
		{

		}
	}
}
