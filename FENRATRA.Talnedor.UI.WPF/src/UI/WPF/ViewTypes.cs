using System.Collections.Generic;
using System.Reflection;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>Raised by the binding picker for the property bound, unbound or (null) on closing.</summary>
    public delegate void AnimatedPropertyEventHandler(PropertyInfo property);

    /// <summary>Raised by the template setter picker with the name of the property added, or null on closing.</summary>
    public delegate void TemplatePropertyEventHandler(string propertyName);

    /// <summary>Raised by the user property picker with the owner type and the property type chosen.</summary>
    public delegate void AddUserPropertyEventHandler(object sender, string owner, FENRATRA.UserPropertyType type);

    /// <summary>What the undo history panel shows.</summary>
    public enum UndoHistoryState
    {
        Normal,
        NoProject,
        BuffersEmpty,
        FeatureDisabled,
    }

    /// <summary>The tag manager view, as the OPC tag browser adds the tags picked to it.</summary>
    public interface IViewTagManager
    {
        ISym3Project Project { get; }

        void AddOpcTagReference(FENRATRA.Talnedor.OpcDAClient.DaSessionConfig session, Dictionary<FENRATRA.Talnedor.OpcDAClient.DaTagConfig, ITag> tags);
    }
}

namespace FENRATRA.Talnedor.UI.WPF.PLCIOs
{
    /// <summary>What the last copy put on the clipboard: whole device IOs, or the text of a cell.</summary>
    public enum ClipboardContentType
    {
        ObjectData,
        CellData,
    }
}
