namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Identifier is the logical processor's uint id.
    /// </summary>
    public interface ILogicalProcessor : IBaseObject
    {
        /// <summary> Returns the possible values of the identifier  in model DLP components and in NodeManager component.</summary>
        uint Identifier { get; }
    }
}
