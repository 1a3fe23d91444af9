/*
 * Kinds of change: a rename, or adding, removing, modifying or moving a field.
 */
namespace FENRATRA.Talnedor
{
    public enum ModificationType
    {
        Name,
        AddField,
        RemoveField,
        ModifyField,
        MoveField
    }
}
