/*
 * A user control around a text box that selects all its text when it gains keyboard focus or is
 * double-clicked, moves focus onward on Enter, and makes the first click only focus the box. Text
 * is a string dependency property that defaults to an empty string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for TextBoxFocus.xaml
    /// </summary>
    public partial class TextBoxFocus : UserControl
    {
        public TextBoxFocus()
        {
            this.InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
                                         typeof(string),
                                         typeof(TextBoxFocus),
                                         new UIPropertyMetadata(""));

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus from whichever element holds it to the next in traversal order.
            // The key is not marked handled.
            if (Key.Return == e.Key)
            {
                if (System.Windows.Input.Keyboard.FocusedElement is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            PART_TextBox.SelectAll();
        }

        private void PART_TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject originalSource = e.OriginalSource as System.Windows.UIElement;
            // Climbs the visual tree from the clicked element to its enclosing TextBox. If no
            // TextBox is found, or the source is not a UIElement, the click is left alone.
            while (originalSource != null && !(originalSource is TextBox))
            {
                originalSource = System.Windows.Media.VisualTreeHelper.GetParent(originalSource);
            }

            if (originalSource != null)
            {
                var textBox = (TextBox)originalSource;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    // Handling only the focusing click keeps the click from placing the caret and
                    // undoing the select-all from the focus handler.
                    e.Handled = true;
                }
            }
        }

        private void PART_TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PART_TextBox.SelectAll();
        }

        private void PART_TextBox_Error(object sender, ValidationErrorEventArgs e)
        {
        }

    }
}
