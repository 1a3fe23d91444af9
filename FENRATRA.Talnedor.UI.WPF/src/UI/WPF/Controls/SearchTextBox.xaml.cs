/*
 * Shows a search box whose watermark is visible only while the inner text box searchTB is empty.
 * The check runs on every text change and again when focus leaves. WatermarkText and SearchText
 * are dependency properties that default to "Search" and the empty string, and pressing Escape
 * resets SearchText to empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
	/// <summary>
	/// Interaction logic for SearchTextBox.xaml
	/// </summary>
	public partial class SearchTextBox : UserControl, System.ComponentModel.INotifyPropertyChanged
	{
		public SearchTextBox()
		{
			this.InitializeComponent();
		}
		public static readonly DependencyProperty WatermarkTextProperty =
	   DependencyProperty.Register("WatermarkText", typeof(String), typeof(SearchTextBox),
	   new UIPropertyMetadata("Search"));

		public string WatermarkText
		{
			get { return (string)GetValue(WatermarkTextProperty); }
			set { SetValue(WatermarkTextProperty, value); }
		}

		public static readonly DependencyProperty SearchTextProperty =
			DependencyProperty.Register("SearchText", typeof(String), typeof(SearchTextBox),
			new UIPropertyMetadata(""));

		public string SearchText
		{
			get { return (string)GetValue(SearchTextProperty); }
			set { SetValue(SearchTextProperty, value); }
		}

		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// This uses the same rule as searchTB_TextChanged. Hidden rather than Collapsed keeps
			// the watermark's layout space while text is present.
			if (string.IsNullOrEmpty(searchTB.Text))
				watermark.Visibility = System.Windows.Visibility.Visible;
			else
				watermark.Visibility = System.Windows.Visibility.Hidden;
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged(String info)
		{
			// The event is raised only when a handler is attached; with none, the call does
			// nothing.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
			}
		}

		private void searchTB_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(searchTB.Text))
				watermark.Visibility = System.Windows.Visibility.Visible;
			else
				watermark.Visibility = System.Windows.Visibility.Hidden;
		}

		private void searchTB_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Escape writes to the SearchText property rather than to searchTB.Text directly, and
			// all other keys pass through untouched.
			if (e.Key == Key.Escape)
			{
                SearchText = "";
			}
		}
	}
}
