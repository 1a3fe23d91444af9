/*
 * Lets the user pick one of the project's resource menus, or a localised "none" entry, and exposes
 * the choice as CurrentMenu. Setting Project runs Init, which fills the placeholder and menu
 * collection containers, sorts the menus by Name and selects the entry that matches CurrentMenu. A
 * combo selection writes CurrentMenu. A CurrentMenu change raises CurrentMenuChanged and then
 * moves the combo, with Locked set so that the echo back from the combo does nothing further.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace FENRATRA.Talnedor.UI.WPF.Shared
{
    /// <summary>
    /// Interaction logic for ProductMenuEditor.xaml
    /// </summary>
    [TemplatePart(Name = PART_SELECTOR_COMBO, Type = typeof(ComboBox))]
    public partial class ProductMenuEditor : UserControl
    {
        public ProductMenuEditor()
        {
            InitializeComponent();
            // The placeholder text comes from the language service under the key "StringNone". The
            // same object is reused by every Init, so reference comparisons against it stay valid.
            nullMenu = FENRATRA.Factory.CreateNullObject( FENRATRA.LanguageService.Instance["StringNone"] );
        }

        #region Private Fields
        private FENRATRA.IBaseObject nullMenu;
        /// <summary>
        /// Set by OnCurrentMenuChanged while it moves the combo. While it is true, OnMenuChanged
        /// returns without raising the event or moving the combo. The new value is still stored.
        /// </summary>
        public bool Locked = false;
        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs for every selection change, including those caused by Init replacing the
        /// collections.
        /// </summary>
        private void PART_SelectorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The placeholder and an empty selection both give null; an item that is not an
            // IResourceMenu also ends as null through the as cast.
            if (PART_SelectorCombo.SelectedItem == nullMenu || PART_SelectorCombo.SelectedItem == null)
            {
                CurrentMenu = null;
            }
            else
            {
                CurrentMenu = PART_SelectorCombo.SelectedItem as IResourceMenu;
            }
        }
        #endregion

        #region PART_SELECTOR_COMBO - TemplatePart Fields
        private const string PART_SELECTOR_COMBO = "PART_SelectorCombo";
        #endregion

        #region CurrentMenu - Dependency Property Fields
        /// <summary>
        /// WPF calls OnMenuChanged only when the stored menu actually differs, so the value written
        /// back from SelectionChanged is normally a no-op.
        /// </summary>
        public static readonly DependencyProperty CurrentMenuProperty =
            DependencyProperty.Register(
                "CurrentMenu",
                typeof(IResourceMenu),
                typeof(ProductMenuEditor),
                new PropertyMetadata(null, OnMenuChanged));

        private static void OnMenuChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ProductMenuEditor control = (ProductMenuEditor)sender;
            if (control.Locked)
            {
                return;
            }
            control.OnCurrentMenuChanged((IResourceMenu)args.OldValue, (IResourceMenu)args.NewValue);
        }
        #endregion
        #region CurrentMenu - Dependency Property CLR Wrapper
        public IResourceMenu CurrentMenu
        {
            get { return (IResourceMenu)GetValue(CurrentMenuProperty); }
            set { SetValue(CurrentMenuProperty, value); }
        }
        #endregion
        #region CurrentMenu - RoutedEvent Handler
        /// <summary>
        /// Direct routing: only handlers attached to this control receive the event.
        /// </summary>
        public static readonly RoutedEvent CurrentMenuChangedEvent =
            EventManager.RegisterRoutedEvent("OnMenuChanged", RoutingStrategy.Direct,
                typeof(RoutedPropertyChangedEventHandler<IResourceMenu>), typeof(ProductMenuEditor));

        public event RoutedPropertyChangedEventHandler<IResourceMenu> CurrentMenuChanged
        {
            add { AddHandler(CurrentMenuChangedEvent, value); }
            remove { RemoveHandler(CurrentMenuChangedEvent, value); }
        }

        /// <summary>
        /// The event is raised first, so handlers see the new value while the combo still shows the
        /// old one.
        /// </summary>
        private void OnCurrentMenuChanged(IResourceMenu oldValue, IResourceMenu newValue)
        {
            RoutedPropertyChangedEventArgs<IResourceMenu> evtArgs = new RoutedPropertyChangedEventArgs<IResourceMenu>(oldValue, newValue);
            evtArgs.RoutedEvent = ProductMenuEditor.CurrentMenuChangedEvent;
            RaiseEvent(evtArgs);
            // Setting SelectedItem fires SelectionChanged, which writes CurrentMenu. Locked keeps
            // that write from re-entering this method.
            Locked = true;
            if (CurrentMenu == null)
            {
                PART_SelectorCombo.SelectedItem = nullMenu;
            }
            else
            {
                PART_SelectorCombo.SelectedItem = CurrentMenu;
            }
            Locked = false;
        }
        #endregion



        /// <summary>
        /// Runs each time Project changes. With a null Project it does nothing, and the previous
        /// lists and selection stay in place.
        /// </summary>
        public void Init()
        {
            if( Project != null )
            {
                // Types defined for the project
                if (Project.Menus != null   )
                {
                    ObservableCollection<FENRATRA.IBaseObject> ocNull = new ObservableCollection<FENRATRA.IBaseObject>();
                    ocNull.Add( nullMenu );
                    collectionContainerNull.Collection = ocNull;
                    collectionContainer.Collection = Project.Menus.Objects;
                    // The sort goes on the WPF default view of the project's menu collection,
                    // which other bindings to that collection also see.
                    CollectionViewSource.GetDefaultView( collectionContainer.Collection ).SortDescriptions.Add( new SortDescription( "Name", ListSortDirection.Ascending ) );
                }
                // A null CurrentMenu selects the "none" placeholder.
                if( CurrentMenu == null )
                {
                    PART_SelectorCombo.SelectedItem = nullMenu;
                }
                else
                {
                    PART_SelectorCombo.SelectedItem = CurrentMenu;
                }
            }
        }

        /// <summary>
        /// The project whose Menus fill the combo. Assigning it is what triggers Init.
        /// </summary>
        public ISym3Project Project
        {
            get { return (ISym3Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Project.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ProjectProperty =
            DependencyProperty.Register("Project", typeof(ISym3Project), typeof(ProductMenuEditor), new UIPropertyMetadata(null, OnProjectChanged));

        private static void OnProjectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ProductMenuEditor control = (ProductMenuEditor)sender;
            control.Init();
        }
    }
}
