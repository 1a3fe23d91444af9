/*
 * Binds a WPF view to a selection of one or more entities and exposes their shared values as
 * dependency properties. Assigning a new SelectedEntities collection runs Init, which pulls each
 * property's value from the selection through SetValue(dp) and GetPropertyValue, leaving a
 * property null when the entities disagree. Writes go the other way: a property change callback
 * hands the new value to SetPropertyValue, which sets it on every selected entity by reflection
 * inside one undo operation. Once SubscribePropertyChanged is called, entity change notifications
 * are mapped to the matching static field and pulled again on the dispatcher thread. The blocked
 * flag stops a pulled value from being written back to the entities, and m_checkAllAreEqual
 * relaxes reads while a write is running.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Collections.ObjectModel;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Undo;
using System.Windows.Threading;

namespace FENRATRA.Talnedor.UI.WPF
{
    public class ViewModelBaseEntity : DependencyObject, INotifyPropertyChanged, IProjectable
    {
        #region Properties

        public ISym3BaseEditor Editor
        {
            get { return this.editor; }
        }

        /// <summary>
        /// While false, GetPropertyValue returns the first entity's value without comparing it to
        /// the others; SetPropertyValue clears it only for the length of its write loop.
        /// </summary>
        bool m_checkAllAreEqual = true;

        /// <summary>
        /// Setting raises only the INotifyPropertyChanged event; the ProjectBase dependency
        /// property picks up the value on the next selection refresh.
        /// </summary>
        public ISym3Project Project
        {
            get { return m_Project; }
            set
            {
                m_Project = value;
                this.RaisePropertyChanged("Project");
            }
        }

        public static readonly DependencyProperty Is3dDisabledProperty =
          DependencyProperty.Register("Is3dDisabled", typeof(bool), typeof(ViewModelBaseEntity), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ProjectBaseProperty =
          DependencyProperty.Register("ProjectBase", typeof(ISym3Project), typeof(ViewModelBaseEntity), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(String), typeof(ViewModelBaseEntity), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty DisplayTypeNameProperty =
            DependencyProperty.Register("DisplayTypeName", typeof(String), typeof(ViewModelBaseEntity), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty Image32Property =
            DependencyProperty.Register("Image32", typeof(Object), typeof(ViewModelBaseEntity), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));


        /// <summary>
        /// Null when the selection is null or empty; otherwise the entity at index 0, whatever its
        /// type.
        /// </summary>
        public object FirstObject
        {
            get
            {
                if (this.SelectedEntities == null) 
                    return null;
                if (this.SelectedEntities.Count == 0) 
                    return null;
                
                return this.SelectedEntities[0];
            }
        }

        /// <summary>
        /// Reads and renames only the first entity, and the setter does nothing when that entity is
        /// not an IBaseObject, so other selected entities keep their names.
        /// </summary>
        public String NameFirstObject        
        {
            get
            {
                IBaseObject bo = FirstObject as IBaseObject;
                if (bo != null)
                    return bo.Name;
                else
                    return null;
            }
            set
            {
                IBaseObject bo = FirstObject as IBaseObject;
                if (bo != null)
                {
                    bo.Name = value;
                    this.RaisePropertyChanged("NameFirstObject");
                }
            }
        }

        public bool Is3dDisabled
        {
            get { return (bool)GetValue(Is3dDisabledProperty); }
            set { SetValue(Is3dDisabledProperty, value); }
        }
   

        private ISym3BaseEditor editor = null;
        /// <summary>
        /// Set by SetValue(dp) while it stores a pulled value, so the change callback that this
        /// store triggers makes SetPropertyValue return at once instead of pushing the value back
        /// onto the entities.
        /// </summary>
        protected Boolean blocked;


        ISym3Project m_Project = null;

        public static readonly DependencyProperty IsMultipleSelectionProperty =
           DependencyProperty.Register("IsMultipleSelection", typeof(bool), typeof(ViewModelBaseEntity), new UIPropertyMetadata(false));

        public static readonly DependencyProperty HasUserPropertiesProperty =
           DependencyProperty.Register("HasUserProperties", typeof(bool), typeof(ViewModelBaseEntity), new UIPropertyMetadata(false));


        /// <summary>
        /// Registered under the name UserPropertyInstances, which is the name SetValue(dp) passes
        /// to GetPropertyValue, so the entities' UserPropertyInstances property is the one read.
        /// </summary>
        public static readonly DependencyProperty UserPropertiesProperty =
            DependencyProperty.Register("UserPropertyInstances", typeof(ObservableCollection<IUserPropertyInstance>), typeof(ViewModelBaseEntity), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));


        public static readonly DependencyProperty AnimatedPropertiesProperty =
            DependencyProperty.Register("AnimatedPropertyInstances", typeof(ObservableCollection<IBoundProperty>), typeof(ViewModelBaseEntity), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// The default collection is created once and serves as the default for every instance.
        /// Only assigning a different collection calls OnSelectedEntitiesChanged; adding or
        /// removing items in the current collection does not refresh the view model.
        /// </summary>
        public static readonly DependencyProperty SelectedEntitiesProperty =
    DependencyProperty.Register("SelectedEntities", typeof(ObservableCollection<object>), typeof(ViewModelBaseEntity), new UIPropertyMetadata(new ObservableCollection<object>(), new
     PropertyChangedCallback(OnSelectedEntitiesChanged)));

        public virtual ObservableCollection<object> SelectedEntities
        {
            get
            {
                return (ObservableCollection<object>)GetValue(SelectedEntitiesProperty);
            }
            set
            {
                SetValue(SelectedEntitiesProperty, value);
            }
        }



        #endregion


        #region Constructor's
        public ViewModelBaseEntity(ISym3BaseEditor editor)
        {
            this.editor = editor;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Forwards the new value, under the property's registered name, to SetPropertyValue for
        /// every property registered with this callback.
        /// </summary>
        protected static void OnPropertyValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ViewModelBaseEntity vmb = sender as ViewModelBaseEntity;
            vmb.SetPropertyValue(args.Property.Name, args.NewValue);
        }

        private static void OnSelectedEntitiesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ViewModelBaseEntity vmb = sender as ViewModelBaseEntity;
            vmb.Init();
        }

        #endregion

 

        #region Methods

        /// <summary>
        /// Pulls the aggregate value for dp from the selection and stores it on this object; does
        /// nothing when dp or SelectedEntities is null. Any exception from the read or the store is
        /// dropped, and blocked is cleared again in both cases.
        /// </summary>
        public void SetValue(DependencyProperty dp)
        {
            if (dp == null) 
                return;
            if (this.SelectedEntities == null)
                return;
        
            blocked = true;
            try
            {
                object value = this.GetPropertyValue(dp.Name);
                this.SetValue(dp, value); 
     
            }
            catch (Exception)
            {
            }
            blocked = false;
        }

        /// <summary>SetValue(dp) for a property whose values are of type T.</summary>
        public void SetValue<T>(DependencyProperty dp)
        {
            SetValue(dp);
        }

        public void Init() 
        {
            this.OnSelectedObjectsChanged();
        }


        public event OnSelectionChangedHandler OnSelectionChanged;
        public event OnSelectionClearedHandler OnSelectionCleared;
        /// <summary>
        /// A null SelectedEntities raises OnSelectionCleared; an empty collection still takes the
        /// refresh path and raises OnSelectionChanged, with the pulled values null because
        /// GetPropertyValue returns null when there are no entities.
        /// </summary>
        protected virtual void OnSelectedObjectsChanged()
        {
            if (this.SelectedEntities == null)
            {
                if (this.OnSelectionCleared != null)
                    OnSelectionCleared();
            }
            else
            {
                // When this value differs from the current one, the change callback passes it on
                // to SetPropertyValue, because blocked is not set at this point.
                this.SetValue(ViewModelBaseEntity.ProjectBaseProperty, this.Project);

                this.Is3dDisabled = false;
                if (Project != null)
                    this.Is3dDisabled = Project.Is3dDisable;
                this.SetValue(ViewModelBaseEntity.Is3dDisabledProperty, this.Is3dDisabled);


                // For example, two selected entities give true, while one or none give false.
                this.SetValue(ViewModelBaseEntity.IsMultipleSelectionProperty, (SelectedEntities != null) && (SelectedEntities.Count > 1));
                
                // Each of these stores null when the selected entities hold different or null
                // values for that property.
                this.SetValue(NameProperty);
                this.SetValue(DisplayTypeNameProperty);
                this.SetValue(Image32Property);

                this.SetValue(UserPropertiesProperty);
                IBaseObject firstObject = this.FirstObject as IBaseObject;
                // True only when the first entity is an IBaseObject with at least one user
                // property instance; the other entities are not consulted.
                this.SetValue(HasUserPropertiesProperty, firstObject != null && firstObject.UserPropertyInstances.Count > 0);
                RaisePropertyChanged("NameFirstObject");
                if (this.OnSelectionChanged != null)
                    OnSelectionChanged();
            }
        }

        /// <summary>
        /// Writes value to the named property of every selected entity through ReflectionSupport,
        /// grouping all writes into one undo operation opened by NewOperation and closed by Commit.
        /// Returns without opening an operation when blocked is set, when nothing is selected or
        /// when propertyName is null.
        /// </summary>
        public void SetPropertyValue(string propertyName, object value)
        {
            //hack hack
            if (blocked)
            {
                return;
            }
            if (this.SelectedEntities == null)
                return;
            if (this.SelectedEntities.Count == 0)
                return;

            if (propertyName == null)
                return;

            m_checkAllAreEqual = false;

            Tuple<IUndoableEdit, IUndoableEdit> edits = null;

            UndoManager.Instance?.NewOperation();

            for (int i = 0; i < this.SelectedEntities.Count; i++)
            {
                bool wasSet = ReflectionSupport.SetPropertyValue(this.SelectedEntities[i], propertyName, value, out object oldValue);

                BaseObject b = this.SelectedEntities[i] as BaseObject;
                // Undo tracking runs only when the reflection write reports success; edits keeps
                // the pair from the last entity that was set, null if that entity is not a
                // BaseObject, and that pair supplies the value in the commit text.
                if (wasSet)
                    edits = b?.TrackUndoChange(propertyName, oldValue, value);
            }


            // avoid sniffing of values through the undo manager
            object valueOut = edits?.Item2?.PropertyValue ?? value;

            UndoManager.Instance?.Commit($"Set {propertyName} to {valueOut}");
            m_checkAllAreEqual = true;
        }

        /// <summary>
        /// Returns the first entity's value only if every other selected entity holds an equal,
        /// non-null value by Equals; for example Names A, A, B give null. A null first value is
        /// returned without any comparison, and the comparison is skipped while m_checkAllAreEqual
        /// is false.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            if (this.SelectedEntities == null)
                return null;
            if (this.SelectedEntities.Count == 0)
                return null;
            if (propertyName == null)
                return null;

            object result = ReflectionSupport.GetPropertyValue(this.SelectedEntities[0], propertyName);
            if (m_checkAllAreEqual && result != null)
            {
                
                for (int i = 1; i < this.SelectedEntities.Count; i++)
                {
                    object o = ReflectionSupport.GetPropertyValue(this.SelectedEntities[i], propertyName);
                    if (o != null)
                    {
                        if (!o.Equals(result))
                            return null;
                    }
                    else
                        return null;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares like GetPropertyValue but ignores m_checkAllAreEqual and reports a mismatch
        /// through different. A null or empty selection gives an empty string, a null name gives
        /// null. Values 5 then null give null with different true, while null then 5 give null with
        /// different false, since comparing starts only from a non-null first value.
        /// </summary>
        public object GetPropertyValue(string propertyName, out bool different)
        {
            different = false;

            if (this.SelectedEntities == null)
                return "";
            if (this.SelectedEntities.Count == 0)
                return "";
            if (propertyName == null)
                return null;

            object result = ReflectionSupport.GetPropertyValue(this.SelectedEntities[0], propertyName);
            if (result != null)
            {
                for (int i = 1; i < this.SelectedEntities.Count; i++)
                {
                    object o = ReflectionSupport.GetPropertyValue(this.SelectedEntities[i], propertyName);
                    if (o != null)
                    {
                        if (!o.Equals(result))
                        {
                            different = true;
                            return null;
                        }
                    }
                    else if (o != result)
                    {
                        different = true;
                        return null;
                    }
                }
            }
            return result;
        }


        #region Property Changed Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IProjectable Members

        /// <summary>
        /// A project that is not an ISym3Project leaves Project null, yet true is still returned.
        /// </summary>
        public virtual bool AttachProject(IBaseProject project)
        {
            this.Project = project as ISym3Project;
            return true;
        }

        public virtual bool DetachProject()
        {
            this.Project = null;
            return true;
        }

        #endregion
     
        #region IProjectable Members
        public IBaseProject BaseProject
        {
            get { return this.Project; }
        }

        #endregion

        /// <summary>
        /// Attaches to each entity in the current collection, each of which must be an IBaseObject.
        /// Handlers stay on a replaced collection's entities unless UnSubscribePropertyChanged runs
        /// while that collection is still SelectedEntities.
        /// </summary>
        public void SubscribePropertyChanged()
        {
            if (this.SelectedEntities == null)
                return;
            foreach (var value in this.SelectedEntities)
            {
                var val = value as IBaseObject;
                val.PropertyChanged += entity_PropertyChanged;
            }
        }

        public void UnSubscribePropertyChanged()
        {
            if (this.SelectedEntities == null)
                return;
            foreach (var value in this.SelectedEntities)
            {
                var val = value as IBaseObject;
                val.PropertyChanged -= entity_PropertyChanged;
            }
        }

        void entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A DependencyObject may only be touched on its dispatcher thread. Changes from other
            // threads are queued at Normal priority.
            if (CheckAccess()) UpdateProperty(e.PropertyName);
            else Dispatcher.BeginInvoke(new Action(() => UpdateProperty(e.PropertyName)), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Maps a change notification to the static field with a Property suffix, e.g. Name to
        /// NameProperty, looked up on the runtime type so fields of subclasses count too. A name
        /// with no such public static field gives null, which SetValue(dp) ignores.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            DependencyProperty prop = GetDependencyProperty(GetType(), propertyName + "Property");
            SetValue(prop);
        }

        public static DependencyProperty GetDependencyProperty(Type type, string name)
        {
            var field = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            return field != null ? (DependencyProperty) field.GetValue(null) : null;
        }
        #endregion


    }
}
