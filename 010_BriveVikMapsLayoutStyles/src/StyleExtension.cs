using System;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles
{
    public static class StyleExtension
    {
        /// <summary>
        /// A style without IStyleWithVisibility always counts as visible.
        /// </summary>
        public static bool IsVisible(this IStyle st)
        {
            var styleVi = st as IStyleWithVisibility;
            if (styleVi == null)
                return true;
            return styleVi.Visible;
        }

        /// <summary>
        /// Setzt die Einheit im angegebenen Style.
        /// </summary>
        /// <param name="st"></param>
        /// <param name="unit"></param>
        /// <param name="throwIfNotPossible">true, um eine Exception zu werfen, wenn IStyleWithEditableUnit nicht implementiert wird.</param>
        public static void SetUnit(this IStyle st, Units unit, bool throwIfNotPossible = true)
        {
            // When throwIfNotPossible is false, an unsupported style is left unchanged without any
            // error.
            var styleUnit = st as IStyleWithEditableUnit;
            if (styleUnit != null)
            {
                styleUnit.Unit = unit;
                return;
            }
            if (throwIfNotPossible)
                throw new System.NotSupportedException("Setting Unit is not supported by this style");
        }

        /// <summary>
        /// Legt im angegebenen Style fest, ob der Benutzer die Einheit bearbeiten darf.
        /// </summary>
        /// <param name="st"></param>
        /// <param name="allowEditUnit"></param>
        /// <param name="throwIfNotPossible">true, um eine Exception zu werfen, wenn der Style nicht von BasicStyle abgeleitet ist.</param>
        public static void SetAllowUserEditUnit(this IStyle st, int allowEditUnit, bool throwIfNotPossible = true)
        {
            var styleUnit = st as BasicStyle;
            if (styleUnit != null)
            {
                styleUnit.AllowUserEditUnit = allowEditUnit;
                return;
            }
            if (throwIfNotPossible)
                throw new System.NotSupportedException("Setting AllowUserEditUnit is not supported by this style");
        }

        /// <summary>
        /// Non-scale-dependent styles are always visible. The scale is inverted into a denominator:
        /// 0.0001 gives 10000, which must lie from ScaleDenominatorMin to ScaleDenominatorMax
        /// inclusive.
        /// </summary>
        public static bool IsVisibleScaleDependent(this IStyle st, double scale)
        {
            var scaleDep = st as IScaleDependentStyle;
            if (scaleDep == null)
                return true;

            // A scale of zero gives positive infinity, which passes only when the maximum is
            // int.MaxValue.
            double dScaleOfStyle = 1 / scale;

            if (dScaleOfStyle < scaleDep.ScaleDenominatorMin)
                return false;

            // A maximum of int.MaxValue means there is no upper bound.
            if (scaleDep.ScaleDenominatorMax != int.MaxValue)
            {
                if (dScaleOfStyle > scaleDep.ScaleDenominatorMax)
                    return false;
            }

            return true;
        }
    }
}
