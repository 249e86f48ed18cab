using System;

using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing
{
	/// <summary>
	///  Provides extra functions on the Color structure, such as inverting brightness and merging.
	/// </summary>
	public static class ColorExtensions
	{
		/// <summary>
		/// Check if the alpha channel is 0
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public static bool IsTransparent(this Color color)
		{
		    return color.A == 0;
		}

		/// <summary>
		/// Equivalent to the Color.FromArgb(Int32)
		/// </summary>
		/// <param name="argb"></param>
		/// <returns></returns>
		public static Color FromArgb(int argb)
		{
		    // Unpacks the four bytes of a packed ARGB int, top byte alpha, so 0x80FF0000 gives
		    // A=128, R=255, G=0, B=0.
		    return Color.FromArgb(
		        (argb >> 24) & 0xff,
		        (argb >> 16) & 0xff,
		        (argb >> 8) & 0xff,
		        argb & 0xff);
		}

	    /// <summary>
		/// Create a color from specified HLS values
		/// </summary>
		/// <param name="hue">hue is in degrees</param>
		/// <param name="luminance">Between 0 and 1</param>
		/// <param name="saturation">Between 0 and 1</param>		
		/// <returns></returns>
		public static Color FromHLS(float hue, float luminance, float saturation)
		{
		    return FromHLSA(hue, luminance, saturation, 255);
		}

	    /// <summary>
		/// Create a color from specified HLSA values
		/// </summary>
		/// <param name="hue">hue is in degrees</param>
		/// <param name="luminance">Between 0 and 1</param>
		/// <param name="saturation">Between 0 and 1</param>
		/// <param name="alpha">The opacity (0 is fully transparent, 255 is opaque)</param>
		/// <returns></returns>
		public static Color FromHLSA(float hue, float luminance, float saturation, byte alpha)
		{
			// The value and state are set directly instead of going through Color.FromArgb, so the
			// packed value must keep the alpha<<24 | r<<16 | g<<8 | b layout.
			Color color = new Color();
			// With zero saturation hue plays no part and the result is grey; luminance 0.5 gives
			// 127 in each channel, since the cast truncates.
			if (saturation == 0)
			{
				byte rgb = (byte)(luminance*255.0);
				color.Value = (alpha<<24) + (rgb<<16)  + (rgb<<8) + rgb;
			}
			else
			{
				float rm1, rm2;
				if (luminance <= 0.5f) 
				{
					// In the usual HLS-to-RGB conversion, rm2 is the top of the channel range and
					// rm1 is its mirror about the luminance. For luminance 0.25 and saturation 1,
					// rm2 is 0.5 and rm1 is 0.
					rm2 = luminance + luminance*saturation;
				}
				else    
				{
					rm2 = luminance + saturation - luminance*saturation;
				}

				rm1 = (2.0f*luminance - rm2);
		
				// Red and blue are read 120 degrees either side of the hue. The wrap in ToRGB1
				// only handles one turn, so hue is expected within 0 to 360.
				var red		= ToRGB1(rm1, rm2, hue + 120f);
				var green	= ToRGB1(rm1, rm2, hue);
				var blue	= ToRGB1(rm1, rm2, hue - 120f);

				color.Value = (alpha<<24) + (red<<16) + (green<<8) + blue;
			}
			color.state = 2;
		
			return color;
		}

		private static byte ToRGB1(float rm1, float rm2, float rh)
		{
			// The offsets of plus or minus 120 degrees never leave more than one turn, so a single
			// add or subtract is enough to wrap.
			if (rh > 360f)
				rh -= 360f;
			else if (rh < 0f)
				rh += 360f;

			// Hue rises over 0 to 60, stays at rm2 up to 180, falls over 180 to 240, and stays at
			// rm1 after that. For rm1 0, rm2 1 and rh 30, the value is 0.5, which becomes byte
			// 127.
			if (rh < 60f)
				rm1 = rm1 + (rm2 - rm1) * rh / 60f;
			else if (rh < 180f)
				rm1 = rm2;
			else if (rh < 240f)
				rm1 = rm1 + (rm2 - rm1) * (240f - rh) / 60f;

			return (byte)(rm1 * 255);
		}

		/// <summary>
		/// This repeats the steps of FromHLSA with fixed alpha 255 and returns the raw ARGB int;
		/// Item1 is hue, Item2 luminance and Item3 saturation.
		/// </summary>
		internal static int HLSToRGB(Tuple<float, float, float> hls)
		{
			int ret = 0;
			byte a = 255;

			if (hls.Item3 == 0)
			{
				byte rgb = (byte)(hls.Item2*255.0);
				ret = (a<<24) + (rgb<<16)  + (rgb<<8) + rgb;
			}
			else
			{
				float rm1, rm2;
				if (hls.Item2 <= 0.5f) 
				{
					rm2 = hls.Item2 + hls.Item2*hls.Item3;
				}
				else    
				{
					rm2 = hls.Item2 + hls.Item3 - hls.Item2*hls.Item3;
				}

				rm1 = (2.0f*hls.Item2 - rm2);
		
				var r	= ToRGB1(rm1, rm2, hls.Item1 + 120f);
				var g	= ToRGB1(rm1, rm2, hls.Item1);
				var b	= ToRGB1(rm1, rm2, hls.Item1 - 120f);

				ret = (a<<24) + (r<<16) + (g<<8) + b;
			}

			return ret;
		}

		/// <summary>
		/// Returns hue in degrees, luminance and saturation, both 0 to 1, in the same item order
		/// HLSToRGB reads. Alpha is dropped.
		/// </summary>
		internal static Tuple<float, float, float> RGBToHLS(Color c)
		{
			byte r = c.R;
			byte g = c.G;
			byte b = c.B;
			
			float changedHue = 0;

			byte minval = Math.Min(r, Math.Min(g, b));
			byte maxval = Math.Max(r, Math.Max(g, b));

			float mdiff = maxval - minval;
			float msum = maxval + minval;

			// Luminance is (max+min)/510, so pure red (255,0,0) gives 0.5.
			float luminance = msum / 510f;
			float saturation;

			if (maxval == minval)
			{
				saturation = 0f;
				changedHue = 0f;
			}
			else
			{
				float rnorm = (maxval - r) / mdiff;
				float gnorm = (maxval - g) / mdiff;
				float bnorm = (maxval - b) / mdiff;

				// Above half luminance the divisor becomes 510-msum, so saturation stays within 0
				// to 1 at both ends.
				saturation = (luminance <= 0.5f) ? (mdiff / msum) : (mdiff / (510f - msum));

				// These ifs are not chained with else, so on a tie the blue check wins over green,
				// and green over red. Pure red gives 60*(6+0-0)=360, which the wrap below turns
				// into 0.
				if (r == maxval)
				{
					changedHue = 60f * (6f + bnorm - gnorm);
				}
				if (g == maxval)
				{
					changedHue = 60f * (2f + rnorm - bnorm);
				}
				if (b == maxval)
				{
					changedHue = 60f * (4f + gnorm - rnorm);
				}
				if (changedHue > 360f)
				{
					changedHue = changedHue - 360f;
				}
			}

			return new Tuple<float, float, float>(changedHue, luminance, saturation);
		}

		/// <summary>
		/// Calculates the brightness (to not be confused with luminance)
		/// Note that it does not account for gamma correction
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static float GetBrightness(this Color c)
		{
			var minval = Math.Min(c.R, Math.Min(c.G, c.B));
			var maxval = Math.Max(c.R, Math.Max(c.G, c.B));

			// This is the same value as HLS luminance, (max+min)/510; white gives 1 and black
			// gives 0.
			return ((float)(maxval + minval)) / ((float)510.0);
		}

		/// <summary>
		/// Calculates the saturation of a color (between 0 and 1)
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static float GetSaturation(this Color c)
		{
			var minval = (byte)Math.Min(c.R, Math.Min(c.G, c.B));
			var maxval = (byte)Math.Max(c.R, Math.Max(c.G, c.B));

			if (maxval == minval)		// Achromatic
			{
				return 0.0f;
			}
			else
			{
				int sum = maxval + minval;
				// This matches the luminance > 0.5 branch of RGBToHLS: a sum of 300 becomes 210
				// here.
				if (sum > 255) sum = 510 - sum;
				return ((float)(maxval - minval)) / ((float)sum);
			}
		}

	    /// <summary>
		/// Calculates the hue of a color in degrees
		/// </summary>
		/// <param name="c">Color to check</param>
		/// <returns></returns>
		public static float GetHue(this Color c)
		{
			var r = (int)c.R;
			var g = (int)c.G;
			var b = (int)c.B; 

			byte minval = (byte)Math.Min(r, Math.Min(g, b));
			byte maxval = (byte)Math.Max(r, Math.Max(g, b));

			if (maxval == minval)
			{
				return 0.0f;
			}
			
			float diff = (float)(maxval - minval);


			float rnorm = (float)(maxval-r)/diff;
			float gnorm = (float)(maxval-g)/diff;
			float bnorm = (float)(maxval-b)/diff;

			float changedHue = 0.0f;
			if (r == maxval)
			{
				changedHue = 60.0f * (6.0f + bnorm - gnorm);
			}
			if (g == maxval)
			{
				changedHue = 60.0f * (2.0f + rnorm - bnorm);
			}
			if (b == maxval)
			{
				changedHue = 60.0f * (4.0f + gnorm - rnorm);
			}
			if (changedHue > 360.0f)
			{
				changedHue = changedHue - 360.0f;
			}

			return changedHue;
		}

		/// <summary>
		/// Adds a color to another and returns the result, taking alpha channel into account
		/// </summary>
		/// <param name="c"></param>
		/// <param name="a"></param>
		/// <returns></returns>
		public static Color Add(this Color c, Color a)
		{
			// This is a source-over blend with a on top of c; c's channels are weighted by
			// c.A*(255-a.A)/65025, where 65025 is 255*255. The result is not divided back by the
			// new alpha.
			var newr = a.R * a.A / 255 + c.R * c.A * (255 - a.A) / 65025;
			var newg = a.G * a.A / 255 + c.G * c.A * (255 - a.A) / 65025;
			var newb = a.B * a.A / 255 + c.B * c.A * (255 - a.A) / 65025;
			var newa = a.A + c.A * (255 - a.A) / 255;

			return Color.FromArgb(newa, newr, newg, newb);
		}

		private static int Merge(int n1, float fWeight1, int n2, float fWeight2)
		{
			// If the two weights add up to zero, the float division gives NaN or infinity before
			// the int cast.
			return (int) ((((float) n1 * fWeight1) + ((float) n2 * fWeight2))/(fWeight1 + fWeight2));
		}
	
		/// <summary>
		/// Merges two colours, take into account alpha channel.
		/// </summary>
		/// <param name="c"></param>
		/// <param name="fWeight1">Weight of current color</param>
		/// <param name="c2">Second color</param>
		/// <param name="fWeight2">Weight of second color</param>
		/// <returns></returns>
		public static Color Merge(this Color c, float fWeight1, Color c2, float fWeight2)
		{
			return Color.FromArgb(
				Merge((int)c.A, fWeight1, (int)c2.A, fWeight2), 
				Merge((int)c.R, fWeight1, (int)c2.R, fWeight2),
				Merge((int)c.G, fWeight1, (int)c2.G, fWeight2),
				Merge((int)c.B, fWeight1, (int)c2.B, fWeight2)
				);
		}

	    /// <summary>
		/// Darken a color by 10%
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color Dark(this Color c)
		{
			return Dark(c, 10);
		}
		/// <summary>
		/// Darken a color by X percent
		/// </summary>
		/// <param name="c"></param>
		/// <param name="fPercent">From 0-100</param>
		/// <returns></returns>
		public static Color Dark(this Color c, float fPercent)
		{
			// Percentages outside 0 to 100 are rejected; 100 gives luminance 0, which is black.
			if ((fPercent < 0) || (fPercent > 100))
				throw new ArgumentException("fPercent");

			var hls = RGBToHLS(c);
			var l = hls.Item2;

			// Need to recalibrate so if input is 100 then br is 0
			l = l*(100-fPercent)/100;

			var result = Color.FromHLS(hls.Item1, l, hls.Item3);
			// The HLS round trip always comes back opaque, so the original alpha is put back. The
			// same holds wherever FromHLS is used in this file.
			result = Color.FromArgb((int)c.A, result);
			return result;
		}

	    /// <summary>
		/// Lighten a color by 10%
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color Light(this Color c)
		{
			return Light(c, 10);
		}

		/// <summary>
		/// Lighten a color by X percent
		/// </summary>
		/// <param name="c"></param>
		/// <param name="fPercent">From 0-100</param>
		/// <returns></returns>
		public static Color Light(this Color c, float fPercent)
		{
			if ((fPercent < 0) || (fPercent > 100))
				throw new ArgumentException("fPercent");

			var hls = RGBToHLS(c);
			var l = hls.Item2;

			// Need to recalibrate so if input is 100 then br is 1
			l = 1-(1-l)*(100-fPercent)/100;

			var result = Color.FromHLS(hls.Item1, l, hls.Item3);
			result = Color.FromArgb((int)c.A, result);
			return result;
		}

		/// <summary>
		/// Returns a mixed combination of 2 colours
		/// </summary>
		/// <param name="c"></param>
		/// <param name="color2">Second colour to mix in</param>
		/// <param name="fPercentColor1">Percentage of first colour to mix (0-100)</param>
		/// <returns></returns>
		public static Color Mix(this Color c, Color color2, float fPercentColor1)
		{
			float f1 = fPercentColor1 / 100.0f;
			float f2 = 1.0f - f1;

			// The range is checked after the division, so 150 fails as f1 1.5. The two weights
			// always add up to 1.
			if ((f1 < 0) || (f1 > 1))
			{
				throw new ArgumentOutOfRangeException(nameof(fPercentColor1));
			}
			return c.Merge(f1, color2, f2);
		}

	    /// <summary>
		/// Makes a color darker or lighter depending on its current brightness
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color Extremize(this Color c)
		{
			if (c.GetBrightness() > 0.5) 
			{
				return c.Dark(20);
			} 
			else 
			{
				return c.Light(20);
			}
			
		}

	    /// <summary>
		/// Makes a color darker or lighter depending on the percent
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color Extremize(this Color c, float percentDecimal)
		{
			float brightness = c.GetBrightness();

			// A negative value flips the direction, but Light and Dark receive its magnitude,
			// which must still be 100 or less or they throw.
			if (percentDecimal < 0.0) 
			{	// Do opposite
				if (brightness > 0.5) 
				{
					return c.Light(-percentDecimal);
				} 
				else 
				{
					return c.Dark(-percentDecimal);
				}
			} 
			else 
			{
				if (brightness > 0.5) 
				{
					return c.Dark(percentDecimal);
				} 
				else 
				{	// Lighten the darkness
					return c.Light(percentDecimal);
				}
			}
		}

		/// <summary>
		/// Takes what I call the brightness of an image (given brightness of original and wanted brightness) and inverts the color in a gamma corrected-sense
		/// that is to say: averages of 2 colors tend to have the same brightness
		/// </summary>
		/// <param name="c"></param>
		/// <param name="fOldBr"></param>
		/// <param name="fNewBr"></param>
		/// <returns></returns>
		public static Color InvertLightnessPreserve(this Color c, float fOldBr, float fNewBr)
		{
			// Try to account for gamma
			var br = c.GetBrightness();
			// This value is overwritten below before it is ever read.
			var br2 = 1.0f - br;
			// We want br to map to 0.5
			var g1 = GammaCorrection.CalcGamma(fOldBr, 0.5f);
			// And 0.5 back to new brightness
			var g2 = GammaCorrection.CalcGamma(0.5f, fNewBr);

			// brightness adjusted
			var br2a = GammaCorrection.Calc(br, g1);
			// inverted, adjusted
			var ii = 1.0f - br2a;
			// convert back to the actual expected level
			br2 = GammaCorrection.Calc(ii, g2);

			var sat = c.GetSaturation();
			var c2 = Color.FromHLS(c.GetHue(), br2, sat);

			var result = Color.FromArgb((int)c.A, c2);

			return result;
		}

		/// <summary>
		/// Inverts a color.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color Invert(this Color c)
		{
			return Color.FromArgb((int)c.A, 255 - c.R, 255 - c.G, 255 - c.B);
		}

		/// <summary>
		/// Inverts the brightness, while preserving the hue/saturation
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color InvertBrightness(this Color c)
		{
			// For greys, a plain RGB invert is used instead of the HLS round trip.
			if ((c.R == c.G) && (c.G == c.B))
			{
				return c.Invert();
			}

			var hls = RGBToHLS(c);
			
			var l = 1f - hls.Item2;
			var result = Color.FromHLS(hls.Item1, l, hls.Item3)	;
			result = Color.FromArgb((int)c.A, result);
			return result;
		}

	    /// <summary>
		/// Returns true iff a color is dark (brightness below 0.5), i.e. content drawn over it should be inverted.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static bool ShouldInvert(this Color c)
		{
			var br = c.GetBrightness();
			
			return (br < 0.5f);
		}

		public enum AutoInvertOptions
		{
			Default,		//! Invert based on back color - default operation
			OnlyIfMandatory,	//! Only inverts under the condition described in AutoInvert(Color) - contrast check
			KeepHue = OnlyIfMandatory,	//! the contrast check inverts the brightness only, so the hue stays
			DontTryAlpha = Default
		}

		/// <summary>
		/// If backColor is a light color and c is a dark color (such as text and a background color)
		/// then invert c. If backColor is a dark color and c is a light color then invert c.
		/// </summary>
		/// <param name="c">This color</param>
		/// <param name="backColor">The color of the background (normally).</param>
		/// <param name="options">Options for special-case color checking</param>
		/// <returns></returns>
		public static Color AutoInvert(this Color c, Color backColor, AutoInvertOptions options)
		{
			// Only an exact match with Color.Transparent comes back unchanged; other colours with
			// zero alpha still go on to be checked.
			if (c == Color.Transparent)
			{
				return c;
			}

			if (options == AutoInvertOptions.Default)
			{
				if (backColor.ShouldInvert())
				{
					return c.Invert();
				}
				return c;
			}
			else
			{
				var bgBrightness = backColor.GetBrightness();
				// See if say you had ShouldInvert with a light gray background and a gray text color
				// it'd invert it to black -> illegible over gray.
				if ((bgBrightness > 0.3) && (bgBrightness < 0.7))
				{
					return c;
				}

				var cb = c.GetBrightness();
				var cShouldInvert = c.ShouldInvert();
				var backShouldInvert = backColor.ShouldInvert();
				// The colour is inverted only when it falls on the same side of 0.5 brightness as
				// the background, which would make the two hard to tell apart.
				bool shouldReturn = (cShouldInvert == backShouldInvert);
				if (shouldReturn == false)
				{
					return c;
				}

				var result = c.InvertBrightness();
				return result;
			}
		}

		/// <summary>
		/// If backColor is a light color and c is a dark color (such as text and a background color)
		/// then invert c. If backColor is a dark color and c is a light color then invert c.
		/// </summary>
		/// <param name="c"></param>
		/// <param name="backColor"></param>
		/// <returns></returns>
		public static Color AutoInvert(this Color c, Color backColor)
		{
			return AutoInvert(c, backColor, AutoInvertOptions.Default);
		}

		/// <summary>
		/// For main colors will return 1 if a color is exactly equal to the other, and 0 if they're complements. Otherwise, 
		/// you will get something in-between corresponding to how similar the colors are.
		/// </summary>
		/// <param name="c"></param>
		/// <param name="c2"></param>
		/// <returns></returns>
		public static float GetColorSimilarity(this Color c, Color c2)
		{
			float fHueSim;
			{	
				// Hue similarity has to account for degrees (red -> orange is very similar, but red -> blue is not - 
				// only yellow -> yellow-orange, there is also a wrap-around.
				var diff = Math.Abs(c.GetHue() - c2.GetHue());
				// Hue distance is taken the short way round: 350 and 10 are 20 degrees apart.
				if (diff > 180)
				{
					diff = 360 - diff;
				}
				// 1 to 0, 0 after 30 degrees
				fHueSim = Math.Max(0, (1.0f - diff / 30.0f));	
			}

			var satSim = 1.0f - Math.Abs(c.GetSaturation() - c2.GetSaturation());
			var brSim = 1.0f - Math.Abs(c.GetBrightness() - c2.GetBrightness());

			return fHueSim * satSim * brSim;
		}

		/// <summary>
		/// Quick convert the color to greyscale
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static Color ToGreyscale(this Color c)
		{
			// This is an unweighted average of the three channels, not a luminance-weighted one.
			var grey = (byte)((c.R + c.B + c.G)/3);
			return Color.FromArgb(c.A, grey, grey, grey);
		}

		private static void RGB2CMYK(byte r, byte g, byte b, out byte c, out byte m, out byte y, out byte k)
		{
			double cyanReal = r;
			double magentaReal = g;
			double yellowReal = b;

			cyanReal = 1 - (cyanReal / 255.0f);
			magentaReal = 1 - (magentaReal / 255.0f);
			yellowReal = 1 - (yellowReal / 255.0f);

			double blackRemoval;
			if (cyanReal < magentaReal)
				blackRemoval = cyanReal;
			else
				blackRemoval = magentaReal;

			if (yellowReal < blackRemoval)
				blackRemoval = yellowReal;

			// Pure black gives blackRemoval 1, so the three divisions here are 0/0, which is NaN,
			// before the byte cast.
			cyanReal = (cyanReal - blackRemoval) / (1 - blackRemoval);
			magentaReal = (magentaReal - blackRemoval) / (1 - blackRemoval);
			yellowReal = (yellowReal - blackRemoval) / (1 - blackRemoval);

			// C, M, Y and K come out as rounded percentages from 0 to 100, but CMYK2RGB divides
			// its inputs by 255, so the two scales are not inverses.
			cyanReal = (cyanReal * 100) + 0.5f;
			magentaReal = (magentaReal * 100) + 0.5f;
			yellowReal = (yellowReal * 100) + 0.5f;
			blackRemoval = (blackRemoval * 100) + 0.5f;

			c = (byte)cyanReal;
			m = (byte)magentaReal;
			y = (byte)yellowReal;
			k = (byte)blackRemoval;
		}

		private static Color CMYK2RGB(byte c, byte m, byte y, byte k)
		{
			byte red;
			byte green;
			byte blue;

			double cyanReal = c;
			double magentaReal = m;
			double yellowReal = y;
			double blackReal = k;

			cyanReal /= 255.0f;
			magentaReal /= 255.0f;
			yellowReal /= 255.0f;
			blackReal /= 255.0f;

			// With inputs on 0 to 255, (255,0,0,0) gives r=1 and so red 0, which is cyan.
			double r = (cyanReal * (1-blackReal)) + blackReal;
			double g = (magentaReal * (1 - blackReal)) + blackReal;
			double b = (yellowReal * (1 - blackReal)) + blackReal;

			r = ((1 - r) * 255.0f) + 0.5f;
			g = ((1 - g) * 255.0f) + 0.5f;
			b = ((1 - b) * 255.0f) + 0.5f;

			red = (byte)r;
			green = (byte)g;
			blue = (byte)b;

			return Color.FromArgb(255, (int)red, (int)green, (int)blue);
		}

		public static Color FromCMYK(byte c, byte m, byte y, byte k)
		{
			return CMYK2RGB(c, m, y, k);
		}

		private static void ToCMYK(Color color, out byte c, out byte m, out byte y, out byte k)
		{
			RGB2CMYK(color.R, color.G, color.B, out c, out m, out y, out k);
		}
	}

}
