using System.Collections.ObjectModel;
using System.Linq;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    /// <summary>An item of the editor's tree: a type, or one of its macro and simulation script pages.</summary>
    public class ViewModelTreeViewItem : ViewModelBase
    {
        public ViewModelTreeViewItem(ViewModelTreeViewItem parent, string header)
        {
            Parent = parent;
            Header = header;
            Children = new ObservableCollection<ViewModelTreeViewItem>();
        }

        public ViewModelTreeViewItem Parent { get; private set; }
        public virtual string Header { get; protected set; }
        public ObservableCollection<ViewModelTreeViewItem> Children { get; private set; }

        public void RemoveChild(ViewModelTreeViewItem child)
        {
            Children.Remove(child);
        }
    }

    /// <summary>
    /// One custom equipment type. Its first children are its macro and simulation script pages, then
    /// its child types. A type built on a standard type is edited through an instance of it, made in
    /// the type's layer; that instance's XML becomes the type's InstanceXML when the library is saved.
    /// </summary>
    public class ViewModelTreeViewItem_Type : ViewModelTreeViewItem
    {
        readonly ViewModelEquipmentEditor editor;

        public ViewModelTreeViewItem_Type(ViewModelEquipmentEditor editor, ITypeMyEquipment typeDefinition, ViewModelTreeViewItem parent)
            : base(parent, typeDefinition.Name)
        {
            this.editor = editor;
            TypeDefinition = typeDefinition;
            Children.Add(new ViewModelTreeViewItem_Macro(this));
            Children.Add(new ViewModelTreeViewItem_SimulationScript(this));
            if (typeDefinition.IsMaster)
            {
                IBaseEquipment instance = editor.LibraryProject.Equipment.NewFromDefinition(typeDefinition, 0, 0, 0, null, null, false, false);
                if (instance != null)
                    instance.Layer = editor.LibraryProject.Layers.Get(typeDefinition.Id.ToString()) as ILayer;
                TypeInstance = instance;
            }
        }

        public override string Header { get { return TypeDefinition.Name; } }
        public ITypeMyEquipment TypeDefinition { get; private set; }
        public IBaseEquipment TypeInstance { get; private set; }

        /// <summary>A child type takes its settings from its master: only masters are edited.</summary>
        public bool IsReadOnly { get { return !TypeDefinition.IsMaster; } }

        /// <summary>Removes the type's instance and the type (with its children) from the library.</summary>
        public void Delete()
        {
            if (TypeInstance != null)
                editor.LibraryProject.Equipment.Remove(TypeInstance);
            TypeInstance = null;
            foreach (ViewModelTreeViewItem_Type child in Children.OfType<ViewModelTreeViewItem_Type>().ToList())
                child.Delete();
            editor.LibraryProject.MyEquipmentTypes.Remove(TypeDefinition);
        }
    }

    /// <summary>The page of a type's create macro.</summary>
    public class ViewModelTreeViewItem_Macro : ViewModelTreeViewItem
    {
        public ViewModelTreeViewItem_Macro(ViewModelTreeViewItem_Type type) : base(type, "Macro")
        {
            Type = type;
        }

        public ViewModelTreeViewItem_Type Type { get; private set; }

        public string Macro
        {
            get { return Type.TypeDefinition.MacroOnCreate; }
            set
            {
                Type.TypeDefinition.MacroOnCreate = value;
                Type.TypeDefinition.HasMacroOnCreate = !string.IsNullOrEmpty(value);
                NotifyPropertyChanged("Macro");
            }
        }
    }

    /// <summary>The page of a type's simulation script ({{NAME}} stands for the type's name).</summary>
    public class ViewModelTreeViewItem_SimulationScript : ViewModelTreeViewItem
    {
        public ViewModelTreeViewItem_SimulationScript(ViewModelTreeViewItem_Type type) : base(type, "Simulation Script")
        {
            Type = type;
        }

        public ViewModelTreeViewItem_Type Type { get; private set; }

        public string Script
        {
            get { return Type.TypeDefinition.SimulationScript; }
            set
            {
                Type.TypeDefinition.SimulationScript = value;
                Type.TypeDefinition.HasSimulationScript = !string.IsNullOrEmpty(value);
                NotifyPropertyChanged("Script");
            }
        }
    }
}
