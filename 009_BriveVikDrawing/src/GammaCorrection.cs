/*
 * Applies gamma as a power curve, undoes it, and recovers gamma from one sample.
 */
using System;

namespace BriveVik.Drawing
{
	public static class GammaCorrection
	{
		public static float Calc(float value, float fGamma)
		{
			return (float)Math.Pow(value, fGamma);
		}

		public static float CalcInv(float value, float fGamma)
		{
			return (float)Math.Pow(value, 1 / fGamma);
		}

		public static float CalcGamma(float inputValue, float outputValue)
		{
			// Solves input^gamma = output: input 0.5 and output 0.25 give gamma 2.
			return (float)Math.Log(outputValue, inputValue);
		}
	}
}
