/*
 * A code-behind for a WPF control that lists the properties of a template's target type that have
 * no setter yet, and adds a setter when the user selects one. Populate stores the template and
 * refills the list through Update, and the lockSelection flag keeps that refill from counting as a
 * user pick. Add wraps setter creation in BeforeOperation and AfterOperation, which snapshot the
 * setters and record an undo change only when the snapshot's hash differs. OnAdd reports the added
 * property name, and the Escape key raises OnClose with null.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
    using System.Collections.ObjectModel;
    using System.Windows.Controls;

    using FENRATRA.Talnedor;

    public partial class ViewAddRemoveTemplateProperty
    {
        /// <summary>
        /// While true, SelectionChanged ignores events, so clearing or refilling the list cannot
        /// create setters.
        /// </summary>
        private bool lockSelection = false;

        /// <summary>
        /// Baseline taken by BeforeOperation: new setter objects and a hash of the setters'
        /// concatenated XML, which AfterOperation compares against.
        /// </summary>
        private ObservableCollection<ITemplateSetter> m_OldSetters;
        private int m_OldSetterHash;

        private ITemplate CurrentTemplate {get;set;}

        public ViewAddRemoveTemplateProperty()
        {
            this.InitializeComponent();
        }

        public void Populate(ITemplate template)
        {
            if (template == null) { return; }

            CurrentTemplate = template;
            DataContext = CurrentTemplate;

            lockSelection = true;
            // The list is cleared before the TargetType check, so a template without a target type
            // shows an empty list.
            listTemplatableProperties.Items.Clear();
            if (template.TargetType == null)
                return;

            Update();

            lockSelection = false;
        }

        public void Update()
        {
            if (CurrentTemplate == null) return;
            if (CurrentTemplate.TargetType == null)
                return;
            listTemplatableProperties.Items.Clear();
            lockSelection = true;
            // A property that already has a setter is skipped, so a property the user just added
            // is dropped from the list on the next Update; Add does not call Update itself.
            foreach (PropertyStruct property in Sym3ExtensionReflection.TemplatableProperties(CurrentTemplate.TargetType))
            {
                if (property == null)
                    continue;

                if (CurrentTemplate.GetSetter(property.Name) != null)   // Property has already a setter defined
                    continue;

                listTemplatableProperties.Items.Add(property);
            }
            lockSelection = false;
        }

        private void listTemplatableProperties_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (lockSelection) return;

            foreach (var o in e.AddedItems)
                Add(o as PropertyStruct);
        }

        private void Add(PropertyStruct tp)
        {
            if (CurrentTemplate == null) return;

            BeforeOperation();
            // The new setter has a null value.
            CurrentTemplate.NewSetter(tp.Name, null);
            AfterOperation("Added new Template setter");

            // OnAdd is raised after the undo step has been recorded.
            if (OnAdd != null)
                OnAdd(tp.Name);

        }

        public event TemplatePropertyEventHandler OnAdd;
        public event TemplatePropertyEventHandler OnClose;

        private void UserControl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                if (OnClose != null)
                    OnClose(null);
            }
        }

        public void BeforeOperation()
        {
            if (CurrentTemplate == null) return;

            var currentTemplate = CurrentTemplate as Template;

            // This is an observable undo change
            if (FENRATRA.Undo.UndoManager.Instance != null)
            {
                // Starts a new undo operation before the snapshot, when an undo manager exists.
                FENRATRA.Undo.UndoManager.Instance.NewOperation();
            }
            m_OldSetters = new ObservableCollection<ITemplateSetter>();
            string setterStr = "";
            foreach (ITemplateSetter setter in currentTemplate.Setters)
            {
                setterStr += setter.ToXmlString();
                // New TemplateSetter objects with the same name and value, so the snapshot is a
                // separate list from the live Setters collection.
                ITemplateSetter m = new TemplateSetter(currentTemplate, setter.PropertyName, setter.Value);
                m_OldSetters.Add(m);

            }
            m_OldSetterHash = setterStr.GetHashCode();

        }

        public void AfterOperation(string operationDescription)
        {
            // AfterOperation does nothing unless BeforeOperation has taken a snapshot.
            if (m_OldSetters == null) return;
            var currentTemplate = CurrentTemplate as Template;

            ObservableCollection<ITemplateSetter> oSetters = new ObservableCollection<ITemplateSetter>();
            string setterStr = "";
            foreach (ITemplateSetter setter in currentTemplate.Setters)
            {
                setterStr += setter.ToXmlString();
                ITemplateSetter m = new TemplateSetter(currentTemplate, setter.PropertyName, setter.Value);
                oSetters.Add(m);
            }
            var hash = setterStr.GetHashCode();
            // Equal hashes mean the setters' XML is treated as unchanged, so no undo change is
            // recorded and the old baseline stays in place.
            if (m_OldSetterHash != hash)
            {
                currentTemplate?.TrackUndoChange("Setters", m_OldSetters, oSetters);
                FENRATRA.Undo.UndoManager.Instance?.Commit(operationDescription);
                // Takes a new baseline after the commit, so the next AfterOperation compares
                // against the state just committed.
                BeforeOperation();
            }
        }
    }
}
