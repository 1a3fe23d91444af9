using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Operator.UI.WPF.AlarmDisplay;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Converters
{
    /// <summary>
    /// Converter, der aus den zwei Werten die Hintergundfarbe für DataGridRow bestimmt.
    /// </summary>
    public sealed class AlarmRowColorMultiConverter : IMultiValueConverter
    {

        #region "Methods"

        /// <summary>
        /// Multibinding-Convert, der den Alarm verarbeitet und entsprechende Farbe zurückgibt.
        /// </summary>
        /// <param name="values">[0] = x, [1] = Alarm</param>
        /// <param name="targetType">DO NOT USE</param>
        /// <param name="parameter">DO NOT USE</param>
        /// <param name="culture">DO NOT USE</param>
        /// <returns>Farbe für Datarow</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A new white brush is created on every call and returned whenever the alarm, its
            // project or its priority cannot be resolved.
            var defaultBrush = new SolidColorBrush(Colors.White);
            if (values == null)
            {
                //ignore this
                return defaultBrush;
            }
            if (values.Length == 0)
            {
                //ignore this
                return defaultBrush;
            }

            // Only the second binding value is read; it must be an IRuntimeAlarm, and the first
            // value is never inspected.
            if (!(values[1] is IRuntimeAlarm alarm))
            {
                //ignore this
                return defaultBrush;
            }
            if (alarm.AlarmDefinition == null)
            {
                //ignore this
                return defaultBrush;
            }
            // The alarm's colors come from the priority table of the project that owns its
            // definition, so that project must be an ISym3Project.
            var sym3proj = alarm.AlarmDefinition.BaseProject as FENRATRA.Talnedor.ISym3Project;
            if (sym3proj == null)
            {
                //ignore this
                return defaultBrush;
            }
            // The alarm's Priority is used as the key into the project's priority table; an
            // unknown key yields null and falls back to white.
            var priority = sym3proj.AlarmPriorities.Get(alarm.Priority) as FENRATRA.Talnedor.IAlarmPriority;
            if (priority == null)
            {
                //ignore this
                return defaultBrush;
            }
            // Each of the four state combinations has its own color slot on the priority. A slot
            // left unset breaks out of the switch and ends at the white default.
            switch (alarm.AlarmState)
            {
                case AlarmState.Active_Acknowledged:
                    if (priority.ActiveAcknowledgedColor != null)
                    {
                        // The brush is looked up by color name through the shared
                        // AlarmColorService, so renaming a color in the priority changes which
                        // brush is returned.
                        return AlarmColorService.Instance.GetColorByName(priority.ActiveAcknowledgedColor.Name);
                    }

                    break;

                case AlarmState.InActive_Acknowledged:
                    if (priority.InActiveAcknowledgedColor != null)
                    {
                        return AlarmColorService.Instance.GetColorByName(priority.InActiveAcknowledgedColor.Name);
                    }

                    break;

                case AlarmState.Active_UnAcknowledged:
                    if (priority.ActiveUnAcknowledgedColor != null)
                    {
                        return AlarmColorService.Instance.GetColorByName(priority.ActiveUnAcknowledgedColor.Name);
                    }

                    break;

                case AlarmState.InActive_UnAcknowledged:
                    if (priority.InActiveUnAcknowledgedColor != null)
                    {
                        return AlarmColorService.Instance.GetColorByName(priority.InActiveUnAcknowledgedColor.Name);
                    }
                    break;
            }

            // Reached for any state not listed above and for any state whose color slot is null.
            return defaultBrush;
        }
        /// <summary>
        /// NotImplementedException
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion "Methods"
    }
}
