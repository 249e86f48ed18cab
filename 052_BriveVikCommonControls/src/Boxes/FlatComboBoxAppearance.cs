/*
 * Holds the border colour and size for a flat combo box and repaints the owning control whenever
 * either changes. The type converter shows it as an expandable property whose summary text is an
 * empty string.
 */
using BriveVik.Theming.Winforms.FlatStyleSupport;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
    [TypeConverter(typeof(FlatComboBoxAppearanceConverter))]
    public class FlatComboBoxAppearance : IFlatAppearance
    {
        /// <summary>
        /// Setters only store the value when this is null.
        /// </summary>
        private ComboBox owner;

        private Color _borderColor = SystemColors.Window;

        private int _borderSize = 1;

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Window")]
		public Color BorderColor
		{
			get
			{
				return _borderColor;
			}
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(1)]
		public int BorderSize
		{
			get
			{
				return _borderSize;
			}
			set
			{
				_borderSize = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Internal, so instances come from the owning control, as in ComboBoxFlattable's lazy
		/// getter.
		/// </summary>
		internal FlatComboBoxAppearance(ComboBox owner)
		{
			this.owner = owner;
		}

		private void Invalidate()
		{
			if (owner != null)
			{
				owner.Invalidate();
			}
		}
	}

    internal class FlatComboBoxAppearanceConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
