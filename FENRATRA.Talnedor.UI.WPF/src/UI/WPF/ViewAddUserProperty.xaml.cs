/*
 * Lets the user pick an owner type and a property type, and raises OnAdd with the owner's key and
 * the chosen type when the add button is clicked. On load with a project set, the owner list is
 * built by reflecting over every loaded assembly for types carrying a user-properties attribute
 * whose product flags overlap the project's. These built-in owners are kept in m_Base, and
 * CustomTypes later merges extra owners with them. Entries are key/value pairs displayed by their
 * Value and sorted with Sorter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using FENRATRA;
namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewAddUserProperty.xaml
    /// </summary>
    public partial class ViewAddUserProperty : UserControl
    {
        public event AddUserPropertyEventHandler OnAdd;
        public List<KeyValuePair<string, string>> CustomTypes
        {
            // Reading always returns null; only the setter does any work.
            get { return null; }
            set
            {
                ownerCombo.Items.Clear();
                // The caller's list is extended with the built-in owners and sorted in place, so
                // this call changes it; if the control has not loaded yet, m_Base is still empty
                // and only the custom entries appear.
                value.AddRange(m_Base);
                value.Sort(new Sorter());
                foreach (var item in value)
                    ownerCombo.Items.Add(item);

            }
        }
        private IBaseProject _project;
        public IBaseProject BaseProject
        {
            get { return _project; }
            set { _project = value; }
        }

        public ViewAddUserProperty()
        {
            InitializeComponent();

            UpdateUIText();

            this.Loaded += new RoutedEventHandler(ViewAddUserProperty_Loaded);
        }


        public void UpdateUIText()
        {
            tbOwner.Text = LanguageService.Instance["StringOwner"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbAdd.Text = LanguageService.Instance["StringAdd"];
        }
        private void ViewAddUserProperty_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateOwnerCombo();
        }

        private List<KeyValuePair<string, string>> m_Base = new List<KeyValuePair<string, string>>();
        private bool comboInitialized;
        private void PopulateOwnerCombo()
        {
            // Returning while BaseProject is null leaves comboInitialized false, so a later Loaded
            // event retries; once filled, the list is not rebuilt here again.
            if (BaseProject == null)
                return;
            if (comboInitialized)
                return;
            AppDomain dom = AppDomain.CurrentDomain;
            if (dom == null)
                return;

            Assembly[] assemblies = dom.GetAssemblies();
            if (assemblies == null)
                return;
            foreach (Assembly asm in assemblies)
            {
                if (asm == null)
                    continue;
                // An assembly whose types cannot all be loaded is skipped entirely, including any
                // of its types that did load.
                try {
                    Type[] types = asm.GetTypes();

                    foreach (Type type in types)
                    {
                        FENRATRA.Talnedor.Attributes.SupportsUserPropertiesAttribute att = ToolSym3ReflectionSupport.GetSym3SupportUserPropertiesAttribute(type);
                        if (att != null)
                        {
                            Sym3ProductAttribute product = ReflectionSupport.GetSym3ProductAttribute(type);
                            if (product == null)
                                continue;
                            // Bitwise AND of the product flags: the type is listed when it shares
                            // at least one product bit with the project.
                            if ((product.Product & BaseProject.Product) != 0)
                                m_Base.Add(new KeyValuePair<string, string>(att.TypeName, att.DisplayName));
                        }


                    }
                } catch (ReflectionTypeLoadException) { 
                }
            }
            m_Base.Sort(new Sorter());
            foreach (KeyValuePair<string,string> Owner in m_Base)
            {
                ownerCombo.Items.Add(Owner);

            }

            ownerCombo.DisplayMemberPath = "Value";
            ownerCombo.SelectedIndex = 0;
            comboInitialized = true;
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (OnAdd != null && ownerCombo.SelectedItem != null)
            {

                string selectedOwner = ((KeyValuePair<string, string>)ownerCombo.SelectedItem).Key;
                UserPropertyType selectedType = (UserPropertyType)typeCombo.SelectedItem;
                OnAdd(this, selectedOwner, selectedType);
            }
        }
    }
    class Sorter : IComparer<KeyValuePair<string,string>>
    {

        public int Compare(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            // Orders by display name using culture-sensitive string comparison; a null Value on x
            // throws.
            return x.Value.CompareTo(y.Value);
        }

    }
}
