using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Converters
{
    /// <summary>
    /// Converter für die Komponente System.Drawing.FontStyle
    /// </summary>
    public sealed class FontStyleConverter2 : IValueConverter

    {
        #region "Methods"
        /// <summary>
        /// Convert.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            if (parameter == null)
                return false;

            var strPara = parameter.ToString();
            // This cast throws if the bound value is not a FontStyle; only null is screened out
            // above.
            var state = (System.Drawing.FontStyle)value;
            // The parameters equal the FontStyle flag values (Bold 1, Italic 2, Underline 4,
            // Strikeout 8). Each toggle tests one bit, so several can be true at once. For
            // example, Bold|Italic (3) gives true for "1" and for "2".
            switch (strPara)
            {
                case "1":
                    return (state & System.Drawing.FontStyle.Bold) != 0;
                case "2":
                    return (state & System.Drawing.FontStyle.Italic) != 0;
                case "4":
                    return (state & System.Drawing.FontStyle.Underline) != 0;
                case "8":
                    return (state & System.Drawing.FontStyle.Strikeout) != 0;
            }

            return false;
        }
        /// <summary>
        /// Convert back.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (parameter == null)
                return null;

            var strPara = parameter.ToString();
            var result = System.Drawing.FontStyle.Regular;
            // The result is the single flag named by the parameter; it is not combined with flags
            // already set on the source.
            switch (strPara)
            {
                case "1":
                    return result = System.Drawing.FontStyle.Bold;
                case "2":
                    return result = System.Drawing.FontStyle.Italic;
                case "4":
                    return result = System.Drawing.FontStyle.Underline;
                case "8":
                    return result = System.Drawing.FontStyle.Strikeout;
            }
            // An unknown parameter writes back Regular.
            return result;
        }

        #endregion "Methods"
    }
}
