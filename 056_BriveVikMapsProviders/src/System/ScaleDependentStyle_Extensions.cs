using BriveVik.Maps.Providers.SpecialSupports;
namespace System
{
    public static class ScaleDependentStyle_Extensions
    {


        /// <summary>
        /// Gibt an, ob die angegebene massstabszahl in den von <paramref name="style"/>
        /// abgedeckten Bereich fällt.
        /// </summary>
        /// <param name="style"></param>
        /// <param name="massstabszahl"></param>
        /// <returns></returns>
        public static bool IsInRange(this IScaleDependentStyle style, double massstabszahl)
        {
            // A missing style never restricts visibility, so null matches every scale.
            if (style == null)
                return true;

            if (massstabszahl < style.ScaleDenominatorMin)
                return false;

            // int.MaxValue marks an open upper bound and skips the maximum test. Both bounds are
            // inclusive: with min 1000 and max 5000, both 1000 and 5000 are in range.
            if (style.ScaleDenominatorMax != int.MaxValue && massstabszahl > style.ScaleDenominatorMax)
                return false;


            return true;

        }

    }
}
