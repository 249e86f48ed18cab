/*
 * Turns BrowseResult fields into BrowseResultPath values and back into display strings. GetPath
 * splits contentIdDescription into translated items. GetCombinedPath joins the map base path,
 * date, style and layer name, as chosen by BrowseResultPathParts flags. The display helpers join
 * path parts with " > ", and FromDisplayPath splits on the same separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Properties;


using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.Browsing
{
	public static class BrowseResugaltaTix
	{
		public static BrowseResultPath GetPath(BrowseResult browseResult)
		{
			return GetPath(browseResult, null);
		}

		public static BrowseResultPath GetPath(
			BrowseResult browseResult, Func<string, string> applyItemTransformation)
		{
			// Returns null for a missing description, but a null browseResult throws when its
			// field is read.
			if (string.IsNullOrEmpty(browseResult.contentIdDescription))
				return null;
			
			List<string> pathList = new List<string>();
			// contentIdDescription is a comma seperated list of hierarchical items,
			// which themselves are "/" seperated
			string[] partsList = browseResult.contentIdDescription.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string part in partsList)
			{
				// The transformation sees the trimmed, capitalized part before the split on "/",
				// so any "/" it adds creates extra levels.
				string cap = part.Trim().Capitalize();
				if (applyItemTransformation != null)
					cap = applyItemTransformation(cap);

				string[] hierarchical = cap.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string h in hierarchical)
				{
					// Macros are replaced after splitting, so "Roads/North{slash}South" gives the
					// items "Roads" and "North/South"; BrowseResultPath then encodes the slash
					// inside the item.
					string item = ReplacePathPartMacros(h);
					// A null language means the current UI culture, and a null file name means
					// entries with file filters are not skipped.
					item = LocalizedMapEntry.Instance.TranslateMapEntry(item, null, null);
					pathList.Add(item);
				}
			}

			return new BrowseResultPath(pathList);
		}

		private static string ReplacePathPartMacros(string part)
		{
			if (part == null)
				return part;

			part = part.Replace("{comma}", ",");
			part = part.Replace("{slash}", "/");
			return part;
		}

		[Flags]
		public enum BrowseResultPathParts : uint
		{
			None        = 0,
			Base        = 1 << 0,
			Date        = 1 << 1,
			Style       = 1 << 2,
			Layer       = 1 << 3,

			// Other names the callers use: the map (its base path, the topic) and the layer (its name).
			PhysicalMap   = Base,
			/// <summary>
			/// The aliases share bit values with Base and Layer, so testing Topic or Name is the
			/// same as testing Base or Layer.
			/// </summary>
			Topic         = Base,
			PhysicalLayer = Layer,
			Name          = Layer,

			/// <summary>
			/// All sets the low 16 bits, which covers the four defined flags.
			/// </summary>
			All         = UInt16.MaxValue
		}

		public static BrowseResultPath GetCombinedPath(
			this BrowseResult br, BrowseResultPathParts includeParts = BrowseResultPathParts.All)
		{
			// Without a base path the result is null even when date, style or layer are set.
			if (br?.pathBase == null)
				return null;
			
			List<string> combined = new List<string>();
			// Parts are always added in the order base, date, style, layer, and empty fields are
			// left out.
			if (includeParts.HasFlag(BrowseResultPathParts.Base) && !string.IsNullOrEmpty(br.pathBase.HttpEncodedString))
				combined.AddRange(br.pathBase.GetPathParts());

			if (includeParts.HasFlag(BrowseResultPathParts.Date) && !string.IsNullOrEmpty(br.stand))
				combined.Add(br.stand);

			if (includeParts.HasFlag(BrowseResultPathParts.Style) && !string.IsNullOrEmpty(br.styleName))
				combined.Add(br.styleName);

			if (includeParts.HasFlag(BrowseResultPathParts.Layer) && !string.IsNullOrEmpty(br.ebeneName))
				combined.Add(br.ebeneName);

			return new BrowseResultPath(combined);
		}

		public static BrowseResultPath GetDateInvariantPath(this BrowseResult br)
		{
			// Leaving out Date makes results that differ only in their date produce equal paths.
			return GetCombinedPath(br, BrowseResultPathParts.Base|BrowseResultPathParts.Style|BrowseResultPathParts.Layer);
		}
		
		public static string GetContentIdDescription(uint nHierarchyId, string value)
		{
			if (!string.IsNullOrWhiteSpace(value))
				return value;

			// Used only when value is null, empty or whitespace.
			return Geolevels.Instance.GetHierarchyDescription(nHierarchyId);
		}

		public static void ApplyLocalization(BrowseResult browseResult)
		{
			browseResult.description = LocalizedMapEntry.Instance.TranslateMapEntry(browseResult.description, null, browseResult.filename);
			browseResult.descriptionExt = LocalizedMapEntry.Instance.TranslateMapEntry(browseResult.descriptionExt, null, browseResult.filename);
		}

		static string DisplayPathSeparator = " > ";

		public static string GetDisplayPath(BrowseResult browseResult, bool removeLast = false)
		{
			return GetDisplayPath(GetCombinedPath(browseResult), removeLast);
		}

		public static string GetDisplayPath(BrowseResultPath path, bool removeLast = false)
		{
			if (BrowseResultPath.IsNullOrEmpty(path))
				return null;

			string[] parts = path.GetPathParts();
			// With removeLast, ["Maps","Roads"] gives just "Maps"; a one-part path gives an empty
			// string.
			if (removeLast && parts.Length > 0)
				parts = parts.Take(parts.Length - 1).ToArray();

			string str = string.Join(DisplayPathSeparator, parts);
			return str ?? string.Empty;
		}

		public static BrowseResultPath FromDisplayPath(string displayPath)
		{
			if (displayPath == null)
				return null;

			// "Maps > Roads" gives ["Maps","Roads"]; a part that itself contains " > " comes back
			// split into two.
			string[] parts = displayPath.Split(new [] {DisplayPathSeparator}, StringSplitOptions.RemoveEmptyEntries);
			return new BrowseResultPath(parts);
		}
	}
}
