/*
 * Code-behind for the audio resource editor. It sets the localized General header and binds the
 * view to a ViewModelAudio built from the editor. It then forwards the play, pause and stop button
 * clicks to that view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewAudio : FENRATRA.Talnedor.UI.WPF.UserControlBase
	{
		private ViewModelAudio viewModel;
		public ViewAudio(ISym3BaseEditor editor)
		{
			InitializeComponent();
			UpdateUIText();

			viewModel = new ViewModelAudio(editor);
			DataContext = viewModel;
		}

		private void UpdateUIText()
		{
			expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
		}

		private void ButtonPlay_Click(object sender, RoutedEventArgs e)
		{
			viewModel.PlaySound();
		}

		private void ButtonPause_Click(object sender, RoutedEventArgs e)
		{
			viewModel.PauseSound();
		}

		private void ButtonStop_Click(object sender, RoutedEventArgs e)
		{
			viewModel.StopSound();
		}
	}
}
