/*
 * Extends CheckBox and ComboBox so that, once the control has had focus, a change of its checked
 * state or selected item raises the routed UserControlPropertiesHolder.OperationCompleteEvent. The
 * event carries an OperationCompleteEventArgsBound with the control's binding expression and the
 * old and new values. Each control has its own _hasHadFocus flag, set in OnGotFocus, which gates
 * raising, so changes made before first focus, such as initial binding, raise nothing. The other
 * classes are payloads sharing OperationCompleteEventArgsBase; OperationCompleteEvent carries a
 * property name, component and undoable edits instead of a binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FENRATRA.Talnedor.Core;
using FENRATRA.Talnedor;
using System.Windows.Controls.Primitives;
using Infragistics;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using System.Windows.Media.TextFormatting;
/* This is the body for the handlers that override the WPF control's default behavior */
namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    public class CheckBoxEx : CheckBox
    {
        /// <summary>
        /// Set on first focus and never cleared, so after that every later change raises the event,
        /// including changes made in code.
        /// </summary>
        private bool _hasHadFocus;
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            _hasHadFocus = true;
            base.OnGotFocus(e);
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            if (_hasHadFocus)
                RaiseChangedEvent();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            if (_hasHadFocus)
                RaiseChangedEvent();                
        }

        private void RaiseChangedEvent()
        {
            // Before is derived by negating the new state: checking gives Before false and After
            // true; an indeterminate null IsChecked negates to null, so both are null.
            var e = new OperationCompleteEventArgsBound
                (
                    GetBindingExpression(CheckBox.IsCheckedProperty),
                    !IsChecked, // negate [The sender did not have time to update the binding]
                    IsChecked
                );

            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, e)
            );
        }
    }
    public class OperationCompleteEventArgsBase
    {
        public OperationCompleteEventArgsBase() { }
    }
    public class OperationCompleteEventArgsBound : OperationCompleteEventArgsBase
    {
        public BindingExpression Binding;
        public object Before;
        public object After;

        public OperationCompleteEventArgsBound() { }
        public OperationCompleteEventArgsBound(BindingExpression bindingExpression, object before, object after) 
        { 
            Binding = bindingExpression; 
            Before = before; 
            After = after; 
        }
    }
    public class OperationCompleteEvent : OperationCompleteEventArgsBase
    {        
        public string PropertyName;
        public object Component;
        public FENRATRA.IUndoableEdit Before;
        public FENRATRA.IUndoableEdit After;
        public string Message;

        public OperationCompleteEvent() { }
        /// <summary>
        /// After and Message are optional and stay null when omitted.
        /// </summary>
        public OperationCompleteEvent(string propertyName,object component, FENRATRA.IUndoableEdit before,FENRATRA.IUndoableEdit after = null,string message = null)
        {
            PropertyName = propertyName;
            Component = component;
            Before = before;
            After = after;
            Message = message;
        }
    }
    public class ComboBoxEx : ComboBox
    {
        private bool _hasHadFocus;
        /// <summary>
        /// Baseline used as Before; it is updated on every enabled selection change, even before
        /// focus, so the first reported change compares against the last selection whatever its
        /// cause.
        /// </summary>
        private object _previousSelection;

        /// <summary>
        /// When false, changes are neither raised nor recorded as the baseline, so the next enabled
        /// change reports the selection from before disabling as Before.
        /// </summary>
        public bool SelectionChangedEnabled = true;

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            _hasHadFocus = true;
            base.OnGotFocus(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!SelectionChangedEnabled)
                return;

            // Compares items by reference: moving from item A to item B raises Before A and After
            // B, while selecting the same instance again raises nothing.
            if (_hasHadFocus && SelectedItem != _previousSelection)
            {
                var args = new OperationCompleteEventArgsBound
                    (
                        GetBindingExpression(Selector.SelectedItemProperty),
                        _previousSelection,
                        SelectedItem
                    );

                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, args));
            }
            _previousSelection = SelectedItem;
        }
    }
}
