/*
 * Turns a DeviceIOType value into a small icon for WPF bindings. Output gets the output image, and
 * any other non-null value gets the input image. The conversion works one way only.
 */
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment;
using Infragistics.Windows.DataPresenter;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace FENRATRA.Talnedor.UI.WPF.Converters
{
    class ConverterDeviceIOTypeToImage : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives no image instead of reaching the cast below. A non-null value
            // that is not a DeviceIOType throws InvalidCastException there.
            if (value == null) return null;

            DeviceIOType iotype = (DeviceIOType) value;
            string uri = "../Images/Input16.png";

            if (iotype == DeviceIOType.Output)
                uri = "../Images/Output16.png";

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(uri, UriKind.Relative);
            image.EndInit();

            return image;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
