/*
 * Older action kinds from ExecutePath to Separator, and macro types Client (0) and Server (1).
 */
namespace FENRATRA.Talnedor
{
    public enum Sym3OldAction
    {
        ExecutePath,
        OpenWindow,
        OpenPopup,
        DisplayProperties,
        Separator
    }

    public enum Sym3MacroType
    {
        Client = 0,
        Server = 1,
    }
}
