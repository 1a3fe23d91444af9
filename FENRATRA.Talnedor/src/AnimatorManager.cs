/*
 * Loads the .sty items of a compound file as Animator objects, then turns the style and animator
 * references held by equipment and window controls into templates. Load parses every item first.
 * FinishConversion then walks all equipment and, recursively, all controls of every window; each
 * object asks CreateOrGetTemplate for a template built from its style id and animator id and
 * stores that template's id. A template is filled by copying each Animator property onto it as a
 * setter and, where a tag or map is given, as a bound property. conversionTable is shared by all
 * these calls, so objects with the same pair of ids end up on the same template.
 */
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.ResourceManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    public class AnimatorManager : BaseManagerCollection
    {
        /// <summary>
        /// Keys are the animator id text followed by the style id text; values are the ITemplate
        /// built for them. Nothing in this class removes entries, so a template keeps being reused
        /// across later Load calls.
        /// </summary>
        private Hashtable conversionTable = new Hashtable();

        public AnimatorManager(IBaseProject project)
            : base(project)
        {

        }

        protected override IBaseObject NewObject()
        {
            return new Animator(baseProject);
        }

        /// <summary>
        /// Returns how many .sty items were counted. An item whose content or parsed object is null
        /// hits continue, which skips both the callback and the count. An item that throws is added
        /// to errorList and is still counted.
        /// </summary>
        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (compoundFile == null)
                return 0;

            int loadedItems = 0;

            foreach (string filePath in compoundFile.GetItemsByExtension(".sty"))
            {
                string objectName = System.IO.Path.GetFileNameWithoutExtension(filePath);

                try
                {
                    var xml = compoundFile.GetFileContent(filePath);
                    if (xml == null) continue;

                    var obj = NewFromXml(xml);
                    if (obj == null) continue;

                    obj.EndSerialization();
                }
                catch (Exception e)
                {
                    string msg = String.Format("Failed to load object '{0}'. Error: {1}", objectName, e.Message);
                    errorList.Add(msg);
                }

                if (callBack != null)
                    callBack();

                loadedItems++;
            }

            // Runs after the loop so that every animator in the file can be found by id when
            // templates are built. Exceptions raised during conversion are not caught here and
            // reach the caller of Load.
            FinishConversion();

            return loadedItems;
        }

        private void FinishConversion()
        {
            // Only a Talnedor project has equipment, windows and templates to convert.
            var sym3Project = baseProject as ISym3Project;
            if (sym3Project == null)
                return;

            FinishConversion_Equipment(sym3Project);
            FinishConversion_Controls(sym3Project);
        }

        private void FinishConversion_Equipment(ISym3Project sym3Project)
        {
            // Equipment whose style and animator ids both fail to resolve keeps its TemplateId.
            // The equipment's type name is passed unchanged and an equipment template is
            // requested.
            foreach (var obj in sym3Project.Equipment.Objects)
            {
                var ee = obj as EquipmentBase;
                var style = ee.StyleId;
                var animator = ee.AnimatorId;
                
                var template = CreateOrGetTemplate(sym3Project, style, animator, obj.TypeName, true);
                if (template != null)
                    ee.TemplateId = template.Id;
            }
        }

        private void FinishConversion_Controls(ISym3Project sym3Project)
        {
            // A Designer project has no windows: there are no controls to convert.
            if (sym3Project.Windows == null)
                return;
            foreach (var w in sym3Project.Windows.Objects)
            {
                IWindow window = w as IWindow;
                CreateOrGetTemplateRecursive(sym3Project, window.Controls);
            }
        }

        /// <summary>
        /// Visits controls depth first, so a container's children are handled right after the
        /// container. Three old control type names are shortened before the lookup, for example
        /// ControlButton becomes Button; other names pass unchanged.
        /// </summary>
        private void CreateOrGetTemplateRecursive(ISym3Project sym3Project, ObservableCollection<IControlLogic> controls)
        {
            foreach (var ic in controls)
            {
                var cc = ic as ControlLogic;
                var style = cc.StyleId;
                var animator = cc.AnimatorId;
                string typeName = cc.TypeName;
                if (typeName == "ControlButton")
                    typeName = "Button";
                if (typeName == "ControlPanel")
                    typeName = "Panel";
                if (typeName == "ControlTextDisplay")
                    typeName = "TextDisplay";

                var template = CreateOrGetTemplate(sym3Project, style, animator, typeName, false);
                if (template != null)
                    cc.TemplateId = template.Id;

                if (ic is IControlContainer)
                    CreateOrGetTemplateRecursive(sym3Project, cc.Controls);
            }
        }

        /// <summary>
        /// Only ids that resolve to an Animator count. With animator id A and style id S both
        /// found, the key is A's text followed by S's. With only the style found it is just S's
        /// text, and with neither the result is null. A cached template is returned whatever
        /// typeName or isEquipment say. The name comes from the animator, falling back to the
        /// style, and style properties are applied before animator properties.
        /// </summary>
        private ITemplate CreateOrGetTemplate(ISym3Project sym3Project, Guid? styleID, Guid? animatorID, string typeName, bool isEquipment)
        {
            Animator animator = null;
            if (animatorID != null)
                animator = GetById(animatorID.Value) as Animator;
            Animator style = null;
            if (styleID != null)
                style = GetById(styleID.Value) as Animator;

            string key = "";
            if (animator != null)
                key = animatorID.Value.ToString();
            if (style != null)
                key += styleID.Value.ToString();
            if (String.IsNullOrEmpty(key))
                return null;

            if (conversionTable.ContainsKey(key))
                return conversionTable[key] as ITemplate;

            string name = null;
            if (animator != null)
                name = animator.Name;
            if (name == null && style != null)
                name = style.Name;
            
            ITemplate t = null;
            if (isEquipment)
                t = sym3Project.Templates.NewEquipmentTemplate(typeName);
            else
                t = sym3Project.Templates.NewControlTemplate(typeName);

            // Nothing is cached on this path, so a later call with the same ids asks for a new
            // template again.
            if (t == null)
                return null;

            if (!String.IsNullOrEmpty(name))
                t.Name = name;

            PopulateTemplate(ref t, style);
            PopulateTemplate(ref t, animator);

            conversionTable.Add(key, t);

            return t;
        }

        /// <summary>
        /// Returns without change when there is no animator or the template has no TargetType. Each
        /// property name is first mapped to its current name, then looked up by reflection on
        /// TargetType. Names that are not found are skipped, and they are logged to the console
        /// unless the name is ButtonBottomColor.
        /// </summary>
        private void PopulateTemplate(ref ITemplate template, Animator animator)
        {
            if (animator == null)
                return;

            if (template.TargetType == null)
                return;

            var sym3Project = baseProject as ISym3Project;

            foreach (var p in animator.Properties)
            {
                var pName = ConvertOldPropertyName(p.Name, ref template);
                PropertyInfo info = template.TargetType.GetProperty(pName);
                if (info == null)
                {
                    if (p.Name != "ButtonBottomColor")
                        Console.WriteLine("Conversion Animator: property " + p.Name + " not found for object type " + template.TargetTypeName);
                    continue;
                }

                if (p.Value != null)
                    template.NewSetter(pName, p.Value);

                // A tag or map reuses the template's bound property of that name or creates one.
                // The map is parsed with int.Parse, so non-numeric text throws FormatException.
                // The first ResourceMap of the Map manager with that Identifier replaces the bound
                // mapping; with no match the mapping is left as it was.
                if (!String.IsNullOrEmpty(p.Tag) || !String.IsNullOrEmpty(p.Map))
                {
                    IBoundProperty bp = template.GetBoundProperty(pName);
                    if (bp == null)
                        bp = template.NewBoundProperty(pName);

                    if (!String.IsNullOrEmpty(p.Map))
                    {
                        int mapId = int.Parse(p.Map);
                        foreach (ResourceMap map in sym3Project.GetManagerByObjectTypeName("Map").Objects)
                        {
                            if (map.Identifier == mapId)
                            {
                                bp.Mapping.Clear();
                                foreach (var item in map.Mapping)
                                    bp.Mapping.Add(item);
                                break;
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(p.Tag))
                    {
                        // Rewrites old text variables: %Name%_RUN becomes %this.Name%_RUN, and
                        // %Caller% becomes %Caller.Name%.
                        string expression = p.Tag.Replace("%Name%", "%this.Name%");
                        expression = expression.Replace("%Caller%", "%Caller.Name%");
                        bp.Expression = expression;
                    }
                }
            }
        }
        
        /// <summary>
        /// Renames depend on the template's target type, so one old name can map differently per
        /// type; for example BackgroundColor becomes BackgroundColorStart only for TextDisplay and
        /// Panel. Names with no rule are returned unchanged.
        /// </summary>
        private string ConvertOldPropertyName(string p, ref ITemplate template)
        {
            var result = p;

            if (template.TargetTypeName == "EStop")
            {
                if (p == "ButtonTopColor") return "ButtonColor";
            }
            else if (template.TargetTypeName == "PESensor")
            {
                if (p == "IndicatorColor") return "IndicatorsColor";
            }
            else if (template.TargetTypeName == "Button")
            {
                if (p == "InactiveImage") return "InactiveBackgroundImage";
                if (p == "ActiveImage") return "ActiveBackgroundImage";
                if (p == "InactiveBorder") return "InactiveBorderWidth";
                if (p == "ActiveBorder") return "ActiveBorderWidth";
            }
            else if (template.TargetTypeName == "TextDisplay")
            {
                if (p == "BackgroundColor") return "BackgroundColorStart";
                if (p == "Border") return "BorderWidth";
            }
            else if (template.TargetTypeName == "Panel")
            {
                if (p == "BackgroundColor") return "BackgroundColorStart";
                if (p == "Border") return "BorderWidth";
            }

            return result;
        }
    }
}
