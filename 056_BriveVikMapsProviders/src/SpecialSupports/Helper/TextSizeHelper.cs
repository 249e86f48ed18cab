/*
 * Measures text with a graphics object that it gets lazily from a measurement graphics source and
 * hands back to the source on Dispose. A missing source is allowed only when fallback measurement
 * was requested; measuring then raises an assertion and estimates the size from character count
 * and font size. Each measurement applies a temporary scale to the graphics and resets it
 * afterwards.
 */
using System;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SpecialSupports.Helper
{
    public class TextSizeHelper : IDisposable
     {
         public TextSizeHelper(IMeasurementGraphicsSource source, bool useFallbackMeasurement)
         {
             // A null source is accepted only when fallback measurement is enabled.
             if (source == null && !useFallbackMeasurement)
                 throw new ArgumentNullException("source");
 
             this.MeasurementGraphicsSource = source;
         }

         public IMeasurementGraphicsSource MeasurementGraphicsSource { get; private set; }

         IGraphics MeasurementGraphics { get; set; }

         public void Dispose()
         {
             if (MeasurementGraphics != null)
             {
                 MeasurementGraphicsSource.ReleaseGraphics(MeasurementGraphics);
             }
             // Dispose can run more than once; after the first release nothing is left to hand
             // back.
             this.MeasurementGraphics = null;
         }

         public SizeF MeasureString(string text, Font font)
         {
             // Units other than pixel or world throw before any measuring.
             if (font.Unit != GraphicsUnit.Pixel && font.Unit != GraphicsUnit.World)
                 throw new NotSupportedException("Font unit must be pixel or world");
 
             if (MeasurementGraphicsSource == null)
             {
                 TraceHelper.Assert(false, "IMeasurementGraphicsSource not available", false);
                 // Fallback estimate treats each character as wide as the font size: 5 characters
                 // at size 10 give 50 by 10.
                 return new SizeF(text.Length * (float)font.Size, (float)font.Size);
             }
 
             if (MeasurementGraphics == null)
             {
                 MeasurementGraphics = MeasurementGraphicsSource.CreateGraphics(); // may not use dispose because the graphicssource not expects it.
                 // The page unit is set once, when the graphics is created.
                 MeasurementGraphics.PageUnit = GraphicsUnit.Pixel;
             }
             
             // Scale relative to a 12-unit font: size 24 gives 0.5 and size 6 gives 2.
             float scale = 12f / (float)font.Size;
 
             MeasurementGraphics.ScaleTransform(scale, scale);// nur für das Messen, dann muss die Transformation später wieder entfernt werden            
 
             SizeF ret = MeasurementGraphics.MeasureString(text, font);
 
             MeasurementGraphics.ResetTransform();// nur für das Messen, dann muss die Transformation später wieder entfernt werden                        
 
             return ret;
         }
     }
}
