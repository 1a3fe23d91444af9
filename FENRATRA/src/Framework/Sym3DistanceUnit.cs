// Distances are kept in metres; the project's unit decides how they are shown.
namespace FENRATRA
{
	/// <summary>The unit a project's distances are shown in.</summary>
	public enum DistanceUnit { Metric, Imperial, Meter = Metric, Feet = Imperial }

	/// <summary>
	/// Converts between metres (the unit everything is stored in) and the unit currently shown:
	/// metres, or feet when the open project uses imperial measurements.
	/// </summary>
	public static class Sym3DistanceUnit
	{
		public const double MetresPerFoot = 0.3048;

		/// <summary>Set by the project from its DistanceUnit.</summary>
		public static bool UseImperialMeasurements { get; set; }

		public static double ConvertToCurrentUnit(double metres)
		{
			return UseImperialMeasurements ? metres / MetresPerFoot : metres;
		}

		public static double ConvertCurrentUnitToMetres(double value)
		{
			return UseImperialMeasurements ? value * MetresPerFoot : value;
		}
	}
}
