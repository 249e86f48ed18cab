using System;
using BriveVik.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Common.Controls.TypeEditors.Attributes
{
	/// <summary>
	/// Attribute to mark a control, that the landing control's
	/// border can be temporarily canceled (used by EditListLine and the like).
	/// </summary>
	public class NoBorderPaintRequiredAttribute : Attribute
	{
		/// <summary>
		/// Checks the specified TypeEditor for attributes and
		/// returns true if no NoBorderFocusRequiredAttribute
		/// was finded.
		/// </summary>
		public static bool IsBorderPaintRequired(LTTypeEditor typeEditor)
		{
			// A null editor means the border is painted.
			if (typeEditor == null)
				return true;

			// Any NoBorderPaintRequiredAttribute in the type description suppresses the border.
			// Both overloads give the same answer.
			AttributeCollection attributes = TypeDescriptor.GetAttributes(typeEditor);
			foreach (Attribute attribute in attributes)
			{

				if (attribute is NoBorderPaintRequiredAttribute)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Checks the specified Type for attributes and
		/// returns true if no NoBorderFocusRequiredAttribute
		/// was finded.
		/// </summary>
		public static bool IsBorderPaintRequired(Type tTypeEditor)
		{
			// A null type means the border is painted, the same as for a null editor.
			if (tTypeEditor == null)
				return true;

			AttributeCollection attributes = TypeDescriptor.GetAttributes(tTypeEditor);
			foreach (Attribute attribute in attributes)
			{

				if (attribute is NoBorderPaintRequiredAttribute)
					return false;
			}
			return true;
		}
	}
}
