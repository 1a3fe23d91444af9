/*
 * Control-zone section of the conveyor-controller panel. After each source change it shows the
 * first selected controller's ControlZones list and rebuilds two equipment lookup views, for
 * acceleration transports and trigger-point sensors, exposed as properties that raise change
 * notifications. Add appends a new zone tied to that controller and Remove drops the last one;
 * both act on the controller's own list and do nothing before a controller has been shown.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    /// <summary>
    /// Interaction logic for ConveyorControllersPartKinematics.xaml
    /// </summary>
    public partial class ConveyorControllersPartKinematics : UserControlBase
    {
        /// <summary>
        /// The controller's own ControlZones collection, so adds and removes change the controller
        /// directly; null until the first controller source arrives.
        /// </summary>
        private ObservableCollection<IControlZone> m_ItemSource;

        private ICollectionView m_AccerTransportList;
        public ICollectionView AccerTransportList
        {
            get { return m_AccerTransportList; }
            set
            {
                m_AccerTransportList = value;
                NotifyPropertyChanged("AccerTransportList");
            }
        }

        private ICollectionView m_PESensorList;
        public ICollectionView PESensorList
        {
            get { return m_PESensorList; }
            set
            {
                m_PESensorList = value;
                NotifyPropertyChanged("PESensorList");
            }
        }

        public ConveyorControllersPartKinematics()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expControlZones.Header = LanguageService.Instance["StringControlZones"];
            buttonAdd.ToolTip = LanguageService.Instance["StringAddZone"];
            buttonRemove.ToolTip = LanguageService.Instance["StringRemoveZone"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Non-controller sources leave the previous zone list and views in place.
            if (FirstObject is IConveyorController == false)
                return;

            IConveyorController controller = FirstObject as IConveyorController;

            m_ItemSource = controller.ControlZones;

            icControlZones.ItemsSource = m_ItemSource;

            // The setters always notify, so clearing first makes bindings drop the old views
            // before the new ones arrive.
            AccerTransportList = null;
            PESensorList = null;

            AccerTransportList = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("ACCELERATION TRANSPORT INTERFACE", true);
            PESensorList = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.ITriggerPoint.1", true);
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            if (m_ItemSource == null)
                return;

            if (FirstObject is IConveyorController controller)
            {
                ControlZone zone = new ControlZone(Project, controller.Id);
                m_ItemSource.Add(zone);
            }
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_ItemSource == null)
                return;

            if (m_ItemSource.Count > 0)
            {
                // Only the last zone is removed; with zero zones nothing happens.
                m_ItemSource.RemoveAt(m_ItemSource.Count - 1);
            }
        }
    }
}
