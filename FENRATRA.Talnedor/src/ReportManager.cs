/*
 * Manages a project's collection of reports, stored in the compound file "Reports.xml" under the
 * "Reports" node and created by the base collection through NewObject or NewObjectFromXml. At
 * construction it builds a fixed list of counter types by reflecting over the executing assembly,
 * and it sets an empty output path. Setting OutputPath later gives a default text file path to
 * every report that has none yet. The recording and simulation hooks do nothing here and are
 * virtual for subclasses.
 */
using System.Collections.Generic;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Reports;
using FENRATRA.Talnedor.Converters;
using System;
using System.ComponentModel;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Describes one report counter class found by reflection. ToString returns DisplayName, so the
    /// object shows as its display name wherever it is turned into text.
    /// </summary>
    public class CounterType : ICounterType
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }

        public Type Type { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    [Sym3ExplorableAttribute(true)]
    public class ReportManager : Sym3BaseManagerCollection, IReportManager
    {
        public ReportManager(IBaseProject project)
            : base(project)
        {
            // Path.Combine("", name) returns just the name, so any report without a path at this
            // point gets a bare relative file name such as "Report1.txt".
            OutputPath = "";
            CounterTypes = InitCounterTypes();
        }

        protected override void InitConverters()
        {            
            // Keys 1, 2 and 3 all map to separate instances of the same converter class.
            Converters.Add(1, new ConverterReportsV2());
            Converters.Add(2, new ConverterReportsV2());
            Converters.Add(3, new ConverterReportsV2());
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }


        //***************************************************************
        //************ Properties and methods for IReportManager
        //**************************************************************

        public string OutputPath
        {
            set
            {
                foreach (IReport report in m_objects)
                {
                    // Reports that already have a path keep it. With value "out" and name
                    // "Report1" the path becomes "out/Report1.txt", using the platform's
                    // separator.
                    if (string.IsNullOrEmpty(report.FilePath)) //only "new" reports has empty path
                        report.FilePath = System.IO.Path.Combine(value, ((IBaseObject)report).Name +".txt");
                }
            }
        }

        public override string CompoundFilePath => "Reports.xml";

        public override string CompoundFileMainNode => "Reports";

        public override string ObjectBaseName => "Report";

        public override string DisplayName => "Reports";

        protected override IBaseObject NewObject()
        {
            // Reports are created with no window and must be initialized before the collection
            // receives them.
            Report jh = new Report(this.baseProject, (IWindow)null);
            jh.Initialize();
            return jh;
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            Report jh = new Report(this.baseProject, xml, (IWindow)null);
            jh.Initialize();
            return jh;
        }

        public void CloseAll()
        {
            // Each stored object is cast to IApplicationTab, and null entries are skipped.
            foreach (IApplicationTab tab in m_objects)
            {
                if (tab != null)
                    tab.Close();
            }
        }

        public virtual void StartRecording() { }
        public virtual void StopRecording() { }

        public virtual void SimulationStarted() { }

        public virtual void SimulationStopped() { }
        public virtual void SimulationPaused() { }

        //******************************************
        //*************** Counter types
        //******************************************
        public List<ICounterType> CounterTypes { get; private set; }

        private List<ICounterType> InitCounterTypes()
        {
            List<ICounterType> list = new List<ICounterType>();
            Assembly asm = Assembly.GetExecutingAssembly();
            Type[] types;
            try
            {
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Where WPF is missing (Mono) the core's WPF types do not load; the others do.
                types = ex.Types;
            }
            foreach (Type type in types)
            {
                if (type == null)
                    continue;
                if (type.IsAbstract)
                    continue;
                // The interface is matched by name only, so an IReportCounter from any namespace
                // qualifies.
                if (type.GetInterface("IReportCounter") == null) //not a report counter
                    continue;
                // The attribute lookup includes base classes. Classes with no display name, or an
                // empty one, are left out, while the description is optional and stays null when
                // missing.
                object[] att = type.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                string displayName = null;
                if (att.Length > 0)
                    displayName = ((DisplayNameAttribute)att[0]).DisplayName;
                if (!string.IsNullOrEmpty(displayName))
                {
                    var counterType = new CounterType() { Type = type, DisplayName = displayName };
                    att = type.GetCustomAttributes(typeof(DescriptionAttribute), true);
                    if (att.Length > 0)
                        counterType.Description = ((DescriptionAttribute)att[0]).Description;
                    // The list keeps the order in which GetTypes returned the types.
                    list.Add(counterType);
                }
            }

            return list;
        }

        #region Methods

        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {

            // Adds nothing to the base loader and exists only as an override point.
            return base.Load(ref compoundFile, callBack, ref errorList);
        }

        #endregion

    }
}
