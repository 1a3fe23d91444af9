/*
 * Keeps the project's alarm definitions. It loads them from the compound file, either from a
 * single CSV file under the Alarms folder or from XML files there, and saves them back as one CSV
 * file. It also imports alarms from a CSV file on disk. The column list built in the constructor
 * is the fixed part of the header Save writes, followed by Id and the user property names. Import
 * parses rows in parallel, matches them to existing alarms by name so matched rows keep the
 * existing Id, and returns the merged set rather than adding it to the collection. Initialize
 * subscribes to user property events and ReleaseManagedResources removes that subscription, so the
 * two are called as a pair.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using FENRATRA.Talnedor.Converters;   
        
namespace FENRATRA.Talnedor
{
    [FENRATRA.Attributes.Sym3Explorable(true)]
    public class AlarmManager : BaseManagerCollection, IAlarmManager
    {
        /// <summary>
        /// The order of these column names is the order Save writes them in the header row, ahead
        /// of the Id column and the user property columns.
        /// </summary>
        public AlarmManager(IBaseProject project) : base(project)
        {
            CSVHeaderList.Add("Name");
            CSVHeaderList.Add("Primary Tag");
            CSVHeaderList.Add("Compare With");
            CSVHeaderList.Add("Operator");
            CSVHeaderList.Add("Threshold");
            CSVHeaderList.Add("Secondary Tag");
            CSVHeaderList.Add("Priority");
            CSVHeaderList.Add("Enabled");
            CSVHeaderList.Add("Displayed");
            CSVHeaderList.Add("Message");
            CSVHeaderList.Add("Equipment");
            CSVHeaderList.Add("Audio");
        }

        /// <summary>
        /// Maps stored file versions to converters: versions 0 and 1 share the V0 converter, and
        /// version 4 uses the V4 converter.
        /// </summary>
        protected override void InitConverters()
        {
            this.Converters.Add(0, new ConverterAlarmsV0());
            this.Converters.Add(1, new ConverterAlarmsV0());
            this.Converters.Add(4, new ConverterAlarmsV4());
        }

        /// <summary>
        /// Base initialization runs first, and the handler is attached only when the project has
        /// user properties.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (m_baseProject.UserProperties != null)
                m_baseProject.UserProperties.OnUserPropertyEvent += UserPropertyChanged;
        }

        /// <summary>
        /// Detaches the handler attached in Initialize, under the same null check, before the base
        /// releases its resources.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            if (m_baseProject.UserProperties != null)
                m_baseProject.UserProperties.OnUserPropertyEvent -= UserPropertyChanged;
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// Reading Name always returns DisplayName, "Alarms"; the setter stores into base.Name,
        /// which this getter does not read.
        /// </summary>
        public override string Name { get { return DisplayName; } set { base.Name = value; } }
        public override string CompoundFilePath { get { return "Alarms.xml"; } }        // Path of xml configuration file within compound file
        public override string CompoundFileMainNode { get { return "Alarms"; } }     // Xml Main Node
        public override Type ManagedObjectType { get { return typeof(AlarmDefinition); } }
        public override string DisplayName { get { return "Alarms"; } }
        public override string ObjectBaseName { get { return "Alarm"; } }
        public override int ImageOpenedIndex { get { return 28; } }
        public override int ImageClosedIndex { get { return 28; } }

        /// <summary>
        /// Each new alarm is initialized before it is returned.
        /// </summary>
        protected override IBaseObject NewObject()
        {
            var item = new AlarmDefinition(baseProject);
            item.Initialize();
            return item;
        }

        /// <summary>
        /// Forwards with includeExistingAlarmsNotInCSVFile set to true, so alarms absent from the
        /// file stay in the result.
        /// </summary>
        public override List<IBaseObject> ImportCSV(string fileName, ref List<string> errorList, CSVImportCallback callBack, char splitter = ',', System.Windows.Threading.Dispatcher dispatcher = null)
        {
            return ImportCSV(fileName, ref errorList, callBack, true, splitter, dispatcher);
        }

        /// <summary>
        /// Returns null with a message in errorList when the file is missing, cannot be opened or
        /// has a bad header. Otherwise it returns the parsed alarms, plus existing alarms no row
        /// named when includeExistingAlarmsNotInCSVFile is true. Example: with existing alarms A
        /// and B and file rows A and C, A comes back with the existing A's Id, C is new, and B is
        /// added only when the flag is true. The order of the returned list is not fixed, because
        /// it comes from a dictionary.
        /// </summary>
        public List<IBaseObject> ImportCSV(string fileName, ref List<string> errorList, CSVImportCallback callBack, bool includeExistingAlarmsNotInCSVFile, char splitter = ',', System.Windows.Threading.Dispatcher dispatcher = null)
        {
            if (!File.Exists(fileName))
            {
                errorList.Add("Cannot open file, file doesn't exist.");
                return null;
            }

            StreamReader reader = null;
            try
            {
                reader = new StreamReader(fileName);
            }
            catch (Exception e)
            {
                errorList.Add("Cannot open file. Reason: " + e.Message);
                return null;
            }

            // verify the first line of the file
            if (!ReadCsvHeader(reader.ReadLine(), ref errorList, splitter))
            {
                reader.Close();
                errorList.Add("Header file is wrong.");
                return null;
            }

            // All data lines are read into memory before parsing. The file is therefore closed
            // before any row is processed, and the total is known for the progress callback.
            int totalNumberOfLine = 0;
            List<string> fileLines = new List<string>();
            string currentLine;

            while ((currentLine = reader.ReadLine()) != null)
            {
                fileLines.Add(currentLine);
            }

            reader.Close();

            totalNumberOfLine = fileLines.Count;

            // Existing alarms are indexed by Name, not by Id; if two existing alarms share a name,
            // only one is kept here.
            ConcurrentDictionary<string, IBaseObject> existingAlarmGuids = new ConcurrentDictionary<string, IBaseObject>();
            Parallel.ForEach(m_objects, new ParallelOptions() { MaxDegreeOfParallelism = 5 }, (alarm) => {
                existingAlarmGuids.TryAdd(alarm.Name, alarm);
            });

            // The collection is cleared only when a dispatcher is given. Without one, m_objects
            // keeps its current contents.
            // Invoke(Send, Delegate) does what Invoke(Action) does; Mono's dispatcher has only the
            // former.
            dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Send, (Delegate)new Action(() => { m_objects.Clear(); }));

            // Results are keyed by name, so a second row with the same name is rejected. Errors go
            // to a bag because rows are handled on up to five threads.
            ConcurrentDictionary<string, IBaseObject> objectsToAdd = new ConcurrentDictionary<string, IBaseObject>();
            ConcurrentBag<string> concurrentErrors = new ConcurrentBag<string>();
            int lineCount = 1;

            // Parallelize
            Parallel.ForEach(fileLines, new ParallelOptions() { MaxDegreeOfParallelism = 5 }, (currentLine) => {
                // Blank lines are skipped without an error or a progress callback.
                if (string.IsNullOrWhiteSpace(currentLine))
                {
                    return;
                }
                
                string[] elements = currentLine.Split(splitter);
                if (elements.Length == 0)
                {
                        return;
                }

                List<string> errors = new List<string>();
                IBaseObject item = null;
                try
                {
                    item = NewFromCsv(elements, lineCount, ref errors, splitter);

                    if (item != null)
                    {
                        string name = item.Name;
                        // TryRemove copies the existing Id onto the new item and also takes the
                        // existing alarm out of the pool, so it is not added again after the loop.
                        if (existingAlarmGuids.TryRemove(name, out IBaseObject value))
                        {
                            item.Id = value.Id;
                        }

                        if (!objectsToAdd.TryAdd(name, item))
                        {
                            errors.Add("Name already exists at line: " + lineCount);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while building the item becomes one message for that line
                    // instead of stopping the import.
                    errors.Add("Cannot read line " + lineCount);
                }

                lineCount++;
                // Progress reports the incremented count against the number of data lines read.
                callBack?.Invoke(lineCount, totalNumberOfLine);
                foreach (var error in errors)
                {
                    concurrentErrors.Add(error);
                }
            });

            // Only existing alarms that no row matched are left in the pool; TryAdd keeps a row's
            // item if a name collides.
            if (includeExistingAlarmsNotInCSVFile)
            {
                foreach (IBaseObject existingAlarm in existingAlarmGuids.Values)
                {
                    objectsToAdd.TryAdd(existingAlarm.Name, existingAlarm);
                }
            }
            // At most 1000 error messages are passed back; the bag has no order, so which ones are
            // kept is not fixed.
            errorList.AddRange(concurrentErrors.Take(1000));
            return objectsToAdd.Values.ToList();
        }

        /// <summary>
        /// A lone item under Alarms is read as CSV only when Alarms.csv exists. Any other layout is
        /// read as XML files whose child elements each become one object. Returns the number of
        /// objects loaded.
        /// </summary>
        protected override int LoadLastVersion(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            var alarmFilePaths = compoundFile.GetItemsInPath(@"\Alarms");
            if (alarmFilePaths.Count == 1 && compoundFile.FileExists("/Alarms/Alarms.csv"))
            {
                return LoadLastVersionCSV(ref compoundFile, callBack, ref errorList, alarmFilePaths[0]);
            }

            var loaded = 0;
            foreach (string path in alarmFilePaths)
            {
                    string fileName = Path.GetFileNameWithoutExtension(path);
                try
                {
                    string content = compoundFile.GetFileContent(path);
                    // A file with no content is skipped, and continue also skips the per-file
                    // callback below.
                    if (content == null)
                    {
                        continue;
                    }

                    XElement xml = XElement.Parse(content);
                    IEnumerable<XElement> elementList = (from c in xml.Elements() select c);
                    // A failing element is recorded and the rest of the file still loads; each
                    // element reports progress.
                    foreach (XElement element in elementList)
                    {
                        try
                        {
                            this.NewFromXml(element);
                            loaded++;
                        }
                        catch (Exception ex)
                        {
                            string errorMessage = string.Format("Failed to load " + ObjectBaseName + "s. Error: {0}", ex.Message);
                            errorList.Add(errorMessage);
                        }

                        callBack?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    // Errors outside the element loop, such as XML that cannot be parsed, drop the
                    // whole file with one message.
                    string errorMessage = string.Format("Failed to load object '{0}'. Error: {1}", fileName, e.Message);
                    errorList.Add(errorMessage);
                }
                // A further callback per file, after the ones for its elements.
                callBack?.Invoke();
            }
            return loaded;
        }

        /// <summary>
        /// Reads the format Save writes: a header row, then one alarm per line. Each line is split
        /// on ',' and "&amp;#44;" is turned back into commas. All rows are added in one AddMultiple
        /// call at the end.
        /// </summary>
        private int LoadLastVersionCSV(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList, string alarmListFile)
        {
            var loaded = 0;
            string[] lines = compoundFile.GetFileContent(alarmListFile).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] elements = lines.First().Split(',');
            List<IAlarmDefinition> alarmsToLoad = new List<IAlarmDefinition>();

            foreach (string line in lines)
            {
                // Lines are compared by content, so any line whose text equals the header is
                // skipped, not only the first.
                if (line != lines.First())
                {
                    try
                    {
                        elements = line.Split(',');
                        for(int x=0; x<elements.Count(); x++)
                        {
                            // "&#44;" is the escape Save writes for commas inside values; it is
                            // restored here after splitting on ','.
                            elements[x] = elements[x].Replace("&#44;", ",");
                        }

                        // Rows are passed with line number 0. A row that throws is logged with the
                        // compound file name and is not counted.
                        var item = CreateFromCsv(elements, 0, ref errorList) as IAlarmDefinition;
                        alarmsToLoad.Add(item);
                        loaded++;
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = string.Format("Failed to load object '{0}'. Error: {1}", compoundFile.FileName, ex.Message);
                        errorList.Add(errorMessage);
                    }
                    callBack?.Invoke();
                }
            }

            AddMultiple(alarmsToLoad, false);
            return loaded;
        }

        /// <summary>
        /// objectsTosave is used only when it is a Collection&lt;IBaseObject&gt;; anything else,
        /// null included, falls back to the whole collection. With no objects nothing is written,
        /// so no Alarms.csv is added.
        /// </summary>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            var objects = objectsTosave as System.Collections.ObjectModel.Collection<IBaseObject>;

            if (objects == null)
                objects = m_objects;

            if (objects == null || objects.Count == 0) return;

            // We build the headers out of the first item
            System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> columnHeaders = ((AlarmDefinition)objects.First()).UserPropertyInstances;

            //Update CSV file
            StringBuilder csvString = new StringBuilder();

            //Add here the properties as headers to the CSV file ehilst avoiding comma breaks
            foreach (string headerItem in CSVHeaderList)
            {
                // AppendLine adds Environment.NewLine; the next line removes it, whatever its length.
                csvString.AppendLine(headerItem.Replace(",", "&#44;"));
                csvString.Remove(csvString.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                csvString.Append(",");
            }
            // Id follows the fixed columns. Example with no user properties: the header ends
            // "...,Audio,Id," and the trailing comma is removed below.
            csvString.Append("Id");
            csvString.Append(",");

            //Add UP headers
            foreach (IUserPropertyInstance upi in columnHeaders)
            {
                csvString.Append(upi.Name.Replace(",", "&#44;"));
                csvString.Append(",");
            }

            // Drops the comma left after the last header. Rows end with "\n" only, which is what
            // LoadLastVersionCSV splits on.
            csvString.Remove(csvString.Length - 1, 1);
            csvString.Append("\n");

            // We build the CSV data
            foreach (AlarmDefinition item in objects)
            {
                csvString.Append(item.exportAlarmInfoCSV());
                csvString.Append("\n");
            }

            // LoadLastVersion takes its CSV branch when it finds this file.
            var fileName = "Alarms/Alarms.csv";
            compoundFile.AddFile(fileName, csvString.ToString());
        }

        /// <summary>
        /// subSystemNames is not used; the full alarm set is saved.
        /// </summary>
        public override void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
        {
            Save(ref compoundFile);
        }
    }
}
