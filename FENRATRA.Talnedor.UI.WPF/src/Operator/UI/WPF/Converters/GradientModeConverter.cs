using System;
using System.Globalization;
using System.Windows.Data;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Converters
{
    /// <summary>
    /// Converter für die Komponente FENRATRA.Talnedor.Controls.ControlGradientStyle
    /// </summary>
    public sealed class GradientModeConverter : IValueConverter
    {
        #region "Methods"
        /// <summary>
        /// CONvert.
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

            // This cast throws if the bound value is not a ControlGradientStyle; only null is
            // screened out above.
            var state = (FENRATRA.Talnedor.Controls.ControlGradientStyle)value;
            // The numbers 1–7 are toggle positions, not the enum's numeric values. For example,
            // "7" stands for Vertical even though it is listed last. Each toggle is true for
            // exactly one gradient style.
            switch (strPara)
            {
                case "1":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.None;
                case "2":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.BackwardDiagonal;
                case "3":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.ForwardDiagonal;
                case "4":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.Horizontal;
                case "5":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.LightToDark;
                case "6":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.DarkToLight;
                case "7":
                    return state == FENRATRA.Talnedor.Controls.ControlGradientStyle.Vertical;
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

            if (value is bool && !(bool)value)
                return Binding.DoNothing;

            if (parameter == null)
                return null;

            var strPara = parameter.ToString();
            var result = FENRATRA.Talnedor.Controls.ControlGradientStyle.None;

            // An unchecked toggle writes nothing back. Otherwise the gradient style returned
            // depends solely on the parameter.
            switch (strPara)
            {
                case "1":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.None;
                case "2":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.BackwardDiagonal;
                case "3":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.ForwardDiagonal;
                case "4":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.Horizontal;
                case "5":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.LightToDark;
                case "6":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.DarkToLight;
                case "7":
                    return result = FENRATRA.Talnedor.Controls.ControlGradientStyle.Vertical;
            }
            // A parameter outside "1"–"7" writes back None.
            return result;
        }
        #endregion "Methods";
    }
}
