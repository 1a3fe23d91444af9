/*
 * Reports progress as an integer together with a flag named isValue.
 */
namespace FENRATRA.Talnedor
{
    public delegate void MyEquipmentProgressUpdateCallback(int value, bool isValue);

}
