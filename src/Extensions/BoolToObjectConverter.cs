/*
 * Turns a bool binding value into one of two configured values of type T, and turns a value back
 * into true only when it equals TrueObject.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace garbeVio.Extensions
{
    public class BoolToObjectConverter<T> : IValueConverter
    {
        public T TrueObject { get; set; }
        public T FalseObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when the value is null or not a bool.
            return (bool)value ? TrueObject : FalseObject;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            T returnvalue = (T)value;
            return returnvalue.Equals(TrueObject);
        }
    }
}
