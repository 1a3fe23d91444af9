/*
 * Base contract for storable actions that know their definition and project and can run in two
 * contexts: an operator client with a permission set, or an editor with a project. Compare reports
 * the differences against another action.
 */
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    public interface IBaseAction : IStorable
    {
        IActionDefinition ActionDefinition { get; set; }
        IBaseProject Project { get; set; }
        string Name { get; }
        object Execute(object sender, ISym3OperatorClient client, IPermissionSet permissionSet);
        object Execute(object sender, ISym3BaseEditor editor, ISym3Project project);
        string UserInterfaceAssemblyName { get; }
        string UserInterfaceWPFControlName { get; }
        ICompareResult Compare(IBaseAction rightBaseAction);
    }
}
