/*
 * Marks a type with the ISizeSelectionHandler type to use for it, and GetHandler creates a new
 * instance of that stored type on every call through its parameterless constructor.
 */
using System;
using System.Windows.Forms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Selektion;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.WindowlessComponents.Special.Properties;
using BriveVik.WindowlessComponents.Special.Mouse.Selektion;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Services;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Drawing.Winforms;

namespace BriveVik.WindowlessComponents.Special.Mouse.SelectionMode
{
    public class SelectionMouseModeHandlerAttribute : Attribute
    {
        private Type m_HandlerType;
        public SelectionMouseModeHandlerAttribute(Type handlerType)
        {
            m_HandlerType = handlerType;
        }
        public Type HandlerType { get { return m_HandlerType; } }

        public ISizeSelectionHandler GetHandler()
        {
            // The cast throws when the stored type does not implement ISizeSelectionHandler, and
            // Activator throws when the type has no public parameterless constructor.
            return (ISizeSelectionHandler)Activator.CreateInstance(m_HandlerType);
        }
    }
}
