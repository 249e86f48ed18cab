/*
 * Contract for a tile image store keyed by ids built from zoom level, column and row, scoped to
 * one URL template.
 */
using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Caching
{
	using BriveVik.Drawing;

	public interface IImageCache
	{
		string GetImageUniqueId(int zoomlevel, int col, int row);

		void AddImage(String key, string id, Byte[] imgBytes);

		IImage GetImage(string id, IDrawingFactory fact);

		void SetUrlTemplate(string template);

		void Clear();

		int MaxCacheSize { get; set; }
	}
}
