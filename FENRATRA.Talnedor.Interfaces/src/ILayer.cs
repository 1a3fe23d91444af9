namespace FENRATRA.Talnedor
{
    /// <summary>
    /// LayerId is the uint that identifies the layer in the scene graph.
    /// </summary>
    public interface ILayer : ISplitableBaseObject
    {
        /// <summary> Returns the way to identify the layer (in the scene graph and displayed in Sym³ tree) for object set through component PY code.</summary>
        uint LayerId { get; }
    }
}
