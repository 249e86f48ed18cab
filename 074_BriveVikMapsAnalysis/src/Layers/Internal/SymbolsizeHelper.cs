using BriveVik.Classify;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Maps.Analysis.Layers.Internal
{
	/// <summary>
	///		Used in the different Symbolanalysis-based-layers
	/// </summary>
	public static class SymbolsizeHelper
	{
		/// <returns>
		///		Symbol ratio height/width, 1 if no symbol image is given
		/// </returns>
		/// <param name="klasfzgForm"></param>
		/// <param name="dodp"></param>
		public static float GetSymbolRatioQuick(Klassifizierung klasfzgForm, IDrawObjectDataProvider dodp) 
		{
			// Without any classes the ratio is 1.
			if (klasfzgForm == null || klasfzgForm.Klassen.Count < 1)
				return 1;

			// A single class with neither von nor bis set decides the ratio by its image alone,
			// without classifying the data.
			if (klasfzgForm.Klassen.Count == 1 && klasfzgForm.Klassen[0].von == null && klasfzgForm.Klassen[0].bis == null)
				return InternalGetSymbolRatio(klasfzgForm.Klassen[0]);

			// When all images share one ratio, the value does not need to be classified.
			float? f = SymbolsizeHelper.GetConstantImageRatio(klasfzgForm);
			
			if (f.HasValue)
				return f.Value;
			Werteklasse wk = klasfzgForm.Analyse(dodp.WertForm);
			float res = InternalGetSymbolRatio(wk);
			return res;
		}

		/// <summary>
		///		Returns the ratio height/width in pixels, 1 if nothing is given
		/// </summary>
		/// <param name="wk"></param>
		/// <returns></returns>
		private static float InternalGetSymbolRatio(Werteklasse wk)
		{
			if (wk == null)
				return 1;

			TransparentImage ti = (wk.Tag as TransparentImage);
			if (ti == null)
				return 1;

			// Height over width; for example, a 20x10 image gives 2.
			return (float)ti.Size.Height / (float)ti.Size.Width;
		}

		private static float? GetConstantImageRatio(Klassifizierung klasfzgForm)
		{
			// With more than five entries the comparison is skipped and null is returned, so the
			// caller classifies the value instead.
			if (klasfzgForm.Count > 5)
				return null;

			// Every class must match the ratio of the residual class's image.
			float res1 = InternalGetSymbolRatio(klasfzgForm.Restklasse);

			foreach (var item in klasfzgForm.Klassen)
			{
				float res2 = InternalGetSymbolRatio(item);
				if (res2 != res1)
					return null;
			}

			return res1;
		}
	}
}
