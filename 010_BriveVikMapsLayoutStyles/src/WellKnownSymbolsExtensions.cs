/*
 * Links well-known symbol kinds to hardcoded graphic outputs, to names, to embedded metafile
 * images and to symbol files on disk. The embedded images are loaded into GlobalImageCache once,
 * on the first request for a cache entry name, under names built the same way as that name. Search
 * patterns per symbol and border state serve both the file search in a symbol directory and the
 * reverse lookup from a file name.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Resources;

using System.Runtime.CompilerServices;
using System.Xml.Serialization;

using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.ComponentModel;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Layout.Styles;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Layout.Styles
{
	public static class WellKnownSymbolsExtensions
	{
		public static WellKnownSymbols ToWellKnownSymbol(this IHardcodedGraphicsOutput hgo, WellKnownSymbols defaultResult = WellKnownSymbols.None)
		{
			// Only Circle, Square and Triangle are derived here; any other output, null included,
			// gets defaultResult.
			if (hgo is BorderlessCircularGraphicOutputs
				|| hgo is BorderedCircularGraphicOutputs
				|| hgo is ColoredBorderCircularGraphicOutputs
				)
			{
				return WellKnownSymbols.Circle;
			}

			if (hgo is BorderlessQuadraticGraphicOutputs
				|| hgo is BorderedQuadraticGraphicOutputs
				)
			{
				return WellKnownSymbols.Square;
			}

			if (hgo is BorderlessTriangleUpGraphicOutputs
				|| hgo is BorderedTriangleUpGraphicOutputs
				)
			{
				return WellKnownSymbols.Triangle;
			}

			return defaultResult;
		}

		public static bool HasVisibleBorder(this IHardcodedGraphicsOutput hgo)
		{
			// Only the three borderless output types count as borderless; any other object, null
			// included, returns true.
			if (hgo is BorderlessCircularGraphicOutputs
				|| hgo is BorderlessQuadraticGraphicOutputs
				|| hgo is BorderlessTriangleUpGraphicOutputs
				)
			{
				return false;
			}
			return true;
		}

		public static WellKnownSymbols FromString(string s)
		{
			// Case-insensitive match on the enum names, so "circle" gives Circle; null or an
			// unknown name gives None.
			foreach (WellKnownSymbols ws in Enum.GetValues(typeof(WellKnownSymbols)))
			{
				if (string.Equals(s, ws.ToString(), StringComparison.InvariantCultureIgnoreCase))
				{
					return ws;
				}
			}

			return WellKnownSymbols.None;
		}

		public static string ToString(WellKnownSymbols ws)
		{
			return ws.ToString().ToLowerInvariant();
		}

		/// <summary>
		/// Guards the one-time image load. It is set before loading, so an exception while loading
		/// is not followed by a retry on later calls.
		/// </summary>
		static bool s_initialized = false;

		static void InitTransparentImages()
		{
			if (s_initialized)
			{
				return;
			}
			s_initialized = true;

			foreach ((string name, byte[] data) in ImageResources)
			{
				// The bytes of each resource are wrapped in a stream, read as a metafile and
				// stored in the cache under their entry name.
				IMetafile icon = Factories.Instance.CreateMetafile(new MemoryStream(data));

				GlobalImageCache.PutImage(name, icon);
			}
		}

		/// <summary>
		/// Names follow "WellKnownSymbols." plus the enum name, with a trailing B for the bordered
		/// variant, matching ToImageCacheEntryName.
		/// </summary>
		public static readonly (string name, byte[] data)[] ImageResources = new[]
		{
			("WellKnownSymbols.Circle",     WellKnownSymbols_Resources.Circle), //ohne Rand
			("WellKnownSymbols.CircleB",    WellKnownSymbols_Resources.CircleB),
			("WellKnownSymbols.Square",     WellKnownSymbols_Resources.Square), //ohne Rand
			("WellKnownSymbols.SquareB",    WellKnownSymbols_Resources.SquareB),
			("WellKnownSymbols.Triangle",   WellKnownSymbols_Resources.Triangle), //ohne Rand
			("WellKnownSymbols.TriangleB",  WellKnownSymbols_Resources.TriangleB), 
			("WellKnownSymbols.Star",       WellKnownSymbols_Resources.Star), //ohne Rand
			("WellKnownSymbols.StarB",      WellKnownSymbols_Resources.StarB),
		};

		public static string ToImageCacheEntryName(this WellKnownSymbols wks, bool hasBorder)
		{
			// Loading first makes sure the returned name can be found in the cache, where only the
			// eight names in ImageResources have entries; for example, Square with border gives
			// "WellKnownSymbols.SquareB".
			InitTransparentImages();

			string withBorder = hasBorder ? "B" : string.Empty;
			string entryName = "WellKnownSymbols."+wks.ToString()+withBorder;
			return entryName;
		}

		static string GetSearchPattern(WellKnownSymbols wks, bool hasBorder)
		{
			// Each pattern lists two alternative file names separated by a comma; other symbols
			// give null.
			switch (wks)
			{
				case WellKnownSymbols.Square:
					return hasBorder ? "SquareB.emf,QuadratR.emf" : "Square.emf,Quadrat.emf";
				case WellKnownSymbols.Circle:
					return hasBorder ? "CircleB.emf,KreisR.emf" : "Circle.emf,Kreis.emf";
				case WellKnownSymbols.Triangle:
					return hasBorder ? "TriangleB.emf,DreieckR.emf" : "Triangle.emf,Dreieck.emf";
				case WellKnownSymbols.Star:
					return hasBorder ? "StarB.emf,SternR.emf" : "Star.emf,Stern.emf";
				default:
					return null;
			}
		}

		public static string TryGetEquivalentImage(this WellKnownSymbols wks, string path = null)
		{
			if (path == null)
			{
				path = GarlaRio.CommonPaths.SymbolPath;
			}
			// A null path takes the common symbol path, and an empty or missing directory gives
			// null.
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return null;
			}
			var pattern = GetSearchPattern(wks, true);
			if (pattern == null)
			{
				return null;
			}
			// Searches recursively, trying the names in pattern order and returning the first
			// match or null; only the bordered pattern is used.
			return pattern.Split(',').SelectMany(_p => Directory.EnumerateFiles(path, _p, SearchOption.AllDirectories)).FirstOrDefault();
		}

		public static WellKnownSymbols TryGetEquivalentWellKnownSymbol(string imagePath)
		{
			foreach (WellKnownSymbols wks in Enum.GetValues(typeof(WellKnownSymbols)))
			{
				// Both border states are tried for each symbol, and enum order decides which
				// symbol wins. A match needs the bare file name, so for example "kreisr.emf" gives
				// Circle.
				foreach (bool hasBorder in new [] { false, true })
				{
					var pattern = GetSearchPattern(wks, hasBorder);
					if (pattern != null)
					{	
						foreach (string p in pattern.Split(','))
						{
							if (string.Equals(p.Trim(), imagePath, StringComparison.OrdinalIgnoreCase))
							{
								return wks;
							}
						}//foreach
					}//if
				}//foreach
			}//foreach

			return WellKnownSymbols.None;
		}
	}
}
