using System.Collections;
using System.Collections.ObjectModel;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Interface representing a user defined type or message. If a user defined datatype a
    /// "no value" field will be created by default. This is because many of the curent uses
    /// of UDTs are for collections that require a (UN)SELECTED state value.
    /// </summary>
    public interface IUserDefinedType
    {
        /// <summary>
        /// Adds a new field to the UDT
        /// </summary>
        /// <returns></returns>
        IUserDefinedTypeField NewField();

        /// <summary>
        /// Creates a new IUserDefinedTypeField with the specified name
        /// </summary>
        /// <param name="name">Name of the new field</param>
        /// <returns>IUserDefinedTypeField</returns>
        IUserDefinedTypeField NewField(string name);

        /// <summary>
        /// Removes a field from this UDT.
        /// </summary>
        /// <param name="fieldToRemove"></param>
        void RemoveField(IUserDefinedTypeField fieldToRemove);

        /// <summary>
        /// Removes a list of fields from the UDT
        /// </summary>
        /// <param name="fieldsToRemove">IEnumerable list of fields</param>
        void RemoveFields(IEnumerable fieldsToRemove);

        /// <summary>
        /// Returns a observable list of IUserDefinedTypeFields
        /// </summary>
        ObservableCollection<IUserDefinedTypeField> Fields { get; }

        /// <summary>
        /// Move the specified field up the lest
        /// </summary>
        /// <param name="index"></param>
        void MoveUp(int index);

        /// <summary>
        /// Move the specified field down the list
        /// </summary>
        /// <param name="index"></param>
        void MoveDown(int index);

    }

}
