/*
 * Registers menu resources with the project's managed-collection machinery. It names the stored
 * file Menus.xml and its root node Menus, and declares ResourceMenu as the managed type. New menus
 * are built either empty or from XML, and Initialize is called on each before it is handed back.
 */
#region Directives

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using FENRATRA.Talnedor.Properties;
using System;

#endregion // Using Directives

namespace FENRATRA.Talnedor.ResourceManager
{
    [Sym3Explorable(true)]
    public class ResourceMenuManager : Sym3BaseManagerCollection, IResourceMenuManager
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        public ResourceMenuManager(IBaseProject project) : base(project)
        {

        }

        /// <summary>
        /// init converters
        /// </summary>
        protected override void InitConverters()
        {
            // Format versions 0 and 1 are both mapped to ConverterResourceMenusV0, so files of
            // either version pass through the same conversion.
            Converters.Add(0, new ConverterResourceMenusV0());
            Converters.Add(1, new ConverterResourceMenusV0());
        }
        #endregion // Constructor

        #region Managed object properties

        public override string CompoundFilePath => "Menus.xml";

        public override string CompoundFileMainNode => "Menus";

        public override Type ManagedObjectType => typeof(ResourceMenu);

        public override string DisplayName => "Menus";
        public override string TypeName => "Menus";
        public override string ObjectBaseName => "Menu";
        #endregion // Managed object properties Block

        #region Dispose Block

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        #endregion // Dispose Block

        #region IObjectManagerCollection Implementation

        /// <summary>
        /// Factory METHOD to create a new object of the required type
        /// </summary>
        /// <returns>new object</returns>
        protected override IBaseObject NewObject()
        {
            // Both factory methods run Initialize right after construction, so a menu handed to
            // the base collection has already been through base initialization.
            var obj = new ResourceMenu(baseProject);
            obj.Initialize();
            return obj;
        }

        protected override IBaseObject Duplicate(string xml)
        {
            return base.Duplicate(xml);
        }

        protected override IBaseObject NewObjectFromXml(string xml)
        {
            // The XML text goes to the ResourceMenu constructor before Initialize is called on the
            // result.
            var obj = new ResourceMenu(baseProject, xml);
            obj.Initialize();
            return obj;
        }

        #endregion // IObjectManagerCollection Implementation
    }
}
