namespace BriveVik.Drawing.Imaging
{
	public static class ColorMatrixExtensions
	{
		/// <summary>
		/// Converts <paramref name="f"/> to an <see cref="int"/> in range [0,255]
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		private static int MakeValid(float f)
		{
			// The cast truncates toward zero, so 254.9 becomes 254; the result is then clamped to
			// 0..255.
			int n = (int)f;
			if (n < 0)
			{
				return 0;
			}
			if (n > 255)
			{
				return 255;
			}
			return n;
		}

		/// <summary>
		/// Calculate new color according to
		/// <see href="https://en.wikipedia.org/wiki/Color_transform#Color_modification_filters"/>
		/// </summary>
		public static Color Multiply(this ColorMatrix colorMatrix, Color color)
		{
			// Components are normalised to 0..1 in R, G, B, A order, with a trailing 1 so the
			// fifth column of the matrix acts as an offset.
			float[] vector4 =
				{
					color.R / (float)255,
					color.G / (float)255,
					color.B / (float)255,
					color.A / 255f,
					1
				};
			float[] newColorsFloat = new float[5];
			for (int i = 0; i < 5; ++i)
			{
				newColorsFloat[i] = 0.0f;
				for (int j = 0; j < 5; ++j)
				{
					newColorsFloat[i] += colorMatrix[i, j] * vector4[j];
				}
			}

			// Rows 0..3 give R, G, B and A; Color.FromArgb takes alpha first, so the order here is
			// reordered.
			return Color.FromArgb(
				MakeValid(newColorsFloat[3] * 255.0f),
				MakeValid(newColorsFloat[0] * 255.0f),
				MakeValid(newColorsFloat[1] * 255.0f),
				MakeValid(newColorsFloat[2] * 255.0f));
		} /* Multiply() */
	} /* class ColorMatrixExtensions */
}
