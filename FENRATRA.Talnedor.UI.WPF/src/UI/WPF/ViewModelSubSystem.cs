/*
 * Subsystem view model whose behaviour all comes from ViewModelBaseEntity.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
    public class ViewModelSubSystem : ViewModelBaseEntity
    {
        public ViewModelSubSystem(ISym3BaseEditor editor) : base (editor) { }
    }
}
