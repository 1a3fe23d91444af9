using System;

namespace FENRATRA.Attributes
{
	/// <summary>
	/// Marks a public field that ApplicationSettings.SaveParams writes to the settings file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ApplicationSettingsAttribute : Attribute
	{
	}
}
