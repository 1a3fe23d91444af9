namespace FENRATRA.Talnedor.StatePlayer
{
    /// <summary>
    /// A row of the statistics chart whose bar follows the width of the list.
    /// </summary>
    public interface IStateStatsBarDisplay
    {
        void UpdateBarWidth(double newContainerWidth);
    }
}
