/*
 * Priority collection manager that checks whether a ranking value is taken, optionally excluding
 * one priority, and generates new ranking values.
 */
namespace FENRATRA.Talnedor
{
    public interface IAlarmPriorityManager : IBaseManagerCollection
    {
        bool IsRankSet(double value);

        bool IsRankSet(double value, IAlarmPriority excluding);

        double GenerateNewRankingValue();
    }
}
