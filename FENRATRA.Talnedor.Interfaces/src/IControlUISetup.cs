namespace FENRATRA.Talnedor
{
    // The interface is included to allow to separate logic UIs from operator UIs
    // ===========================================================================
    // Operator UIs will include the ISetup interface
    // Logic UIs will not include the ISetup interface
    public interface IControlUISetup
    {
        /// <summary>
        /// Only operator UIs implement this; logic UIs do not.
        /// </summary>
        void Setup();
    }
}
