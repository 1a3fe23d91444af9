namespace FENRATRA.Talnedor
{
	/// <summary>
	/// A system property the simulation defines: the project's system property manager refuses to
	/// remove it.
	/// </summary>
	public interface ISystemPredefinedProperty : ISystemProperty
	{
	}
}
