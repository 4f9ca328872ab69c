using System;
using System.Globalization;
using Belletor.App.Entities;
using Xamarin.Forms;

namespace Belletor.App.Converters
{
    /// <summary>
    /// Visible when the bound flag is false (e.g. the "no items" text while HasItems is false).
    /// </summary>
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }

    /// <summary>
    /// Visible while the page registers (Operacion.Alta).
    /// </summary>
    public class OperacionAltaToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Operacion operacion && operacion == Operacion.Alta;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Visible while the page edits (Operacion.Edicion).
    /// </summary>
    public class OperacionEditarToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Operacion operacion && operacion == Operacion.Edicion;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
