/*
 * Loads images and strings from embedded resources named in analysis definitions. GetImage takes a
 * semicolon-separated list of resource names, each optionally followed by ", assembly". It reads
 * each entry as XAML or as a raw image, picks the candidate that fits the requested size best and
 * scales it. GetString resolves "RES:" keys through a ResourceManager.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Utilities;

namespace BriveVik.Easymap.App.Analysen
{
	public static class ResourceValueHelper
	{
		///<summary>
		///Holt das Bild mit den angegebenen Dimensionen aus der angegebenen Resource.
		///</summary>
		///<param name="resName">Der Resourcenpfad.</param>
		///<param name="args">Die Parameter.</param>
		///<param name="fact">Die Zeichenfabrik.</param>
		///<returns></returns>
		public static IImage GetImage(string resName, IconProviderArgs args, IDrawingFactory fact)
		{
			Assembly assy = Assembly.GetExecutingAssembly();

			// For example, "a.png; b.xaml, Other" gives two entries, and the second is loaded from
			// assembly Other.
			string[] ress = resName.Split(';');

			List<IImage> l = new List<IImage>();

			foreach (var resn in ress)
			{
				var rrn = resn.Trim();
				// Reset for each entry so an assembly named by an earlier entry does not carry
				// over.
				assy = Assembly.GetExecutingAssembly();
				if (rrn.Contains(","))
				{
					string[] sa = rrn.Split(',');
					rrn = sa[0].Trim();
					string assyName = sa[1].Trim();
					assy = null;
					// Takes the last already-loaded match by name and loads the assembly only when
					// none is found.
					foreach (var s in AppDomain.CurrentDomain.GetAssemblies())
					{
						if (s.GetName().Name.Equals(assyName, StringComparison.InvariantCultureIgnoreCase))
						{
							assy = s;
						}
					}
					if (assy == null)
						assy = Assembly.Load(assyName);
				}
				// A missing assembly or resource makes the whole call return null, even when
				// earlier entries were already read.
				if (assy == null)
					return null;

				Stream s1 = assy.GetManifestResourceStream(rrn);
				if (s1 == null)
					return null;
				if (rrn.EndsWith(".xaml"))
				{
					string st;
					using (StreamReader sr = new StreamReader(s1, System.Text.Encoding.UTF8))
						st = sr.ReadToEnd();
					// XAML resources are rendered directly at the requested size and background
					// colour.
					var wpfBmp = XamlImage.GetBitmap(st, args.Size, args.BackColor, false);
					if (wpfBmp != null)
						l.Add(wpfBmp);
				}
				else
				{
					var img2 = fact.CreateImage(s1);
					if (img2 != null)
						l.Add(img2);
				}
			}
			var img = BriveVik.Common.Graphics.BitmapHelper.BitmapHelper.GetMostFittingImage(args.Size, l.ToArray());
			// With an empty size, such as the two-argument overload passes, the chosen image is
			// returned unscaled.
			if (args.Size.IsEmpty)
				return img;
			else
				return img?.GetLargerIcon(args.Size, LargerIconFlags.ConsiderHeight | LargerIconFlags.ConsiderWidth | LargerIconFlags.InterpolationMaximum, args.DrawingFactory);
		}

		///<summary>
		///Holt ein Bild aus der angegebene Resource.
		///</summary>
		///<param name="resName">Der Resourcenpfad.</param>
		///<param name="fact">Die Zeichenfabrik.</param>
		///<returns></returns>
		public static IImage GetImage(string resName, IDrawingFactory fact)
		{
			return GetImage(resName, new IconProviderArgs(Size.Empty, Color.White, fact), fact);
		}

		public static string GetString(string nodeVal)
		{
			// Values without the "RES:" prefix pass through unchanged.
			if (!nodeVal.StartsWith("RES:"))
				return nodeVal;

			nodeVal = nodeVal.Substring(4);
			nodeVal = nodeVal.Trim();

			if (nodeVal.Contains(','))
			{
				throw new NotImplementedException("Für Resourcen aus anderen Assemblies noch nicht implementiert.");
			}

			string classname, resname;
			// Splits at the last dot: "Ns.Res.Key" gives class "Ns.Res" and key "Key", and a value
			// with no dot uses the analysis definitions' resource class.
			int idx = nodeVal.LastIndexOf('.');
			if (idx >= 0)
			{
				classname = nodeVal.Substring(0, idx);
				resname = nodeVal.Substring(idx + 1);
			}
			else
			{
				resname = nodeVal;
				classname = typeof(XmlDefs.Analysis_Defs_Resources).Namespace + "." + typeof(XmlDefs.Analysis_Defs_Resources).Name;
			}

			ResourceManager rm = new ResourceManager(classname, Assembly.GetExecutingAssembly());
			if (rm == null)
				return null;
			// Returns null when the key is not present in the resource set.
			return rm.GetString(resname);
		}
	}
}
