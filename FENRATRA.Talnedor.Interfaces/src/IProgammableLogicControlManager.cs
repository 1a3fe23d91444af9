/*
 * Generates device ids and checks whether an id is used, optionally excluding one device.
 */
using System.Linq.Expressions;
using System.Windows.Forms;

namespace FENRATRA.Talnedor
{
    public interface IProgammableLogicControlManager : IBaseManagerCollection
    {
        int GenerateNewDeviceID();
        bool IsDeviceIdSet(int value, IDevice excluding);
        bool IsDeviceIdSet(int value);
    }
}
