/*
 * Keeps a FlagsKlartextTypeConverter for use by derived classes and switches off value painting.
 */
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Common.TypeEditors
{
    public class FlagsKlartextEditor : LTTypeEditor
    {
        protected FlagsKlartextTypeConverter m_converter;

        public FlagsKlartextEditor(FlagsKlartextTypeConverter converter)
        {
            // A null converter is rejected at construction, so m_converter starts out non-null.
            if (converter == null)
                throw new System.ArgumentNullException();

            m_converter = converter;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
