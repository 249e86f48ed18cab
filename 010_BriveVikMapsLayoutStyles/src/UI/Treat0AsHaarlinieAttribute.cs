using System;

namespace BriveVik.Maps.Layout.Styles.UI
{
    /// <summary>
    /// Marks a line width property whose value 0 means a hairline (the thinnest line the output
    /// device can draw); the width editors and converters show it as such.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class Treat0AsHaarlinieAttribute : Attribute
    {
        public Treat0AsHaarlinieAttribute(bool treatAsHaarlinie)
        {
            TreatAsHaarlinie = treatAsHaarlinie;
        }

        public bool TreatAsHaarlinie { get; private set; }
    }
}
