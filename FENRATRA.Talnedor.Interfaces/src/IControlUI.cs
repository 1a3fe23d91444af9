/*
 * Runtime UI side of a control, wired to a project, an operator client and an editor, and to its
 * control logic either by object or by nullable id. Run takes a running mode and an optional
 * caller that defaults to null.
 */
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using System;

namespace FENRATRA.Talnedor
{
    public interface IControlUI
    {
        ISym3Project Project { get; set; }
        ISym3OperatorClient Client { get; set; }
        ISym3OperatorEditor Editor { get; set; }
        Guid? ComponentLogicId { get; set; }
        IControlLogic ComponentLogic { get; set; }
        IControlLogic Definition { get; }
        string ComponentLogicTypeName { get; }  // TypeName of ComponentLogic
        string FullName { get; }
        object Caller { get; }
        string Alias { get; }
        IRuntimeWindow RuntimeWindow { get; }
        void RefreshControl();
        void Run(ControlRunningMode mode, object caller = null);
        void BeforeDispose();
    }
}
