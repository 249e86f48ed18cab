/*
 * Lists two modes, plus further names that share the first mode's value. Also provides a type
 * converter that pairs those two values with localized display texts.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Classify.Helper
{
    public enum KlassenlosProportionalDataChangeModes
    {
        MaintainProportionalFactor,
        MaintainMaximumSize,
        // Further names the callers use: the average symbol size sets the proportional factor.
        MeanSymbolSize = MaintainProportionalFactor,
        Avg = MaintainProportionalFactor,
    }

    public class KlassenlosProportionalDataChangeModesTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Values and texts are matched by position. The aliases need no entry of their own because
        /// they equal MaintainProportionalFactor.
        /// </summary>
        public KlassenlosProportionalDataChangeModesTypeConverter() : base(new object[] { KlassenlosProportionalDataChangeModes.MaintainProportionalFactor, KlassenlosProportionalDataChangeModes.MaintainMaximumSize},
            new string[] {Klassifizierung_Resources.KlassenlosProportionalDataChangeModes_MaintainProportionalFactor, 
               Klassifizierung_Resources.KlassenlosProportionalDataChangeModes_MaintainMaximumSize })
        { }
    }
}
