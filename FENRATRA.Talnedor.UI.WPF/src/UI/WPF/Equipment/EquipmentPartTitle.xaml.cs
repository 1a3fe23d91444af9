using System;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using Microsoft.Win32;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    /// <summary>
    /// Equipment Title Information
    /// </summary>
    public partial class EquipmentPartTitle : UserControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentPartTitle"/> class.
        /// </summary>
        public EquipmentPartTitle()
        {
            // The localized label texts are assigned to named elements, so the XAML must be loaded
            // before they exist.
            InitializeComponent();
            // Labels are read once at construction, so a language change after this point does not
            // relabel this control.
            UpdateUIText();
        }
        
        private void UpdateUIText()
        {
            tbName.Text = LanguageService.Instance["StringName2"];
            // Both name labels take the same localized string.
            tbNameTypeEquipment.Text = LanguageService.Instance["StringName2"];
            tbAlias.Text = LanguageService.Instance["StringAlias"];
            tbType.Text = LanguageService.Instance["StringType2"];
            parentProperty1.Text = LanguageService.Instance["StringParent"];
        }
        
        /// <summary>
        /// Hides the parent editing controls
        /// </summary>
        public void HideParent()
        {
            // The label and the selector are hidden together so a caption is never left without
            // its editor.
            this.parentProperty1.Visibility = Visibility.Collapsed;
            this.parentProperty2.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the parent editing controls
        /// </summary>
        public void ShowParent()
        {
            this.parentProperty1.Visibility = Visibility.Visible;
            this.parentProperty2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sets the Parent Control ItemSource after the the User Control has attached a fresh Project
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // With no project attached the selector keeps its previous items source rather than
            // being cleared.
            if (this.ViewModel.Project != null)
                this.parentProperty2.ItemsSource = this.ViewModel.Project.Equipment.GetCollectionViewByInterface("", false);
        }

        /// <summary>
        /// Gets the type equipment of the first object as <see cref="ITypeMyEquipment">MyEquipment</see>
        /// </summary>
        /// <value>
        /// The my equipment.
        /// </value>
        private ITypeMyEquipment MyEquipment
        {
            get
            {
                // Returns null when the first selected object is not equipment or its type is not
                // ITypeMyEquipment, and both browse buttons then do nothing.
                IBaseEquipment iBaseEquipment = this.FirstObject as IBaseEquipment;
                if (iBaseEquipment == null)
                    return null;
                return iBaseEquipment.TypeEquipment as ITypeMyEquipment;
            }
        }

        void Button_Click_BrowsePreviewImage(Object sender, RoutedEventArgs e)
        {
            // The check runs before the dialog opens, so no file is asked for when there is
            // nothing to apply it to.
            if (MyEquipment == null)
                return;
            // Create OpenFileDialog
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Open Image File",
                Filter = "Image Files(*.png)|*.png"
            };

            // Display OpenFileDialog by calling ShowDialog method
            bool? result = dlg.ShowDialog();

            // Use the selected file as preview image
            if (result == true)
            {
                // ShowDialog returns null or false on cancel, and only an explicit true applies
                // the file.
                MyEquipment.SetPreviewImageFromFile(dlg.FileName);
            }
        }

        private void ButtonBrowseIcon32_Click(object sender, RoutedEventArgs e)
        {
            // The getter is evaluated again on each use, so the selection is re-read after the
            // dialog closes.
            if (MyEquipment == null)
                return;
            // Create OpenFileDialog
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Open Icon File - 32x32 pixels",
                Filter = "Image Files(*.png)|*.png"
            };

            // Display OpenFileDialog by calling ShowDialog method
            bool? result = dlg.ShowDialog();

            // Use the selected file as custom icons
            if (result == true)
            {
                // One chosen file feeds both the 16 and 32 pixel icons, so any resizing is left to
                // the setters.
                MyEquipment.SetCustomIcon16FromFile(dlg.FileName);
                MyEquipment.SetCustomIcon32FromFile(dlg.FileName);
            }
        }
    }
}
