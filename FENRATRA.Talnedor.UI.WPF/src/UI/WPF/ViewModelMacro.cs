/*
 * Declares two dependency properties for a view model: a macro string and an optional macro type.
 * Both default to null and share one change callback. When the selected objects change, the base
 * handling runs first, and then each property is set again through the one-argument SetValue.
 */
using System.Windows;
using FENRATRA.Talnedor.Core;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF;

public class ViewModelMacro : ViewModelBaseEntity
{
    public static readonly DependencyProperty MacroProperty =
        DependencyProperty.Register("Macro", typeof(string), typeof(ViewModelMacro),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    public static readonly DependencyProperty MacroTypeProperty =
        DependencyProperty.Register("MacroType", typeof(Sym3MacroType?), typeof(ViewModelMacro),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));


    public ViewModelMacro(ISym3BaseEditor editor) : base(editor)
    {
    }

    protected override void OnSelectedObjectsChanged()
    {
        base.OnSelectedObjectsChanged();
        SetValue(MacroProperty);
        SetValue(MacroTypeProperty);
    }
}
