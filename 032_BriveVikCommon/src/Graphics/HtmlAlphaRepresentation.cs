/*
 * Holds a process-wide, settable choice of how the alpha byte in HTML color strings is read,
 * initialized to Default.
 */
using System.ComponentModel;

namespace BriveVik.Common.Graphics
{
    public static class HtmlAlphaRepresentation
    {
        static HtmlAlphaRepresentation()
        {
            Value = HtmlAlphaRepresentations.Default;
        }

        /// <summary>
        /// Static and mutable, so a change affects every later reader.
        /// </summary>
        public static HtmlAlphaRepresentations Value { get; set; }

        public enum HtmlAlphaRepresentations
        {
            [Description("#FF000000 ist weiß, #00000000 ist transparent")]
            Default,

            [Description("#00000000 ist weiß, #FF000000 ist transparent")]
            Inverted
        }
    }
}
