/*
 * Maps a bound boolean to Visibility for WPF bindings: true shows the element, while false or null
 * hide it but keep its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace RalbeDex._0.Pages
{
    class Bool2VisibilyConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Hidden;
            // A value that is neither null nor a boolean makes this cast throw
            // InvalidCastException.
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
