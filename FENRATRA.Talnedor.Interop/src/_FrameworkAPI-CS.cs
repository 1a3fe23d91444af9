/*
 * Static helpers that pass a simulation context's native pointer onward and create new view-data
 * objects.
 */
using System.Windows.Forms;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class EngineFactory
    {
        static public void DestroySimulationContext(ISimulationContext context)
        {
            if (context != null)
            {
                unsafe
                {
                    // Any context that is not an MSimulationContext throws InvalidCastException
                    // here; a null context was skipped above.
                    global::Module1.axd(((MSimulationContext)context).get());
                }
            }
        }
        static public IView3DData CreateViewData()
        {
            return new MViewData();
        }

    }
}
