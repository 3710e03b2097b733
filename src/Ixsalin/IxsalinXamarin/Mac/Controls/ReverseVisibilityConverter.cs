/*
 * Negates a bool. With a parameter, it returns false when the value equals that parameter and true
 * otherwise. It works one way only, since ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public class ReverseVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (parameter == null)
			{
				if ((bool)value)
				{
					return false;
				}
				return true;
			}
			if (parameter.Equals(value))
			{
				return false;
			}
			return true;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
