/*
 * A grid column that holds display settings for NumberWithBarCell cells: a positive maximum, a
 * negative minimum, gradient and border colours for positive and negative bars, a percent-append
 * flag and an optional type converter. Each setter returns early when the value is unchanged,
 * checks the sign where a range applies, stores the value and asks the owning grid, if there is
 * one, to repaint this column. The DefaultValue attributes match the field initializers, so the
 * designer does not serialize values left at their defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
	using TypeConverter = System.ComponentModel.TypeConverter;

    public class NumberWithBarColumn : DataGridViewColumn
    {
        /// <summary>
        /// Lets subclasses supply a different cell template.
        /// </summary>
        protected NumberWithBarColumn(DataGridViewCell cellTemplate) : base(cellTemplate)
        {
        }
        public NumberWithBarColumn() : base(new NumberWithBarCell())
        {
        }

        #region Class Properties

        [DefaultValue(100.0)]
        public double Maximum
        {
            get { return _maximum; }
            set
            {
                // Maximum must be zero or more. For example, 0 and 250.5 are stored, while -1
                // throws ArgumentOutOfRangeException and nothing changes.
                if (value == Maximum) return;
                if (value < 0) throw new ArgumentOutOfRangeException("value");
                _maximum = value;
                Invalidate();
            }
        }

        [DefaultValue(0.0)]
        public double NegativeMinimum
        {
            get { return _negMinimum; }
            set
            {
                if (value == NegativeMinimum) return;
                // The opposite rule applies here: NegativeMinimum must be zero or less, so -50 is
                // stored and 10 throws.
                if (value > 0) throw new ArgumentOutOfRangeException("value");
                _negMinimum = value;
                Invalidate();
            }
        }
        [DefaultValue(typeof(Color), "White")]
        public Color BarGradientStartColor
        {
            get { return _barGradientStartColor; }
            set
            {
                // Color equality also compares names, so setting Color.FromArgb(255, 255, 255) in
                // place of the named White counts as a change and causes a repaint.
                if (value == BarGradientStartColor) return;
                _barGradientStartColor = value;
                Invalidate();
            }
        }
        [DefaultValue(typeof(Color), "Blue")]
        public Color BarGradientEndColor
        {
            get { return _barGradientEndColor; }
            set
            {
                if (value == BarGradientEndColor) return;
                _barGradientEndColor = value;
                Invalidate();
            }
        }
        [DefaultValue(typeof(Color), "Blue")]
        public Color BarBorderColor
        {
            get { return _barBorderColor; }
            set
            {
                if (value == BarBorderColor) return;
                _barBorderColor = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "White")]
        public Color BarNegativeGradientStartColor
        {
            get { return _barNegativeGradientStartColor; }
            set
            {
                if (value == BarNegativeGradientStartColor) return;
                _barNegativeGradientStartColor = value;
                Invalidate();
            }
        }
        [DefaultValue(typeof(Color), "Orange")]
        public Color BarNegativeGradientEndColor
        {
            get { return _barNegativeGradientEndColor; }
            set
            {
                if (value == BarNegativeGradientEndColor) return;
                _barNegativeGradientEndColor = value;
                Invalidate();
            }
        }
        [DefaultValue(typeof(Color), "Orange")]
        public Color BarNegativeBorderColor
        {
            get { return _barNegativeBorderColor; }
            set
            {
                if (value == BarNegativeBorderColor) return;
                _barNegativeBorderColor = value;
                Invalidate();
            }
        }

        [DefaultValue(false)]
        public bool AppendPercentValue
        {
            get { return _appendPercentValue; }
            set
            {
                if (value == AppendPercentValue) return;
                _appendPercentValue = value;
                Invalidate();
            }
        }


        [DefaultValue(false)]
        public System.ComponentModel.TypeConverter TypeConverter
        {
            get { return _typeConverter; }
            set
            {
                // Converters are compared by reference, so a new instance of the same converter
                // class still counts as a change and causes a repaint.
                if (value == TypeConverter) return;
                _typeConverter = value;
                Invalidate();
            }
        }
        #endregion Class Properties

        #region Class Methods
        private void Invalidate()
        {
            // A column not yet added to a grid only stores the value, and no repaint is requested.
            DataGridView?.InvalidateColumn(Index);
        }
        #endregion  Class Methods

        #region Fields

        private double _maximum = 100.0;
        private double _negMinimum = 0.0;
        private Color _barGradientStartColor = Color.White;
        private Color _barGradientEndColor = Color.Blue;
        private Color _barBorderColor = Color.Blue;
        private Color _barNegativeGradientStartColor = Color.White;
        private Color _barNegativeGradientEndColor = Color.Orange;
        private Color _barNegativeBorderColor = Color.Orange;
        private bool _appendPercentValue = false;
        private TypeConverter _typeConverter = null;

        #endregion
    }
}
