/*
 * Scale-dependent style with no limit: its denominator range runs from 0 to int.MaxValue until a
 * caller narrows it.
 */
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public class DefaultScaleDependentStyle : IScaleDependentStyle
    {
        public DefaultScaleDependentStyle()
        {
            this.ScaleDenominatorMax = int.MaxValue;
            this.ScaleDenominatorMin = 0;
        }

        public int ScaleDenominatorMin { get; set; }

        public int ScaleDenominatorMax { get; set; }
    }
}
