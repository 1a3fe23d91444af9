/*
 * Binds a named property of a target object to an expression, with an ordered list of mapping
 * items that translate expression values to display values and back. The target's own type is used
 * for lookup, or a template's TargetType when the target is an ITemplate. Setting Name resolves
 * display and unmanaged names through reflection. Adding mapping items, and later edits to them,
 * are reported as a "Mapping" change. ToXmlString and FromXmlString round-trip the state, and on
 * load they turn mapping display text into project objects or booleans by property type.
 * UpdateTarget passes a value through ApplyMapping_ExpressionValueToDisplayValue and writes the
 * result to the target by reflection.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Collections.ObjectModel;

using FENRATRA;

namespace FENRATRA.Talnedor
{
    public class BoundProperty : IBoundProperty
    { 
		protected ISym3Project	_Project		= null;
        protected Object		_TargetObject	= null;
        protected String		_Name;
        protected String		_DisplayName;
        protected String		_UnmanagedName;
		protected BindingType	_BindingType;
		protected Object		_SourceObject;
		protected String		_SourceObjectPropertyName;
		protected String		_Expression;
		protected Object		_BadQualityValue;
		
        /// <summary>
        /// Filled on the first read of Property and kept from then on.
        /// </summary>
        protected PropertyInfo _Property = null;

        /// <summary>
        /// Created on first access through Mapping, never in the constructor.
        /// </summary>
        protected ObservableCollection<IBindingMappingItem> _Mapping = null;

        /// <summary>
        /// When non-null it takes the place of Expression in ResolvedExpression; when null the
        /// plain Expression is returned.
        /// </summary>
        String _ResolvedExpression = null;

        #region --- constructor ---
        /// <summary>
        /// The name is optional; when given, it is validated before any field is stored, so
        /// targetObject must be non-null in that case. Project and target are assigned before Name
        /// because the Name setter reads Property, which reflects on the target.
        /// </summary>
        public BoundProperty(ISym3Project project, Object targetObject, String name = null)
        {
            //  Make sure the property exist in the target object
            if (name != null)
            {
                if (!this.PropertyExists(targetObject, name))
                {
                    throw new BoundPropertyException(targetObject, name);
                }
            }

            this._Project = project; 
            this._TargetObject = targetObject;
            if (name != null)
            {
                this.Name = name;
            }
        }

        /// <summary>
        /// Determines if a PropertyInfo exists in the target object, 
        /// also checks if it is a user property in an IBaseObject
        /// </summary>
        private Boolean PropertyExists(Object targetObject, String name)
        {
            // For a template the property must exist on the type it describes, not on the template
            // object itself.
            Type t = targetObject.GetType();
            if (targetObject is ITemplate)
            {
                t = ((ITemplate)targetObject).TargetType;
            }
            if (t.GetProperty(name) != null)
            {
                return true;
            }

            var b = targetObject as IBaseEquipment; // only equipment carries user properties
            if (b == null)
            {
                return false;
            }
            // User properties are consulted only when no reflected property of that name was
            // found.
            if (b.GetUserPropertyInstance(name) != null)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region --- properties ---
        public Object TargetObject
        {
            get
            {
                return this._TargetObject;
            }
        }

        public ISym3Project Project
        {
            get
            {
                return _Project;
            }
        }

        public String Name
        {
            get { return this._Name; }
            // When Property resolves, the display name comes from the property's metadata and
            // falls back to the raw name if empty. When Property is null, as for user properties,
            // DisplayName and UnmanagedName keep their previous values. Any exception from this
            // lookup is discarded.
            private set
            {
                this._Name = value;
                
                if (this._TargetObject != null)
                {
                    try
                    {
                        if (this.Property != null)
                        {
                            this._DisplayName = ReflectionSupport.GetPropertyDisplayName(this.Property);
                            
                            if (String.IsNullOrEmpty(this._DisplayName))
                            {
                                this._DisplayName = this._Name;
                            }
                            this._UnmanagedName = ToolSym3ReflectionSupport.GetPropertyUnmanagedName(this.Property);
                        }
                    }
                    catch (Exception e) { }
                }

                this.NPC("Name");
            }
        }

        public String DisplayName
        {
            get { return this._DisplayName; }
        }

        public String UnmanagedName
        {
            get
            {
                return this._UnmanagedName; 
            }
        }

		public BindingType BindingType
		{
            get { return this._BindingType; }
            set
            {
                this._BindingType = value; NPC("BindingType");
            }
		}
		public Object SourceObject
		{
            get { return this._SourceObject; }
            set
            {
                this._SourceObject = value; NPC("SourceObject");
            }
		}
		public String SourceObjectPropertyName
		{
            get { return this._SourceObjectPropertyName; }
            set
            {
                this._SourceObjectPropertyName = value; NPC("SourceObjectPropertyName");
            }
		}
		public String Expression
		{
            get { return this._Expression; }
            set
            {
                // The stored expression is trimmed. Listeners are notified under both "Expression"
                // and "Tag"; FromXmlString also accepts a Tag element as the source of the
                // expression.
                this._Expression = value;
				if (this._Expression != null) 
				{
					this._Expression = _Expression.Trim();
				}
				NPC("Expression");
                NPC("Tag");
            }
		}
        public String ResolvedExpression
        {
            get
            {
                if (this._ResolvedExpression == null)
                {
                    return this.Expression;
                }
                return this._ResolvedExpression;
            }
            set { this._ResolvedExpression = value; }
        }
		public ObservableCollection<IBindingMappingItem> Mapping
		{
			get
			{
                if (this._Mapping == null)
                {
                    this._Mapping = new ObservableCollection<IBindingMappingItem>();
                    // Adds, removes and replacements in the collection all surface as a single
                    // "Mapping" change on this object.
                    this._Mapping.CollectionChanged += (s, e) =>
                    {
                        NPC("Mapping");
                    };
                }
                return this._Mapping;    
			}
		}

		/// <summary>
		/// Returns the new item so callers can edit it; those edits reach listeners through the
		/// handler attached in AddItem.
		/// </summary>
		public IBindingMappingItem AddMapping(Object value, Object mapping)
		{
            var m = new BindingMappingItem { ExpressionValue = value, DisplayValue = mapping };
            this.AddItem(m);
            return m;
		}
   
        public IBindingMappingItem InsertMapping(int index, Object value, Object mapping)
        {
            var m = new BindingMappingItem { ExpressionValue = value, DisplayValue = mapping };
            this.AddItemAt(m, index);
            return m;        
        }

		/// <summary>
		/// Insert throws when index is outside 0..Count, before the handler is attached. The
		/// collection change is reported by the CollectionChanged hook, while the per-item handler
		/// covers later edits to the item.
		/// </summary>
		private void AddItemAt(IBindingMappingItem item, Int32 index)
		{
            this.Mapping.Insert(index, item);
			item.PropertyChanged += (s,e) =>
			{
				NPC("Mapping");
			};
		}

        private void AddItem(IBindingMappingItem item)
		{
            this.Mapping.Add(item);
			item.PropertyChanged += (s,e) =>
			{
				NPC("Mapping");
			};
		}

		
        public Object BadQualityValue
        {
            get
            {
                return this._BadQualityValue; 
            }
            set
            {
                this._BadQualityValue = value; NPC("BadQualityValue");
            }
        }

        public PropertyInfo Property
        {
            get 
            {
                // Resolution happens once. A template with a null TargetType falls through to the
                // template's own runtime type. For user properties the lookup yields null, and
                // because the cache is then still empty it is retried on every read.
                if (this._Property == null)
                {
                    if (this._TargetObject is ITemplate && ((ITemplate)this._TargetObject).TargetType != null)
                    {
                        this._Property = ((ITemplate)this._TargetObject).TargetType.GetProperty(this._Name);
                    }
                    else
                    {
                        this._Property = this._TargetObject.GetType().GetProperty(this._Name);
                    }
                }
                return this._Property; 
            }
        }

        public String ResolvedValue { get; set; }         

        #endregion

        #region --- methods ---
        public void UpdateTarget(Object value)
        {
            if (this.TargetObject == null)
            {
                return;
            }
            // The lookup here uses the target's runtime type directly, without the template
            // handling that Property applies.
            PropertyInfo property = this.TargetObject.GetType().GetProperty(this.Name);
            if (property == null)
            {
                return;
            }

            try
            {
                // Returns silently when there is no target or the runtime type lacks the property.
                // For example, with mapping items 0>Off and 1>On, an Int32 value 1 is written to
                // the target as On, and an unmatched 5 is written as 5; a null value writes null.
                // Exceptions from mapping or from the setter are printed to the console and not
                // rethrown.
                Object displayValue = BoundProperty.ApplyMapping_ExpressionValueToDisplayValue(this, value);
                property.SetValue(this.TargetObject, displayValue, null);
            }
            catch (Exception e)
            {
                Console.WriteLine("TALNEDOR BINDING ERROR: " + e.Message);
            }
        }
        #endregion

        #region --- IBoundProperty implementation ---

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NPC(String name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public void FromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        public void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement); 
            this.FromXmlString(helper);
        }

        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Name"))
            {
                // Goes through the setter so display and unmanaged names are recomputed from
                // reflection. The UnmanagedName element, read next, then overrides the computed
                // value, so the order of these two blocks matters.
                this.Name = helper.GetString("Name");
            }
            if (helper.Exists("UnmanagedName"))
            {
                this._UnmanagedName = helper.GetString("UnmanagedName");
            }
            // Tag is read before Expression, so when both are present Expression wins. Both assign
            // the field directly, without notifications.
            if (helper.Exists("Tag"))
            {
                this._Expression = helper.GetString("Tag");
                if (this._Expression != null)
                {
                    this._Expression = _Expression.Trim();
                }
            }
            if (helper.Exists("Expression"))
            {
                this._Expression = helper.GetString("Expression");
                if (this._Expression != null)
                {
                    this._Expression = _Expression.Trim();
                }
            }
			if (helper.Exists("BadQualityValue"))
			{
				// Read back as a string whatever type was stored.
				this._BadQualityValue = helper.GetString("BadQualityValue");
			}
            // Each child of Mapping becomes one item, appended after any existing items. Its
            // display text is converted by property type: for an IBaseObject property with a
            // project, text that parses as a Guid is replaced by the project object with that id,
            // or by null if none is found. For a Boolean property, text such as True becomes a
            // bool. Text that does not parse stays a string.
            XElement e = helper.GetXElement("Mapping");
            if (e != null)
            {
                foreach(var el in from c in e.Elements() select c)
                {
                    IBindingMappingItem item = new BindingMappingItem();
                    item.FromXmlString(el);

                    //  Default to translating the bsae object to an actual
                    //  object
                    if (this.Property != null)
                    {
                        if (typeof(IBaseObject).IsAssignableFrom(this.Property.PropertyType))
                        {
                            if (this.Project != null)
                            {
                                if (item.DisplayValue != null)
                                {
									Guid id;
									if (Guid.TryParse(item.DisplayValue.ToString(), out id))
									{
										item.DisplayValue = this.GetObjectById(id);
									}
                                }
                            }
                        }
                        else if (this.Property.PropertyType == typeof(Boolean))
                        {
                            Boolean d = false;
							String item_displayValue = item.DisplayValue != null ? item.DisplayValue.ToString() : null;
							
                            if (Boolean.TryParse(item_displayValue, out d))
                            {
                                item.DisplayValue = d;
                            }
                        }
                    }

                    this.AddItem(item);
                }
            }
        }

        /// <summary>
        /// Colors are searched first and a hit returns at once; otherwise Images decides the
        /// result. Null is returned when neither collection holds the id or both are null.
        /// </summary>
        private IBaseObject GetObjectById(Guid id)
        {
            IBaseObject obj = null;

            if (null != this.Project.Colors)
            {
                obj = this.Project.Colors.GetById(id);
                if (obj !=null)
                {
                    return obj;
                }
            }

            if (null != this.Project.Images)
            {
                obj = this.Project.Images.GetById(id);
                return obj;
            }

            return obj;
        }

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(this.ToXmlString());
        }

        public String ToXmlString()
        {
            // BadQualityValue and Expression are written even when null. Mapping items are emitted
            // as raw Item strings inside a Mapping wrapper only when at least one exists; reading
            // Mapping here creates the empty collection if needed.
            ToolXmlFormatterHelper f = new ToolXmlFormatterHelper("BoundProperty");
            f.AddElement("Name", this.Name);
            if (!String.IsNullOrEmpty(this.UnmanagedName))
            {
                f.AddElement("UnmanagedName", this.UnmanagedName);
            }
			f.AddElementAsData("Expression", this.Expression);
			f.AddElement("BadQualityValue", this.BadQualityValue);
            if (this.Mapping.Count > 0)
            {
                f.AddString("<Mapping>");
                foreach(IBindingMappingItem i in this.Mapping)
                {
                    f.AddString(i.ToXmlString());
                }
                f.AddString("</Mapping>");
            }
            return f.ToString();
        }
        #endregion


        /// <summary>
        /// Reverse lookup from display to expression value: a null property or null input yields
        /// null. Items are tried in order, skipping those with a null DisplayValue, and the first
        /// match returns its ExpressionValue; with no match the input comes back unchanged. For
        /// double, float and Int32 the item text is parsed with the current culture. A failed parse
        /// leaves 0, so such an item matches an input of 0.
        /// </summary>
        public static Object ApplyMapping_DisplayValueToExpressionValue(IBoundProperty property, Object displayValue)
        {


            double d = 0;
            float f = 0;
            Int32 i = 0;

            if (property == null)
            {
                return null;
            }
            if (displayValue == null)
            {
                return null;
            }


            foreach (IBindingMappingItem item in property.Mapping)
            {
                if (item.DisplayValue != null)
                {
                    if (displayValue is double)
                    {
                        d = 0;
                        Double.TryParse(item.DisplayValue.ToString(), out d);
                        if (((Double)displayValue).Equals(d))
                        {
                            return item.ExpressionValue;
                        }
                    }
                    else if (displayValue is float)
                    {
                        f = 0;
                        float.TryParse(item.DisplayValue.ToString(), out f);
                        if (((float)displayValue).Equals(f))
                        {
                            return item.ExpressionValue;
                        }
                    }
                    else if (displayValue is Int32)
                    {
                        i = 0;
                        Int32.TryParse(item.DisplayValue.ToString(), out i);
                        if (((Int32)displayValue).Equals(i))
                        {
                            return item.ExpressionValue;
                        }
                    }
                    else if (displayValue is Boolean)
                    {
                        // An item text of 1 or 0 is read as true or false, and other text goes
                        // through Boolean.TryParse. Text that fits none of these ends the search
                        // at once and returns the input, so later items are not tried.
                        Boolean b = (Boolean)displayValue;
                        Boolean b2 = false;
                        String itemDisplayValue = item.DisplayValue.ToString().ToLower();

                        if (itemDisplayValue == "1")
                        {
                            b2 = true;
                        }
                        else if (itemDisplayValue == "0")
                        {
                            b2 = false;
                        }
                        else
                        {
                            if (!Boolean.TryParse(itemDisplayValue, out b2))
                            {
                                return displayValue;
                            }
                        }
                        if (b.Equals(b2))
                        {
                            return item.ExpressionValue;
                        }
                    }
                    else
                    {
                        // Any other type is matched by comparing ToString results, so the string
                        // "5" matches an item whose display value is the Int32 5.
                        if (displayValue.ToString() == item.DisplayValue.ToString())
                        {
                            return item.ExpressionValue;
                        }
                    }
                }
            }
            return displayValue;
        }

        /// <summary>
        /// Mirror of the reverse lookup, matching on each item's ExpressionValue and returning its
        /// DisplayValue. For example, with items "0"&gt;Off and "1"&gt;On, a double 1.0 parses "0"
        /// to 0, no match, then "1" to 1, match, and returns On. A null input yields null rather
        /// than passing through.
        /// </summary>
        public static Object ApplyMapping_ExpressionValueToDisplayValue(IBoundProperty property, Object expressionValue)
        {
            Double d = 0;
            float f = 0;
            Int32 i = 0;

            if (property == null)
            {
                return null;
            }
            if (expressionValue == null)
            {
                return null;
            }


            foreach (IBindingMappingItem item in property.Mapping)
            {
                if (item.ExpressionValue != null)
                {
                    if (expressionValue is double)
                    {
                        d = 0;
                        Double.TryParse(item.ExpressionValue.ToString(), out d);
                        if (((Double)expressionValue).Equals(d))
                        {
                            return item.DisplayValue;
                        }
                    }
                    else if (expressionValue is float)
                    {
                        f = 0;
                        float.TryParse(item.ExpressionValue.ToString(), out f);
                        if (((float)expressionValue).Equals(f))
                        {
                            return item.DisplayValue;
                        }
                    }
                    else if (expressionValue is Int32)
                    {
                        i = 0;
                        Int32.TryParse(item.ExpressionValue.ToString(), out i);
                        if (((Int32)expressionValue).Equals(i))
                        {
                            return item.DisplayValue;
                        }
                    }
                    else if (expressionValue is Boolean)
                    {
                        Boolean b = (Boolean)expressionValue;
                        Boolean b2 = false;
                        // The same 1/0/true/false reading as the reverse direction, with the same
                        // early return of the input when an item's text is none of these.
                        String itemDisplayValue = item.ExpressionValue.ToString().ToLower();

                        if (itemDisplayValue == "1")
                        {
                            b2 = true;
                        }
                        else if (itemDisplayValue == "0")
                        {
                            b2 = false;
                        }
                        else
                        {
                            if (!Boolean.TryParse(itemDisplayValue, out b2))
                            {
                                return expressionValue;
                            }
                        }
                        if (b.Equals(b2))
                        {
                            return item.DisplayValue;
                        }
                    }
                    else
                    {
                        if (expressionValue.ToString() == item.ExpressionValue.ToString())
                        {
                            return item.DisplayValue;
                        }
                    }
                }
            }
            return expressionValue;
        }
    }


}
