using System;
using System.Windows.Forms;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Execution context of a command started from a WinForms window: the window is the calling
	/// window, services come from the window (a control's site) and the global application.
	/// </summary>
	public class WinformsExecutionContext : IExecutionContext
	{
		private readonly IWin32Window m_window;
		private readonly IServiceProvider m_serviceProvider;

		public WinformsExecutionContext(IWin32Window window)
			: this(window, null)
		{
		}

		public WinformsExecutionContext(IWin32Window window, IServiceProvider serviceProvider)
		{
			m_window = window;
			m_serviceProvider = serviceProvider;
		}

		public IWindow GetCallingWindow()
		{
			return m_window.ToIWindow();
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IWindow))
			{
				return GetCallingWindow();
			}
			if (serviceType == typeof(IWin32Window))
			{
				return m_window;
			}
			object o = m_serviceProvider?.GetService(serviceType);
			if (o != null)
			{
				return o;
			}
			for (Control c = m_window as Control; c != null; c = c.Parent)
			{
				if (serviceType.IsInstanceOfType(c))
				{
					return c;
				}
				IServiceProvider sp = c as IServiceProvider;
				o = sp?.GetService(serviceType);
				if (o != null)
				{
					return o;
				}
				o = c.Site?.GetService(serviceType);
				if (o != null)
				{
					return o;
				}
			}
			return null;
		}
	}
}
