/*
 * Supplies WPF ValidationRule subclasses that check what the user typed into bound controls and
 * return a ValidationResult with an error message on failure. The Int16, Int32, UInt16, UInt32 and
 * Double rules share one pattern: cast the value to string, parse it unless it is empty, turn any
 * cast or parse exception into a failed result carrying the exception message, then compare the
 * number with Min and Max, which default to the full range of the type. An empty string is never
 * rejected by parsing in those rules or in the even-number rule; it becomes zero and is judged by
 * the range or sign check alone. The GUID and rack-parameter rules reject null or non-string input
 * before doing anything else.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Controls;

using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interop;
using FENRATRA;

namespace FENRATRA.Talnedor.UI.WPF
{
	public class DeviceIOElementSizeValidationRule:ValidationRule
	{
		public DeviceIOElementSizeValidationRule() : base(){}

		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			int intValue = 0;
			try
			{
					// Unboxing succeeds only for a boxed int: a string such as "4" throws
					// InvalidCastException and null throws NullReferenceException, and both become
					// a failed result in the catch.
					intValue = (int)value;
			}
			catch (Exception e)
			{
				return new ValidationResult(false, "Illegal characters or " + e.Message);
			}
			// Marshal.SizeOf gives 4, 2 and 1 for these types, so only 1, 2 and 4 pass; a value
			// such as 3 or 8 gets the localized size message.
			if ( intValue != Marshal.SizeOf( typeof( uint ) )  &&
				intValue != Marshal.SizeOf( typeof( ushort ) )  &&
				intValue != Marshal.SizeOf( typeof( byte ) ) )
			{
				return new ValidationResult( false, LanguageService.Instance[ "StringValidationRuleDeviceIOElementSize" ] );
			}
			return new ValidationResult(true, null);
		}
	}
	public class DoubleValidationRule : ValidationRule
    {
        /// <summary>
        /// The bounds are kept as set; Validate passes them through
        /// Sym3DistanceUnit.ConvertToCurrentUnit on every call instead of storing converted values.
        /// </summary>
        private double _min;
        private double _max;

        public DoubleValidationRule()
        {
            _min = Double.MinValue;
            _max = Double.MaxValue;
        }

        public double Min
        {
            get { return _min; }
            set { _min = value; }
        }

		public double Max
		{
			get { return _max; }
			set { _max = value; }
		}

        public override ValidationResult Validate(
            object value, CultureInfo cultureInfo)
        {
            double d = 0;
            try
            {
                // Double.Parse(string) uses the current thread culture, not the cultureInfo
                // argument; empty text skips parsing and is checked as 0.
                if (((string)value).Length > 0)
                    d = Double.Parse((string)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false,
                    "Illegal characters or " + e.Message);
            }

            // Update the range in the local unit
            double MinFeet = Sym3DistanceUnit.ConvertToCurrentUnit(Min);
            double MaxFeet = Sym3DistanceUnit.ConvertToCurrentUnit(Max);

            // The parsed number is compared with the converted bounds, not the raw Min and Max,
            // and the message prints those converted values so it matches the comparison actually
            // made.
            if ((d < MinFeet) || (d > MaxFeet))
            {
                return new ValidationResult(false,
                    "Please enter a value in the range: "
                        + (MinFeet) + " - " + (MaxFeet) + ".");
            }
            return new ValidationResult(true, null);
        }
    }
	
	public class GUIDValidationRule:ValidationRule
	{
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			string stringValue = value as string;
			if (stringValue == null)
				return new ValidationResult(false, "Input is not a string.");
			Guid result;
			// Any format Guid.TryParse recognizes passes, and so does an empty string, so the
			// field may be left blank.
			return	(Guid.TryParse(stringValue, out result) ||
						(stringValue.Length == 0)) ?
						new ValidationResult(true, null) :
						new ValidationResult(false, "Input is not a GUID.");
			
		}
	}

	public class Int16ValidationRule : ValidationRule
	{
		private Int16 _min;
		private Int16 _max;

		public Int16ValidationRule()
		{
			_min = Int16.MinValue;
			_max = Int16.MaxValue;
		}

		public Int16 Min
		{
			get { return _min; }
			set { _min = value; }
		}

		public Int16 Max
		{
			get { return _max; }
			set { _max = value; }
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			Int16 intValue = 0;
			try
			{
				// Empty text leaves intValue at 0, so with Min = 1 a blank field fails the range
				// check; text outside -32768 to 32767 makes Int16.Parse throw OverflowException,
				// which the catch reports.
				if (((string)value).Length > 0)
					intValue = Int16.Parse((string)value);
			}
			catch (Exception e)
			{
				return new ValidationResult(false, "Illegal characters or " + e.Message);
			}
			if ((intValue < Min) || (intValue > Max))
			{
				return new ValidationResult(false, "Please enter a value in the range: " + Min + " - " + Max + ".");
			}
			return new ValidationResult(true, null);
		}
	}

	public class PositiveNonZeroEvenValidationRule : ValidationRule
	{
		public PositiveNonZeroEvenValidationRule() : base() { }

		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			int intValue = 0;
			try
			{
				string s = (string)value;
				if (s.Length > 0)
					intValue = Int32.Parse(s);
			}
			catch (Exception e)
			{
				return new ValidationResult(false, "Illegal characters or " + e.Message);
			}
			// Empty text becomes 0 and is rejected here along with negatives and odd numbers: "6"
			// passes, while "7" and "-2" fail.
			if (intValue <= 0 || intValue % 2 != 0)
			{
				return new ValidationResult(false, "Please enter a positive, non-zero, even number.");
			}
			return ValidationResult.ValidResult;
		}
	}

	public class Int32ValidationRule : ValidationRule
    {
        private Int32 _min;
        private Int32 _max;

        public Int32ValidationRule()
        {
            _min = Int32.MinValue;
            _max = Int32.MaxValue;
        }

        public Int32 Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public Int32 Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(
            object value, CultureInfo cultureInfo)
        {
            Int32 intValue = 0;
            try
            {
                if (((string)value).Length > 0)
                    intValue = Int32.Parse((string)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false,
                    "Illegal characters or " + e.Message);
            }
            // If Min is set above Max, no value can pass this check.
            if ((intValue < Min) || (intValue > Max))
            {
                return new ValidationResult(false,
                    "Please enter a value in the range: "
                        + Min + " - " + Max + ".");
            }
            return new ValidationResult(true, null);
        }
    }

    public class RackDisplayParametersValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string asString = value as string;
            if (asString == null)
                return new ValidationResult(false, "Input is not a string.");
            // Each string the verifier returns describes one problem; an empty array means the
            // text is valid.
            string[] issues = RackDisplayParametersVerifier.Verify(asString);

            if (issues.Length != 0)
            {
                // The issues are joined one per line so a single error message lists all of them.
                StringBuilder issueMessage = new StringBuilder();
                foreach (string issue in issues)
                {
                    issueMessage.AppendLine(issue);
                    
                }
                return new ValidationResult(false, issueMessage.ToString());
            }
                
            else
                return new ValidationResult(true, null);
        }
    }


    public class UInt16ValidationRule : ValidationRule
    {
        private UInt16 _min;
        private UInt16 _max;

        public UInt16ValidationRule()
        {
            _min = UInt16.MinValue;
            _max = UInt16.MaxValue;
        }

        public UInt16 Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public UInt16 Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(
            object value, CultureInfo cultureInfo)
        {
            UInt16 intValue = 0;
            try
            {
                // UInt16.Parse throws OverflowException for negative text such as "-1", so
                // negatives are reported as parse failures rather than range failures.
                if (((string)value).Length > 0)
                    intValue = UInt16.Parse((string)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false,
                    "Illegal characters or " + e.Message);
            }
            if ((intValue < Min) || (intValue > Max))
            {
                return new ValidationResult(false,
                    "Please enter a value in the range: "
                        + Min + " - " + Max + ".");
            }
            return new ValidationResult(true, null);
        }
    }

    public class UInt32ValidationRule : ValidationRule
    {
        private UInt32 _min;
        private UInt32 _max;

        public UInt32ValidationRule()
        {
            _min = UInt32.MinValue;
            _max = UInt32.MaxValue;
        }

        public UInt32 Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public UInt32 Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(
            object value, CultureInfo cultureInfo)
        {
            UInt32 intValue = 0;
            try
            {
                // As in the UInt16 rule, an empty field validates as 0 and passes with the default
                // Min of 0.
                if (((string)value).Length > 0)
                    intValue = UInt32.Parse((string)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false,
                    "Illegal characters or " + e.Message);
            }
            if ((intValue < Min) || (intValue > Max))
            {
                return new ValidationResult(false,
                    "Please enter a value in the range: "
                        + Min + " - " + Max + ".");
            }
            return new ValidationResult(true, null);
        }
    }
}
