using System;
using System.Globalization;
using System.Windows.Data;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Converters
{
    /// <summary>
    /// Converter für die Komponente System.Windows.Forms.DockStyle
    /// </summary>
    public sealed class DockStyleConverter : IValueConverter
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

            // The parameter is compared as a string, so a XAML literal and a boxed int select the
            // same case.
            var strPara = parameter.ToString();
            // This cast throws if the bound value is not a DockStyle; only null is screened out
            // above.
            var state = (System.Windows.Forms.DockStyle)value;
            // The parameter numbers 1–6 are toggle positions, not DockStyle's numeric values. Each
            // toggle matches exactly one dock style.
            switch (strPara)
            {
                case "1":
                    return state == System.Windows.Forms.DockStyle.None;
                case "2":
                    return state == System.Windows.Forms.DockStyle.Left;
                case "3":
                    return state == System.Windows.Forms.DockStyle.Top;
                case "4":
                    return state == System.Windows.Forms.DockStyle.Right;
                case "5":
                    return state == System.Windows.Forms.DockStyle.Bottom;
                case "6":
                    return state == System.Windows.Forms.DockStyle.Fill;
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

            if (value is bool && !(bool)value)
                return Binding.DoNothing;

            var strPara = parameter.ToString();
            var result = System.Windows.Forms.DockStyle.None;
            // An unchecked toggle writes nothing back. Otherwise only the parameter decides the result.
            switch (strPara)
            {
                case "1":
                    return result = System.Windows.Forms.DockStyle.None;
                case "2":
                    return result = System.Windows.Forms.DockStyle.Left;
                case "3":
                    return result = System.Windows.Forms.DockStyle.Top;
                case "4":
                    return result = System.Windows.Forms.DockStyle.Right;
                case "5":
                    return result = System.Windows.Forms.DockStyle.Bottom;
                case "6":
                    return result = System.Windows.Forms.DockStyle.Fill;
            }
            // A parameter outside "1"–"6" writes back DockStyle.None.
            return result;
        }

        #endregion "Methods"
    }
}
