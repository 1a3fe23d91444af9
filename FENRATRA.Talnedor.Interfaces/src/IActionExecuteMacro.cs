/*
 * Action contract holding the macro text and the kind of macro it is.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionExecuteMacro: IBaseAction
    {
        string Macro { get; set; }
        Sym3MacroType MacroType { get; set; }
    }
}
