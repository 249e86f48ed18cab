using System;
using System.Linq;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// The <see cref="ZoomSlider"/>'s raw value can be translated into a percentage value. This allows you to define 
    /// such a scaling stragey. This allows for a logarithmic scaling with <see cref="System.Math.Log(double,double)"/>, that
    /// fits to the orgiginal value set by the slider (optionally).
    /// </summary>
    public class LogarithmicScaler
    {

        #region ------------------------ PublicProperties ------------------------



        /// <summary>
        /// The position between <see cref="ZoomSlider.Minimum"/> and <see cref="ZoomSlider.Maximum"/> (including these values) where 
        /// the percentage is 100%.
        /// Example: A value of 0.5 means that 50% of the slider's position correspond to 100% - and that 50% is achieved with the slider position
        /// <code>
        /// this.ZoomSlider.Minimum + (this.ZoomSlider.Maximum-this.ZoomSlider.Minimum)*0.5
        /// </code>
        /// </summary>
        public float HundertProzentRelPos { get; set; } = 0.5f;

        /// <summary>
        /// The width of the slider's "value interval" that equals a doubling of the percentage. If <see cref="HundertProzentRelPos"/> is 50%, the height
        /// of the range above (or below) is half of the slider's value size. Default is 10%, which means that the listed percentages are quite
        /// close to the integer slider values. That works well if you have a raw value like 0.001 to 10000, and thus have 10000 zoom levels
        /// between the extremes, that are quite close together.
        /// </summary>
        public float RelIntervallbreiteVerdoppelung { get; set; } = 0.1f;

        #endregion

        #region ------------------------ Settings defined on slider ------------------------

        /// <summary>
        /// The raw value corresponding to 100 percent.
        /// </summary>
        public int HundertProzentPos => this.ZoomSlider == null ? 0 : this.ZoomSlider.Minimum + (int)Math.Round((this.ZoomSlider.Maximum - this.ZoomSlider.Minimum) * this.HundertProzentRelPos);

        /// <summary>
        /// The difference of <see cref="ZoomSlider.Value"/> that corresponds to a doubling of the <see cref="Percent"/>.
        /// </summary>
        public int IntervallbreiteVerdoppelung => this.ZoomSlider == null ? 1 : (int)((this.ZoomSlider.Maximum - this.ZoomSlider.Minimum) * this.RelIntervallbreiteVerdoppelung);
        #endregion


        public LogarithmicScaler()
        {

        }
        public LogarithmicScaler(ZoomSlider zoomSlider)
        {
            this.ZoomSlider = zoomSlider;
        }



        /// <summary>
        /// The <see cref="ZoomSlider"/> that uses this scaler.
        /// </summary>
        public ZoomSlider ZoomSlider { get; set; } = null;

        /// <summary>
        /// The scaled percentage value of the underlying slider's value (and not the raw <see cref="ZoomSlider.Value"/>, whcih can now be set cumbersomely)
        /// </summary>
        public float Percent
        {
            get
            {
                return GetPercent(this.ZoomSlider?.Value ?? 0);
            }
            set
            {
                if (this.ZoomSlider == null)
                    return;
                this.ZoomSlider.Value = FromPercent(value, true);
            }
        }

        private int FromPercent(float value, bool forceToInterval)
        {
            // Inverse of GetPercent: raw = width * log2(percent / 100) + 100%-position. Example
            // with width 100 and centre 500: 200 percent gives 600, 50 percent gives 400. Zero or
            // negative percentages yield a non-finite value.
            float result = this.IntervallbreiteVerdoppelung * (float)Math.Log((value / 100.0), 2) + this.HundertProzentPos;

            var roundResult = (int)Math.Round(result);
            if (forceToInterval)
                roundResult = Math.Max(this.ZoomSlider.Minimum, Math.Min(this.ZoomSlider.Maximum, roundResult));

            return roundResult;
        }

        private float GetPercent(int value)
        {
            // Example with width 100 and centre 500: raw 600 gives 2^1 * 100 = 200 percent, raw
            // 400 gives 50 percent.
            float exponent = (float)(value - this.HundertProzentPos) / (float)this.IntervallbreiteVerdoppelung;
            float result = 100.0f * (float)Math.Pow(2, exponent);
            return result;

        }

        public float MinimalPercent
        {
            get { return GetPercent(this.ZoomSlider?.Minimum ?? 0); }
        }

        public float MaximalPercent
        {
            get { return GetPercent(this.ZoomSlider?.Maximum ?? 0); }
        }

        /// <summary>
        /// Allows modification of the <see cref="HundertProzentPos"/> via the minimal percentage value.
        /// </summary>
        /// <param name="p"></param>
        public void ForceMinimalPercent(float p)
        {
            // Solves for the position of 100 percent such that Minimum maps to p. Example: Minimum
            // 0, Maximum 1000, width 100, p 25 gives position 200 and relative position 0.2.
            var neueMinimalPos = this.ZoomSlider.Minimum - (float)Math.Log(p / 100.0, 2) * this.IntervallbreiteVerdoppelung;
            this.HundertProzentRelPos = (neueMinimalPos - this.ZoomSlider.Minimum) / ((float)this.ZoomSlider.Maximum - this.ZoomSlider.Minimum);
        }

        /// <summary>
        /// A tick mark on the slider that is placed at a position corresponding to the given percentage.
        /// </summary>
        public float TickMarkPercent
        {
            get { return GetPercent(this.ZoomSlider?.TickMarkValue ?? 0); }
            set
            {
                if (this.ZoomSlider == null)
                    return;
                this.ZoomSlider.TickMarkValue = FromPercent(value, false);
            }
        }
    }

}
