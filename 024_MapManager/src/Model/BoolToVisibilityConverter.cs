/*
 * Maps a bool to one of two configurable Visibility values for WPF bindings, Visible and Collapsed
 * unless changed, and maps those values back to a bool.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MapManager.Model
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public Visibility TrueValue { get; set; }

        public Visibility FalseValue { get; set; }

        public BoolToVisibilityConverter()
        {
            // set defaults
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a bool, null included, converts to null.
            if (!(value is bool))
            {
                return null;
            }
            return (bool)value ? this.TrueValue : this.FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // TrueValue is tested first, so if both values are set alike, converting back yields
            // true; any other value yields null.
            if (object.Equals(value, this.TrueValue))
            {
                return true;
            }
            if (object.Equals(value, this.FalseValue))
            {
                return false;
            }
            return null;
        }

        #endregion
    }
}
