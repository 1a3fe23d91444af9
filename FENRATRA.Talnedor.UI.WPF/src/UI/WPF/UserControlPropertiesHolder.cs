using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Hosts the property panel of the objects selected: Show picks the panel made for their type
    /// name by the property control creator and hands it the objects. Edits that panels report
    /// with OperationCompleteEvent are recorded as one undo step each.
    /// </summary>
    public class UserControlPropertiesHolder : UserControl, IProjectable
    {
        /// <summary>
        /// Raised (bubbling) by panels after an edit; the event's source is an OperationCompleteEvent
        /// (an edit of one object's property, with the values before and after) or an
        /// OperationCompleteEventArgsBound (an edit through a binding, recorded by the view model).
        /// </summary>
        public static readonly RoutedEvent OperationCompleteEvent = EventManager.RegisterRoutedEvent(
            "OperationComplete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlPropertiesHolder));

        /// <summary>The type name under which panels are made for a selection of several types.</summary>
        public const string MultipleTypeName = "MultipleEquipment";

        private readonly IPropertyControlCreator creator;
        private ISym3Project project;

        public UserControlPropertiesHolder(ISym3Project project, IPropertyControlCreator creator)
        {
            this.project = project;
            this.creator = creator;
            AddHandler(OperationCompleteEvent, new RoutedEventHandler(OnOperationComplete));
        }

        public static void AddOperationCompleteHandler(DependencyObject element, RoutedEventHandler handler)
        {
            (element as UIElement)?.AddHandler(OperationCompleteEvent, handler);
        }

        public static void RemoveOperationCompleteHandler(DependencyObject element, RoutedEventHandler handler)
        {
            (element as UIElement)?.RemoveHandler(OperationCompleteEvent, handler);
        }

        /// <summary>The panel shown, or null.</summary>
        public UserControl CurrentControl
        {
            get { return Content as UserControl; }
        }

        /// <summary>The type name the objects are shown under: theirs when they share one.</summary>
        public static string TypeNameOf(IEnumerable objects)
        {
            var names = objects.Cast<object>().Select(o => (o as IBaseObject)?.TypeName ?? o?.GetType().Name).Distinct().ToList();
            if (names.Count == 0) return null;
            return names.Count == 1 ? names[0] : MultipleTypeName;
        }

        /// <summary>
        /// Shows the panel for the objects and gives them to it; with no objects, or no panel for
        /// their type, nothing is shown.
        /// </summary>
        public void Show(IEnumerable objects)
        {
            var list = objects == null ? new ObservableCollection<object>() : new ObservableCollection<object>(objects.Cast<object>());
            var typeName = TypeNameOf(list);
            var control = typeName == null ? null : creator?.GetPropertyUserControl(typeName) as UserControl;
            if (control is UserControlBase panel)
            {
                panel.SelectedObjects = list;
            }
            Content = control;
        }

        /// <summary>Empties the panel shown and hides it.</summary>
        public void Clear()
        {
            if (Content is UserControlBase panel)
            {
                panel.SelectedObjects = null;
            }
            Content = null;
        }

        public bool AttachProject(IBaseProject project)
        {
            this.project = project as ISym3Project;
            return creator == null || creator.AttachProject(project);
        }

        public bool DetachProject()
        {
            Clear();
            project = null;
            return creator == null || creator.DetachProject();
        }

        public IBaseProject BaseProject
        {
            get { return project; }
        }

        private void OnOperationComplete(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is OperationCompleteEvent operation)) return;
            var component = operation.Component as IBaseObject;
            var undo = FENRATRA.Undo.UndoManager.Instance;
            if (component == null || undo == null || operation.Before == null || operation.After == null) return;
            undo.NewOperation();
            undo.ObjectEditBefore(component.Id, operation.PropertyName, operation.Before);
            undo.ObjectEditAfter(component.Id, operation.PropertyName, operation.After);
            undo.Commit(operation.Message ?? "Set " + component.Name + "." + operation.PropertyName);
            e.Handled = true;
        }
    }
}
