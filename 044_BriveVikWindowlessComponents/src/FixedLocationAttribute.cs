using System;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Die <see cref="WindowlessComponent.Location"/> darf nicht verändert werden.
    /// </summary>
    public class FixedLocationAttribute : Attribute
    {
    }
}
