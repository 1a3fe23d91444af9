/*
 * Ribbon hook that executes a named action with a parameter on a list of items.
 */
using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IAddInRibbon
    {
        FENRATRA.SAF.ExecuteActionResult ExecuteAction(string action, Object param, List<IBaseObject> items);
    }
}
