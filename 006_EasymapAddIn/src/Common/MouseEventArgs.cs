using System.Runtime.InteropServices;
using BriveVik.WindowlessComponents;
using Easymap.AddIn.COM;
using BriveVik.Drawing.Winforms;

namespace Easymap.AddIn.Common
{
	/// <summary>
	/// Mouse event arguments; 
	/// this class is passed as parameter to <see cref="IWindowlessComponent">IWindowlessComponent</see> mouse events
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IMouseEventArgs))]
	public class MouseEventArgs:WindowlessComponentEventArgs, IMouseEventArgs
	{
		#region Constructors...
		/// <summary>
		/// The base stores these arguments as the general event type, and Button and Point cast
		/// them back to MouseEventArgsF.
		/// </summary>
		internal MouseEventArgs(MouseEventArgsF args)
			:base(args)
		{
		}
		#endregion

		#region Valdation...
		#endregion

		#region IMouseEventArgs Members

		/// <summary>
		/// Gets the button the mouse currently uses 
		/// </summary>
		public MouseButtons Button
		{get{return (MouseButtons)((MouseEventArgsF)m_EventArgs).Button;}}


		/// <summary>
		/// Gets or sets the location of the mouse.
		/// </summary>
		public Graphics.PointF Point
		{
			// Point converts in both directions, so a new value set by the caller moves the point
			// the wrapped arguments report.
			get{return (Graphics.PointF)((MouseEventArgsF)m_EventArgs).Point.ToGDI();}
			set{((MouseEventArgsF)m_EventArgs).Point=((System.Drawing.PointF)value).FromGDI();}
		}
		#endregion

	}
}
