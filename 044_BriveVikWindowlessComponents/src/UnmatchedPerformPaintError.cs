using System;
using System.Drawing;


namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// OutputMeasurementExtions
    /// </summary>
    public static class OutputMeasurementExtensions
    {
        /// <summary>
        /// GetOutputMeasurementComponent
        /// </summary>
        /// <param name="wc">diese WindowlessComponent</param>
        /// <returns>IOutputMeasurementComponent</returns>
        public static IOutputMeasurementComponent GetOutputMeasurementComponent(this WindowlessComponent wc)
        {
            // Searches the parent chain; returns null for a null component or when no ancestor
            // implements the interface.
            return wc?.FindTypedParent<IOutputMeasurementComponent>();
        }

        #region SetVirtualUnitsPerRealUnit
        /// <summary>
        /// Wenn die Komponente nicht gefunden wird, wird false zurückgegeben.
        /// </summary>
        /// <param name="wcDrawEntry"></param>
        /// <param name="os"></param>
        /// <returns></returns>
        public static bool SetVirtualUnitsPerRealUnit(WindowlessComponent wcDrawEntry, OutputSettings os)
        {
            IOutputMeasurementComponentEx omc = GetOutputMeasurementComponent(wcDrawEntry) as IOutputMeasurementComponentEx;
            return SetVirtualUnitsPerRealUnit(wcDrawEntry, os, omc);
        }

        /// <summary>
        /// Wenn die Komponente nicht gefunden wird, wird false zurückgegeben.
        /// </summary>
        /// <param name="wcDrawEntry"></param>
        /// <param name="os"></param>
        /// <param name="omc"></param>
        /// <returns></returns>
        public static bool SetVirtualUnitsPerRealUnit(WindowlessComponent wcDrawEntry, OutputSettings os, IOutputMeasurementComponentEx omc)
        {
            // Without a measurement component there is nothing to set, so false is returned.
            if (omc == null)
                return false;

            float fuUmrechnung = CalcVirtualUnitsPerRealUnit( wcDrawEntry, os );
            // A NaN or infinite factor is never passed on; the caller gets false instead.
            if ( !MathEx.IsFinite( fuUmrechnung ) )
                return false;

            omc.SetVirtualUnitsPerRealUnit(fuUmrechnung);

            return true;
        }
        /// <summary>
        /// Setzt den Ziel-Resolver auf einen bestimmten Wert, setzt den Protected-Member unabhängig von der Ausgabe.
        /// </summary>
        /// <param name="wcDrawEntry"></param>
        /// <param name="virtualUnitsPerRealUnit"></param>
        public static void SetVirtualUnitsPerRealUnit(WindowlessComponent wcDrawEntry, float virtualUnitsPerRealUnit)
        {
            // Zero, negative, NaN and infinite values are rejected before any lookup.
            if (virtualUnitsPerRealUnit <= 0 || !MathEx.IsFinite( virtualUnitsPerRealUnit ))
                throw new ArgumentOutOfRangeException("virtualUnitsPerRealUnit");

            IOutputMeasurementComponentEx omc = GetOutputMeasurementComponent(wcDrawEntry) as IOutputMeasurementComponentEx;
            // When no extended measurement component is found, nothing happens.
            omc?.SetVirtualUnitsPerRealUnit(virtualUnitsPerRealUnit);
        }

        /// <summary>
        /// Berechnet die virtuellen Einheiten je realer Einheit für die Ausgabe.
        /// </summary>
        /// <param name="wcDrawEntry"></param>
        /// <param name="os"></param>
        /// <returns>NaN, wenn keine Berechnung möglich ist.</returns>
        public static float CalcVirtualUnitsPerRealUnit(WindowlessComponent wcDrawEntry, OutputSettings os)
        {
            bool success;
            // Without a successful base value the result is NaN, which callers test for with
            // IsFinite.
            float defaultVirtualUnitsPerRealUnit = GetMeasurementTargetDefaultVirtualUnitsPerRealUnit(wcDrawEntry.Control.MeasurementTarget , out success );
            if (!success)
                return float.NaN;

            float gao = GetGraphicsOutputDeviation(wcDrawEntry, os);

            // The default factor is divided by the output deviation; a deviation of 0 gives
            // infinity.
            float virtualUnitsPerRealUnit = defaultVirtualUnitsPerRealUnit / gao;

            return virtualUnitsPerRealUnit;
        }

        private static float GetZahlFuerUnitUmrechnung(BriveVik.Drawing.Drawing2D.Matrix m)
        {
            float fResult = 1.0f;

            // Scales the probe length by 1000 until the transform gives a non-zero size, stopping
            // at 1e10 or when a diagonal element is zero.
            for (;m.TransformSize(fResult) == 0 && fResult < 1e10; fResult *= 1000)
            {
                if (m.Elements[0] == 0 || m.Elements[3] == 0)
                {
                    break;
                }
            }
            return fResult;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="measurementTarget"></param>
        /// <param name="success"></param>
        /// <returns></returns>
        /// <remarks>Wird das angezeigte Gerät 2fach gestreckt dargestellt, so zählt es zu dieser
        /// Streckung noch die zusätzliche Pixelverdoppelung. Die vorgegebenen Sichheitsabstände sind
        /// aber Metrisch geregelt und müssen hiermit also verrechnet werden.</remarks>
        public static float GetMeasurementTargetDefaultVirtualUnitsPerRealUnit(IMeasurementComponent measurementTarget, out bool success)
        {
            success = false;

            // A target that is not a component returns 1 with success false.
            WindowlessComponent wcEdge = measurementTarget as WindowlessComponent;
            if ( wcEdge == null )
                return 1f;

            #region Die Umrechnungen
            BriveVik.Drawing.Drawing2D.Matrix trans = wcEdge.CompositeTransform;

            float multiplicateFuzahl = 1.0f;

            float kantenBaseLength = trans.TransformSize(1);
            // A very small scale can round a unit length to zero, so a larger probe length is used
            // and divided back out below.
            if ( kantenBaseLength == 0 )
            {
                multiplicateFuzahl = GetZahlFuerUnitUmrechnung( trans );
                kantenBaseLength = trans.TransformSize(multiplicateFuzahl);
            }
            #endregion

            #region Inch-Distance
            IWindowlessHost whe = wcEdge.Control;
            // 96 dpi is assumed when the component has no host.
            double outputDpi = whe?.GetOutputResolution().Width ?? 96;
            float inchDistance = kantenBaseLength / (float)outputDpi;

            float pointDistance = inchDistance * wcEdge.LayoutMetric.WorldPerUnit(BriveVik.Common.Graphics.Metric.MetricUnit.Inch);
            // Inverts the distance and multiplies back the probe factor. Example: a probe of 1000
            // with pointDistance 500 gives 2.
            float cmDistance = (1 / pointDistance) * multiplicateFuzahl;
            #endregion

            // Infinity arises when pointDistance is zero; NaN is not caught here.
            success = !float.IsInfinity(cmDistance);
            return cmDistance;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="wcDrawEntry"></param>
        /// <param name="os"></param>
        /// <returns></returns>
        public static float GetGraphicsOutputDeviation(WindowlessComponent wcDrawEntry, OutputSettings os)
        {
            // A clone, so the settings' own matrix is left unchanged.
            var trans = os.Transform.Clone();
            trans.Multiply(wcDrawEntry.OuterInverseCompositeTransform , BriveVik.Drawing.Drawing2D.MatrixOrder.Prepend);
            float my1 = trans.Elements[0];

            float cmDpi;
            // This null check comes after the component has already been used on the line above.
            if (wcDrawEntry != null)
                cmDpi = wcDrawEntry.Control.GetOutputResolution().Width;
            else
                cmDpi = 96;
            // Example: host at 96 dpi and output at 192 dpi halve the factor.
            float cmFactor = cmDpi / os.Dpi;
            my1 = my1 * cmFactor;

            switch (os.Unit)
            {
                // Display units are counted as hundredths of an inch, hence Dpi / 100.
                case BriveVik.Drawing.GraphicsUnit.Display :
                    my1 *= (os.Dpi / 100);
                    break;
                case BriveVik.Drawing.GraphicsUnit.Pixel:
                    break;
                default:
                    // Only Display and Pixel are supported; any other page unit throws.
                    throw new NotSupportedException();
            }

            return my1;
        }
        #endregion

        #region InformOutputMeasurementChanged

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender">Sender; bei null geschieht nichts.</param>
        public static void InformOutputMeasurementChanged(this WindowlessComponent sender)
        {
            var root = sender?.Root;
            if (root == null)
                return;

            root.RecursiveCall((wc, _) => //operation
            {
                // Returning false skips deleted components.
                if (wc.Deleted)
                {
                    return false;
                }

                {
                    INotifyOutputMeasurementChanged interested = wc as INotifyOutputMeasurementChanged;
                    interested?.NotifyOutputMeasurementChanged();
                }

                return true;
            }, null );
        }
        #endregion
    }

    /// <summary>
    /// OutputSettings
    /// </summary>
    public class OutputSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputSettings"/> class.
        /// </summary>
        public OutputSettings()
        {
            Transform = new BriveVik.Drawing.Drawing2D.Matrix();
            Dpi = 96f;
            Unit = BriveVik.Drawing.GraphicsUnit.Pixel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputSettings"/> class.
        /// </summary>
        public OutputSettings(BriveVik.Drawing.IGraphics g)
        {
            Transform = g.Transform;
            // Takes the graphics' transform, specified dpi and page unit as they are at this
            // moment.
            Dpi = g.DpiXSpecified;
            Unit = g.PageUnit;
        }

        /// <summary>
        /// Gets or sets the transform.
        /// </summary>
        public BriveVik.Drawing.Drawing2D.Matrix Transform { get; set; }
        /// <summary>
        /// Gets or sets the dpi.
        /// </summary>
        public float Dpi { get; set; }
        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public BriveVik.Drawing.GraphicsUnit Unit { get; set; }

    }
}
