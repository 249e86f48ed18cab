using System;
using BriveVik.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Common.Controls.TypeEditors.Attributes
{
	/// <summary>
	/// Attribute to mark a control, that the landing control's
	/// label and border must be temporarily reduced in width to
	/// make place for an additional value text (used by DimensionEditors
	/// and the like).
	/// </summary>
	public class AdditionalTextOutputRequiredAttribute : Attribute
	{
		/// <summary>
		/// Checks the specified TypeEditor for attributes and
		/// returns true if an AdditionalTextOutputRequiredAttribute
		/// was finded.
		/// </summary>
		public static bool IsAdditionalTextOutputRequired(LTTypeEditor typeEditor)
		{
			// A null editor is treated as needing room for the extra value text.
			if (typeEditor == null)
				return true;

			// TypeDescriptor returns the attributes of the editor's class, including any added
			// through type description providers.
			AttributeCollection attributes = TypeDescriptor.GetAttributes(typeEditor);
			foreach (Attribute attribute in attributes)
			{
				if (attribute is AdditionalTextOutputRequiredAttribute)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks the specified Type for attributes and
		/// returns true if an AdditionalTextOutputRequiredAttribute
		/// was finded.
		/// </summary>
		public static bool IsAdditionalTextOutputRequired(Type tTypeEditor)
		{
			// A null type is treated as needing room for the extra value text, the same as a null
			// editor.
			if (tTypeEditor == null)
				return true;

			AttributeCollection attributes = TypeDescriptor.GetAttributes(tTypeEditor);
			foreach (Attribute attribute in attributes)
			{

				if (attribute is AdditionalTextOutputRequiredAttribute)
					return true;
			}
			return false;
		}
	}
}
