/*
 * Attaches a fixed width and height to a type and reads them back through TypeDescriptor, so
 * callers can ask how large a value preview for that type should be drawn.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeEditors.Attributes
{
    public class PreferredDisplaySizeAttribute : Attribute
    {
        private Size m_size;

        public PreferredDisplaySizeAttribute(int width, int height)
        {
            this.m_size = new Size(width, height);
        }

        public Size Size
        {
            get
            {
                return this.m_size;
            }
        }

        public static Size GetPreferredSize(Type t)
        {
            foreach (Attribute attr in TypeDescriptor.GetAttributes(t))
            {
                PreferredDisplaySizeAttribute sizeAttr = attr as PreferredDisplaySizeAttribute;
                if (sizeAttr != null)
                {
                    return sizeAttr.Size;
                }
            }
            // A type without the attribute yields Size.Empty, so callers have to handle a zero
            // size.
            return Size.Empty;
        }
    }
}
