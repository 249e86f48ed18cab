using System;
using System.Drawing;
using System.Reflection;
using BriveVik.Common.Controls.Design;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Toolstrips.XamlImageItems
{
	/// <summary>
	/// Keeps the XamlImageDefinition resource string when the designer serializes a
	/// XamlToolStripButton, and renders XAML image definitions for the Xaml* controls.
	/// </summary>
	class XamlToolStripButtonCodeDomSerializer : ResourceStringPreservingCodeDomSerializer
	{
		/// <summary>
		/// Set once rendering XAML failed because no XAML renderer is available; later calls then
		/// go straight to the placeholder.
		/// </summary>
		private static bool s_rendererMissing;

		protected override string GetPreservedResourceName()
		{
			return "XamlImageDefinition";
		}

		protected override Type GetSerializedType()
		{
			return typeof(XamlToolStripButton);
		}

		protected override void AfterSetObjectValue(object obj, string resourceType, string resourceProperty)
		{
			base.AfterSetObjectValue(obj, resourceType, resourceProperty);

			var item = obj as XamlToolStripButton;
			if (item == null) return;

			var image = GetImageFromResource(resourceType, resourceProperty, item.Size);
			if (image != null)
				item.Image = image;
		}

		/// <summary>
		/// Reads the XAML definition from the static string property resourceType.resourceProperty
		/// and renders it at the given size. Null when the resource cannot be found.
		/// </summary>
		internal static Image GetImageFromResource(string resourceType, string resourceProperty, Size size)
		{
			if (string.IsNullOrEmpty(resourceType) || string.IsNullOrEmpty(resourceProperty))
				return null;

			string typeName = resourceType.StartsWith("global::") ? resourceType.Substring(8) : resourceType;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(typeName, false);
				if (t == null)
					continue;
				PropertyInfo pi = t.GetProperty(resourceProperty, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				string def = pi != null ? pi.GetValue(null, null) as string : null;
				return LoadImageFromResourceDef(def, size);
			}
			return null;
		}

		/// <summary>
		/// Renders a XAML image definition at the given size. When the definition cannot be
		/// rendered here, a blank (transparent) placeholder of that size is returned. Null only
		/// for an empty definition.
		/// </summary>
		internal static Image LoadImageFromResourceDef(string xamlImageDefinition, Size size)
		{
			return LoadImageFromResourceDef(xamlImageDefinition, size, Color.Empty);
		}

		internal static Image LoadImageFromResourceDef(string xamlImageDefinition, Size size, Color backColor)
		{
			if (string.IsNullOrEmpty(xamlImageDefinition))
				return null;
			if (size.Width <= 0 || size.Height <= 0)
				size = new Size(16, 16);

			if (!s_rendererMissing)
			{
				try
				{
					string key = XamlImageCache.GetXamlImageKey(xamlImageDefinition);
					var bmp = XamlImageCache.Instance.GetBitmap(key, xamlImageDefinition, size.FromGDI(), backColor.FromGDI());
					if (bmp != null)
						return bmp.ToGDI();
				}
				catch (InvalidOperationException)
				{
					s_rendererMissing = true;
				}
				catch (Exception)
				{
				}
			}
			return CreatePlaceholder(size);
		}

		internal static Image CreatePlaceholder(Size size)
		{
			Bitmap b = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
				g.Clear(Color.Transparent);
			return b;
		}
	}
}
