/*
 * Action contract that carries one settable language value beyond the base action.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionChangeLanguage: IBaseAction
    {
        ILanguage Language { get; set; }
    }
}
