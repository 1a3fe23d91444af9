using FENRATRA.Core.Clone;
using FENRATRA.Talnedor.Core.Equipments.Grids;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Interfaces.VOPartVisual;
using FENRATRA.Talnedor.UI.WPF.Shared.Converters;
using FENRATRA.Talnedor.UI.WPF.Shared.VOResourceBuilder;
using FENRATRA.UI.Shared.Converters;
using FENRATRA.UI.ToolBox.ToolTip;
using FENRATRA.UI.ToolBox.UserControls;
using FENRATRA.UI.ToolBox.UserControls.Toast;
using FENRATRA.UI.Shared.ResReader;
using FENRATRA.UI.WPF.ToolBox.UserControls;
using Infragistics.Controls.Grids;
using Infragistics.Windows.DataPresenter;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared.ResourceView;
using FENRATRA.Talnedor.Core.Controls.ResourceView;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.UI.WPF.Shared.VOResourceBuilder.Base;
using FENRATRA.UI.WPF.ToolBox.UserControls.ToolColorPicker;
using FENRATRA.Talnedor.UI.WPF.Shared;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.Grids
{
    /// <summary>
    /// Interaction logic for GridsPartVisual.xaml
    /// </summary>
    public partial class GridsPartVisual : UserControlBase
    {
        /// <summary>
        /// The panel has no logic of its own. The layer and the colour editor are stacked
        /// vertically as declared in the XAML.
        /// </summary>
        public GridsPartVisual()
        {
            // InitializeComponent loads the XAML and assigns the named fields myPartVisualLayer
            // and colorEditor, so they stay null until it has run. Any code added here that uses
            // them must come after this call.
            InitializeComponent();
        }
    }
}
