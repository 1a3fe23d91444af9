/*
 * Three script kinds share ScriptBase and differ mainly in the type name and icons they report.
 * Each forwards its project, and optionally an XML string, straight to the base constructor.
 * SimulationScript alone overrides the image indices and adds a change event, raised through
 * OnOnScriptChanged.
 */
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor;

[Sym3ExplorableAttribute(false)]
public class SimulationScript: ScriptBase, ISimulationScript
{
    public SimulationScript(IBaseProject project) : base(project)
    {
    }
    public SimulationScript(IBaseProject project, string xml) : base(project, xml)
    {
    }
    public override string TypeName => "SimulationScript";
    /// <summary>
    /// The opened and closed states report the same index, so the image does not change between
    /// them.
    /// </summary>
    public override int ImageOpenedIndex => 40;
    public override int ImageClosedIndex => 40;
    public override object Image16 => Resources.SharedResources.SimulationScript16;
    public override object Image32 => Resources.SharedResources.SimulationScript32;
    /// <summary>
    /// Raises OnScriptChanged with this script as the sender; the null check skips the call when no
    /// handler is subscribed, avoiding a NullReferenceException.
    /// </summary>
    public virtual void OnOnScriptChanged()
    {
        if (OnScriptChanged != null) OnScriptChanged(this);
    }

    #region Events

    public event ScriptCodeChangedEventHandler OnScriptChanged;

    #endregion
}

[Sym3ExplorableAttribute(false)]
public class ClientScript : ScriptBase, IClientScript
{
    public ClientScript(IBaseProject project) : base(project)
    {
    }
    public ClientScript(IBaseProject project, string xml) : base(project, xml)
    {
    }
    public override string TypeName => "ClientScript";
    /// <summary>
    /// These icons come from Properties.Resources, while SimulationScript takes its icons from
    /// Resources.SharedResources.
    /// </summary>
    public override object Image16 => Properties.Resources.ClientScript16;
    public override object Image32 => Properties.Resources.ClientScript32;
}

[Sym3ExplorableAttribute(false)]
public class ServerScript : ScriptBase, IServerScript
{
    public ServerScript(IBaseProject project) : base(project)
    {
    }
    public ServerScript(IBaseProject project, string xml) : base(project, xml)
    {
    }
    public override string TypeName => "ServerScript";
    public override object Image16 => Properties.Resources.ServerScript16;
    public override object Image32 => Properties.Resources.ServerScript32;
}
