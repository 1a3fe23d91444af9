using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Converters
{
    /// <summary>
    /// Whether the editor of a property is enabled: it is unless the object's template (the value)
    /// sets that property (the parameter, the property's name), as the template then decides it.
    /// </summary>
    public class TemplateOverrideConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ITemplate template = value as ITemplate;
            string propertyName = parameter as string;
            return template == null || template.Setters == null || propertyName == null
                || !template.Setters.Any(setter => setter.PropertyName == propertyName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
