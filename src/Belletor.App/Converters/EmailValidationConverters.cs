using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Belletor.App.Converters
{
    /// <summary>
    /// Shows the e-mail error (true) once the entry given as parameter has lost the focus holding
    /// text that is not an e-mail address.
    /// </summary>
    public class StringToBooleanConverter : IValueConverter
    {
        static readonly Regex Email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsInvalid(object isFocused, object entry)
        {
            var text = (entry as Entry)?.Text;
            return !(isFocused is bool focused && focused) && !string.IsNullOrEmpty(text) && !Email.IsMatch(text.Trim());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsInvalid(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Border colour of the e-mail entry: red while its text is not an e-mail address, else as
    /// BooleanToColorConverter gives it for the page variant.
    /// </summary>
    public class ErrorValidationColorConverter : IValueConverter
    {
        public string PageVariantParameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return StringToBooleanConverter.IsInvalid(value, parameter)
                ? Application.Current.Resources["Red"]
                : new BooleanToColorConverter().Convert(value, targetType, PageVariantParameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
