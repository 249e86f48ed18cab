/*
 * Passes a host unhandled-exception event to add-ins over COM. Add-ins can set Handled on the
 * wrapped event and read the exception, its message and its type name.
 */
using System;

namespace Easymap.AddIn
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(COM.IUnhandledExceptionArgs))]
	public class UnhandledExceptionArgs : EventArgs, COM.IUnhandledExceptionArgs
	{
		internal UnhandledExceptionArgs(BriveVik.Common.Logging.UnhandledExceptionArgs args)
		{
			_Args = args;
		}

		BriveVik.Common.Logging.UnhandledExceptionArgs _Args;

		public bool Handled
		{
			get { return _Args.Handled; }
			set { _Args.Handled = value; }
		}

		public Exception Exception { get { return _Args.Exception; } }

		public string Message { get { return _Args.Exception.Message; } }
		/// <summary>
		/// Name gives the short type name without the namespace, for example
		/// InvalidOperationException.
		/// </summary>
		public string TypeName { get { return _Args.Exception.GetType().Name; } }
	}
}
