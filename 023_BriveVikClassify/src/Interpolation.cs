namespace BriveVik.Classify
{
	public static class Interpolation
	{
		public static int Interpolate2(float f, int a, int b)
		{
			// Linear blend from a at f=0 to b at f=1, truncated toward zero; for example f=0.5,
			// a=10, b=15 gives 12.
			var i = (int)(f * (b - a)) + a;
			return i;
		}
		public static double Interpolate2(float f, double a, double b)
		{
			var i = f * (b - a) + a;
			return i;
		}

		public static float Anteil(int nEntities, int nEntityNr)
		{
			//Wenn nur eine Werteklasse konfiguriert ist, die Mitte der Werteskala liefern.
			if (nEntities <= 1)
				return 0.5F;
			// Position of a class on a 0..1 scale; with 5 classes, class 2 gives 2/4 = 0.5.
			var f = (float)nEntityNr / (float)(nEntities-1);
			return f;
		}
	}
}
