using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.Interfaces.ControlBehaviour
{
	/// <summary>
	/// Shows the size modes a user can choose (fixed, sizeable, keep aspect ratio) as plain text;
	/// values and captions stay in the same order.
	/// </summary>
	public class SizeModeTypeConverter : KlartextTypeConverter
	{
		public SizeModeTypeConverter()
			: base(new object[] { SizeMode.Fixed, SizeMode.Sizeable, SizeMode.KeepAspectRatio },
				new string[] { Properties.Resources.SizeModeFixed, Properties.Resources.SizeModeSizeable, Properties.Resources.SizeModeKeepAspectRatio })
		{
		}
	}
}
