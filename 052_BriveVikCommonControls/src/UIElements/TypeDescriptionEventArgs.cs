using System;

namespace BriveVik.Common.UIElements
{
	/// <summary>
	/// Event data about an element of type T described by a type description (lists of
	/// components). Named by the type-description lists; they carry no data yet.
	/// </summary>
	public class TypeDescriptionEventArgs<T> : EventArgs
	{
	}
}
