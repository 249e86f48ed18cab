using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Geometry;
using lwc= BriveVik.WindowlessComponents;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.WindowlessComponents.Editor
{
	[AttributeUsageAttribute( AttributeTargets.Class )]
	public class WindowlessComponentEditorAttribute : Attribute {

		private Type m_EditorType;

		public WindowlessComponentEditorAttribute( Type editorType ) {
			m_EditorType= editorType;
		}

		/// <summary>
		/// Gets the edit of a class that is used to edit an instance of the class
		/// the edit attribute is associated with
		/// </summary>
		public Type EditorType {
			get {
				return m_EditorType;
			}
		}

		/// <summary>
		/// Returns an edit for the passed component.
		/// If the Editor type can't be found, returns null
		/// </summary>
		/// <param name="wc">component to edit</param>
		/// <returns>An edit instance</returns>
		public IWindowlessComponentEditingControl GetEditor( WindowlessComponent wc ) {
			// A null EditorType gives null.
			if ( EditorType == null )
				return null;
			// wc is not passed. Each call creates a new instance through the public parameterless
			// constructor, so the caller must bind it to wc. A type that does not implement
			// IWindowlessComponentEditingControl throws InvalidCastException.
			var res= (IWindowlessComponentEditingControl)Activator.CreateInstance( m_EditorType );
			return res; ;
		}
	}
}
