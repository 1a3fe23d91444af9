using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    /// <summary>
    /// an enhancement for the textbox to allow for some default clean-up and updating bindings on keypress actions
    /// </summary>
    public class TextBoxEx : TextBox
    {
        /// <summary>
        /// whether to update the source when the preview event occurs for losing the focus
        /// </summary>
        public bool UpdateOnPreview { get; set; } = true;

        /// <summary>
        /// to store the text that is being observed
        /// </summary>
        protected string OriginalText;

        /// <summary>
        /// keep track of the last source update value, so that we don't update a second time if the value came from the same source
        /// </summary>
        private string LastUpdatedText;

        /// <summary>
        /// create the instance and wireup the events
        /// </summary>
        public TextBoxEx()
        {
            PreviewKeyDown += AwesomeTextBox_PreviewKeyDown;
            PreviewLostKeyboardFocus += TextBoxEx_PreviewLostKeyboardFocus;
            GotFocus += AwesomeTextBox_GotFocus;
            LostFocus += TextBoxEx_LostFocus;
            TextChanged += TextBoxEx_TextChanged;
        }

        /// <summary>
        /// set to update the source of the value as soon as it has changed (not recommended if typing)
        /// </summary>
        public bool UpdateOnChanged { get; set; }

        /// <summary>
        /// only update the binding if the value has changed
        /// </summary>
        public bool UpdateOnlyIfDifferent { get; set; }

        /// <summary>
        /// binding source has been updated event
        /// </summary>
        public event EventHandler OnSourceUpdated;

        private void TextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Besides keystrokes, this also fires when Revert assigns Text, so a revert is pushed
            // to the source too.
            if (UpdateOnChanged)
                UpdateSource();

        }

        /// <summary>
        /// when the textbox loses focus, make sure the binding is updated
        /// </summary>
        /// <param name="sender">the object sending the event</param>
        /// <param name="e">event args</param>
        private void TextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commit first, then validate: if the update left binding errors, Validate reverts to
            // the text held since focus.
            UpdateSource();
            Validate();
            // Reset the baselines only after validation; otherwise Revert would restore the
            // rejected text.
            OriginalText = Text;
            LastUpdatedText = Text;
        }

        private void TextBoxEx_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This runs before LostFocus, so by default both handlers commit. Only
            // UpdateOnlyIfDifferent stops the second push, because LastUpdatedText already equals
            // Text.
            if (UpdateOnPreview)
            {
                UpdateSource();
                Validate();
                OriginalText = Text;
                LastUpdatedText = Text;
            }
        }

        /// <summary>
        /// key binding for controlling selection to allow Enter to update and escape to revert
        /// </summary>
        /// <param name="sender">the object sending the event</param>
        /// <param name="e">event args</param>
        protected virtual void AwesomeTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //If the escape key is selected, then the source value should be restored
            if (e.Key == Key.Escape)
            {
                // Escape returns early so it never falls through to the Enter commit.
                Revert();
                return;
            }
            if (e.Key == Key.Enter || e.Key == Key.Return)
                UpdateSource();
        }

        /// <summary>
        /// on the control receiving focus, select all the text
        /// </summary>
        /// <param name="sender">the object sending the event</param>
        /// <param name="e">event args</param>
        private void AwesomeTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The text at focus time is the baseline for Escape, validation reverts and change
            // detection.
            OriginalText = Text;
            LastUpdatedText = Text;
            SelectAll();
        }

        /// <summary>
        /// revert the value to the target mapping
        /// </summary>
        protected void Revert()
        {
            //By updating the target we revert any changes back
            Text = OriginalText;
            // Marks the restored text as already sent, so a later commit with
            // UpdateOnlyIfDifferent skips it.
            LastUpdatedText = Text;
            if (GetBindingExpression(TextBoxEx.TextProperty) != null)
                GetBindingExpression(TextBoxEx.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// update the binding source to the text value in the UI
        /// </summary>
        protected void UpdateSource()
        {
            // No need to update anything if we have not changed the value 
            if (UpdateOnlyIfDifferent && LastUpdatedText == Text)
                return;

            // Update binding source only if we have a Binding object
            if (GetBindingExpression(TextBoxEx.TextProperty) != null)
                GetBindingExpression(TextBoxEx.TextProperty).UpdateSource();

            //Throw the changed event
            OnSourceUpdated?.Invoke(this, new EventArgs());

            // Must run before LastUpdatedText is refreshed, since the check compares against the
            // previous pushed text.
            RaiseChangedEvent();

            LastUpdatedText = Text;
        }

        /// <summary>
        /// virtual method that can be overridden for manual control of raise event
        /// </summary>
        protected virtual void RaiseChangedEvent()
        {
            // Raised if the text differs from either the focus-time text or the last pushed text.
            if (OriginalText != Text || LastUpdatedText != Text)
            {
                //Raise an operation complete event
                var args = new OperationCompleteEventArgsBound(GetBindingExpression(TextBoxEx.TextProperty), OriginalText as Object, Text as Object);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, args));
            }
        }

        private void Validate()
        {
            // Revert sets Text back to OriginalText and then refreshes the text from the bound
            // source.
            if (Validation.GetErrors(this).Count > 0)
                Revert();
        }
    }
}
