using System.ComponentModel;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.TypeEditors
{
    /// <summary>
    /// Text angle in degrees (shown and parsed like <see cref="DegreeFloatConverter"/>), with the
    /// usual text angles offered as standard values; any other angle may still be typed in.
    /// </summary>
    public class TextAngleEnumConverter : DegreeFloatConverter
    {
        static readonly float[] s_angles = { 0f, 45f, 90f, -45f, -90f };

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(s_angles);
        }
    }
}
