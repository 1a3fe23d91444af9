/*
 * Supplies WPF binding converters: a dotted IP string to and from an IPAddress, a colour Guid to
 * and from an IResourceColor in a project passed as converter parameter, a WinForms or WPF Color
 * to a SolidColorBrush, a value to double and back to uint, and a WinForms Bitmap to a
 * BitmapSource. The converters keep no state. Most catch conversion errors and return a default
 * value instead of throwing; PreviewColorConverter and ImageConverter support only the forward
 * direction.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.Windows.Interop;

namespace FENRATRA.Talnedor.UI.WPF.Converters
{
    public sealed class IPAddressConverter : IValueConverter
    {     

        /// <summary>
        /// Only the first four dot-separated parts are parsed. A non-string value returns an
        /// unfilled IPAddress, and a parse failure keeps the parts already set, so "10.0.x.1" sets
        /// IP1 to 10 and IP2 to 0 and leaves IP3 and IP4 unset.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var ip = new IPAddress();
            try
            {
                if (value is string)
                {
                    var str = (string)value;
                    var strarr = str.Split('.');
                    ip.IP1 = int.Parse(strarr[0]);
                    ip.IP2 = int.Parse(strarr[1]);
                    ip.IP3 = int.Parse(strarr[2]);
                    ip.IP4 = int.Parse(strarr[3]);
                }
            }
            catch (Exception)
            {

            }

            return ip;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var ip = value as IPAddress;
            // Null, or anything other than an IPAddress, falls back to the loopback address
            // string.
            if (ip == null)
                return "127.0.0.1";
            return ip.ToString();
        }        
    }
    #region Color

    public sealed class IResourceColorLookup : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The project must come through ConverterParameter; without it, or when the Guid is
            // null, the binding receives null.
            var proj = parameter as ISym3Project;
            if (proj == null) return null;
            var id = (Guid?)value;
            if (id.HasValue == false) return null;
            // A match that is not an IResourceColor also yields null.
            var color = ((FENRATRA.IBaseManager)proj.Colors).GetById(id.Value);
            return color as IResourceColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var color = value as IResourceColor;
            if (color == null) return null;
            return ((FENRATRA.IBaseObject)color).Id;
        }
    }
    public sealed class PreviewColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starting at zero means a null values array or any failed cast yields a fully
            // transparent black brush.
            byte a = 0, r = 0, g = 0, b = 0;
            try
            {
                if (values != null)
                {
                    // The first value wins when it is not null and is read as
                    // System.Drawing.Color; otherwise the second value is read as a WPF Color.
                    if (values[0] != null) //winforms
                    {
                        var tmp = (System.Drawing.Color)values[0];
                        a = tmp.A;
                        r = tmp.R;
                        g = tmp.G;
                        b = tmp.B;
                    }
                    else //WPF
                    {
                        var tmp = (Color)values[1];
                        a = tmp.A;
                        r = tmp.R;
                        g = tmp.G;
                        b = tmp.B;
                    }
                }
            }
            catch (Exception )
            { 
                
            }
            return new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
 
    #endregion
     
    public sealed class UInt32ToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            value.GetType();

            var d = (double)0;
            try
            {
                // A value that cannot become a double leaves the result at 0.
                d = System.Convert.ToDouble(value);
            }
            catch (Exception)
            {
                
              
            }
          

            return d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            value.GetType();

            uint u = 0;
            try
            {
                // Convert.ToUInt32 rounds to nearest with ties to even, so 3.7 becomes 4 and 2.5
                // becomes 2, while -5.0 overflows and the result stays 0.
                u = System.Convert.ToUInt32(value);
            }
            catch (Exception)
            {
            }

            return u;
        }
    }

    public sealed class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            try
            {
                // A value that is not a System.Drawing.Bitmap becomes null through the cast and so
                // converts to null; an exception escaping the helper yields an empty BitmapImage.
                return WinFormsBitmapToBitmapSource(value as System.Drawing.Bitmap);

            }
            catch
            {
                return new BitmapImage(); //fake empty bitmap
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        public static BitmapSource WinFormsBitmapToBitmapSource(System.Drawing.Bitmap source)
        {
            if (source == null)
                return null;

            BitmapSource bitSrc = null;

            // GetHbitmap creates a GDI bitmap handle owned by the caller, which the finally block
            // passes to Native.DeleteObject whether or not the conversion succeeds.
            var hBitmap = source.GetHbitmap();

            try
            {
                bitSrc = Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Win32Exception)
            {
                bitSrc = null;
            }
            finally
            {
                Native.DeleteObject(hBitmap);
            }

            return bitSrc;
        }


    }
}
