/*
 * Gives table managers of a Talnedor project typed access to that project and its simulation
 * context. It also resolves the display name of an equipment property through the component class
 * registered for the equipment type.
 */
using System;
using System.Reflection;

namespace FENRATRA.Talnedor
{
    public class Sym3BaseManagerTable : BaseManagerTable
    {
        public Sym3BaseManagerTable(IBaseProject project) : base(project)
        {
        }

        #region Properties        

        public ISym3Project Sym3Project
        {
            get
            {
                return this.baseProject as ISym3Project;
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

        #endregion

        /// <summary>
        /// Returns null when the project, its types, the equipment type or its component class is
        /// missing, or when GetProperty throws, for example with AmbiguousMatchException. Returns
        /// the name unchanged when the class has no such property.
        /// </summary>
        protected override String GetDisplayPropertyName(string propertyName, string objectTypeName)
        {
            if (Sym3Project == null) return null;

            if (Sym3Project.Types == null) return null;

            var typeInfo = Sym3Project.Types.GetEquipmentTypeByTypeName(objectTypeName) as ITypeEquipment;
            if (typeInfo == null) return null;

            if (typeInfo.ComponentClassType == null) return null;

            PropertyInfo info = null;

            try
            {
                info = typeInfo.ComponentClassType.GetProperty(propertyName);
            }
            catch
            {
                return null;
            }

            if (info == null)
                return propertyName;

            return ReflectionSupport.GetPropertyDisplayName(info);
        }

        protected virtual void UserPropertyChanged(object sender, UserPropertyEvent args)
        {
        }
    }
}
