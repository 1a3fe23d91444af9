/*
 * Static factory methods that return interface-typed objects built from the concrete
 * BaseApplication, BaseDocument and RibbonTool classes, passing the caller's arguments straight
 * through.
 */
using System.Collections.Generic;
using System.Resources;


namespace FENRATRA.SAF
{
    /// <summary>
    /// Description of Factory.
    /// </summary>
    public class Factory
    {
        public static IApplication CreateApplication(string resourceXmlFile, string companyName, string productName, List<ResourceManager> resMgrs, bool monoInstance, bool monoDocument)
        {
            return new BaseApplication(resourceXmlFile, companyName, productName, resMgrs, monoInstance, monoDocument);
        }

        public static IDocument CreateDocument(object control, string documentName)
        {
            return new BaseDocument(control, documentName);
        }

        public static IRibbonTool CreateRibbonTool(string key, string displayName, string toolTip, ToolType toolType, ToolSize toolSize, string toolShortcut, string ribbonTabKey, string ribbonTabGroupKey, object ribbonToolImage32, object ribbonToolImage16)
        {
            // The first RibbonTool constructor argument is always null from this method; the
            // remaining arguments keep the caller's order unchanged.
            return new RibbonTool(null, key, displayName, toolTip, toolType, toolSize, toolShortcut, ribbonTabKey, ribbonTabGroupKey, ribbonToolImage32, ribbonToolImage16);
        }
    }
}
