/*
 * Lets an object bind its properties to tag expressions and follow their live values. Bindings
 * live in a lazily created collection, and each one added here has its PropertyChanged forwarded
 * as a Modified BoundPropertyChanged event. SubscribeLiveValue resolves every tag binding,
 * subscribes it with the project's LiveValueService and records it in subscriptions by property
 * name. UpdateBinding, SetLiveValue and GetLiveValue act only on names recorded there, so they do
 * nothing until a subscription has been made. Bindings are read from XML before the base fields,
 * converting the older layout of project file version 1 or lower, and are written after the base
 * XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Base for Talnedor objects whose properties can be bound to tag expressions, with live values,
    /// mapping and XML persistence of bindings.
    /// </summary>
    public class Sym3BaseObject : BaseObject, IBindableObject, IBindingNotification
    {
        /// <summary>
        /// Null until BoundProperties is first read; use the property, not the field.
        /// </summary>
        protected ObservableCollection<IBoundProperty> boundProperties;

        public ISym3Project Sym3Project
        {
            get
            {
                return baseProject as ISym3Project;
            }
        }

        protected ISimulationContext SimulationContext
        {
            get
            {
                if (Sym3Project == null) return null;
                return ((Sym3BaseProject)Sym3Project).SimulationContext;
            }
        }

        public override void EndSerialization()
        {
            base.EndSerialization();
        }

        public Sym3BaseObject(FENRATRA.IBaseProject project)
            : base(project)
        {
        }

        public Sym3BaseObject(FENRATRA.IBaseProject project, string xml) : base(project, xml)
        {
        }

        /// <summary>
        /// Raised as Added and Removed by NewBoundProperty and RemoveBoundProperty, and as Modified
        /// whenever a bound property hooked by this class changes.
        /// </summary>
        public event BoundPropertyChangedEventHandler BoundPropertyChanged;

        public ObservableCollection<IBoundProperty> BoundProperties
        {
            get
            {
                if (boundProperties == null)
                    boundProperties = new ObservableCollection<IBoundProperty>();

                return boundProperties;
            }
        }

        /// <summary>
        /// Linear search by exact name. With duplicates the first match is returned, and null is
        /// returned when there is none.
        /// </summary>
        public IBoundProperty GetBoundProperty(string propertyName)
        {
            foreach (var bp in BoundProperties)
            {
                if (bp.Name == propertyName)
                    return bp;
            }
            return null;
        }

        /// <summary>
        /// A constructor failure yields null, with nothing added and no undo step. Otherwise the
        /// binding is added, recorded as one undo operation when an UndoManager instance exists,
        /// hooked and announced. No check is made for an existing binding of the same name.
        /// </summary>
        public IBoundProperty NewBoundProperty(string propertyName)
        {
            IBoundProperty result = null;
            try
            {
                result = new BoundProperty(Sym3Project, this, propertyName);
            }
            catch (Exception)
            {
                return null;
            }

            BoundProperties.Add(result);

            UndoManager.Instance?.NewOperation();
            UndoManager.Instance?.ObjectAdded(result);
            UndoManager.Instance?.Commit("Added bound property " + Name + "." + result.DisplayName);

            result.PropertyChanged += result_PropertyChanged;

            if (BoundPropertyChanged != null)
                BoundPropertyChanged(this, BoundPropertyChangedType.Added, result);

            return result;
        }

        private void result_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BoundPropertyChanged != null)
                BoundPropertyChanged(this, BoundPropertyChangedType.Modified, sender as IBoundProperty);
        }

        /// <summary>
        /// Only the first binding with the name is removed. It is unhooked first, so later edits to
        /// it raise no Modified event.
        /// </summary>
        public void RemoveBoundProperty(string propertyName)
        {
            var prop = GetBoundProperty(propertyName);
            if (prop == null)
                return;

            prop.PropertyChanged -= result_PropertyChanged;

            BoundProperties.Remove(prop);

            UndoManager.Instance?.NewOperation();
            UndoManager.Instance?.ObjectDeleted(prop);
            UndoManager.Instance?.Commit("Removed bound property " + Name + "." + prop.DisplayName);

            if (BoundPropertyChanged != null)
                BoundPropertyChanged(this, BoundPropertyChangedType.Removed, prop);
        }

        /// <summary>
        /// The display value is turned back into the tag's value through the binding's mapping
        /// before it is written to the tag. Returns false for a property with no subscription.
        /// </summary>
        public bool SetLiveValue(string propertyName, object value)
        {
            if (subscriptions.ContainsKey(propertyName))
            {
                var b = subscriptions[propertyName];
                object o = BoundProperty.ApplyMapping_DisplayValueToExpressionValue(b.BoundProperty, value);
                Sym3Project.LiveValueService.SetTagValue(b.TagName, o);
                return true;
            }
            return false;
        }

        /// <summary>
        /// With useTagValue the raw tag value is returned; otherwise the mapped display value is
        /// returned. An unsubscribed property gives null, Quality.Bad and false.
        /// </summary>
        public bool GetLiveValue(string propertyName, out object value, out Quality quality, bool useTagValue = false)
        {
            if (subscriptions.ContainsKey(propertyName))
            {
                var b = subscriptions[propertyName];
                quality = b.TagQuality;
                value = useTagValue ? b.TagValue : BoundProperty.ApplyMapping_ExpressionValueToDisplayValue(b.BoundProperty, b.TagValue);
                return true;
            }

            value = null;
            quality = Quality.Bad;
            return false;
        }

        /// <summary>
        /// Keyed by property name; holds the resolved tag name, the last value and the quality for
        /// each subscribed binding.
        /// </summary>
        protected Dictionary<string, BoundPropertyTag> subscriptions = new Dictionary<string, BoundPropertyTag>();

        /// <summary>
        /// A new dictionary discards earlier entries without unsubscribing them from the service.
        /// The caller is passed to the tag resolution of every binding.
        /// </summary>
        public void SubscribeLiveValue(object caller)
        {            
            subscriptions = new Dictionary<string, BoundPropertyTag>();

            foreach (var prop in BoundProperties)
                SubscribeBoundProperty(caller, prop);
        }

        /// <summary>
        /// Only Tag bindings with no UnmanagedName are subscribed, and the expression is resolved
        /// with the binding's target object and the caller. Two bindings with the same name make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        protected virtual void SubscribeBoundProperty(object caller, IBoundProperty property)
        {
            if (property.BindingType == BindingType.Tag && String.IsNullOrEmpty(property.UnmanagedName))
            {
                var tag = TextVariables.Resolve(Sym3Project, null, property.Expression, property.TargetObject, caller, null);                
                Sym3Project.LiveValueService.Subscribe(this, property.Name, tag);
                subscriptions.Add(property.Name, new BoundPropertyTag(property, tag));
            }
        }

        /// <summary>
        /// subscriptions is kept, so GetLiveValue still returns the last cached value and quality
        /// after unsubscribing.
        /// </summary>
        public void UnsubscribeLiveValue()
        {
            if (Sym3Project == null) return;
            if (Sym3Project.LiveValueService == null) return;

            Sym3Project.LiveValueService.Unsubscribe(this);
        }

        /// <summary>
        /// The raw value and quality are cached first, then the mapped display value is applied.
        /// Names without a subscription are ignored.
        /// </summary>
        public virtual void UpdateBinding(string propertyName, int index, object value, Quality quality)
        {
            if (subscriptions.ContainsKey(propertyName))
            {
                subscriptions[propertyName].TagValue = value;
                subscriptions[propertyName].TagQuality = quality;

                UpdatePropertyBinding(propertyName, index, BoundProperty.ApplyMapping_ExpressionValueToDisplayValue(subscriptions[propertyName].BoundProperty, value), quality);
            }
        }

        /// <summary>
        /// The property is found by name on the runtime type. Good quality sets the value as given.
        /// Otherwise, IResourceColor, string and bool properties get the project's bad-quality
        /// color, text and visibility, and properties of other types keep their value. Any
        /// exception from SetValue, such as a wrong value type, is dropped and the property is left
        /// unchanged.
        /// </summary>
        protected virtual void UpdatePropertyBinding(string propertyName, int index, object value, Quality quality)
        {
            PropertyInfo info = this.GetType().GetProperty(propertyName);
            if (info == null)
                return;

            try
            {
                if (quality == Quality.Good)
                    info.SetValue(this, value, null);
                else
                {
                    if (info.PropertyType == typeof(IResourceColor))
                        info.SetValue(this, Sym3Project.Settings.BadQualityColor, null);
                    else if (info.PropertyType == typeof(string))
                        info.SetValue(this, Sym3Project.Settings.BadQualityText, null);
                    else if (info.PropertyType == typeof(bool))
                        info.SetValue(this, Sym3Project.Settings.BadQualityVisibility, null);
                }
            }
            catch (Exception)
            {                
            }
        }

        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString_BoundProperties(helper);           

            base.FromXmlString(helper);
        }

        protected void FromXmlString_BoundProperties(string xmlText)
        {
            if (string.IsNullOrEmpty(xmlText)) return;

            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString_BoundProperties(helper);
        }

        /// <summary>
        /// For project file version 1 or lower, every child of the root is an old binding element
        /// named after a property plus a .Tag, .ColorTag or .VisibleTag suffix. For example,
        /// ButtonTopColor.ColorTag holding %Name%_RUN is renamed to ButtonColor.ColorTag, cut at
        /// the suffix to ButtonColor, and bound to %this.Name%_RUN. The suffix must not start the
        /// name, since pos has to be above zero.
        /// </summary>
        protected void FromXmlString_BoundProperties(IToolXmlToObjectHelper helper)
        {
            // Version 1 of the system controls binding was different in 3.0.0 than the one in 9.0
            // We need to convert from the old object to a BoundProperty
            if (Sym3Project != null && Sym3Project.ProjectFileVersion <= 1)
            {
                var rootNode = helper.RootElement;

                if (rootNode != null)
                {
                    foreach (XElement element in from c in rootNode.Elements() select c)
                    {
                        var propertyName = element.Name.ToString();
                        propertyName = propertyName.Replace("ButtonTop", "Button");
                        propertyName = propertyName.Replace("ButtonBottom", "Button");
                        propertyName = propertyName.Replace("Indicator", "Indicators");

                        string pattern = ".Tag";
                        int pos = propertyName.LastIndexOf(pattern);
                        if (pos < 0)
                        {
                            pattern = ".ColorTag";
                            pos = propertyName.LastIndexOf(pattern);
                        }
                        if (pos < 0)
                        {
                            pattern = ".VisibleTag";
                            pos = propertyName.LastIndexOf(pattern);
                        }
                        if (pos > 0 && !String.IsNullOrEmpty(element.Value))
                        {
                            bool forceTextMap = false;
                            propertyName = propertyName.Substring(0, pos);

                            if (propertyName == "MapIndex")
                            {
                                propertyName = "Value";
                                forceTextMap = true;
                            }

                            if (propertyName == "BackgroundColorId")
                            {
                                propertyName = "BackgroundColorStart";
                            }

                            var prop = GetBoundProperty(propertyName);
                            if (prop == null)
                            {
                                try
                                {
                                    prop = new BoundProperty(Sym3Project, this, propertyName);

                                    // MapIndex turns into a Value binding whose mapping comes from
                                    // TextMap, read as identifier;label pairs: 0;Off;1;On maps 0
                                    // to Off and 1 to On. prop is set before this runs, so a
                                    // missing TextMap element or an odd item count throws into the
                                    // empty catch. The binding is then still added, with the pairs
                                    // read so far.
                                    if (forceTextMap)
                                    {
                                        var textMap = rootNode.Element("TextMap").Value;
                                        if (!string.IsNullOrEmpty(textMap))
                                        {
                                            var list = textMap.Split(';');
                                            for (int i = 0; i < list.Length; i += 2)
                                            {
                                                var identifier = list[i];
                                                var label = list[i + 1];
                                                prop.AddMapping(identifier, label);
                                            }

                                        }
                                    }

                                }
                                catch (Exception)
                                {
                                }

                                if (prop == null) continue;

                                BoundProperties.Add(prop);                            
                                prop.PropertyChanged += result_PropertyChanged;
                            }

                            // Convert text variables from (STATUS)_(DB1) to this.(STATUS)!!
                            string expression = element.Value;
                            expression = expression.Replace("%Name%", "%this.Name%");
                            expression = expression.Replace("%Caller%", "%Caller.Name%");

                            prop.Expression = expression;
                        }
                        else if (element.Attribute("map") != null)
                        {
                            // Reached when no suffix was found, or when the element is empty but
                            // carries a map attribute. The attribute is parsed with int.Parse,
                            // which throws FormatException on non-numeric text. The first
                            // ResourceMap with that Identifier replaces the binding's mapping;
                            // with no match the mapping is left alone.
                            if (propertyName == "BackgroundColorId")
                            {
                                propertyName = "BackgroundColorStart";
                            }
                            else if (propertyName == "BackgroundImageId")
                            {
                                propertyName = "BackgroundImage";
                            }

                            var prop = GetBoundProperty(propertyName);
                            if (prop == null)
                            {
                                try
                                {
                                    prop = new BoundProperty(Sym3Project, this, propertyName);
                                }
                                catch (Exception)
                                {
                                }

                                if (prop == null) continue;

                                BoundProperties.Add(prop);                            
                                prop.PropertyChanged += result_PropertyChanged;
                            }

                            // Search the Mapping in the MapManager/ResourceManager
                            int mappingIndex = int.Parse(element.Attribute("map").Value);
                            foreach (ResourceManager.ResourceMap map in Sym3Project.GetManagerByObjectTypeName("Map").Objects)
                            {
                                if (map.Identifier == mappingIndex)
                                {
                                    prop.Mapping.Clear();
                                    foreach (var item in map.Mapping)
                                        prop.Mapping.Add(item);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Now read the new properties (note: in case of partial override for battery devices we could
            // read the same propery again)
            var root = helper.GetXElement("BoundProperties");
            // Read for every version. Each element builds a new binding that replaces the first
            // existing one of the same name, so these entries win over bindings converted above.
            if (root != null)
            {
                foreach (XElement element in from c in root.Elements() select c)
                {
                    IBoundProperty prop = new BoundProperty(Sym3Project, this);
                    prop.FromXmlString(element);

                    // Remove old property
                    var op = GetBoundProperty(prop.Name);
                    if (op != null)
                        BoundProperties.Remove(op);

                    BoundProperties.Add(prop);
                    
                    prop.PropertyChanged += result_PropertyChanged;
                }
            }            
        }

        /// <summary>
        /// Base XML comes first, then the bindings block, which is left out entirely when there are
        /// none.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper result = new ToolXmlFormatterHelper();            
            result.AddString(base.ToXmlString());
            result.AddString(ToXmlString_BoundProperties());
            return result.ToString();            
        }

        public string ToXmlString_BoundProperties()
        {
            ToolXmlFormatterHelper result = new ToolXmlFormatterHelper();            
            if (BoundProperties.Count > 0)
            {
                result.AddString("<BoundProperties>");
                foreach (var prop in BoundProperties)                
                    result.AddString(prop.ToXmlString());                
                result.AddString("</BoundProperties>");
            }

            return result.ToString();
        }

        /// <summary>
        /// Each binding is copied by an XML round trip into a new BoundProperty owned by this
        /// object, so no instance is shared with source. Copies are appended to any existing
        /// bindings, with no undo step and no Added event.
        /// </summary>
        protected void CloneBoundProperties(IBindableObject source)
        {
            if (source == null)
                return;

            foreach (var prop in source.BoundProperties)
            {
                IBoundProperty temp = new BoundProperty(Sym3Project, this);
                var xml = prop.ToXmlString();
                temp.FromXmlString(xml);
                BoundProperties.Add(temp);

                temp.PropertyChanged += result_PropertyChanged;
            }
        }
    }
}
