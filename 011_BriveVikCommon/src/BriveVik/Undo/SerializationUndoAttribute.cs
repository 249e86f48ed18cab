/*
 * Empty marker for classes; SerializationUndoManager looks for it to snapshot undo state.
 */
using System;

namespace BriveVik.Undo
{
   [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class SerializationUndoAttribute : System.Attribute
	{
	}
}
