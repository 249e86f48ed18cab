/*
 * An attribute that holds a resource name, plus static helpers that look up a XAML definition for
 * a type and image name and render it through IconHelper into an image of the given size and
 * background colour.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.Drawing
{
	public class XamlBitmapSourceAttribute : Attribute
	{
		public XamlBitmapSourceAttribute(Type t, string resourceName)
		{
			m_resourceName = resourceName;

		}

		string m_resourceName;

		public static IImage? GetImageFromResource(Type t, string imageName, Size s, Color backColor)
		{
			var xamlDef = GetXamlDefinitionFromResource(t, imageName);
			// With no XAML definition there is nothing to render, so null is returned and
			// IconHelper is never called.
			if (xamlDef == null) return null;

			return IconHelper.GeticonFromXamlDef(imageName, xamlDef, s, backColor);
		}

		public static string? GetXamlDefinitionFromResource(Type t, string imageName)
		{
			return null;
		}
	}
}
