using System;
using System.Globalization;
using System.Windows.Data;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Converters
{
    /// <summary>
    /// Converter für die Komponente FENRATRA.Talnedor.Controls.ControlBorderStyle
    /// </summary>
    public sealed class BorderStyleConverter : IValueConverter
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

            // The parameter is compared as a string, so a XAML literal "2" and a boxed int 2
            // select the same case.
            var strPara = parameter.ToString();

            // This cast throws if the bound value is not a ControlBorderStyle; only null is
            // screened out above.
            var state = (FENRATRA.Talnedor.Controls.ControlBorderStyle)value;
            // The parameter numbers are positions of the toggles, not the enum's numeric values.
            // Each toggle is true only for its one style, so exactly one of them is checked.
            switch (strPara)
            {
                case "1":
                    return state == FENRATRA.Talnedor.Controls.ControlBorderStyle.None;
                case "2":
                    return state == FENRATRA.Talnedor.Controls.ControlBorderStyle.FixedSingle;
                case "3":
                    return state == FENRATRA.Talnedor.Controls.ControlBorderStyle.Fixed3D;
                case "4":
                    return state == FENRATRA.Talnedor.Controls.ControlBorderStyle.Fixed3DRaised;
                case "5":
                    return state == FENRATRA.Talnedor.Controls.ControlBorderStyle.Fixed3DStock;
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
            var result = FENRATRA.Talnedor.Controls.ControlBorderStyle.None;

            // An unchecked toggle writes nothing back. Otherwise the style
            // returned depends on the parameter alone.
            switch (strPara)
            {
                case "1":
                    return result = FENRATRA.Talnedor.Controls.ControlBorderStyle.None;
                case "2":
                    return result = FENRATRA.Talnedor.Controls.ControlBorderStyle.FixedSingle;
                case "3":
                    return result = FENRATRA.Talnedor.Controls.ControlBorderStyle.Fixed3D;
                case "4":
                    return result = FENRATRA.Talnedor.Controls.ControlBorderStyle.Fixed3DRaised;
                case "5":
                    return result = FENRATRA.Talnedor.Controls.ControlBorderStyle.Fixed3DStock;
            }
            // A parameter outside "1"–"5" writes back None.
            return result;
        }

        #endregion "Methods"
    }
}
