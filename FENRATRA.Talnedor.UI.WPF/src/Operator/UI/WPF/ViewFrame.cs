/*
 * Frame editing screens: ViewFrame is a property panel backed by a ViewModelFrame.
 * ViewFrameManager lists the project's frames and supports add, delete, copy, paste and
 * double-click editing. ViewModelWindow holds a window's properties. Each control's
 * InitializeComponent loads its XAML and hands every named element to Connect, so fields and
 * handlers exist before the constructor fills in captions from LanguageService. The view models'
 * nullable dependency properties share the base OnPropertyValueChanged callback and are refreshed
 * in OnSelectedObjectsChanged. Adding and deleting frames run between UndoManager NewOperation and
 * Commit calls. Copying puts the selected frames' XML, wrapped in an Import element, on the
 * clipboard.
 */
#pragma warning disable 1591

using System.Collections.Generic;

namespace FENRATRA.Talnedor.Operator.UI.WPF {
    
    
    /// <summary>
    /// ViewFrame
    /// </summary>
    public class ViewFrame : FENRATRA.Talnedor.UI.WPF.UserControlBase, global::System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// The named element fields stay null until InitializeComponent has run Connect, which
        /// supplies this self reference for id 1.
        /// </summary>
        internal ViewFrame This;
        
        internal FENRATRA.Talnedor.UI.WPF.Shared.PartTitle partTitle;
        
        internal global::System.Windows.Controls.Expander expGeneral;
        
        internal global::System.Windows.Controls.TextBlock tbWidth;
        
        internal global::System.Windows.Controls.TextBlock tbHeight;
        
        internal global::System.Windows.Controls.TextBlock tbWindow;
        
        internal FENRATRA.Talnedor.Operator.UI.WPF.Editors.WindowEditor windowEditor;

        /// <summary>
        /// After the first call this flag makes InitializeComponent return at once, so the XAML is
        /// loaded and connected a single time.
        /// </summary>
        private bool _contentLoaded;
        /// <summary>
        /// InitializeComponent must come first because it assigns expGeneral and the TextBlocks
        /// that UpdateUIText writes to, and they are null before it runs. The DataContext is then a
        /// fresh ViewModelFrame for the given editor, so bindings in the XAML resolve against it.
        /// </summary>
        public ViewFrame(ISym3BaseEditor editor) {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelFrame(editor);
        }
        /// <summary>
        /// This is called only from the constructor, so the captions reflect the language active
        /// when the control was built and are not re-read later.
        /// </summary>
        private void UpdateUIText() {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWindow.Text = LanguageService.Instance["StringWindow"];
        }
        /// <summary>
        /// The base class handles the new source first, and then the embedded window editor is
        /// refreshed through Update.
        /// </summary>
        protected override void AfterSourceChange() {
            base.AfterSourceChange();

            windowEditor.Update();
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
            System.Uri resourceLocater = new System.Uri("/FENRATRA.Talnedor.UI.WPF;component/operator/windows/viewframe.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Builds a delegate of delegateType bound to this control's instance method named handler;
        /// Delegate.CreateDelegate throws if no matching method exists.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        /// <summary>
        /// The XAML loader calls this once per connection id, and each case stores the element in
        /// its field, so the ids must match those in the loaded XAML.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.This = ((ViewFrame)(target));
            return;
            case 2:
            this.partTitle = ((FENRATRA.Talnedor.UI.WPF.Shared.PartTitle)(target));
            return;
            case 3:
            this.expGeneral = ((global::System.Windows.Controls.Expander)(target));
            return;
            case 4:
            this.tbWidth = ((global::System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.tbHeight = ((global::System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.tbWindow = ((global::System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.windowEditor = ((FENRATRA.Talnedor.Operator.UI.WPF.Editors.WindowEditor)(target));
            return;
            }
            // Each case returns, so only an id with no case reaches this assignment.
            this._contentLoaded = true;
        }
    }

    /// <summary>
    /// ViewFrameManager
    /// </summary>
    public class ViewFrameManager : UserControlOperatorBaseManager, global::System.Windows.Markup.IComponentConnector {
        internal ViewFrameManager This;
        
        internal FENRATRA.Talnedor.UI.WPF.Controls.SearchTextBox tbSearch;
        
        internal global::System.Windows.Controls.Button buttonAdd;
        
        internal global::System.Windows.Controls.Button buttonDelete;
        
        internal global::System.Windows.Controls.ListBox listObjects;

        private bool _contentLoaded;
        /// <summary>
        /// Unlike ViewFrame, no DataContext is set here, and the captions are applied right after
        /// InitializeComponent has connected tbSearch and the buttons.
        /// </summary>
        public ViewFrameManager() {
            InitializeComponent();

            UpdateUIText();
        }
        private void UpdateUIText() {
            // The watermark is the localized word with an ellipsis appended, so a translation
            // "Search" gives "Search...".
            tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";
            buttonAdd.ToolTip = LanguageService.Instance["StringCreateanewframe"];
            buttonDelete.ToolTip = LanguageService.Instance["StringDeleteselectedframes"];
        }
        /// <summary>
        /// The undo operation is opened first. Manager is null when OperatorProject is null, and in
        /// that case nothing is created. A non-null item from New becomes the list's selection
        /// before Commit labels the step "Add Frame".
        /// </summary>
        private void buttonAdd_Click(object sender, System.Windows.RoutedEventArgs e) {
            FENRATRA.Undo.UndoManager.Instance?.NewOperation();

            if (null == Manager)
                return;

            var item = Manager.New();
            if (null != item)
                listObjects.SelectedItem = item;

            FENRATRA.Undo.UndoManager.Instance?.Commit("Add Frame");
        }
        /// <summary>
        /// The base DeleteSelection does the removal inside NewOperation and Commit("Delete
        /// Frame"). This handler does not check for a selection, because
        /// ItemsSource_SelectionChanged disables the button when nothing is selected.
        /// </summary>
        private void buttonDelete_Click(object sender, System.Windows.RoutedEventArgs e) {
            FENRATRA.Undo.UndoManager.Instance?.NewOperation();

            base.DeleteSelection();

            FENRATRA.Undo.UndoManager.Instance?.Commit("Delete Frame");
        }
        /// <summary>
        /// The delete button is enabled only when at least one item is selected, so a count of 0
        /// disables it and 1 or more enables it. The base class then handles the change as well.
        /// </summary>
        protected override void ItemsSource_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            buttonDelete.IsEnabled = SelectedItems.Count > 0;

            base.ItemsSource_SelectionChanged(sender, e);
        }
        /// <summary>
        /// The foreach casts every selected item to IBaseObject, so the list must hold only such
        /// objects. The copy is passed by ref to ActionEditProperties and is dropped when Editor is
        /// null.
        /// </summary>
        private void listObjects_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            var list = new List<IBaseObject>();
            foreach (IBaseObject item in listObjects.SelectedItems) {
                list.Add(item);
            }

            if (null != Editor)
                Editor.ActionEditProperties(ref list, true);
        }
        /// <summary>
        /// Returns false when no selected item is an IFrame, since that is CopyFrames' result.
        /// </summary>
        public override bool HandleCopyKeyDown() {
            return CopyFrames();
        }
        /// <summary>
        /// Writes an Import element around each selected IFrame's ToXmlString output and skips
        /// other items. result turns true on the first frame, and the clipboard is written only
        /// then, so an empty or frame-less selection leaves it unchanged. Example: two selected
        /// frames give "&lt;Import&gt;", a newline, both XML strings back to back, then
        /// "&lt;/Import&gt;" and a newline.
        /// </summary>
        private bool CopyFrames() {
            var result = false;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            text.AppendLine("<Import>");
            foreach (var item in listObjects.SelectedItems) {
                var frame = item as IFrame;
                if (null == frame)
                    continue;

                result = true;
                text.Append(frame.ToXmlString());                
            }
            text.AppendLine("</Import>");

            if (result) {
                System.Windows.Forms.Clipboard.SetText(text.ToString());
            }

            return result;
        }
        private void MenuItemCopy_Click(object sender, System.Windows.RoutedEventArgs e) {
            CopyFrames();
        }
        /// <summary>
        /// Pasting is left entirely to the editor's PasteFromClipboard, and nothing happens without
        /// an editor.
        /// </summary>
        private void MenuItemPaste_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (null != Editor) Editor.PasteFromClipboard();
        }
        /// <summary>
        /// This is the collection the base class manages: the attached project's Frames, or null
        /// with no project, which buttonAdd_Click checks for.
        /// </summary>
        public override FENRATRA.IBaseManagerCollection Manager {
            get {
                if (null == OperatorProject)
                    return null;

                return OperatorProject.Frames;
            }
        }
        /// <summary>
        /// Gives listObjects to the base class as the control whose items it works with.
        /// </summary>
        protected override System.Windows.Controls.ItemsControl ItemsControl {
            get {
                return listObjects;
            }
        }
        /// <summary>
        /// Clears the search text before the base detach, so the search box is empty when the next
        /// project is shown.
        /// </summary>
        public override bool DetachProject() {
            tbSearch.SearchText = "";
            return base.DetachProject();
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
            System.Uri resourceLocater = new System.Uri("/FENRATRA.Talnedor.UI.WPF;component/operator/windows/viewframemanager.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        /// <summary>
        /// Besides storing fields, ids 3, 4 and 7 attach the click, selection and double-click
        /// handlers. Ids 5 and 6 attach the copy and paste menu handlers without keeping a field.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.This = ((ViewFrameManager)(target));
            return;
            case 2:
            this.tbSearch = ((FENRATRA.Talnedor.UI.WPF.Controls.SearchTextBox)(target));
            return;
            case 3:
            this.buttonAdd = ((global::System.Windows.Controls.Button)(target));
            
            this.buttonAdd.Click += new System.Windows.RoutedEventHandler(this.buttonAdd_Click);
            return;
            case 4:
            this.buttonDelete = ((global::System.Windows.Controls.Button)(target));
            
            this.buttonDelete.Click += new System.Windows.RoutedEventHandler(this.buttonDelete_Click);
            return;
            case 5:
            
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItemCopy_Click);
            return;
            case 6:
            
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.MenuItemPaste_Click);
            return;
            case 7:
            this.listObjects = ((global::System.Windows.Controls.ListBox)(target));
            
            // This hooks the ItemsSource_SelectionChanged override directly, which keeps
            // buttonDelete's enabled state in step with the list.
            this.listObjects.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ItemsSource_SelectionChanged);
            
            this.listObjects.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.listObjects_MouseDoubleClick);
            return;
            }
            this._contentLoaded = true;
        }
    }

    /// <summary>
    /// ViewModelFrame
    /// </summary>
    public class ViewModelFrame : FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity {
        /// <summary>
        /// Each property is registered with a null default and the shared OnPropertyValueChanged
        /// callback; the nullable types allow that null default.
        /// </summary>
        public static readonly System.Windows.DependencyProperty XProperty = System.Windows.DependencyProperty.Register("X", typeof(int?), typeof(ViewModelFrame), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty YProperty = System.Windows.DependencyProperty.Register("Y", typeof(int?), typeof(ViewModelFrame), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty WidthProperty = System.Windows.DependencyProperty.Register("Width", typeof(int?), typeof(ViewModelFrame), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty HeightProperty = System.Windows.DependencyProperty.Register("Height", typeof(int?), typeof(ViewModelFrame), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty DefaultWindowProperty = System.Windows.DependencyProperty.Register("DefaultWindow", typeof(IWindow), typeof(ViewModelFrame), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty OperatorProjectProperty = System.Windows.DependencyProperty.Register("OperatorProject", typeof(ISym3Project), typeof(ViewModelFrame), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        /// <summary>
        /// DeleteCommand creates this on first use and reuses it afterwards.
        /// </summary>
        private System.Windows.Input.ICommand _deleteCommand;
        
        public ViewModelFrame(ISym3BaseEditor editor) : 
                base(editor) {
        }
        /// <summary>
        /// After the base update, OperatorProject is set to the editor's project, or to null
        /// without an editor. X, Y, Width, Height and DefaultWindow are then each passed to the
        /// base class's one-argument SetValue.
        /// </summary>
        protected override void OnSelectedObjectsChanged() {
            base.OnSelectedObjectsChanged();
            if (null != Editor)
                SetValue(OperatorProjectProperty, Editor.Project);
            else
                SetValue(OperatorProjectProperty, null);
            SetValue(XProperty);
            SetValue(YProperty);
            SetValue(WidthProperty);
            SetValue(HeightProperty);
            SetValue(DefaultWindowProperty);
        }
        public System.Windows.Input.ICommand DeleteCommand {
            get {
                if ((this._deleteCommand == null)) {
                    // The RelayCommand is typed on IFrame and wraps DeleteExecute.
                    this._deleteCommand = new FENRATRA.Talnedor.UI.WPF.RelayCommand<IFrame>(new System.Action<IFrame>(this.DeleteExecute));
                }
                return this._deleteCommand;
            }
        }
        /// <summary>
        /// A null frame does nothing. Otherwise the frame is wrapped in a one-item list, because
        /// ActionDelete takes a list, and passed with null as the second argument.
        /// </summary>
        private void DeleteExecute(IFrame frame) {
            if (null == frame) {
                return;
            }
            var frames = new List<IFrame>();
            frames.Add(frame);

            Editor.ActionDelete(frames, null);
        }
    }

    /// <summary>
    /// ViewModelWindow
    /// </summary>
    public class ViewModelWindow : FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity {
        /// <summary>
        /// All nine properties have null defaults and the shared change callback. The colour and
        /// image layout types come from System.Drawing and Windows Forms, not from WPF.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty.Register("Title", typeof(string), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty UseWindowBorderProperty = System.Windows.DependencyProperty.Register("UseWindowBorder", typeof(bool?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty XProperty = System.Windows.DependencyProperty.Register("X", typeof(int?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty YProperty = System.Windows.DependencyProperty.Register("Y", typeof(int?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty WidthProperty = System.Windows.DependencyProperty.Register("Width", typeof(int?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty HeightProperty = System.Windows.DependencyProperty.Register("Height", typeof(int?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty BackgroundColorProperty = System.Windows.DependencyProperty.Register("BackgroundColor", typeof(System.Drawing.Color?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty BackgroundImageProperty = System.Windows.DependencyProperty.Register("BackgroundImage", typeof(IResourceImage), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        public static readonly System.Windows.DependencyProperty BackgroundImageLayoutProperty = System.Windows.DependencyProperty.Register("BackgroundImageLayout", typeof(System.Windows.Forms.ImageLayout?), typeof(ViewModelWindow), new System.Windows.UIPropertyMetadata(null, FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity.OnPropertyValueChanged));
        
        public ViewModelWindow(ISym3BaseEditor editor) : 
                base(editor) {
        }
        /// <summary>
        /// Unlike ViewModelFrame, no project property is set here; each of the nine properties is
        /// passed to the base SetValue in declaration order.
        /// </summary>
        protected override void OnSelectedObjectsChanged() {
            base.OnSelectedObjectsChanged();
            SetValue(TitleProperty);
            SetValue(UseWindowBorderProperty);
            SetValue(XProperty);
            SetValue(YProperty);
            SetValue(WidthProperty);
            SetValue(HeightProperty);
            SetValue(BackgroundColorProperty);
            SetValue(BackgroundImageProperty);
            SetValue(BackgroundImageLayoutProperty);
        }
    }
}

#pragma warning restore 1591
