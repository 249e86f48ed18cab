/*
 * Caches one placeholder bitmap per size. It is created through the given drawing factory on the
 * first request and returned as-is afterwards; the shared Instance supplies tool strip
 * placeholders.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.CommandSupport.CommandUpdater
	{
	public class PlaceholderBitmapCache
		{
		Dictionary<Size, IBitmap> m_createdBitmaps;

		public static PlaceholderBitmapCache Instance
			{
			get;
			private set;
			} = new PlaceholderBitmapCache();

		public PlaceholderBitmapCache()
			{
			m_createdBitmaps = new Dictionary<Size, IBitmap>();
			}

		public IBitmap GetBitmap(Size s, IDrawingFactory fact)
			{
			IBitmap bmp;
			if (m_createdBitmaps.TryGetValue(s, out bmp))
				{
				return bmp;
				}
			// The factory is used only on a cache miss; a hit returns the earlier bitmap even if a
			// different factory is passed.
			bmp = fact.CreateBitmap(s.Width, s.Height);
			m_createdBitmaps[s] = bmp;
			FillBitmapContent(bmp,fact);
			return bmp;
			}

		static void FillBitmapContent(IBitmap bmp, IDrawingFactory fact)
			{
			// Only with debug features on is the bitmap painted, red with a yellow glyph;
			// otherwise it keeps the factory's initial content.
			if (GlobalConfig.DebugFeatures)
				{
				// draw some error content as marking
				using (var graph = fact.CreateGraphics(bmp))
					{
					var bnds = new Rectangle(0, 0, bmp.Width, bmp.Height);
					graph.FillRectangle(Brushes.Red, bnds);
					// The font height is 7/8 of the bitmap height in integer arithmetic, e.g. 16 *
					// 7 / 8 = 14.
					using (var f = new Font("Wingdings", bmp.Height * 7/8, FontStyle.Bold))
						{
						using (var sf = new StringFormat())
							{
							sf.Alignment = StringAlignment.Center;
							sf.LineAlignment = StringAlignment.Center;
							graph.DrawString("L", f, Brushes.Yellow, bnds, sf);
							}
						}
					}
				}
			}

		/// <summary>
		/// After clearing, the next request for each size creates a fresh bitmap.
		/// </summary>
		public void Clear()
			{
			m_createdBitmaps.Clear();
			}
		}
	}
