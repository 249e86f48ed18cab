/*
 * A percent editor with an overridable range of 0 to 1, where 1 means 100%. It paints no value
 * preview.
 */
using System.ComponentModel;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.TypeEditors
{
    public class PercentEditor : LTTypeEditor
    {
        /// <summary>
        /// Maximum Wert: 1 (100%)
        /// </summary>
        [DefaultValue(1f)]
        protected virtual float MaximumValue { get; set; } = 1f;

        /// <summary>
        /// Minimum Wert: 0
        /// </summary>
        [DefaultValue(0f)]
        protected virtual float MinimumValue { get; set; }

        public PercentEditor()
            : base()
        { }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
