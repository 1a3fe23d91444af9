using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>The property panel of a logical processor: its name (in the title) and identifier.</summary>
    public partial class ViewLogicalProcessor : UserControlBase
    {
        public ViewLogicalProcessor(ISym3BaseEditor editor)
        {
            InitializeComponent();
            Editor = editor;
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbIdentifier.Text = LanguageService.Instance["StringIdentifier"];
            DataContext = new ViewModelLogicalProcessor(editor);
        }
    }

    /// <summary>View model of the logical processors selected.</summary>
    public class ViewModelLogicalProcessor : ViewModelBaseEntity
    {
        public ViewModelLogicalProcessor(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();
            SetValue(IdentifierProperty);
        }

        public static readonly DependencyProperty IdentifierProperty = DependencyProperty.Register("Identifier", typeof(uint?), typeof(ViewModelLogicalProcessor), new UIPropertyMetadata(null));
    }
}
