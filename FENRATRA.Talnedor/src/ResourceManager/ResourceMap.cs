/*
 * Loads a resource map from XML. Each of the three FromXmlString entry points wraps its input in a
 * ToolXmlToObjectHelper and passes it to the helper overload. That overload runs the base loader
 * first, then reads an optional Identifier and an Items list. Each item's value becomes a bool, an
 * int or the raw string. Its resourceId is looked up in the project's colours, then its images,
 * before the item is appended to Mapping.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.ResourceManager
{
    [FENRATRA.Attributes.Sym3Explorable(false)]
    public class ResourceMap : Sym3BaseObject
    {
        ObservableCollection<IBindingMappingItem> _Mapping;

        public ResourceMap(FENRATRA.IBaseProject project) : base(project)
        {
        }

        public ResourceMap(FENRATRA.IBaseProject project, string xml) : base(project,xml)
        {
        }
       public override string TypeName
        {
            get
            {
                return "ResourceMap";
            }
        }

        public override string DisplayTypeName
        {
            get { return "Map"; }
        }


        public int Identifier { get; set; }

        /// <summary>
        /// Created on first read, so it is never null. Loading appends to it without clearing, so
        /// entries from an earlier load stay.
        /// </summary>
        public ObservableCollection<IBindingMappingItem> Mapping
        {
            get
            {
                if (_Mapping == null)
                    _Mapping = new ObservableCollection<IBindingMappingItem>();
                return _Mapping;
            }

        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {

            base.FromXmlString(helper);

            // When the element is absent, Identifier keeps its current value.
            if (helper.Exists("Identifier"))
            {
                this.Identifier = helper.GetInteger("Identifier");
            }


            XElement Items = helper.GetXElement("Items");
            if (Items != null)
            {
                var xmlItems = Items.Elements().Select(x => x);
                foreach (var xmlChild in xmlItems)
                {
                    // Each child element yields one item, but the item is kept only if its
                    // resourceId matches a colour or an image.
                    IBindingMappingItem item = new BindingMappingItem();

                    try
                    {
                        String value = xmlChild.Attribute("value").Value;
                        // Matching ignores case, so "True" becomes true and "12" becomes 12.
                        // Values such as "abc" or "99999999999" make Int32.Parse throw, and the
                        // catch stores the raw string instead.
                        if (value.ToLower() == "false")
                        {
                            item.ExpressionValue = false;
                        }
                        else if (value.ToLower() == "true")
                        {
                            item.ExpressionValue = true;
                        }
                        else
                        {
                            int result = Int32.Parse(value);
                            item.ExpressionValue = result;
                        }
                    }
                    catch (System.Exception)
                    {
                        item.ExpressionValue = xmlChild.Attribute("value").Value;
                    }

                    // Unlike value, this parse is outside the try, so a non-numeric resourceId
                    // throws out of FromXmlString.
                    int resourceId = Int32.Parse(xmlChild.Attribute("resourceId").Value);

                    bool found = false;
                    // Colours are searched first and the first match wins, so an identifier shared
                    // by a colour and an image maps to the colour.
                    foreach (ResourceColor color in this.Sym3Project.Colors.Objects)
                    {
                        if (color.Identifier == resourceId)
                        {
                            found = true;
                            item.DisplayValue = color;
                            this.Mapping.Add(item);
                            break;
                        }
                    }

                    // If neither list contains the id, the item is dropped without any error.
                    if (!found)
                    {
                        foreach (ResourceImage image in this.Sym3Project.Images.Objects)
                        {
                            if (image.Identifier == resourceId)
                            {
                                found = true;
                                item.DisplayValue = image;
                                this.Mapping.Add(item);
                                break;
                            }
                        }
                    }


                }
            }


        }
    }
}
