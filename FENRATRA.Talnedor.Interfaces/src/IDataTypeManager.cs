/*
 * Manages user-defined types by Guid: adds a type with its fields, removes one, applies a
 * modification to a field, and swaps two indices within a type.
 */
using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    // Manager-level class that handles the typing
    public interface IDataTypeManager
    {
        void AddType(Guid id, string name, IList<IUserDefinedTypeField> fields);
        void RemoveType(Guid id);
        void ModifyType(Guid id, string name, ModificationType modificationType, Guid fieldId, int idx, FieldType type, string fileName, int size);
        void SwapIndices(Guid id, int oldIdx, int newIdx);
    }
}
