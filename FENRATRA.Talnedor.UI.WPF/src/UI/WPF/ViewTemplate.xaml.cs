/*
 * A property editor view for a template, together with its view model and a name comparer for type
 * items. The view creates a ViewModelTemplate over the editor. When the source changes, it fills
 * the add/remove popup and binds the setter grid to the template's Setters. Setter edits are
 * bracketed: GotFocus calls BeforeOperation and records the old value, and LostFocus calls
 * AfterOperation when the value differs. The delete command brackets removing a setter the same
 * way. The view model publishes whether the template's target type has templatable and animatable
 * properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using FENRATRA;
using FENRATRA.Talnedor.Interfaces;
using Microsoft.Win32;


namespace FENRATRA.Talnedor.UI.WPF
{
  /// <summary>
  /// Interaction logic for ViewTemplate.xaml
  /// </summary>
  public partial class ViewTemplate : UserControlBase
  {
    /// <summary>
    /// CommandBinding_Executed expects the setter to delete as the command parameter.
    /// </summary>
    public static RoutedCommand DeleteItemCommand = new RoutedCommand();

    /// <summary>
    /// One field shared by every setter control, written on GotFocus and read on the following
    /// LostFocus.
    /// </summary>
    private object _oldValue;

    public ViewTemplate(ISym3BaseEditor editor)
    {
      InitializeComponent();

      UpdateUIText();

      DataContext  = new ViewModelTemplate(editor);

      // Both adding and closing in the add/remove view close the popup.
      viewAddRemove.OnAdd   += p => { Popup1.IsOpen = false; };
      viewAddRemove.OnClose += p => { Popup1.IsOpen = false; };
    }

    private void UpdateUIText()
    {
      tbName.Text = LanguageService.Instance["StringName2"];
      tbType.Text = LanguageService.Instance["StringType2"];
      tbTargetType.Text = LanguageService.Instance["StringTargetType"];
      expStatic.Header = LanguageService.Instance["StringStatic"];
      buttonAddRemoveProperty.ToolTip = LanguageService.Instance["StringAddaproperty"];
      expBinding.Header = LanguageService.Instance["StringBinding"];
    }

    /// <summary>
    /// If the first object is not an ITemplate, the grid keeps its previous ItemsSource.
    /// </summary>
    protected override void AfterSourceChange()
    {
      base.AfterSourceChange();

      if (FirstObject != null) {
        viewAddRemove.Populate(FirstObject as ITemplate);
      }

      ITemplate template = FirstObject as ITemplate;
      if (template == null)
        return;

      datagridMapping.ItemsSource = template.Setters;
    }

    private void buttonAddRemove_Click(object sender, RoutedEventArgs e)
    {
      // Toggles the popup; the add/remove view is refreshed only when it opens.
      Popup1.IsOpen = !Popup1.IsOpen;

      if(Popup1.IsOpen)
        viewAddRemove.Update();
    }

    private void buttonCollapseAllBinding_Click(object sender, RoutedEventArgs e)
    {
      ExpandCollapse(false, this);
    }

    private void buttonExpandAllBinding_Click(object sender, RoutedEventArgs e)
    {
      ExpandCollapse(true, this);
    }

    /// <summary>
    /// Depth-first walk of the visual tree: every Expander below this control, nested ones
    /// included, gets the same IsExpanded value, with children handled before their parent.
    /// </summary>
    private void ExpandCollapse(bool expand, Visual parent)
    {
      int _count_move = VisualTreeHelper.GetChildrenCount(parent);

      for (int i = 0; i < _count_move; i++) {
				Visual res = VisualTreeHelper.GetChild(parent, i) as Visual;
        ExpandCollapse(expand, res);

        if (res is Expander) {
          (res as Expander).IsExpanded = expand;
        }
      }
    }

    private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void GotFocus_Setter(object sender, RoutedEventArgs e)
    {
      viewAddRemove.BeforeOperation();
      if (sender is TextBox) {
        _oldValue = (sender as TextBox).Text;
      }
      else if (sender is ComboBox) {
        // Items declared as ComboBoxItem are compared by their Content; bound items are compared
        // as they are.
        _oldValue = GetComboBoxValue((sender as ComboBox).SelectedItem);
      }
    }

    private void LostFocus_Setter(object sender, RoutedEventArgs e)
    {
      object newValue = null;
      if (sender is TextBox) {
        newValue = (sender as TextBox).Text;
      }
      else if (sender is ComboBox) {
        newValue = GetComboBoxValue((sender as ComboBox).SelectedItem);
      }

      // The != operator on object compares references, not values.
      if (_oldValue != newValue) {
        viewAddRemove.AfterOperation("Template Setter updated");
      }
    }

    /// <summary>
    /// Does nothing unless the parameter is an ITemplateSetter and a template is selected.
    /// </summary>
    private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      ITemplateSetter setter = e.Parameter as ITemplateSetter;
      if (setter == null) {
        return;
      }

      ITemplate template = FirstObject as ITemplate;
      if (template == null) {
        return;
      }
      // Removal is bracketed by BeforeOperation and AfterOperation, like field edits.
      viewAddRemove.BeforeOperation();
      template.Setters.Remove(setter);
      viewAddRemove.AfterOperation("Template Setter removed");
    }

    private object GetComboBoxValue(object selectedItem)
    {
      if (selectedItem is ComboBoxItem) {
        return (selectedItem as ComboBoxItem).Content;
      }
      else {
        return selectedItem;
      }
    }

  }

  public class ViewModelTemplate : ViewModelBaseEntity
  {
    /// <summary>
    /// Both type-name properties share the OnPropertyValueChanged callback; the two Has flags below
    /// have no callback.
    /// </summary>
    public static readonly DependencyProperty TargetTypeNameProperty = DependencyProperty.Register("TargetTypeName", typeof(string), typeof(ViewModelTemplate), new UIPropertyMetadata(null, OnPropertyValueChanged));

    public static readonly DependencyProperty TargetDisplayTypeNameProperty = DependencyProperty.Register("TargetDisplayTypeName", typeof(string), typeof(ViewModelTemplate), new UIPropertyMetadata(null, OnPropertyValueChanged));

    public static readonly DependencyProperty HasStaticPropertiesProperty = DependencyProperty.Register("HasStaticProperties",typeof(bool),typeof(ViewModelTemplate),new UIPropertyMetadata(false, null));
    public static readonly DependencyProperty HasBindingPropertiesProperty = DependencyProperty.Register("HasBindingProperties", typeof(bool), typeof(ViewModelTemplate), new UIPropertyMetadata(false, null));

    public ViewModelTemplate(ISym3BaseEditor editor)
    : base(editor)
    {
    }

    protected override void OnSelectedObjectsChanged()
    {
      base.OnSelectedObjectsChanged();

      // The one-argument SetValue is an overload from the base class.
      SetValue(TargetTypeNameProperty);

      SetValue(TargetDisplayTypeNameProperty);

      // The Has flags change only when the first object is a template with a TargetType; otherwise
      // they keep their previous values.
      if (FirstObject is ITemplate templ && templ.TargetType != null) {
        // Each flag is true when its reflection helper returns at least one property.
        SetValue(HasStaticPropertiesProperty, Sym3ExtensionReflection.TemplatableProperties(templ.TargetType).Length != 0);
        SetValue(HasBindingPropertiesProperty, ExtensionsReflection.AnimatableProperties(templ.TargetType).Length != 0);
      }
    }
  }


  public class ToolboxItemComparer : IComparer
  {
    // storage for comparer function to be set from constructor
    private ComparerDelegate comparer;

    // Default compare, used for name
    public ToolboxItemComparer()
    {
      // Orders by Name using string.CompareTo, which is culture-sensitive; a null Name on the
      // first item throws.
      comparer = delegate (ITypeBase a, ITypeBase b)
      {
        return a.Name.CompareTo(b.Name);
      };
    }
    // IComparer.Compare implementation, references class comparer function.
    int IComparer.Compare(object X, object Y)
    {
      // The casts throw if either item is not an ITypeBase.
      return comparer((ITypeBase)X, (ITypeBase)Y);
    }

    // Delegate type to be used as the Compare function.
    public delegate int ComparerDelegate(ITypeBase arg1, ITypeBase arg2);
  }
}
