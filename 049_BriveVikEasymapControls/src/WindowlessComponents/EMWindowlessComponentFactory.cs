/*
 * A component factory that answers window service requests with the container control.
 * IWin32Window returns the control itself and IWindow returns a wrapped form of it; every other
 * type goes to the base factory.
 */
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents;
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    public class EMWindowlessComponentFactory : WindowlessComponentFactory
    {
        protected EasyMapContainerCtrl m_EasyMapContainerControl;
        public EMWindowlessComponentFactory(EasyMapContainerCtrl control) : base()
        {
            m_EasyMapContainerControl = control;
        }
        protected override object InternalGetService(Type serviceType)
        {
            if (serviceType == typeof(IWin32Window))
            {
                return m_EasyMapContainerControl;
            }
            else if (serviceType == typeof(IWindow))
            {
                // A null container control yields null here instead of a wrapper.
                return (m_EasyMapContainerControl as IWin32Window)?.ToIWindow();
            }
            return base.InternalGetService(serviceType);
        }
    }
}
