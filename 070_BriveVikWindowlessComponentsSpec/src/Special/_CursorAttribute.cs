/*
 * Attribute that carries a Cursor created from a resource when the attribute instance is built,
 * tagged with a CursorType; the two-argument constructor tags it as CursorType.Pick.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Special
{
    public class CursorAttribute : Attribute
    {
        private CursorType m_CursorType;
        private Cursor m_Cursor;
        public CursorAttribute(CursorType type, Type ResourceType, string ResourceString)
        {
            m_CursorType = type;
            m_Cursor = new Cursor(ResourceType, ResourceString);
        }

        public CursorAttribute(Type ResourceType, string ResourceString)
            : this(CursorType.Pick, ResourceType, ResourceString)
        {
        }

        public Cursor Cursor { get { return m_Cursor; } }
        public CursorType CursorType { get { return m_CursorType; } }
    }
}
