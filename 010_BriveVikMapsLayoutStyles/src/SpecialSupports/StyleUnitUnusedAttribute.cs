using System;

namespace BriveVik.Maps.Layout.Styles.SpecialSupports
{
    /// <summary>
    /// Marks a style class whose sizes do not depend on its unit (the unit is not used), so the
    /// unit need not be offered for editing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class StyleUnitUnusedAttribute : Attribute
    {
    }
}
