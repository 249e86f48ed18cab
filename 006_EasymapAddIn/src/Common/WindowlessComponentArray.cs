/*
 * Holds a fixed array of COM component interfaces and exposes it by index, by Count and by
 * enumeration as WindowlessComponent.
 */
using IWindowlessComponent = Easymap.AddIn.COM.IWindowlessComponent;
using System.Runtime.InteropServices;
using BriveVik.WindowlessComponents;
using Easymap.AddIn.COM;
using System.Collections.Generic;
using System.Linq;


namespace Easymap.AddIn.Common
{
	/// <summary>
	/// Summary description for WindowlessComponentArray.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IWindowlessComponentArray))]
	public class WindowlessComponentArray:FreeBaseObject, IWindowlessComponentArray, IEnumerable<WindowlessComponent>
    {
		internal WindowlessComponentArray(IWindowlessComponent[] values)
		{
			// A null input becomes an empty array, so Count returns 0 and enumeration yields
			// nothing.
			if (values == null)
				values = new IWindowlessComponent[0];

			// Only the reference is kept, so later writes to the caller's array show up here.
			_Values = values;
		}

		#region IWindowlessComponentArray Members
		IWindowlessComponent[] _Values;

		/// <summary>
		/// Throws IndexOutOfRangeException for a bad index and InvalidCastException if the element
		/// is not a WindowlessComponent.
		/// </summary>
		public WindowlessComponent this[int index] { get { return (WindowlessComponent)_Values[index]; } }

		public int Count	{get{ return _Values.Length; }}
		#endregion

		#region IEnumerable Members

		public IEnumerator<WindowlessComponent> GetEnumerator()
		{
			// Cast converts each element as it is reached, so a wrong element type fails only when
			// enumeration gets to it.
			return _Values.Cast<WindowlessComponent>().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
