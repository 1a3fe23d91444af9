/*
 * Holds the list of action definitions, finds one by display name, and creates action instances
 * from a display name, from a definition, or from XML.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IActionService
    {
        List<IActionDefinition> ActionDefinitions { get; }
        IActionDefinition GetActionByDisplayName(string displayname);
        IBaseAction NewActionInstance(string displayName);
        IBaseAction NewActionInstance(IActionDefinition ad);
        IBaseAction NewActionInstanceFromXML(string xml);
    }
}
