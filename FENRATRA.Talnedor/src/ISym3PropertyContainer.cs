namespace FENRATRA.Talnedor
{
    /// <summary>
    /// The properties a template holds (Template keeps one, reaching them through its setters).
    /// </summary>
    public interface ISym3PropertyContainer
    {
    }
}
