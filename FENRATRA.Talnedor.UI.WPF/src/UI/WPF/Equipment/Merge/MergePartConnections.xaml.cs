/*
 * Connections panel for a merge: after each source change, if an editor and its project exist, the
 * destination, straight-source and merge-source pickers get item lists from the project's
 * equipment, looked up by the Transport Interface name.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment.Merge
{
    /// <summary>
    /// MergePartConnections.xaml 的互動邏輯
    /// </summary>
    public partial class MergePartConnections
    {
        public MergePartConnections()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
        }


        #region Overrides
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Without an editor or project the pickers keep whatever ItemsSource they had before.
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                adapterDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);

                adapterStraightSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);

                adapterMergeSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
        #endregion
    }
}
