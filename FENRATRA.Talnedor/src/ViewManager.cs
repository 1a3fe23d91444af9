/*
 * Manages the project's View collection. It gives the base manager the stored file entry, root
 * element, names, converters for older formats and a factory for views bound to the project. It
 * also adds two ways to remove views.
 */
using System.Linq;
using System;

using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(false)]
    public class ViewManager : Sym3BaseManagerCollection, IViewManager
    {
        public ViewManager(IBaseProject project)
            : base(project)
        {
        }

        protected override void InitConverters()
        {
            // Format versions 1, 2 and 3 all use the same views converter.
            Converters.Add(1, new ConverterViewsV2());
            Converters.Add(2, new ConverterViewsV2());
            Converters.Add(3, new ConverterViewsV2());
        }

        public override string CompoundFilePath
        {
            get { return "Views.xml"; }
        }

        public override string CompoundFileMainNode
        {
            get { return "Views"; }
        }

        public override Type ManagedObjectType
        {
            get { return typeof(View); }
        }

        public override string DisplayName
        {
            get { return "Views"; }
        }

        public override string ObjectBaseName
        {
            get { return "View"; }
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            return new View(baseProject);
        }

        /// <summary>Removes every view; a removing handler may cancel it.</summary>
        public void RemoveAll()
        {
            // ToList copies the current views, so the list passed on does not change while views
            // are removed from m_objects.
            RemoveMultiple(m_objects.ToList());
        }

        /// <summary>Takes the view out of the list without raising the removal events.</summary>
        public void RemoveSilentlyBecauseSomethingIsNotRight(IView3D view)
        {
            // The project is told that Objects changed only when RemoveObject returns true.
            if (RemoveObject(view))
                ProjectChanged("Objects");
        }
    }
}
