using System;

namespace BriveVik.Common.Graphics {

    /// <summary>
    /// Diese Klasse ermöglicht alfa-blending Berechnungen als unter GDI möglich.
    /// Ohne diese Möglichkeit schrumpft der Bereich, der mit einer Farbe gezeichnet
    /// wird, bei nachfolgendem zeichnen mit Transparenz. Die Ursache liegt in der
    /// Rundung auf ganze Zahlen.
    /// </summary>
    public static class TransparencyCalculations {
        /// <summary>
        /// Basis der Transparenzberechnung: 256 / (256 - alpha).
        /// Wird ein Bereich n-mal mit der Transparenz alpha gezeichnet, ergibt sich:
        ///  f(a,n) = 255 - 255 * base^(-n);  <= 255, strebt gegen 255.
        ///  
        ///  a: Transparenz des zeichnenden Pinsels
        ///  n: Das wievielte Mal ein Bereich gezeichnet wurde
        /// </summary>
        /// <param name="alpha">Die Transparenz</param>
        /// <returns></returns>
        private static double Base(int alpha) {
            // alpha 255 would divide by zero; callers return early before that happens.
            return 256.0 / (256 - alpha);
        }
        public static double GetCombinedTransparency(int n, int alpha) {
            // The allowed range is 0 to 255.
            if(alpha < 0 || alpha > 255) throw new ArgumentOutOfRangeException("alpha", "Muss im Intervall [0,155] liegen.");
            if(n < 0) throw new ArgumentOutOfRangeException("n", "Muss größer 0 sein.");
            // Fully opaque drawing is 255 after any count, including n = 0.
            if(alpha == 255) return 255;

            double b = Base(alpha);
            // Example: alpha 128 gives base 2; n = 2 gives 255 - 255/4 = 191.25.
            return 255 - 255 * Math.Pow(b, -n);
        }
        /// <summary>
        /// Ergibt, wie oft mit der Transparenz alpha gezeichnet werden muss, damit der Wert r erreicht wird.
        /// </summary>
        /// <param name="r"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        public static double GetTransparentDrawTimes(double r, int alpha) {
            if(alpha < 0 || alpha > 255) throw new ArgumentOutOfRangeException("alpha", "Muss im Intervall [0,155] liegen.");
            if(r < 0 || r > 255) throw new ArgumentOutOfRangeException("r", "Muss im Intervall [0,155] liegen.");
            // 255 is reached only in the limit, so an endless count is shown as MaxValue.
            if(r == 255) return double.MaxValue;
            double b = Base(alpha);
            // durch Umstellung der 
            // r= 255-255 b^-n
            // 1 - r/255 = b ^ -n
            // -Log (1 - r/255 , b) = n

            return -Math.Log((1 - r / 255d), b);
        }
        /// <summary>
        /// Ergibt die Transparenz, mit der n-mal gezeichnet werden muss, damit der Wert alphaResult entsteht.
        /// </summary>
        /// <param name="alphaResult"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static double GetBasicTransparency(double alphaResult, double n) {
            // No range checks; alphaResult 255 or n 0 give non-finite values.
            double t = Math.Pow(1 - alphaResult / 255d, (-1d) / n);
            // Example: alphaResult 191.25 and n 2 give t = 2, so v = 128.
            double v = 256 - 256 / t;
            // r= 255 -255 * 1/ b^n

            // r - 255 = - 255 * 1/b^n
            // (255 - r)/255 = 1/b^n
            // 255 / (255 - r) = b^n
            // (255 / (255 - r))^(1/n) == b
            return v;
        }


        /// <summary>
        /// Ergibt den Alphawert, der entstehen würde, wenn man eine Farbe mit der Transparenz alpha0, die andere mit alpha1
        /// zeichnen würde.
        /// </summary>
        /// <param name="alpha0">Das Alpha des Pinsels, der zuerst verwendet wird.</param>
        /// <param name="alpha1">Das Alpha des Pinsels, der danach verwendet wird.</param>
        /// <returns></returns>
        public static double AddTransparency(int alpha0, int alpha1) {
            if(alpha0 < 0 || alpha0 > 255) throw new ArgumentOutOfRangeException("alpha0", "Muss im Intervall [0,155] liegen.");
            if(alpha1 < 0 || alpha1 > 255) throw new ArgumentOutOfRangeException("alpha1", "Muss im Intervall [0,155] liegen.");
            // A fully opaque brush on either side makes the result fully opaque.
            if(alpha0 == 255 || alpha1 == 255) return 255;

            double b = Base(alpha1);
            alpha0 = 255 - alpha0;
            // The integer cast truncates, so the result can be slightly higher than the exact
            // value. Example: 0 and 128 give 255 - 127 = 128.
            alpha0 = (int)(alpha0 / b);
            alpha0 = 255 - alpha0;
            return alpha0;
        }


    }
}
