/*
 * Checks that text entered as an alarm priority rank is a number inside a range and that no other
 * priority of the project already uses it. Through a binding, WPF calls the three-argument
 * Validate, which stores the edited priority in _Priority and then delegates to the two-argument
 * overload. That overload passes the priority to IsRankSet as the one to exclude. With no Project,
 * or a project without AlarmPriorities, every input passes.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF.ValidationRules
{
    public class AlarmPriorityRankingValidationRule : ValidationRule
    {
        private double _min;
        private double _max;

        private ISym3Project _Project;

        private IAlarmPriority _Priority;

        public AlarmPriorityRankingValidationRule()
        {
            // These bounds span the whole double range, and nothing in the class changes them.
            _min = double.MinValue;
            _max = double.MaxValue;
        }

        public ISym3Project Project
        {
            get { return _Project; }
            set { _Project = value; }
        }

        /// <summary>
        /// The priority being edited is the first object of the view model the binding reads; its
        /// own rank does not count as used.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
        {
            // The priority is kept in a field, so a later direct call to the two-argument overload
            // reuses the priority from the last binding call.
            _Priority = ((owner as BindingExpression)?.DataItem as ViewModelBaseEntity)?.FirstObject as IAlarmPriority;
            return Validate(value, cultureInfo);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (Project == null) return ValidationResult.ValidResult;
            if (Project.AlarmPriorities == null) return ValidationResult.ValidResult;

            double rank = 0;

            // The priority being edited is left out of the in-use check; with none known every
            // priority counts.
            IAlarmPriority priorityToTest = _Priority;

            try
            {
                // Empty text leaves rank at 0, and 0 still goes through the range and in-use
                // checks. double.Parse uses the thread's current culture, not the cultureInfo
                // argument. For example, "12.5" gives 12.5 where the period is the decimal
                // separator.
                if (((string)value).Length > 0)
                    rank = double.Parse((string)value);
            }
            catch (System.Exception e)
            {
                // A value that is null or not a string fails inside the try as well, so it also
                // ends here with the exception message.
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }
            if ((rank < _min) || (rank > _max))
            {
                return new ValidationResult(false,
              "Please enter a value in the range: " + _min + " - " + _max + ".");
            }

            if (Project.AlarmPriorities.IsRankSet(rank, priorityToTest))
                return new ValidationResult(false, "Ranking value is already used, please enter another value");

            return new ValidationResult(true, null);

        }
    }
}
