using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Converters
{
    /// <summary>
    /// Converter für die Texte innerhalb der ToolTips.
    /// </summary>
    internal class TooltipTextVariableConverter : IMultiValueConverter
    {
        #region "Methods"
        /// <summary>
        /// Convert der Variablen.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values,Type targetType,object parameter,CultureInfo culture)
        {
            //Sicherheitsprüfung
            if(values == null) 
                return null;
            //Es werden zwei Parameter übergeben
            if (values.Count() != 2)
                return null;

            // The first value is the text containing variables, and it is resolved in its ToString
            // form.
            object textValue = values[0];
            if (textValue == null)
                return null;
            string text = textValue.ToString();

            IBaseObject baseObj = null;
            // The second value is optional context. Without a ViewModelControlTextDisplay, the
            // text is still resolved but with no base object.
            if (values[1] != null)
            {
                if(values[1] is ViewModelControlTextDisplay vmTextDisplay)
                {
                    // Only the display's FirstObject is used as context, and only when it is an
                    // IBaseObject.
                    baseObj = vmTextDisplay.FirstObject as IBaseObject;
                }
            }
            // All other resolve arguments are passed as null, so variables are resolved against
            // this base object or none at all.
            return TextVariables.Resolve(null, null, text, baseObj, null, null);
        }
        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion "Methods"
    }
}
