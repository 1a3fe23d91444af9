/*
 * The two chute shapes that IChute's ChuteType can take.
 */
namespace FENRATRA.Talnedor.Equipment
{
    public enum ChuteType
    {
        Straight = 0,
        Spiral = 1,
    }
}
