/*
 * Power-law helpers: Calc raises a value to gamma, CalcInv raises it to 1/gamma to undo Calc, and
 * CalcGamma finds the exponent that maps an input to an output.
 */
using System;

namespace BriveVik.ColorManagement
{
    public class GammaCorrection
    {
        public static float Calc(float value, float fGamma)
        {
            return (float)Math.Pow(value, fGamma);
        }

        public static float CalcInv(float value, float fGamma)
        {
            return (float)Math.Pow(value, 1d / fGamma);
        }

        public static float CalcGamma(float inputValue, float outputValue)
        {
            // Takes the log of the output in base input, so CalcGamma(0.25, 0.5) gives 0.5 because
            // 0.25 to the power 0.5 is 0.5.
            return (float)Math.Log(outputValue, inputValue);
        }
    }
}
