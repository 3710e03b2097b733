/*
 * With no parameter, passes a bool straight through; with one, reports whether the bound value
 * equals that parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public class BoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter == null)
			{
				return (bool)value;
			}
			return parameter.Equals(value);
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter == null)
			{
				return (bool)value;
			}
			// Unchecking writes nothing back, so only a true value sets the source to the
			// parameter.
			return (value is bool isSet && isSet) ? parameter : Binding.DoNothing;
		}
	}
}
