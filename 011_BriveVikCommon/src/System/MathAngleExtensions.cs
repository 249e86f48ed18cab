/*
 * Converts angles between degrees and radians for double and float, and normalizes angles into [0,
 * 360) degrees or [0, 2π) radians by repeatedly adding or subtracting a full turn.
 */
using System;

namespace System
{
    public static class MathAngleExtensions
    {

        public static double ToDegrees(this double bogenmass)
        {
            return bogenmass * 180 / Math.PI;
        }

        public static double ToBogenmass(this double degrees)
        {
            return degrees * Math.PI / 180;
        }
        public static float ToDegrees(this float bogenmass)
        {
            // Computed in double because Math.PI is double, then narrowed to float.
            return (float)(bogenmass * 180 / Math.PI);
        }

        public static float ToBogenmass(this float degrees)
        {
            return (float)(degrees * Math.PI / 180);
        }

        const float fullAngleDegrees = 360;
        /// <summary>
        /// Normalisiert die Angabe in Grad [0...360[
        /// </summary>
        /// <param name="degrees"></param>
        /// <returns></returns>
        public static float NormalizeAngleDegrees(float degrees)
        {
            while (degrees < 0) degrees += fullAngleDegrees;
            while (degrees >= fullAngleDegrees) degrees -= fullAngleDegrees;
            return degrees;
        }

        const float Bogenmass2Pi = 2 * (float)(System.Math.PI);
        public static float NormalizeAngleBogenmass(float bogenmass)
        {
            // One full turn per pass, so the work grows with the magnitude; for example -1 becomes
            // about 5.2832 after one pass.
            while (bogenmass < 0)
                bogenmass += Bogenmass2Pi;
            while (bogenmass >= Bogenmass2Pi)
                bogenmass -= Bogenmass2Pi;
            return bogenmass;

        }
    }
}
