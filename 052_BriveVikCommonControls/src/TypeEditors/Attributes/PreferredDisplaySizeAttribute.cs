/*
 * Attaches a preferred width and height to a type and reads it back: GetPreferredSize scans the
 * attributes TypeDescriptor reports for the type and returns the Size of the first match, or
 * Size.Empty when there is none.
 */
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Common.Controls.TypeEditors.Attributes
{
    public class PreferredDisplaySizeAttribute : System.Attribute
    {
        private Size m_size;
        public PreferredDisplaySizeAttribute(int width, int height)
        {
            m_size = new Size(width, height);
        }
        public Size Size
        { get { return m_size; } }

        public static Size GetPreferredSize(System.Type t)
        {
            foreach (System.Attribute attr in TypeDescriptor.GetAttributes(t))
            {
                PreferredDisplaySizeAttribute d = attr as PreferredDisplaySizeAttribute;
                if (d != null)
                {
                    return d.Size;
                }
            }
            return Size.Empty;
        }
    }
}
