// Stand-in for the native engine's observer (not rebuilt): the components of the simulation, each
// a type, an id and its properties kept as strings, and the item state subscriptions made on them.
// No simulation runs: time stands still and no item state changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;

namespace NativeEngine
{
    public unsafe class ComponentFront : NativeObject
    {
        public readonly long Id;
        public readonly string TypeName;
        public readonly bool Transient;
        public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
        public readonly Dictionary<string, object> UserProperties = new Dictionary<string, object>();
        public readonly List<string> Actions = new List<string>();
        public long ParentId = -1, TargetId = -1;
        public bool Selected;

        public ComponentFront(long id, string typeName, bool transient) { Id = id; TypeName = typeName; Transient = transient; }

        public string Name => GetProperty("name");

        /// <summary>A property never set reads as an empty string.</summary>
        public string GetProperty(string name) => name != null && Properties.TryGetValue(name, out string v) ? v : "";

        public void SetPosition(double x, double y, double z)
        {
            Properties["x"] = x.ToString("r"); Properties["y"] = y.ToString("r"); Properties["z"] = z.ToString("r");
        }

        /// <summary>The component as XML: one element per property, named after it, under an element named after the type.</summary>
        public string ToXml()
        {
            XElement root = new XElement("Component", new XAttribute("type", TypeName), new XAttribute("id", Id));
            foreach (KeyValuePair<string, string> p in Properties)
            {
                XElement e = new XElement("property", new XAttribute("name", p.Key));
                try { e.Add(XElement.Parse("<v>" + p.Value + "</v>").Nodes()); } catch (System.Xml.XmlException) { e.Value = p.Value; }
                root.Add(e);
            }
            return root.ToString();
        }

        /// <summary>Reads properties from XML: each leaf element a value, each other element its inner XML.</summary>
        /// <remarks>
        /// An element of the project file's (capitalised names) is also kept under its name with a
        /// small first letter, as the engine's readers ask for it: a leaf as its value, a list of
        /// Item elements as the engine's collection of it, each item's elements renamed too.
        /// </remarks>
        public void FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml)) return;
            foreach (XElement e in XElement.Parse(xml).Elements())
            {
                string name = (string)e.Attribute("name") ?? e.Name.LocalName;
                Properties[name] = e.HasElements ? string.Concat(e.Nodes()) : e.Value;
                if (e.Attribute("name") == null && (!e.HasElements || e.Elements().All(i => i.Name.LocalName == "Item")))
                    Properties[Camel(name)] = e.HasElements ? Collection(e.Elements()) : e.Value;
            }
        }

        static string Camel(string name) => char.ToLowerInvariant(name[0]) + name.Substring(1);

        /// <summary>The engine's collection format: a count, then each item (its value, or its elements renamed).</summary>
        static string Collection(IEnumerable<XElement> items)
        {
            System.Text.StringBuilder v = new System.Text.StringBuilder();
            int count = 0;
            foreach (XElement item in items)
            {
                v.Append("<item>\n");
                if (item.HasElements)
                    foreach (XElement field in item.Elements()) v.Append(new XElement(Camel(field.Name.LocalName), field.Nodes()).ToString(SaveOptions.DisableFormatting));
                else
                    v.Append("<value>" + System.Security.SecurityElement.Escape(item.Value) + "</value>");
                v.Append("\n</item>\n");
                count++;
            }
            return "<count>" + count + "</count>\n<item_version>0</item_version>\n" + v;
        }
    }

    public unsafe class ObserverFront : NativeObject
    {
        readonly Dictionary<long, IntPtr> components = new Dictionary<long, IntPtr>();
        readonly List<IntPtr> receivers = new List<IntPtr>();
        long lastId;
        public readonly ItemStateSubscriberManager* Subscribers = NativeHeap.New<ItemStateSubscriberManager>(new Dictionary<int, object[]>());
        public readonly Dictionary<string, object> SystemProperties = new Dictionary<string, object>();
        public readonly Dictionary<string, string[]> CustomTypes = new Dictionary<string, string[]>();
        public readonly Dictionary<string, string> ShapeTypes = new Dictionary<string, string>();
        public readonly Dictionary<string, List<string>> NonCachedItemStates = new Dictionary<string, List<string>>();
        public long SelectedTransient = -1, SimulationTime;
        public bool Running, Paused;
        public double WarpSpeed = 1;

        /// <summary>Callbacks go to every receiver (ObserverFrontAsyncReceiver) attached.</summary>
        public void Attach(ObserverFrontAsyncReceiver* receiver) => receivers.Add((IntPtr)receiver);
        public void Detach(ObserverFrontAsyncReceiver* receiver) => receivers.Remove((IntPtr)receiver);

        public void Raise(Action<IMObserverReceiver> call)
        {
            foreach (IntPtr r in receivers.ToArray())
            {
                IMObserverReceiver target = NativeHeap.Of<IMObserverReceiver>((void*)r);
                if (target != null) call(target);
            }
        }

        /// <summary>
        /// Makes a component; a free id asked for is kept, else the next free one is given. An empty
        /// type makes nothing and returns -1.
        /// </summary>
        public long Create(string typeName, string name, long id, string xml, bool transient = false)
        {
            if (string.IsNullOrEmpty(typeName)) return -1;
            if (id <= 0 || components.ContainsKey(id)) id = lastId + 1;
            lastId = Math.Max(lastId, id);
            ComponentFront c = new ComponentFront(id, typeName, transient);
            if (Starting.TryGetValue(typeName, out string[][] starting))
                foreach (string[] value in starting) c.Properties[value[0]] = value[1];
            c.FromXml(xml);
            if (!string.IsNullOrEmpty(name) || !c.Properties.ContainsKey("name")) c.Properties["name"] = string.IsNullOrEmpty(name) ? typeName + id : name;
            components[id] = (IntPtr)NativeHeap.New<IComponentFront>(c);
            CreateParts(c);
            return id;
        }

        /// <summary>The values the engine gives a new component of a type, where the managed side reads them back as they are: a working day from 00:00 to 23:59:59, in ticks.</summary>
        static readonly Dictionary<string, string[][]> Starting = new Dictionary<string, string[][]>
        {
            { "HandlerGroup", new[] { new[] { "startTime", "0" }, new[] { "endTime", "863990000000" } } },
            { "OperatorGroup", new[] { new[] { "startTime", "0" }, new[] { "endTime", "863990000000" } } },
        };

        /// <summary>The parts the engine makes with a composite: the property holding each part's id, and the part's type.</summary>
        static readonly Dictionary<string, string[][]> Parts = new Dictionary<string, string[][]>
        {
            { "Diverge", new[] { new[] { "straightConveyor", "Conveyor" }, new[] { "divergeConveyor", "Conveyor" }, new[] { "peSensor", "PESensor" }, new[] { "decisionPESensor", "PESensor" } } },
            { "Merge", new[] { new[] { "straightConveyor", "Conveyor" }, new[] { "mergeConveyor", "Conveyor" }, new[] { "peSensor", "PESensor" }, new[] { "straightPESensor", "PESensor" } } },
            { "TransferUnit", new[] { new[] { "straightConveyor", "Conveyor" }, new[] { "transferConveyor", "Conveyor" }, new[] { "peSensor", "PESensor" }, new[] { "straightPESensor", "PESensor" } } },
            { "VerticalSorter", new[] { new[] { "leadingConveyor", "Conveyor" }, new[] { "trailingConveyor", "Conveyor" } } },
        };

        /// <summary>A composite gets its parts, unless the XML it was made from already names them.</summary>
        void CreateParts(ComponentFront composite)
        {
            if (!Parts.TryGetValue(composite.TypeName, out string[][] parts)) return;
            foreach (string[] part in parts)
            {
                if (composite.GetProperty(part[0]) != "") continue;
                long partId = Create(part[1], composite.Name + "_" + part[0], -1, null, composite.Transient);
                State(partId).ParentId = composite.Id;
                composite.Properties[part[0]] = partId.ToString();
            }
        }

        /// <summary>Copies a component under the next id and a name of its own, and reports the copy as added.</summary>
        public long Duplicate(long sourceId)
        {
            ComponentFront source = State(sourceId);
            if (source == null) return -1;
            long id = Create(source.TypeName, null, -1, null, source.Transient);
            ComponentFront copy = State(id);
            foreach (KeyValuePair<string, string> p in source.Properties)
                if (!copy.Properties.ContainsKey(p.Key)) copy.Properties[p.Key] = p.Value;
            Raise(r => r.Fire_OnComponent3DAdded(id, copy.Transient));
            return id;
        }

        public IComponentFront* Find(long id) => components.TryGetValue(id, out IntPtr p) ? (IComponentFront*)p : null;

        public IComponentFront* Find(string name)
        {
            foreach (IntPtr p in components.Values)
                if (NativeHeap.Of<ComponentFront>((void*)p).Name == name) return (IComponentFront*)p;
            return null;
        }

        public ComponentFront State(long id) => NativeHeap.Of<ComponentFront>(Find(id));

        public List<IntPtr> All => components.Values.ToList();

        /// <summary>Takes the component out of the simulation; the object stays readable to the wrappers still holding it.</summary>
        public bool Delete(long id)
        {
            if (!components.Remove(id)) return false;
            if (SelectedTransient == id) SelectedTransient = -1;
            return true;
        }

        public void DeleteTransients()
        {
            foreach (long id in components.Keys.ToList())
                if (State(id).Transient && Delete(id)) Raise(r => r.Fire_OnComponent3DRemoved(id, true));
        }

        /// <summary>The engine imports the model and reports when it is done.</summary>
        public void ImportModel(string modelType, string content, int defaultControlMode, int options)
        {
            Set("ImportedModelType", modelType);
            Set("ImportedModel", content);
            Raise(r => r.Fire_OnImportModelCompleted(!string.IsNullOrEmpty(content)));
        }

        /// <summary>The licence behind a client's validation is never granted here: the answer is always a refusal (0).</summary>
        public void ValidateProjectVersion(string projectGuid, bool serverLicense)
        {
            Set("ValidatedProject", projectGuid);
            Raise(r => r.Fire_ClientValidation(0));
        }

        public void Start(long startFrom) { Running = true; Paused = false; SimulationTime = startFrom; }

        public void Stop() { Running = false; Paused = false; DeleteTransients(); }

        /// <summary>Pausing or resuming a running simulation is reported back.</summary>
        public void Pause(bool pause)
        {
            if (!Running || Paused == pause) return;
            Paused = pause;
            Raise(r => r.Fire_OnSimulationPaused(pause));
        }

        /// <summary>The smallest box holding every component's position: { xmin, xmax, ymin, ymax, zmin, zmax }.</summary>
        public double[] Bounds(IEnumerable<long> ids)
        {
            double[] b = null;
            foreach (long id in ids)
            {
                ComponentFront c = State(id);
                if (c == null) continue;
                double[] p = { Number(c, "x"), Number(c, "y"), Number(c, "z") };
                if (b == null) b = new[] { p[0], p[0], p[1], p[1], p[2], p[2] };
                for (int i = 0; i < 3; i++) { b[2 * i] = Math.Min(b[2 * i], p[i]); b[2 * i + 1] = Math.Max(b[2 * i + 1], p[i]); }
            }
            return b ?? new double[6];
        }

        public double[] Bounds() => Bounds(components.Keys);

        static double Number(ComponentFront c, string name) => double.TryParse(c.GetProperty(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : 0;
    }
}

namespace FENRATRA.Talnedor.Interfaces
{
    /// <summary>Item state subscriptions by id: { kind, callback, arguments... }. No item state changes without a simulation, so none is called.</summary>
    public static unsafe class ItemStateSubscriberManagerUtils
    {
        static int lastId;

        static int Add(ItemStateSubscriberManager* manager, params object[] subscription)
        {
            Dictionary<int, object[]> all = NativeHeap.Of<Dictionary<int, object[]>>(manager);
            if (all == null || subscription[1] == null) return -1;
            int id = System.Threading.Interlocked.Increment(ref lastId);
            all[id] = subscription;
            return id;
        }

        static void Remove(ItemStateSubscriberManager* manager, int id) => NativeHeap.Of<Dictionary<int, object[]>>(manager)?.Remove(id);

        public static int itemStateSubscribe(ItemStateSubscriberManager* m, object callback, long componentId, string componentType, string itemStateValueName) => Add(m, "update", callback, componentId, componentType, itemStateValueName);
        public static void itemStateUnsubscribe(ItemStateSubscriberManager* m, int id) => Remove(m, id);
        public static int itemStateApplySubscribe(ItemStateSubscriberManager* m, object callback, long componentId, string componentType, string applicatorName) => Add(m, "apply", callback, componentId, componentType, applicatorName);
        public static void itemStateApplyUnsubscribe(ItemStateSubscriberManager* m, int id) => Remove(m, id);
        public static int itemStateUserPropertySubscribe(ItemStateSubscriberManager* m, object callback, long componentId, string componentType, string itemStateValueName) => Add(m, "userProperty", callback, componentId, componentType, itemStateValueName);
        public static void itemStateUserPropertyUnsubscribe(ItemStateSubscriberManager* m, int id) => Remove(m, id);
        public static int simulationSubscribe(ItemStateSubscriberManager* m, object callback, object interval) => Add(m, "simTime", callback, interval);
        public static void simulationUnsubscribe(ItemStateSubscriberManager* m, int id) => Remove(m, id);
        public static int systemPropertySubscribe(ItemStateSubscriberManager* m, object callback, string propertyName) => Add(m, "systemProperty", callback, propertyName);
        public static void systemPropertyUnsubscribe(ItemStateSubscriberManager* m, int id) => Remove(m, id);
    }
}
