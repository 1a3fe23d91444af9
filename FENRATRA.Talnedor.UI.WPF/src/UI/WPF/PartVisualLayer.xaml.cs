/*
 * A user control that, once built, shows localized labels looked up by key, and refreshes its
 * layer editor whenever its source changes.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF;
/// <summary>
/// PartVisualLayer.xaml 的互動邏輯
/// </summary>
public partial class PartVisualLayer : UserControlBase
{
    public PartVisualLayer()
    {
        // This must run before UpdateUIText, because the tbSelectable and tbLayer elements are
        // created here.
        InitializeComponent();
        UpdateUIText();
    }

    private void UpdateUIText()
    {
        tbSelectable.Text = FENRATRA.LanguageService.Instance["StringSelectable"];
        tbLayer.Text = FENRATRA.LanguageService.Instance["StringLayer"];
    }

    protected override void AfterSourceChange()
    {
        base.AfterSourceChange();
        layerEditor.Update();
    }
}
