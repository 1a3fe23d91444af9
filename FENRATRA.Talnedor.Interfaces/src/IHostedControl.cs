using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Contract for a user control hosted by the operator. Load receives the running mode, client,
    /// editor and a free-form parameter string. BeforeDispose runs before the control is disposed.
    /// </summary>
    public interface IHostedControl
    {
        /// <summary> Load hosted user control.</summary>
        /// <param name="mode">The control running mode</param>
        /// <param name="Client"> The client</param>
        /// <param name="Editor"> The editor</param>
        /// <param name="parameters">Extra value passed as parameter </param>
        void Load(ControlRunningMode mode, ISym3OperatorClient Client, ISym3OperatorEditor Editor, string parameters);
        /// <summary> What to do just before to dispose the control.</summary>
        void BeforeDispose();
    }
}
