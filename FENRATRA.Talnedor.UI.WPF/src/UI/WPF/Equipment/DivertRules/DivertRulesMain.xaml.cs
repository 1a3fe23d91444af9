/*
 * Hosts the divert-rule view: once the XAML is built, its DataContext becomes a
 * ViewModelDivertRule made from the given editor, so bindings resolve against it.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.OpcDAClient;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.DivertRules
{
    public partial class DivertRulesMain : UserControlBase
    {
        public DivertRulesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();

            DataContext = new ViewModelDivertRule(editor);
        }
    }
}
