using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Common description of an equipment or control type. IsValid, IsTemplatable and
    /// IsToolboxAvailable decide whether the type can be templated or offered in the toolbox.
    /// </summary>
    public interface ITypeBase : IBaseObject
    {

        /// <summary>
        /// Get the type is valid
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Get the name of the type
        /// </summary>
        string ComponentTypeName { get; }

        /// <summary>
        /// Get the name of the module
        /// </summary>
        string ComponentModuleName { get; }

        /// <summary>
        /// Get the display name of type
        /// </summary>
        string ComponentDisplayName { get; }

        /// <summary>
        /// Get the type class from assemblies
        /// </summary>
        Type ComponentClassType { get; }

        /// <summary>
        /// Get is the is can be templated
        /// </summary>
        bool IsTemplatable { get; }

        /// <summary>
        /// Get is the is can be toolbox
        /// </summary>
        bool IsToolboxAvailable { get; }

        /// <summary>
        /// Get is this type has metadata
        /// </summary>
        bool HasMetadata { get; }

        /// <summary>
        /// Get the talnedor product that this type belonged to
        /// </summary>
        Sym3SuiteProduct Sym3Product { get; }
    }
}
