using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>Raised by a view model once its selection has been read into its properties.</summary>
    public delegate void OnSelectionChangedHandler();

    /// <summary>Raised by a view model when its selection is set to null.</summary>
    public delegate void OnSelectionClearedHandler();

    /// <summary>
    /// Base of the property panels and their parts. A panel shows the objects selected in the
    /// project through its view model (its DataContext, shared by the parts it holds): when the
    /// view model's selection changes, every part sees AfterSourceChange; when it is cleared,
    /// OnClear.
    /// </summary>
    public partial class UserControlBase : UserControl, IProjectable, INotifyPropertyChanged
    {
        /// <summary>The styles and converters the panels share (Resources/DefaultDictionary.xaml).</summary>
        protected ResourceDictionary resourceDefaultDictionary;

        private ISym3Project project;
        private ViewModelBaseEntity hookedViewModel;
        private ObservableCollection<object> selectedObjects;

        public UserControlBase()
        {
            resourceDefaultDictionary = DefaultDictionary;
            Resources.MergedDictionaries.Add(resourceDefaultDictionary);
            DataContextChanged += UserControlBase_DataContextChanged;
        }

        /// <summary>The dictionary loaded once and shared by every panel.</summary>
        internal static ResourceDictionary DefaultDictionary
        {
            get
            {
                if (defaultDictionary == null)
                {
                    defaultDictionary = new ResourceDictionary
                    {
                        Source = new Uri("/FENRATRA.Talnedor.UI.WPF;component/src/UI/WPF/Resources/DefaultDictionary.xaml", UriKind.Relative)
                    };
                }
                return defaultDictionary;
            }
        }

        private static ResourceDictionary defaultDictionary;

        /// <summary>The editor the panel works for; set by panels built with one.</summary>
        public ISym3BaseEditor Editor { get; set; }

        /// <summary>The editor given to this panel, or else the one of its view model.</summary>
        public ISym3BaseEditor CurrentEditor
        {
            get { return Editor ?? ViewModel?.Editor; }
        }

        /// <summary>The view model the panel shows: its DataContext when that is one.</summary>
        public ViewModelBaseEntity ViewModel
        {
            get { return DataContext as ViewModelBaseEntity; }
        }

        /// <summary>
        /// The objects the panel shows. Setting them hands them to the view model, whose refresh
        /// reaches AfterSourceChange; a panel without a view model refreshes at once.
        /// </summary>
        public ObservableCollection<object> SelectedObjects
        {
            get { return ViewModel != null ? ViewModel.SelectedEntities : selectedObjects; }
            set
            {
                selectedObjects = value;
                if (ViewModel != null)
                {
                    ViewModel.SelectedEntities = value;
                }
                else if (value == null)
                {
                    OnClear();
                }
                else
                {
                    AfterSourceChange();
                }
            }
        }

        /// <summary>The first object shown, or null.</summary>
        public object FirstObject
        {
            get
            {
                var objects = SelectedObjects;
                return objects != null && objects.Count > 0 ? objects[0] : null;
            }
        }

        /// <summary>The project attached, or else the view model's or the editor's.</summary>
        public ISym3Project CurrentProject
        {
            get { return project ?? ViewModel?.Project ?? CurrentEditor?.Project; }
        }

        public ISym3Project Project
        {
            get { return CurrentProject; }
        }

        public ISym3Project BaseProject
        {
            get { return CurrentProject; }
        }

        public ISym3Project OperatorProject
        {
            get { return CurrentProject; }
        }

        public ISym3OperatorEditor OperatorEditor
        {
            get { return CurrentEditor as ISym3OperatorEditor; }
        }

        /// <summary>Attaches the panel's view model; false when the panel has none.</summary>
        public virtual bool AttachProject(IBaseProject project)
        {
            this.project = project as ISym3Project;
            if (ViewModel == null)
            {
                return false;
            }
            return ViewModel.AttachProject(project);
        }

        public virtual bool DetachProject()
        {
            project = null;
            if (ViewModel == null)
            {
                return false;
            }
            return ViewModel.DetachProject();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Tells bindings to the panel itself that one of its properties changed.</summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Runs after the objects shown have changed.</summary>
        protected virtual void AfterSourceChange()
        {
        }

        /// <summary>Runs when the panel is left with nothing to show.</summary>
        public virtual void OnClear()
        {
        }

        private void UserControlBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (hookedViewModel != null)
            {
                hookedViewModel.OnSelectionChanged -= ViewModel_OnSelectionChanged;
                hookedViewModel.OnSelectionCleared -= ViewModel_OnSelectionCleared;
            }
            hookedViewModel = e.NewValue as ViewModelBaseEntity;
            if (hookedViewModel != null)
            {
                hookedViewModel.OnSelectionChanged += ViewModel_OnSelectionChanged;
                hookedViewModel.OnSelectionCleared += ViewModel_OnSelectionCleared;
                if (hookedViewModel.FirstObject != null)
                {
                    AfterSourceChange();
                }
            }
        }

        private void ViewModel_OnSelectionChanged()
        {
            AfterSourceChange();
        }

        private void ViewModel_OnSelectionCleared()
        {
            OnClear();
        }
    }

    /// <summary>
    /// A panel that shows one object itself, without a view model: its DataContext is free to be
    /// the object, and FirstObject comes from the objects it was given.
    /// </summary>
    public class UserControlBaseMono : UserControlBase
    {
    }
}
