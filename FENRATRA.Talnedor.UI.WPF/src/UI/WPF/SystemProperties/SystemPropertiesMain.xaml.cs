using System;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.SystemProperties
{
    /// <summary>
    /// The property panel of the project's system properties (predefined or user made): the value
    /// type is shown, the value and description edited.
    /// </summary>
    public partial class SystemPropertiesMain : UserControlBase
    {
        public SystemPropertiesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            Editor = editor;
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbValue.Text = LanguageService.Instance["StringValue"];
            tbDescription.Text = LanguageService.Instance["StringDescription"];
            DataContext = new ViewModelSystemProperty(editor);
        }
    }

    /// <summary>View model of the system properties selected.</summary>
    public class ViewModelSystemProperty : ViewModelBaseEntity
    {
        public ViewModelSystemProperty(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(TypeProperty);
            SetValue(ValueProperty);
            SetValue(DescriptionProperty);
        }

        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(Type), typeof(ViewModelSystemProperty), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ViewModelSystemProperty), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ViewModelSystemProperty), new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
