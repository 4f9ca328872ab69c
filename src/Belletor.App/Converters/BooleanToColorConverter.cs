using System;
using System.Globalization;
using Xamarin.Forms;

namespace Belletor.App.Converters
{
    /// <summary>
    /// Border colour of an entry from its focus: the secondary colour while focused; otherwise
    /// transparent on the login pages (parameter 0) and grey on the forms (any other parameter).
    /// </summary>
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool focused && focused)
            {
                return Application.Current.Resources["Secondary"];
            }
            return System.Convert.ToString(parameter) == "0" ? Color.Transparent : Application.Current.Resources["Gray-300"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
