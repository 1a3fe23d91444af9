/*
 * Lists the project's messages and lets the user add, delete, copy, paste and open them for
 * editing. Add and delete each run inside one undo operation. The list comes from the project's
 * Messages collection through Manager, which the base manager class uses together with the
 * ItemsControl exposed here. Copy wraps the XML of every selected message in one Import element on
 * the clipboard, and paste hands the clipboard back to the editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.UI.WPF.Messages
{
    /// <summary>
    /// Interaction logic for MessageManager.xaml
    /// </summary>
    public partial class MessageManager : UserControlBaseManager
    {
        public MessageManager()
        {
            this.InitializeComponent();
            this.UpdateUIText();
        }

        private void UpdateUIText()
        {
            this.tbSearch.WatermarkText = LanguageService.Instance["StringSearch"] + "...";

            this.buttonAdd.ToolTip = LanguageService.Instance["StringAddMessageTooltip"];
            this.buttonDelete.ToolTip = LanguageService.Instance["StringDeleteMessageTooltip"];
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The undo operation opens before the Manager check, so with no project loaded the
            // method returns without a commit.
            FENRATRA.Undo.UndoManager.Instance?.NewOperation();

            if (this.Manager == null)
				return;

			var newObj = this.Manager.New();
            if (newObj != null)
            {
                // The new message is selected straight away, and its name goes into the undo
                // description.
                listObjects.SelectedItem = newObj;
                FENRATRA.Undo.UndoManager.Instance?.Commit("Add Message " + newObj.Name);
            }
        }

		private void buttonDelete_Click(object sender, RoutedEventArgs e)
		{
            FENRATRA.Undo.UndoManager.Instance?.NewOperation();
            DeleteSelection();
            FENRATRA.Undo.UndoManager.Instance?.Commit("Delete Message");
        }

		public override FENRATRA.IBaseManagerCollection Manager
		{
			get
			{
				// Null when no project is open; buttonAdd_Click stops in that case.
				if (this.sym3Project == null)
					return null;

				return this.sym3Project.Messages as IBaseManagerCollection;
			}
		}

		protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Delete is enabled only while at least one message is selected.
			buttonDelete.IsEnabled = SelectedItems.Count > 0;

			base.ItemsSource_SelectionChanged(sender, e);
		}

		private void listObjects_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
            // The selection is copied into a list because ActionEditProperties takes it by ref.
            List<IBaseObject> objects = new List<IBaseObject>();
            foreach (IBaseObject selObject in this.listObjects.SelectedItems)
            {
                objects.Add(selObject);
            }

            if (this.Editor != null)
            {
                this.Editor.ActionEditProperties(ref objects, true);
            }
        }

        public override bool HandleCopyKeyDown()
        {
            return CopyDeviceMessages();
        }

        /// <summary>
        /// With two messages selected, the text is "&lt;Import&gt;" and a line break, then both XML
        /// strings back to back, then "&lt;/Import&gt;" and a line break. The clipboard is left
        /// untouched when no non-null item is selected. The result tells HandleCopyKeyDown whether
        /// anything was copied.
        /// </summary>
        private bool CopyDeviceMessages()
        {
            bool isCopied = false;
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("<Import>");

            foreach (IBaseObject obj in this.listObjects.SelectedItems)
            {
                if (obj != null)
                {
                    isCopied = true;
                    builder.Append(obj.ToXmlString());
                }
            }

            builder.AppendLine("</Import>");

            if (isCopied)
            {
                System.Windows.Forms.Clipboard.SetText(builder.ToString());
            }

            return isCopied;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyDeviceMessages();
        }

        private void MenuItemPaste_Click(object sender, RoutedEventArgs e)
        {
            if (this.Editor != null) this.Editor.PasteFromClipboard();
        }

        protected override ItemsControl ItemsControl
        {
            get { return this.listObjects; }
        }
    }

    public class MessageManagerViewModel : ViewModelBaseEntity
    {
        public MessageManagerViewModel(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

			// Refreshes Messages after the base handles the new selection.
			this.SetValue(Messages);
		}

        public static readonly DependencyProperty Messages = DependencyProperty.Register("Messages", typeof(ObservableCollection<IBaseObject>), typeof(MessageManagerViewModel), new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
