/*
 * Wraps a component event argument object for COM, forwarding the Catched, Handled and
 * ProcessChilds flags to it. Reads and writes go straight to the wrapped instance, so handlers and
 * the component that raised the event see the same values.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.WindowlessComponents;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
	/// <summary>
	/// Summary description for WindowlessComponentEventArgs.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IWindowlessComponentEventArgs))]
	public class WindowlessComponentEventArgs:EventArgs, IWindowlessComponentEventArgs
	{
		#region Constructors...
		/// <summary>
		/// Subclasses such as MouseEventArgs cast this field to their own argument type to reach
		/// extra members.
		/// </summary>
		internal BriveVik.WindowlessComponents.WindowlessComponentEventArgs m_EventArgs;

		internal WindowlessComponentEventArgs(BriveVik.WindowlessComponents.WindowlessComponentEventArgs args)
		{
			m_EventArgs=args;
		}


		#endregion

		#region Valdation...
		#endregion

		#region IWindowlessComponenentEventArgs Members
		/// <summary>
		/// The properties are virtual, so a subclass can change how a flag is forwarded.
		/// </summary>
		public virtual bool Catched
		{
			get{return m_EventArgs.Catched;}
			set{m_EventArgs.Catched=value;}
		}
        public virtual bool Handled
		{
			get{return m_EventArgs.Handled;}
			set{m_EventArgs.Handled=value;}
		}
        public virtual bool ProcessChilds
		{
			get{return m_EventArgs.ProcessChilds;}
			set{m_EventArgs.ProcessChilds=value;}
		}
		#endregion
	}
}
