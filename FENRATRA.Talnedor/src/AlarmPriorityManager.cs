/*
 * Holds the project's alarm priorities and hands out rankings so that no two priorities share one.
 * New priorities get one above the current maximum. A duplicated priority keeps its ranking only
 * if no other priority already has it.
 */
using System.Collections.Generic;
using FENRATRA.Talnedor.Converters;

namespace FENRATRA.Talnedor
{
    [FENRATRA.Attributes.Sym3Explorable(true)]
    public class AlarmPriorityManager : BaseManagerCollection, IAlarmPriorityManager
    {
        public AlarmPriorityManager(IBaseProject project) : base(project)
        {
        }

        /// <summary>
        /// Versions 0 and 1 both load through the V0 converter.
        /// </summary>
        protected override void InitConverters()
        {
            this.Converters.Add(0, new ConverterAlarmPrioritiesV0());
            this.Converters.Add(1, new ConverterAlarmPrioritiesV0());
        }

        public override string CompoundFilePath { get { return "AlarmPriorities.xml"; } }        // Path of xml configuration file within compound file
        public override string CompoundFileMainNode { get { return "AlarmPriorities"; } }     // Xml Main Node
        public override System.Type ManagedObjectType { get { return typeof(AlarmPriority); } }
        public override string DisplayName { get { return "Alarm Priorities"; } }
        public override string ObjectBaseName { get { return "AlarmPriority"; } }
        public override string ObjectBaseDisplayName { get { return "Alarm Priority"; } }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            var item = new AlarmPriority(baseProject);
            // Each new priority is ranked one above the highest existing ranking.
            item.Ranking = GenerateNewRankingValue();
            return item;
        }

        /// <summary>
        /// Uses exact double comparison over every priority, including the one being checked if it
        /// is a member.
        /// </summary>
        public bool IsRankSet(double value)
        {
            foreach (var item in this.Objects)
            {
                if (((IAlarmPriority)item).Ranking == value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Skips excluding by reference, so a priority is checked only against the others.
        /// </summary>
        public bool IsRankSet(double value, IAlarmPriority excluding)
        {
            foreach (IAlarmPriority item in this.Objects)
            {
                if(item != excluding)
                {
                    if (item.Ranking == value)
                        return true;
                }
            }
            return false;
        }

        public double GenerateNewRankingValue()
        {
            // Starting at -1 makes an empty manager hand out 0. Example: rankings 0, 2.5 and 7
            // give 8.
            double maxValue = -1;
            foreach (var item in this.Objects)
            {
                var ranking = ((IAlarmPriority)item).Ranking;
                if (ranking > maxValue)
                {
                    maxValue = ranking;
                }
            }
            return maxValue + 1;
        }

        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
           return  base.LoadLastVersion(ref compoundFile, callBack, ref errorList);
        }

        protected override IBaseObject Duplicate(string xml)
        {
            var item = base.Duplicate(xml) as AlarmPriority;
            // The copy keeps its ranking unless another priority already uses it; in that case it
            // gets the maximum plus one.
            if (IsRankSet(item.Ranking, item))
            {
                item.Ranking = GenerateNewRankingValue();
            }
            return item;
        }

    }
}
