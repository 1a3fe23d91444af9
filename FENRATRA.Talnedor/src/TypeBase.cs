/*
 * Base object for component type descriptions. It exposes the type, module and display names, the
 * class type, the toolbox flag and the product value, all kept in protected fields that derived
 * types fill in.
 */
using System;
using FENRATRA;

namespace FENRATRA.Talnedor
{
    public class TypeBase : Sym3BaseObject, ITypeBase
    {
        protected string componentTypeName;
        protected string componentModuleName;
        protected string componentDisplayName;
        protected Type componentClassType;
        protected bool isToolboxAvailable;
        /// <summary>
        /// The product starts as the not-set value until a derived type assigns one.
        /// </summary>
        protected Sym3SuiteProduct sym3Product = Sym3SuiteProduct.Sym3NotSet;

        public TypeBase(IBaseProject project) : base(project)
        {
            // Both constructors mark the instance valid. Only derived types can clear this flag
            // through the protected setter.
            IsValid = true;
        }

        public TypeBase(IBaseProject project, string xml) : base(project, xml)
        {
            IsValid = true;
        }

        public bool IsValid { get; protected set; }

        public virtual string ComponentTypeName => componentTypeName;

        public virtual string ComponentModuleName => componentModuleName;

        public virtual string ComponentDisplayName => componentDisplayName;

        public virtual Type ComponentClassType => componentClassType;

        public bool IsTemplatable { get; protected set; }

        public bool IsToolboxAvailable => isToolboxAvailable;

        /// <summary>
        /// Reports no metadata unless a derived type overrides this property.
        /// </summary>
        public virtual bool HasMetadata => false;

        public Sym3SuiteProduct Sym3Product => sym3Product;
    }
}
