/*
 * Editor panel for one alarm definition. The constructor builds the XAML elements, fills their
 * labels from the language service, and binds the panel to a ViewModelAlarm wrapping the given
 * editor. When the source changes, three embedded editors are updated. A combo box selection
 * decides whether the threshold fields or the secondary-tag fields are shown.
 */
using FENRATRA.Talnedor.Operator.UI.WPF.Editors;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;
using System.Windows.Controls;


namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewAlarm : UserControlBase
    {
        public ViewAlarm(ISym3BaseEditor editor)
        {
            // Must run before UpdateUIText, because InitializeComponent creates the named elements
            // it assigns.
            InitializeComponent();
            UpdateUIText();

            DataContext = new ViewModelAlarm(editor);
        }

        private void UpdateUIText()
        {
            // Each label is looked up by key; the groups match the condition, definition, behavior
            // and user-property sections.
            expCondition.Header = LanguageService.Instance["StringCondition"];
            tbPrimaryTag.Text = LanguageService.Instance["StringPrimaryTag"];
            tbCompareWith.Text = LanguageService.Instance["StringCompareWith"];
            tbOperator.Text = LanguageService.Instance["StringOperator"];
            tbThreshold.Text = LanguageService.Instance["StringThreshold"];
            tbSecondaryTag.Text = LanguageService.Instance["StringSecondaryTag"];

            expDefinition.Header = LanguageService.Instance["StringDefinition"];
            tbPriority.Text = LanguageService.Instance["StringPriority"];
            cbEnabled.Content = LanguageService.Instance["StringEnabled"];
            cbDisplayed.Content = LanguageService.Instance["StringDisplayed"];
            tbMessage.Text = LanguageService.Instance["StringMessage"];
            tbEquipment.Text = LanguageService.Instance["StringEquipment"];

            expBehavior.Header = LanguageService.Instance["StringBehavior"];
            tbAudio.Text = LanguageService.Instance["StringAudio"];

            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expAlarmMessageMap.Header = LanguageService.Instance["StringAlarmMessageMap"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Runs after the base class has handled the new source, so the priority, audio and
            // alarm-message editors update against it.
            priorityEditor.Update();
            audioEditor.Update();
            alarmMessageEditor.Update();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Leaves visibility unchanged when the data context is not an alarm view model or its
            // first object is not an alarm definition.
            ViewModelAlarm viewModel = DataContext as ViewModelAlarm;
            if (viewModel == null)
                return;

            IAlarmDefinition alarm = viewModel.FirstObject as IAlarmDefinition;
            if (alarm == null)
                return;

            // Threshold mode shows the threshold label and field and hides the secondary tag; any
            // other mode does the reverse.
            if (alarm.CompareWith == AlarmCompareMode.Threshold)
            {
                tbThreshold.Visibility = Visibility.Visible;
                tbexThreshold.Visibility = Visibility.Visible;
                tbSecondaryTag.Visibility = Visibility.Collapsed;
                tbexSecondaryTag.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbThreshold.Visibility = Visibility.Collapsed;
                tbexThreshold.Visibility = Visibility.Collapsed;
                tbSecondaryTag.Visibility = Visibility.Visible;
                tbexSecondaryTag.Visibility = Visibility.Visible;
            }
        }
    }
}
