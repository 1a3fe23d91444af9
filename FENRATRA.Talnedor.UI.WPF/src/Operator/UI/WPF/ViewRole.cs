/*
 * User and role screens. ViewRole edits a role and lists the project's permissions with an add
 * button and a delete button per item. ViewUser edits a user with an embedded role editor.
 * ViewUserManager hosts role and permission tabs and passes its project and editor on to them.
 * ViewRole and ViewUser load their XAML, get their fields through Connect, set localized captions
 * and take a view model as DataContext. ViewRole reads permissions through BaseProject cast to
 * ISym3Project, so its permission actions stop when that cast or Permissions is null.
 */
#pragma warning disable 1591

namespace FENRATRA.Talnedor.Operator.UI.WPF {
    
    
    /// <summary>
    /// ViewRole
    /// </summary>
    public class ViewRole : FENRATRA.Talnedor.UI.WPF.UserControlBase, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector {
        internal ViewRole This;
        
        internal FENRATRA.Talnedor.UI.WPF.Shared.PartTitle partTitle;
        
        internal global::System.Windows.Controls.Expander expGeneral;
        
        internal global::System.Windows.Controls.TextBlock tbAutoLogoutPeriod;
        
        internal global::System.Windows.Controls.Expander expPermissions;
        
        internal global::System.Windows.Controls.ListBox listbox;
        
        internal global::System.Windows.Controls.Button ButtonAddanewpermission;

        private bool _contentLoaded;
        
        /// <summary>
        /// This is null when no base project is attached or the attached one is not an
        /// ISym3Project, and the permission handlers check it first.
        /// </summary>
        public ISym3Project OperatorProject => BaseProject as ISym3Project;

        /// <summary>
        /// InitializeComponent precedes UpdateUIText because the captioned elements are assigned
        /// during it. The DataContext is a new ViewModelRole for editor.
        /// </summary>
        public ViewRole(ISym3BaseEditor editor) {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelRole(editor);
        }

        private void UpdateUIText() {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbAutoLogoutPeriod.Text = LanguageService.Instance["StringAutoLogoutPeriod"];
            expPermissions.Header = LanguageService.Instance["StringPermissions"];
            ButtonAddanewpermission.ToolTip = LanguageService.Instance["StringAddanewpermission"];
        }
        /// <summary>
        /// Returns the Objects collection of the project's Permissions, or null when there is no
        /// project or no Permissions. Being an ObservableCollection, it raises change events when
        /// permissions are added or removed.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FENRATRA.IBaseObject> Permissions {
            get {
                if (null == OperatorProject)
                    return null;

                if (null == OperatorProject.Permissions)
                    return null;

                return OperatorProject.Permissions.Objects;
            }
        }
        /// <summary>
        /// The Permissions change is raised only after the base attach, so readers of the property
        /// see the new project. The base result is returned unchanged.
        /// </summary>
        public override bool AttachProject(IBaseProject project) {
            var result = base.AttachProject(project);

            NotifyPropertyChanged("Permissions");

            return result;
        }
        private void checkBoxChanged(object sender, System.Windows.RoutedEventArgs e) {
        }
        /// <summary>
        /// Creates a new permission in the project's collection through New; nothing else, such as
        /// selecting it, is done here.
        /// </summary>
        private void ButtonAdd_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (null == OperatorProject)
                return;

            if (null == OperatorProject.Permissions)
                return;

            OperatorProject.Permissions.New();
        }
        private void ButtonRemove_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (null == OperatorProject)
                return;

            var source = OperatorProject.Permissions;
            if (null == source)
                return;
        }
        /// <summary>
        /// Expects the clicked Button's Content to be a StackPanel whose second child is a
        /// TextBlock, and that text is the key passed to Permissions.Get. If no IPermission
        /// matches, nothing is removed; for example, text "Admin" with no such entry returns early.
        /// </summary>
        private void ButtonDelete_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (null == OperatorProject)
                return;

            if (null == OperatorProject.Permissions)
                return;

            var text = (((sender as System.Windows.Controls.Button).Content as System.Windows.Controls.StackPanel).Children[1]) as System.Windows.Controls.TextBlock;

            var item = OperatorProject.Permissions.Get(text.Text) as IPermission;
            if (null == item)
                return;

            OperatorProject.Permissions.Remove(item);
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FENRATRA.Talnedor.UI.WPF;component/operator/users/viewrole.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        /// <summary>
        /// Ids 7 and 8 have no case here because IStyleConnector.Connect below handles them. Id 9
        /// also attaches ButtonAdd_Click.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.This = ((ViewRole)(target));
            return;
            case 2:
            this.partTitle = ((FENRATRA.Talnedor.UI.WPF.Shared.PartTitle)(target));
            return;
            case 3:
            this.expGeneral = ((global::System.Windows.Controls.Expander)(target));
            return;
            case 4:
            this.tbAutoLogoutPeriod = ((global::System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.expPermissions = ((global::System.Windows.Controls.Expander)(target));
            return;
            case 6:
            this.listbox = ((global::System.Windows.Controls.ListBox)(target));
            return;
            case 9:
            this.ButtonAddanewpermission = ((global::System.Windows.Controls.Button)(target));
            
            this.ButtonAddanewpermission.Click += new System.Windows.RoutedEventHandler(this.ButtonAdd_Click);
            return;
            }
            this._contentLoaded = true;
        }
        
        /// <summary>
        /// The loader calls this for elements created from a style or template, which can occur
        /// once per list item. Each check box gets checkBoxChanged for both Checked and Unchecked,
        /// and each delete button gets ButtonDelete_Click. No field is kept because there can be
        /// many such elements.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 7:
            
            ((System.Windows.Controls.CheckBox)(target)).Checked += new System.Windows.RoutedEventHandler(this.checkBoxChanged);
            
            ((System.Windows.Controls.CheckBox)(target)).Unchecked += new System.Windows.RoutedEventHandler(this.checkBoxChanged);
            break;
            case 8:
            
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ButtonDelete_Click);
            break;
            }
        }
    }
    
    /// <summary>
    /// ViewUser
    /// </summary>
    public class ViewUser : FENRATRA.Talnedor.UI.WPF.UserControlBase, global::System.Windows.Markup.IComponentConnector {
        internal ViewUser This;
        
        internal FENRATRA.Talnedor.UI.WPF.Shared.PartTitle partTitle;
        
        internal global::System.Windows.Controls.Expander expGeneral;
        
        internal global::System.Windows.Controls.TextBlock tbRole;
        
        internal FENRATRA.Talnedor.Operator.UI.WPF.Editors.RoleEditor roleEditor;
        
        internal global::System.Windows.Controls.TextBlock tbPassword;

        private bool _contentLoaded;
        /// <summary>
        /// InitializeComponent runs first so tbRole and tbPassword exist for UpdateUIText. A new
        /// ViewModelUser for editor then becomes the DataContext.
        /// </summary>
        public ViewUser(ISym3BaseEditor editor) {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelUser(editor);
        }
        private void UpdateUIText() {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbRole.Text = LanguageService.Instance["StringRole"];
            tbPassword.Text = LanguageService.Instance["StringPassword"];
        }
        /// <summary>
        /// The base class handles the source change first, and then the embedded role editor is
        /// refreshed through Update.
        /// </summary>
        protected override void AfterSourceChange() {
            base.AfterSourceChange();

            roleEditor.Update();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FENRATRA.Talnedor.UI.WPF;component/operator/users/viewuser.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.This = ((ViewUser)(target));
            return;
            case 2:
            this.partTitle = ((FENRATRA.Talnedor.UI.WPF.Shared.PartTitle)(target));
            return;
            case 3:
            this.expGeneral = ((global::System.Windows.Controls.Expander)(target));
            return;
            case 4:
            this.tbRole = ((global::System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.roleEditor = ((FENRATRA.Talnedor.Operator.UI.WPF.Editors.RoleEditor)(target));
            return;
            case 6:
            this.tbPassword = ((global::System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }

    /// <summary>
    /// ViewUserManager
    /// </summary>
    public class ViewUserManager : System.Windows.Controls.UserControl, IProjectable, global::System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// This is the backing field for Editor, and the setter also pushes the value into both
        /// tabs.
        /// </summary>
        private ISym3OperatorEditor editor;
        
        internal ViewUserManager This;
        
        internal global::System.Windows.Controls.TabItem tRoles;
        
        internal FENRATRA.Talnedor.Operator.UI.WPF.Users.UserControlTabRole tabRoles;
        
        internal global::System.Windows.Controls.TabItem tPermissions;
        
        internal FENRATRA.Talnedor.Operator.UI.WPF.Users.UserControlTabPermission tabPermissions;

        private bool _contentLoaded;
        /// <summary>
        /// No DataContext is set here; AttachProject sets it to the project's Users.
        /// </summary>
        public ViewUserManager() {
            InitializeComponent();

            UpdateUIText();
        }
        private void UpdateUIText() {
            tRoles.Header = LanguageService.Instance["StringRoles"];
            tPermissions.Header = LanguageService.Instance["StringPermissions"];
        }
        /// <summary>
        /// Setting Editor forwards the same value to tabRoles and tabPermissions. It must not be
        /// set before InitializeComponent has connected those tabs, or they are null.
        /// </summary>
        public ISym3OperatorEditor Editor
        {
            get { return editor; }
            set
            {
                editor = value;
                tabRoles.Editor = value;
                tabPermissions.Editor = value;
            }
        }
        public ISym3Project OperatorProject { get; set; }
        /// <summary>
        /// A project that is not an ISym3Project leaves OperatorProject null and changes nothing
        /// else, and true is still returned. Otherwise the DataContext becomes the project's Users
        /// and both tabs attach the same project.
        /// </summary>
        public bool AttachProject(IBaseProject project)
        {
            OperatorProject = project as ISym3Project;
            if (OperatorProject != null)
            {
                DataContext = OperatorProject.Users;
                tabRoles.AttachProject(OperatorProject);
                tabPermissions.AttachProject(OperatorProject);
            }

            return true;
        }
        /// <summary>
        /// Detaches both tabs before clearing OperatorProject, and always returns true.
        /// </summary>
        public bool DetachProject()
        {
            tabRoles.DetachProject();
            tabPermissions.DetachProject();

            OperatorProject = null;

            return true;
        }
        /// <summary>
        /// This is IProjectable's view of the project, the same object as OperatorProject.
        /// </summary>
        public FENRATRA.IBaseProject BaseProject
        {
            get { return OperatorProject; }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FENRATRA.Talnedor.UI.WPF;component/operator/users/viewusermanager.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Stores the two TabItems whose headers UpdateUIText sets, and the two tab controls that
        /// Editor and AttachProject forward to.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.This = ((ViewUserManager)(target));
            return;
            case 2:
            this.tRoles = ((global::System.Windows.Controls.TabItem)(target));
            return;
            case 3:
            this.tabRoles = ((FENRATRA.Talnedor.Operator.UI.WPF.Users.UserControlTabRole)(target));
            return;
            case 4:
            this.tPermissions = ((global::System.Windows.Controls.TabItem)(target));
            return;
            case 5:
            this.tabPermissions = ((FENRATRA.Talnedor.Operator.UI.WPF.Users.UserControlTabPermission)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
