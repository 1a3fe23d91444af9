/*
 * Data source view model whose behaviour all comes from ViewModelBaseEntity.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    public class ViewModelDataSource : ViewModelBaseEntity
    {
        public ViewModelDataSource(ISym3BaseEditor editor) : base (editor) { }

    }
}
