/*
 * Marks an undo record as equipment, adding nothing beyond UndoableBaseObject.
 */
namespace FENRATRA.Undo
{
    using FENRATRA.Undo;

    public class UndoableEquipment : UndoableBaseObject
    {
        public UndoableEquipment(IStorable obj) : base(obj)
        {
        }
    }
}
