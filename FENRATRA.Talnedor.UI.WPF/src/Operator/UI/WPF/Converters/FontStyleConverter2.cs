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
        private System.Drawing.FontStyle _state;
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
            _state = state;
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
            // The flag named by the parameter is set or cleared on the last converted state, so
            // other flags already set are kept.
            switch (strPara)
            {
                case "1":
                    result = System.Drawing.FontStyle.Bold;
                    break;
                case "2":
                    result = System.Drawing.FontStyle.Italic;
                    break;
                case "4":
                    result = System.Drawing.FontStyle.Underline;
                    break;
                case "8":
                    result = System.Drawing.FontStyle.Strikeout;
                    break;
            }
            // An unknown parameter writes back Regular.
            if (result == System.Drawing.FontStyle.Regular)
                return result;
            _state = (value is bool && (bool)value) ? (_state | result) : (_state & ~result);
            return _state;
        }

        #endregion "Methods"
    }
}
