/*
 * Ways a transient position can change: forward, backward, jam, unjam or lateral.
 */
namespace FENRATRA.Talnedor
{
    public enum TransientPositionModification
    {
        Forward,
        Backward,
        Jam,
        Unjam,
        Lateral
    }
}
