/*
 * Stores the project's templates in a collection saved as Templates.xml under the Templates node.
 * Templates are created empty-free: NewControlTemplate and NewEquipmentTemplate look up the target
 * type by name, return null when it is unknown, name the template and add it, while NewObject
 * refuses to build one without a target. NewFromXml builds a template whose target comes only from
 * its XML. Once SubscribeMyEquipmentTypes has run, removing user equipment types also removes
 * every template whose TargetTypeName equals a removed type's Name; ReleaseManagedResources
 * unhooks that handler.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable]
    public class TemplateManager : Sym3BaseManagerCollection, ITemplateManager
    {
        #region Constructor
        public TemplateManager(IBaseProject project) : base(project)
        {
        }
        #endregion

        #region Keys
        #region File Path Management (Load / Save)
        public override string CompoundFilePath
        {
            get { return "Templates.xml"; }
        }
        public override string CompoundFileMainNode
        {
            get { return "Templates"; }
        }
        #endregion
        #endregion

        public override Type ManagedObjectType
        {
            get { return typeof(Template); }
        }
        public override string DisplayName => "Templates";
        public override string ObjectBaseName => "Template";
        #region Release
        protected override void ReleaseManagedResources()
        {
            // Unhooks the handler added by SubscribeMyEquipmentTypes, so later removals no longer
            // reach this manager.
            if (Sym3Project != null && Sym3Project.MyEquipmentTypes != null)
                Sym3Project.MyEquipmentTypes.OnObjectsRemoved -= MyEquipmentTypes_OnObjectsRemoved;
            base.ReleaseManagedResources();
        }
        #endregion
        #region Object / Serialization
        protected override IBaseObject NewObject()
        {
            // Every template needs a control or equipment target, so the generic creation path
            // always throws.
            throw new Exception("Not possible to create an empty template, please use 'NewEquipmentTemplate' or 'NewControlTemplate'.");
        }
        protected override IBaseObject Duplicate(string xml)
        {
            // The copy is built from XML by the base class; EndSerialization then lets each of its
            // setters finish.
            Template result = base.Duplicate(xml) as Template;
            ITypeBase type = Sym3Project.Types.GetEquipmentTypeByTypeName( result.TargetTypeName ) ;
            if( type == null ) type = Sym3Project.Types.GetControlTypeByTypeName( result.TargetTypeName ) ;
            if (result != null)
                result.EndSerialization();
            return result;
        }
        public override IBaseObject NewFromXml(string xml)
        {
            // The project-only constructor is used, so the target type is set only by the
            // ObjectType and TargetTypeName read from the XML.
            ITemplate template =  new Template( baseProject ) ;
            if (template == null) return null;
            template.FromXmlString(xml);
            Add(template);
            return template;
        }
        public override IBaseObject NewFromXml(XElement root)
        {
            ITemplate template = new Template(baseProject);
            if (template == null) return null;
            template.FromXmlString(root);
            Add(template);
            return template;
        }
        public override void EndSerialization()
        {
            base.EndSerialization();
        }
        #endregion

        #region MyEquipment
        /// <summary>
        /// Returns without subscribing when there is no project or no MyEquipmentTypes collection.
        /// </summary>
        public void SubscribeMyEquipmentTypes()
        {
            if (Sym3Project == null) return;
            if (Sym3Project.MyEquipmentTypes == null) return;
            Sym3Project.MyEquipmentTypes.OnObjectsRemoved += MyEquipmentTypes_OnObjectsRemoved;
        }
        #endregion
        #region public functions
        public ITemplate NewControlTemplate(string targetControlTypeName)
        {
            ITypeControl type = Sym3Project.Types.GetControlTypeByTypeName(targetControlTypeName) as ITypeControl;
            // An unknown control type name gives null and adds nothing.
            if (type == null) return null;

            ITemplate result = new Template(type, baseProject);
            if (result == null) return null;

            result.Name = GenerateNewName();

            Add(result);
            return result;
        }
        public ITemplate NewEquipmentTemplate(string targetEquipmentTypeName)
        {
            // Equipment types are looked up by type name, then passed on cast to ITypeEquipment.
            ITypeBase type = Sym3Project.Types.GetEquipmentTypeByTypeName(targetEquipmentTypeName);
            if (type == null) return null;

            ITemplate result = new Template(type as ITypeEquipment, baseProject);
            if (result == null) return null;

            result.Name = GenerateNewName();

            Add(result);
            return result;
        }
        #endregion
        #region Notification
        void MyEquipmentTypes_OnObjectsRemoved(ICollection value)
        {
            // Each removed item is cast to ITypeEquipment, and its Name is matched against
            // TargetTypeName.
            foreach (ITypeEquipment type in value)
            {
                RemoveTemplatesOfThisType(type.Name);
            }
        }

        private void RemoveTemplatesOfThisType(string p)
        {
            List<ITemplate> templatesToRemove = new List<ITemplate>();
            foreach (ITemplate template in Objects)
            {
                if (template.TargetTypeName == p)
                {
                    templatesToRemove.Add(template);
                }
            }

            // Matches are collected first and removed in one call, so Objects is not changed while
            // it is being enumerated.
            RemoveMultiple(templatesToRemove);
        }
        #endregion
    }

}
