/*
 * Provides a minimal type descriptor context that editors can use when no property grid supplies
 * one. Its properties are plain settable values, and the Control constructor fills them from the
 * parent. GetService answers requests for the display style itself and forwards every other
 * request to ServiceProvider.
 */
using BriveVik.Common.Graphics.TypeEditors.Attributes;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Helper
{
    /// <summary>
    /// Implementation of <see cref="ITypeDescriptorContext"/> for places where you don't have a complete context.
    /// Use this instead of null (which indicates no context).
    /// </summary>
    public class SimpleTypeDescriptorContext : ITypeDescriptorContext
    {
        public SimpleTypeDescriptorContext()
        {
        }
        
        public SimpleTypeDescriptorContext(Control parent)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            TypeDescriptorContextDisplayStyle = new ControlTypeDescriptorContextDisplayStyle(parent);
            ServiceProvider = parent as IServiceProvider;
            // The as casts leave ServiceProvider or Container null when parent does not implement
            // those interfaces, so GetService then returns null for forwarded requests.
            Container = parent as IContainer;
        }

        public bool OnComponentChanging()
        {
            // Always allows the change, because this context has no listener that could refuse it.
            return true;
        }

        public void OnComponentChanged() {}
        public IContainer Container { get; set; }
        public object Instance { get; set; }
        public PropertyDescriptor PropertyDescriptor { get; set; }
        public ITypeDescriptorContextDisplayStyle TypeDescriptorContextDisplayStyle { get; set; }
        public IServiceProvider ServiceProvider { get; set; }

        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITypeDescriptorContextDisplayStyle))
            {
                return TypeDescriptorContextDisplayStyle;
            }

            return ServiceProvider != null ? ServiceProvider.GetService(serviceType) : null;
        }
    }
}
