/*
 * Add-in contract with name, description, author and version strings, an editor reference, an Init
 * call that takes an editor, and a ribbon handler.
 */
namespace FENRATRA.Talnedor
{
    public interface IAddIn
    {
        string Name { get; }
        string Description { get; }

        string Author { get; }
        string Version { get; }

        ISym3BaseEditor Editor { get; }
        void Init(ISym3BaseEditor editor);
        IAddInRibbon AddInRibbon { get;}
    }
}
