using System;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Interface represents a field inside a IUserDefinedType
    /// </summary>
    public interface IUserDefinedTypeField
    {
        /// <summary>
        /// Gets or sets the name of this field
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// Gets or sets the datatype of this field
        /// </summary>
        FieldType FieldDataType { get; set; }

        /// <summary>
        /// Gets or sets the size of this field, size is explicity defined by the user
        /// and is not calcualted unless its a custom data field type such as UserDefinedTypeCollection,
        /// so in many cases the size needs to be set by the developer.
        /// </summary>
        ushort FieldSize { get; set; }

        // <summary>
        // Gets the internal ID of this isntance
        // </summary>
        Guid? ID { get; }

        /// <summary>
        /// Returns compare to results with the right user defined type 
        /// </summary>
        /// <param name="rightUserDefinedTypeField"></param>
        /// <returns></returns>
        ICompareResult Compare(IUserDefinedTypeField rightUserDefinedTypeField);
    }
}
