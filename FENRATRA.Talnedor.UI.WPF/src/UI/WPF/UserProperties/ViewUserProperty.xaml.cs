using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.UserProperties
{
    /// <summary>
    /// The property panel of a user property definition: the type it belongs to and its value type
    /// are shown, its group and description edited.
    /// </summary>
    public partial class ViewUserProperty : UserControlBase
    {
        public ViewUserProperty(ISym3BaseEditor editor)
        {
            InitializeComponent();
            Editor = editor;
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbOwner.Text = LanguageService.Instance["StringOwner"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbGroup.Text = LanguageService.Instance["StringGroup"];
            tbDescription.Text = LanguageService.Instance["StringDescription"];
            DataContext = new ViewModelUserProperty(editor);
        }
    }

    /// <summary>View model of the user properties selected.</summary>
    public class ViewModelUserProperty : ViewModelBaseEntity
    {
        public ViewModelUserProperty(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(OwnerTypeNameProperty);
            SetValue(PropertyTypeProperty);
            SetValue(GroupProperty);
            SetValue(DescriptionProperty);
        }

        public static readonly DependencyProperty OwnerTypeNameProperty = DependencyProperty.Register("OwnerTypeName", typeof(string), typeof(ViewModelUserProperty), new UIPropertyMetadata(null));
        public static readonly DependencyProperty PropertyTypeProperty = DependencyProperty.Register("PropertyType", typeof(UserPropertyType?), typeof(ViewModelUserProperty), new UIPropertyMetadata(null));
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof(string), typeof(ViewModelUserProperty), new UIPropertyMetadata(null, OnPropertyValueChanged));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ViewModelUserProperty), new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
