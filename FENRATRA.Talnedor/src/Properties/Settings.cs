using System.Configuration;

namespace FENRATRA.Talnedor.Properties
{
	/// <summary>
	/// The core's application settings. The schema level of a project is named here
	/// (Sym3DesignerProject imports it by alias); no setting is read through this class.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		public enum SchemaLevel
		{
		}
	}
}
