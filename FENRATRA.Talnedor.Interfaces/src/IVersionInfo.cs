/*
 * Exposes a version as full and short strings plus major, minor, build and stream numbers.
 */
namespace FENRATRA.Talnedor
{
    public interface IVersionInfo
    {
        string Full { get; }
        string Short { get; }
        int Major { get; }
        int Minor { get; }
        int BuildNumber { get; }
        int Stream { get; }
    }
}
