/*
 * Two frame types; Frame4E is 0 and so is the enum's default value.
 */
namespace FENRATRA.Talnedor
{
    public enum MCFrameTypeEnum
    {
        Frame4E,
        Frame3E
    }
}
